// Stands in for Unity's UnityEngine.SceneManagement.SceneManager: scene loads go to the Host's registered scenes.
namespace UnityEngine.SceneManagement
{
	/// <summary>Scene loading.</summary>
	public static class SceneManager
	{
		/// <summary>Loads the scene in the background; while allowSceneActivation is false it stops at progress 0.9.</summary>
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			return Host.LoadSceneAsync(sceneBuildIndex);
		}
	}
}
