// Stands in for Online Maps' OnlineMapsMarker3DInstance: the component on a 3D marker's instance
// that leads back to its marker.
using UnityEngine;

/// <summary>
/// Leads from a marker's instance to the marker.
/// </summary>
public class OnlineMapsMarker3DInstance : MonoBehaviour
{
	/// <summary>
	/// The marker this instance shows.
	/// </summary>
	public OnlineMapsMarker3D marker;
}
