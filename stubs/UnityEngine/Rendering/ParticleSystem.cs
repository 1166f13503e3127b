// Stands in for Unity's UnityEngine.ParticleSystem: emits nothing, so it is never alive.
namespace UnityEngine
{
	/// <summary>A particle system.</summary>
	public class ParticleSystem : Component
	{
		/// <summary>Whether particles remain: none are emitted.</summary>
		public bool IsAlive(bool withChildren)
		{
			return false;
		}
	}
}
