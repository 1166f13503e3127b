/// <summary>
/// Tile source.
/// </summary>
public enum OnlineMapsSource
{
    /// <summary>
    /// All titles will be downloaded from the service.
    /// </summary>
    Online,

    /// <summary>
    /// All tiles will be downloaded from the Resources.
    /// </summary>
    Resources,

    /// <summary>
    /// The tile first search in the Resources and then in the online service.
    /// </summary>
    ResourcesAndOnline
}
