// Stands in for Online Maps' OnlineMaps component (the map of the Hello Walk screen): tiles are not
// drawn; it keeps the centre and zoom, raises OnChangePosition/OnChangeZoom when they change, and
// converts with plain Web Mercator arithmetic (256-pixel tiles): the map centre sits at the screen
// centre and at this object's world position, one map pixel to one screen pixel and one world
// unit (east = +x, north = +z).
using System;
using UnityEngine;

/// <summary>
/// The map: its centre, its zoom and the change events.
/// </summary>
public class OnlineMaps : MonoBehaviour
{
	private static OnlineMaps s_Instance;

	private double m_Longitude;
	private double m_Latitude;
	private int m_Zoom;

	/// <summary>
	/// Raised when the centre changes.
	/// </summary>
	public Action OnChangePosition;

	/// <summary>
	/// Raised when the zoom changes.
	/// </summary>
	public Action OnChangeZoom;

	/// <summary>
	/// The map in the scene.
	/// </summary>
	public static OnlineMaps instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType<OnlineMaps>();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// The zoom level.
	/// </summary>
	public int zoom
	{
		get { return m_Zoom; }
		set
		{
			if (m_Zoom == value)
			{
				return;
			}
			m_Zoom = value;
			if (OnChangeZoom != null)
			{
				OnChangeZoom();
			}
		}
	}

	/// <summary>
	/// The centre.
	/// </summary>
	public void GetPosition(out double lng, out double lat)
	{
		lng = m_Longitude;
		lat = m_Latitude;
	}

	/// <summary>
	/// Moves the centre.
	/// </summary>
	public void SetPosition(double lng, double lat)
	{
		if (m_Longitude == lng && m_Latitude == lat)
		{
			return;
		}
		m_Longitude = lng;
		m_Latitude = lat;
		if (OnChangePosition != null)
		{
			OnChangePosition();
		}
	}

	/// <summary>
	/// The coordinates at the top left of the screen.
	/// </summary>
	public void GetTopLeftPosition(out double lng, out double lat)
	{
		ScreenToCoords(new Vector2(0f, Screen.height), out lng, out lat);
	}

	/// <summary>
	/// The coordinates at the bottom right of the screen.
	/// </summary>
	public void GetBottomRightPosition(out double lng, out double lat)
	{
		ScreenToCoords(new Vector2(Screen.width, 0f), out lng, out lat);
	}

	/// <summary>
	/// The screen position of a longitude and latitude.
	/// </summary>
	internal Vector2 CoordsToScreen(double lng, double lat)
	{
		double dx, dy;
		Offset(lng, lat, out dx, out dy);
		return new Vector2((float)(Screen.width / 2.0 + dx), (float)(Screen.height / 2.0 - dy));
	}

	/// <summary>
	/// The longitude and latitude at a screen position.
	/// </summary>
	internal void ScreenToCoords(Vector2 position, out double lng, out double lat)
	{
		FromOffset(position.x - Screen.width / 2.0, Screen.height / 2.0 - position.y, out lng, out lat);
	}

	/// <summary>
	/// The world position of a longitude and latitude.
	/// </summary>
	internal Vector3 CoordsToWorld(double lng, double lat)
	{
		double dx, dy;
		Offset(lng, lat, out dx, out dy);
		return transform.position + new Vector3((float)dx, 0f, (float)-dy);
	}

	/// <summary>
	/// The longitude and latitude at a world position.
	/// </summary>
	internal void WorldToCoords(Vector3 position, out double lng, out double lat)
	{
		Vector3 local = position - transform.position;
		FromOffset(local.x, -local.z, out lng, out lat);
	}

	/// <summary>
	/// Map pixels from the centre to a point (x east, y south) at the current zoom.
	/// </summary>
	private void Offset(double lng, double lat, out double dx, out double dy)
	{
		dx = PixelX(lng) - PixelX(m_Longitude);
		dy = PixelY(lat) - PixelY(m_Latitude);
	}

	private void FromOffset(double dx, double dy, out double lng, out double lat)
	{
		double size = MapSize();
		double x = PixelX(m_Longitude) + dx;
		double y = PixelY(m_Latitude) + dy;
		lng = x / size * 360.0 - 180.0;
		lat = Math.Atan(Math.Sinh(Math.PI - 2.0 * Math.PI * y / size)) * 180.0 / Math.PI;
	}

	private double PixelX(double lng)
	{
		return (lng + 180.0) / 360.0 * MapSize();
	}

	private double PixelY(double lat)
	{
		double sin = Math.Sin(lat * Math.PI / 180.0);
		return (0.5 - Math.Log((1.0 + sin) / (1.0 - sin)) / (4.0 * Math.PI)) * MapSize();
	}

	private double MapSize()
	{
		return 256.0 * Math.Pow(2.0, m_Zoom);
	}
}
