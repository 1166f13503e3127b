// Stands in for Unity's UnityEngine.RaycastHit.
namespace UnityEngine
{
	/// <summary>A hit of a physics raycast.</summary>
	public struct RaycastHit
	{
		/// <summary>The collider hit.</summary>
		public Collider collider { get; set; }

		/// <summary>Distance from the ray's origin.</summary>
		public float distance { get; set; }

		/// <summary>The point hit.</summary>
		public Vector3 point { get; set; }
	}
}
