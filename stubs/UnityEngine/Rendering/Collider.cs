// Stands in for Unity's UnityEngine.Collider: the base answers no raycast.
namespace UnityEngine
{
	/// <summary>A physics shape.</summary>
	public class Collider : Component
	{
		/// <summary>Whether it takes part in raycasts.</summary>
		public bool enabled { get; set; } = true;

		/// <summary>Whether the ray hits it within maxDistance.</summary>
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
