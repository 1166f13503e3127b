/// <summary>
/// Zoom mode.
/// </summary>
public enum OnlineMapsZoomMode
{
    /// <summary>
    /// Zoom to the target point. For example to the cursor.
    /// </summary>
    target,

    /// <summary>
    /// Zoom to the center.
    /// </summary>
    center
}
