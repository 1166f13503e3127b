// Stands in for Unity's UnityEngine.MonoBehaviour: script components, messages called by reflection, coroutines.
using System.Collections;

namespace UnityEngine
{
	/// <summary>Base of the game's script components.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_EnableSent;
		internal bool m_Started;

		/// <summary>Runs the routine as a coroutine of this behaviour (its first step runs now).</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return CoroutineScheduler.Start(this, routine);
		}

		/// <summary>Stops the coroutine started with this routine.</summary>
		public void StopCoroutine(IEnumerator routine)
		{
			CoroutineScheduler.Stop(this, routine, null);
		}

		/// <summary>Stops the coroutine.</summary>
		public void StopCoroutine(Coroutine routine)
		{
			CoroutineScheduler.Stop(this, null, routine);
		}

		/// <summary>Stops every coroutine of this behaviour.</summary>
		public void StopAllCoroutines()
		{
			CoroutineScheduler.StopAll(this);
		}
	}
}
