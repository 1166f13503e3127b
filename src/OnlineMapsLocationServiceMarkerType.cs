/// <summary>
/// Marker type for Unity location service.
/// </summary>
public enum OnlineMapsLocationServiceMarkerType
{
    /// <summary>
    /// Instantiate 2D marker.
    /// </summary>
    twoD,

    /// <summary>
    /// Instantiate 3D marker.
    /// </summary>
    threeD
}
