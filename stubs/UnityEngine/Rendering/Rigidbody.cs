// Stands in for Unity's UnityEngine.Rigidbody: keeps its flags; no physics runs.
namespace UnityEngine
{
	/// <summary>A physics body.</summary>
	public class Rigidbody : Component
	{
		/// <summary>Whether physics may rotate it.</summary>
		public bool freezeRotation { get; set; }
	}
}
