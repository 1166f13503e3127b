/// <summary>
/// Camera adjust mode.
/// </summary>
public enum OnlineMapsCameraAdjust
{
    /// <summary>
    /// maxElevationInArea is 0 and is therefore the default adjust mode.
    /// </summary>
    maxElevationInArea,
    centerPointElevation
}
