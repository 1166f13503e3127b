/// <summary>
/// Provider.
/// List of providers:
/// arcGis http://resources.arcgis.com
/// google - http://maps.google.com
/// nokia http://maps.nokia.com
/// openStreetMap - http://www.openstreetmap.org
/// sputnik - http://maps.sputnik.ru
/// virtualEarth - http://www.bing.com/maps/
/// arcGis https://developers.arcgis.com/rest/services-reference/export-map-image.htm
/// </summary>
public enum OnlineMapsProviderEnum
{
    arcGis,
    google,
    nokia,
    mapQuest,
    virtualEarth,
    openStreetMap,
    sputnik,
    aMap,
    /// <summary>
    /// custom stays 999 whatever is added above; the others are numbered 0 to 7 by position.
    /// </summary>
    custom = 999
}
