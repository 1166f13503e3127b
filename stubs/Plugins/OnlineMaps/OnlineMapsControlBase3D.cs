// Stands in for Online Maps' OnlineMapsControlBase3D (a map control with 3D markers): each marker
// is an instance of its prefab under this object, kept each frame at the world position of its
// coordinates.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A map control that keeps 3D markers.
/// </summary>
public abstract class OnlineMapsControlBase3D : OnlineMapsControlBase
{
	/// <summary>
	/// The markers.
	/// </summary>
	public OnlineMapsMarker3D[] markers3D = new OnlineMapsMarker3D[0];

	/// <summary>
	/// Adds a marker at a longitude and latitude, made from a prefab.
	/// </summary>
	public OnlineMapsMarker3D AddMarker3D(double lng, double lat, GameObject prefab)
	{
		GameObject instance = Instantiate(prefab, transform);
		var marker = new OnlineMapsMarker3D(map, instance, lng, lat);
		instance.AddComponent<OnlineMapsMarker3DInstance>().marker = marker;
		var list = new List<OnlineMapsMarker3D>(markers3D);
		list.Add(marker);
		markers3D = list.ToArray();
		return marker;
	}

	/// <summary>
	/// Removes a marker and destroys its instance.
	/// </summary>
	public void RemoveMarker3D(OnlineMapsMarker3D marker)
	{
		var list = new List<OnlineMapsMarker3D>(markers3D);
		list.Remove(marker);
		markers3D = list.ToArray();
		Destroy(marker.transform.gameObject);
	}

	/// <summary>
	/// Keeps the markers on their coordinates as the map moves or zooms.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		foreach (OnlineMapsMarker3D marker in markers3D)
		{
			marker.Place();
		}
	}
}
