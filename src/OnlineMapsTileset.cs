/// <summary>
/// How marker visibility is checked
/// </summary>
public enum OnlineMapsTilesetCheckMarker2DVisibility
{
    /// <summary>
    /// By pivot position
    /// </summary>
    pivot,

    /// <summary>
    /// By bounds
    /// </summary>
    bounds
}

/// <summary>
/// Drawing mode
/// </summary>
public enum OnlineMapsTilesetDrawingMode
{
    /// <summary>
    /// Tiles shows by meshes
    /// </summary>
    meshes,

    /// <summary>
    /// Tiles shows by full screen overlay
    /// </summary>
    overlay
}
