/// <summary>
/// List of events raises by the map.
/// </summary>
public enum OnlineMapsEvents
{
    /// <summary>
    /// Raises when the map moved.
    /// </summary>
    changedPosition,

    /// <summary>
    /// Raises when changes zoom.
    /// </summary>
    changedZoom
}
