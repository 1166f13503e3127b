/// <summary>
/// Type of positionRange.
/// </summary>
public enum OnlineMapsPositionRangeType
{
    /// <summary>
    /// center is 0 and is therefore the default range type.
    /// </summary>
    center,
    border
}
