/// <summary>
/// When need to show marker tooltips.
/// </summary>
public enum OnlineMapsShowMarkerTooltip
{
    /// <summary>
    /// Show on mouse hover.
    /// </summary>
    onHover,

    /// <summary>
    /// Show on mouse click.
    /// </summary>
    onPress,

    /// <summary>
    /// Show always.
    /// </summary>
    always,

    /// <summary>
    /// Don't show.
    /// </summary>
    none
}
