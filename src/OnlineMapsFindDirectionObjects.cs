/// <summary>
/// Avoid parameter.
/// </summary>
public enum OnlineMapsFindDirectionAvoid
{
    /// <summary>
    /// Don't avoid of anything.
    /// </summary>
    none,

    /// <summary>
    /// Avoid of tolls road.
    /// </summary>
    tolls,

    /// <summary>
    /// Avoid of high way.
    /// </summary>
    highways,

    /// <summary>
    /// Avoid of ferries.
    /// </summary>
    ferries
}

/// <summary>
/// Directions path mode.
/// </summary>
public enum OnlineMapsFindDirectionMode
{
    /// <summary>
    /// Implicit values 0 to 3 in this order make driving the default; reordering renumbers them.
    /// </summary>
    driving,
    walking,
    bicycling,
    transit
}

/// <summary>
/// Directions units.
/// </summary>
public enum OnlineMapsFindDirectionUnits
{
    /// <summary>
    /// Distance in kilometers.
    /// </summary>
    metric,

    /// <summary>
    /// Distance in miles.
    /// </summary>
    imperial
}
