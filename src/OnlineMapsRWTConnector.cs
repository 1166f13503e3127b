/// <summary>
/// RWTConnector mode.
/// </summary>
public enum OnlineMapsRWTConnectorMode
{
    /// <summary>
    /// Object will be placed over the marker.
    /// </summary>
    markerOnPosition,

    /// <summary>
    /// Object will be placed in the center of the map. When you scroll, it will be moved to another coordinates.
    /// </summary>
    centerOnPosition
}

/// <summary>
/// Mode of the position of the objects.
/// </summary>
public enum OnlineMapsRWTConnectorPositionMode
{
    /// <summary>
    /// Gets the position from RT.position or from RW.position.
    /// </summary>
    transform,

    /// <summary>
    /// Gets the position from RT.positionWorld or from RW.positionWorld.
    /// </summary>
    coordinates,

    /// <summary>
    /// Gets the position from RT.position.
    /// </summary>
    scenePosition
}
