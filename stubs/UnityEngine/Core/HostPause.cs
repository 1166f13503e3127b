// Stands in for the phone sending the game to the background and back (the home button): Host.Pause sends
// Unity's OnApplicationPause.
namespace UnityEngine
{
	public static partial class Host
	{
		/// <summary>Pauses (true) or resumes (false) the game: OnApplicationPause to every awake behaviour on an active object.</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy)
				{
					Lifecycle.Send(mb, Lifecycle.Of(mb).OnApplicationPause, paused);
				}
			}
		}
	}
}
