/// <summary>
/// Projection of the map.
/// </summary>
public enum OnlineMapsProjectionEnum
{
    /// <summary>
    /// sphericalMercator is 0 and is therefore the default projection.
    /// </summary>
    sphericalMercator,
    wgs84Mercator
}
