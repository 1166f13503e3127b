/// <summary>
/// 2D marker mode.
/// </summary>
public enum OnlineMapsMarker2DMode
{
    /// <summary>
    /// Standart mode.
    /// </summary>
    flat,

    /// <summary>
    /// Marker always looking to camera.
    /// </summary>
    billboard
}
