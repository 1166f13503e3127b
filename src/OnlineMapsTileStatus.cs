/// <summary>
/// Tile status.
/// </summary>
public enum OnlineMapsTileStatus
{
    /// <summary>
    /// An empty tile.
    /// </summary>
    none,

    /// <summary>
    /// The tile is loading.
    /// </summary>
    loading,

    /// <summary>
    /// The tile is loaded.
    /// </summary>
    loaded,

    /// <summary>
    /// The tile is loaded from cache.
    /// </summary>
    loadedFromCache,

    /// <summary>
    /// Some error occurs.
    /// </summary>
    error,

    /// <summary>
    /// The tile has been deleted.
    /// </summary>
    disposed
}
