// Stands in for GPSEncoder (GPS to Unity world space): the same Web Mercator arithmetic and world
// origin as GO Map's Coordinates, so objects placed by latitude and longitude meet the player.
using UnityEngine;

/// <summary>
/// Converts between GPS coordinates and world positions.
/// </summary>
public static class GPSEncoder
{
	/// <summary>
	/// The world position of a latitude and longitude.
	/// </summary>
	public static Vector3 GPSToUCS(float latitude, float longitude)
	{
		return new Coordinates(latitude, longitude).convertCoordinateToVector();
	}

	/// <summary>
	/// The latitude (x) and longitude (y) of a world position.
	/// </summary>
	public static Vector2 USCToGPS(Vector3 position)
	{
		Coordinates c = Coordinates.FromVector(position);
		return new Vector2((float)c.latitude, (float)c.longitude);
	}
}
