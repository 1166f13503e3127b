/*
 * A boot-scene coroutine. It waits frame by frame until the scene manager singleton exists and the
 * audio manager has finished loading clips. It then logs the storage paths, applies the saved BGM
 * and SE volumes, requests the title scene and clears Unity's cache of downloaded asset bundles.
 */
using System.Collections;
using UnityEngine;

public class BootController : MonoBehaviour
{
	IEnumerator Start()
	{
		while( calvonor.SingletonMono<soltazo.SceneManager>.instance == null )
		yield return null;

		while( calvonor.SingletonMono<AudioManager>.instance.IsLoadingAudioClip() )
		yield return null;

		Debug.Log("Persistent data Path : " + StorageManager.GetStoragePathForPersistentData());
		Debug.Log("Temporary cache Path : " + StorageManager.GetStoragePathForTemporaryCache());

		// 各種音量を反映
		var settingData = calvonor.Singleton<GameDataManager>.instance.GetOptionSettingData();
		calvonor.SingletonMono<AudioManager>.instance.bgmVolume = settingData.BgmVolume;
		calvonor.SingletonMono<AudioManager>.instance.seVolume = settingData.SeVolume;

		// ブートシーン終了からタイトルシーンに遷移
		calvonor.SingletonMono<soltazo.SceneManager>.instance.LoadScene(SceneId.Title);

		Caching.CleanCache();
	}
}
