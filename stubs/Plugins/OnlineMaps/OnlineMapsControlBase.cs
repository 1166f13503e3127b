// Stands in for Online Maps' OnlineMapsControlBase (the map's input and screen conversions):
// converts between screen positions and coordinates through the OnlineMaps on the same object,
// and raises OnMapClick when the mouse button or touch is released.
using System;
using UnityEngine;

/// <summary>
/// The map's control: screen conversions and the click event.
/// </summary>
[RequireComponent(typeof(OnlineMaps))]
public abstract class OnlineMapsControlBase : MonoBehaviour
{
	/// <summary>
	/// Raised when the map is clicked.
	/// </summary>
	public Action OnMapClick;

	/// <summary>
	/// The map this control belongs to.
	/// </summary>
	protected OnlineMaps map
	{
		get { return GetComponent<OnlineMaps>(); }
	}

	/// <summary>
	/// The coordinates under the mouse; true (the whole screen is map).
	/// </summary>
	public bool GetCoords(out double lng, out double lat)
	{
		map.ScreenToCoords(Input.mousePosition, out lng, out lat);
		return true;
	}

	/// <summary>
	/// The (longitude, latitude) at a screen position.
	/// </summary>
	public Vector2 GetCoords(Vector2 position)
	{
		double lng, lat;
		map.ScreenToCoords(position, out lng, out lat);
		return new Vector2((float)lng, (float)lat);
	}

	/// <summary>
	/// The screen position of a (longitude, latitude).
	/// </summary>
	public Vector2 GetScreenPosition(Vector2 coords)
	{
		return map.CoordsToScreen(coords.x, coords.y);
	}

	/// <summary>
	/// Raises OnMapClick when the mouse button is released.
	/// </summary>
	protected virtual void Update()
	{
		if (OnMapClick != null && Input.GetMouseButtonUp(0))
		{
			OnMapClick();
		}
	}
}
