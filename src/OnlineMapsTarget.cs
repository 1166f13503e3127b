/// <summary>
/// Target of the map. Can be texture or tileset.
/// </summary>
public enum OnlineMapsTarget
{
    /// <summary>
    /// texture is 0 and is therefore the default target.
    /// </summary>
    texture,
    tileset
}
