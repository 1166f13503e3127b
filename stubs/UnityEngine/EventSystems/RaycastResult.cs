// Stands in for Unity's UnityEngine.EventSystems.RaycastResult.
namespace UnityEngine.EventSystems
{
	/// <summary>One hit of a UI raycast.</summary>
	public struct RaycastResult
	{
		/// <summary>The object hit.</summary>
		public GameObject gameObject;
	}
}
