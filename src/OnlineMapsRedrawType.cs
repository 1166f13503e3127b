/// <summary>
/// What redraw need to do.
/// </summary>
public enum OnlineMapsRedrawType
{
    /// <summary>
    /// Need to refresh map and tileset.
    /// </summary>
    full,

    /// <summary>
    /// Need to refresh map or tileset.
    /// </summary>
    area,

    /// <summary>
    /// Normal movement.
    /// </summary>
    move,

    /// <summary>
    /// Doesn't need any actions to refresh map.
    /// </summary>
    none
}
