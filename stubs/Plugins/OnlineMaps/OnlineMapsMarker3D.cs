// Stands in for Online Maps' OnlineMapsMarker3D (a 3D marker on the map): a prefab instance placed
// at the world position of its longitude and latitude.
using UnityEngine;

/// <summary>
/// A 3D marker.
/// </summary>
public class OnlineMapsMarker3D
{
	private readonly OnlineMaps m_Map;
	private readonly GameObject m_Instance;
	private double m_Longitude;
	private double m_Latitude;

	/// <summary>
	/// Anything the scripts attach to the marker.
	/// </summary>
	public object customData;

	internal OnlineMapsMarker3D(OnlineMaps map, GameObject instance, double lng, double lat)
	{
		m_Map = map;
		m_Instance = instance;
		SetPosition(lng, lat);
	}

	/// <summary>
	/// Whether the marker's instance is shown.
	/// </summary>
	public bool enabled
	{
		get { return m_Instance.activeSelf; }
		set { m_Instance.SetActive(value); }
	}

	/// <summary>
	/// The transform of the marker's instance.
	/// </summary>
	public Transform transform
	{
		get { return m_Instance.transform; }
	}

	/// <summary>
	/// Moves the marker to a longitude and latitude.
	/// </summary>
	public void SetPosition(double lng, double lat)
	{
		m_Longitude = lng;
		m_Latitude = lat;
		Place();
	}

	/// <summary>
	/// Puts the instance at the world position of the marker's coordinates.
	/// </summary>
	internal void Place()
	{
		m_Instance.transform.position = m_Map.CoordsToWorld(m_Longitude, m_Latitude);
	}
}
