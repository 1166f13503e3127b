/*
 * Singleton that survives scene loads and switches scenes by SceneId, cast to a build index.
 * LoadScene records the previous scene in GameDataManager, sets isLoading and starts
 * LoadSceneAsync. That coroutine holds activation until loading reaches 0.9, then allows it, waits
 * for completion and clears isLoading.
 */
using System.Collections;
using UnityEngine;

namespace soltazo
{
	/// <summary>
	/// シーンマネージャー.
	/// </summary>
	public class SceneManager : calvonor.SingletonMono<SceneManager>
	{

		/// <summary>
		/// シーン遷移中かどうか.
		/// </summary>
		public bool isLoading { get; private set; }

		/// <summary>
		/// 現在のシーンID.
		/// </summary>
		SceneId m_CurrentSceneId;

		/// <summary>
		/// 現在のシーンID.
		/// </summary>
		public SceneId currentSceneId
		{
			get { return m_CurrentSceneId; }
		}

		protected override void InitializeSingleton()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// シーンロード.
		/// </summary>
		/// <param name="sceneId">シーンID</param>
		/// <param name="bForce">強制で読み込むかどうか</param>
		public void LoadScene(SceneId sceneId, bool bForce = false)
		{
			if (!bForce && m_CurrentSceneId == sceneId)
			{
				return;
			}

			// The previous ID must be saved before it is overwritten on the next line.
			calvonor.Singleton<GameDataManager>.instance.prevSceneId = m_CurrentSceneId;
			m_CurrentSceneId = sceneId;
			// isLoading is cleared once the load completes.
			isLoading = true;
			StartCoroutine(LoadSceneAsync());
		}

		IEnumerator LoadSceneAsync()
		{
			var async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync((int)m_CurrentSceneId);
			async.allowSceneActivation = false;
			// While activation is held back, Unity's reported progress stops at 0.9, so this loop
			// ends when loading is done but before the scene activates.
			while (async.progress < 0.9f)
			{
				yield return new WaitForEndOfFrame();
			}
			async.allowSceneActivation = true;
			while (!async.isDone)
			{
				yield return null;
			}
			isLoading = false;
		}
	}
}
