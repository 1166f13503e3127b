/// <summary>
/// Query status.
/// </summary>
public enum OnlineMapsQueryStatus
{
    /// <summary>
    /// Downloading.
    /// </summary>
    downloading,

    /// <summary>
    /// Downloaded.
    /// </summary>
    success,

    /// <summary>
    /// Raises if query executed with errors.
    /// </summary>
    error,

    /// <summary>
    /// Query disposed.
    /// </summary>
    disposed
}

/// <summary>
/// Query type.
/// </summary>
public enum OnlineMapsQueryType
{
    /// <summary>
    /// none is 0, the default; the others are numbered by position, so inserting a member shifts
    /// every later value.
    /// </summary>
    none,
    location,
    direction,
    soltazo,
    places,
    autocomplete,
    elevation,
    geonames,
    placeDetails,
    ors,
    bingMapsLocation,
    nominatim,
    hereRoutingAPI
}
