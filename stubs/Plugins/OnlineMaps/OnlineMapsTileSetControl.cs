// Stands in for Online Maps' OnlineMapsTileSetControl (the map drawn as a mesh in the world): no
// mesh; converts between coordinates and world positions through the OnlineMaps on the same object.
using UnityEngine;

/// <summary>
/// The map control that lies in the world.
/// </summary>
public class OnlineMapsTileSetControl : OnlineMapsControlBase3D
{
	/// <summary>
	/// The world position of a (longitude, latitude).
	/// </summary>
	public Vector3 GetWorldPosition(Vector2 coords)
	{
		return map.CoordsToWorld(coords.x, coords.y);
	}

	/// <summary>
	/// The (longitude, latitude) at a world position.
	/// </summary>
	public Vector2 GetCoordsByWorldPosition(Vector3 position)
	{
		double lng, lat;
		map.WorldToCoords(position, out lng, out lat);
		return new Vector2((float)lng, (float)lat);
	}
}
