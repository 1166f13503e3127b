/*
 * Keeps a registry of audio keys, each with a resource path, an asset name and a lazily started
 * asynchronous load shared by every play of that key. BGM is crossfaded between two sources under
 * the BGM root, alternating between index 0 and 1, and a stop counter cancels plays still waiting
 * on a load. SE requests rotate through the channels under the SE root and play once their clip
 * finishes loading. Volumes are stored linearly and pushed to the AudioMixer in decibels. The
 * object persists across scene loads, and its source lists are filled once at singleton
 * initialisation.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;
using System.Collections;
using calvonor;

/// <summary>
/// オーディオマネージャ.
/// </summary>
public class AudioManager : SingletonMono<AudioManager>
{
	/// <summary>
	/// Audio情報.
	/// </summary>
	private class AudioInfo
	{
		public AudioType type;									//!< タイプ.
		public string key = string.Empty;						//!< キー.
		/// <summary>
		/// Null until LoadAudioClip first runs for the key, and set back to null by
		/// UnloadAudioClip.
		/// </summary>
		public ResourceLoadOperation resourceLoadOperation;		//!< 読込オペレーション.
		public string resourcePath = string.Empty;				//!< リソースパス.
		public string assetName = string.Empty;					//!< アセット名.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="type">タイプ.</param>
		/// <param name="key">キー.</param>
		/// <param name="resourcePath">リソースパス.</param>
		/// <param name="assetName">アセット名.</param>
		public AudioInfo(AudioType type, string key, string resourcePath, string assetName)
		{
			this.type = type;
			this.key = key;
			this.resourcePath = resourcePath;
			this.assetName = assetName;
		}
	}

	[SerializeField, Tooltip("オーディオミキサー")] private AudioMixer m_Mixer = default;
	[SerializeField, Tooltip("BGMルート")] private GameObject m_BgmRoot = default;
	[Tooltip("SEルート"), SerializeField] private GameObject m_SeRoot = default;

	/// <summary>
	/// Audio情報リスト.
	/// </summary>
	private List<AudioInfo> m_InfoList = new List<AudioInfo>();

	/// <summary>
	/// Filled from the root's children at initialisation; the crossfade uses indexes 0 and 1, so it
	/// needs at least two sources.
	/// </summary>
	private List<AudioSourceController> m_BgmSourceList = new List<AudioSourceController>();	//!< BGM用Source.
	private List<AudioSourceController> m_SeSourceList = new List<AudioSourceController>();	//!< 効果音SE用Source.

	private string m_CurrentBgmKey = string.Empty;   // 現在のBGMキー
	/// <summary>
	/// Incremented by every StopBgm; CoPlayBgm compares it with its own snapshot to drop a play
	/// that was stopped while loading.
	/// </summary>
	private int m_BgmStopCount = 0;                  // BGM停止回数
	/// <summary>
	/// Index of the BGM source currently playing, always 0 or 1.
	/// </summary>
	private int m_CurrentBgmIndex = 0;
	/// <summary>
	/// Last SE channel handed out; PlaySe advances it before use, so the first play gets channel 1
	/// when more than one channel exists.
	/// </summary>
	private int m_CurrentSeIndex = 0;
	private float m_MasterVolume = 1.0f;			// マスター音量
	private float m_BgmVolume = 1.0f;				// BGM音量
	private float m_SeVolume = 1.0f;				// SE音量

	/// <summary>
	/// SEチャンネル数のアクセッサ.
	/// </summary>
	/// <value>SEチャンネル数.</value>
	public int seChannelNum { get { return m_SeSourceList.Count; } }

	/// <summary>
	/// 全体音量のセッター.
	/// </summary>
	/// <value>全体音量</value>
	public float masterVolume
	{
		set
		{
			m_MasterVolume = value;
			// The stored value is unclamped, while the mixer receives the clamped decibel value.
			this.SetMixerParamVolume(VOLUME_OF_MASTER, value);
		}
		get { return m_MasterVolume; }
	}

	/// <summary>
	/// BGM音量のセッター.
	/// </summary>
	/// <value>BGM音量</value>
	public float bgmVolume
	{
		set
		{
			m_BgmVolume = value;
			this.SetMixerParamVolume(VOLUME_OF_BGM, value);
		}
		get { return m_BgmVolume; }
	}

	/// <summary>
	/// SE音量.
	/// </summary>
	/// <value>SE音量</value>
	public float seVolume
	{
		set
		{
			m_SeVolume = value;
			this.SetMixerParamVolume(VOLUME_OF_SE, value);
		}
		get { return m_SeVolume; }
	}

	#region SaveData Config

	/// <summary>
	/// Names of the AudioMixer parameters that SetMixerParamVolume writes.
	/// </summary>
	private static readonly string VOLUME_OF_MASTER = "VolumeOfMaster";
	private static readonly string VOLUME_OF_BGM = "VolumeOfBgm";
	private static readonly string VOLUME_OF_SE = "VolumeOfSe";

	#endregion

	/// <summary>
	/// 初期化前処理.
	/// </summary>
	protected override void InitializeSingleton()
	{
		GameObject.DontDestroyOnLoad(this.gameObject);

		// SourceControllerを取得.
		this.m_BgmSourceList.AddRange(this.m_BgmRoot.GetComponentsInChildren<AudioSourceController>());
		this.m_SeSourceList.AddRange(this.m_SeRoot.GetComponentsInChildren<AudioSourceController>());
	}

	#region Settings

	/// <summary>
	/// Audio情報を追加.
	/// </summary>
	/// <param name="type">タイプ.</param>
	/// <param name="key">キー.</param>
	/// <param name="resourcePath">リソースパス.</param>
	/// <param name="assetName">アセット名(パスの末尾).</param>
	public void AddAudioInfo(AudioType type, string key, string resourcePath, string assetName = null)
	{
		// A key that is already registered keeps its first entry, and a null assetName falls back
		// to the key.
		var info = this.GetAudioInfo(key);
		if (info == null)
		{
			this.m_InfoList.Add(new AudioInfo(type, key, resourcePath, assetName == null ? key : assetName));
		}
	}

	/// <summary>
	/// BGMのAudio情報を追加.
	/// </summary>
	/// <param name="key">キー.</param>
	/// <param name="resourcePath">リソースパス.</param>
	/// <param name="assetName">アセット名(パスの末尾).</param>
	public void AddAudioInfoBgm(string key, string resourcePath, string assetName = null)
	{
		this.AddAudioInfo(AudioType.BGM, key, resourcePath, assetName);
	}

	/// <summary>
	/// SEのAudio情報を追加.
	/// </summary>
	/// <param name="key">キー.</param>
	/// <param name="resourcePath">リソースパス.</param>
	/// <param name="assetName">アセット名(パスの末尾).</param>
	public void AddAudioInfoSe(string key, string resourcePath, string assetName = null)
	{
		this.AddAudioInfo(AudioType.SE, key, resourcePath, assetName);
	}

	#endregion

	#region Load Asset

	/// <summary>
	/// リソースの読込.
	/// </summary>
	/// <param name="key">キー.</param>
	/// <returns>リソースロードオペレーション.</returns>
	public ResourceLoadOperation LoadAudioClip(string key)
	{
		var info = this.GetAudioInfo(key);
		if (info == null) { return null; }
		// Starts at most one load per key, so repeated calls return the same operation until it is
		// unloaded.
		if (info.resourceLoadOperation == null)
		{
			info.resourceLoadOperation = ResourceManager.instance.LoadAssetAsync(info.resourcePath, info.assetName, typeof(AudioClip));
		}
		return info.resourceLoadOperation;
	}

	/// <summary>
	/// リソースの解放.
	/// </summary>
	/// <param name="key">キー.</param>
	public void UnloadAudioClip(string key)
	{
		var info = this.GetAudioInfo(key);
		if (info == null) { return; }
		if (info.resourceLoadOperation != null)
		{
			ResourceManager.instance.RemoveAsset(info.resourcePath, info.assetName);
			// Clearing the operation makes the next LoadAudioClip start a fresh load.
			info.resourceLoadOperation = null;
		}
	}

	/// <summary>
	/// 指定リソースの読込制御が終わっているか.
	/// </summary>
	/// <param name="key">キー.</param>
	/// <returns>true=終了 false=途中.</returns>
	public bool IsLoadedAudioClip(string key)
	{
		var info = this.GetAudioInfo(key);
		if (info == null || info.resourceLoadOperation == null) { return false; }
		return info.resourceLoadOperation.IsDone();
	}

	/// <summary>
	/// 指定リソースの読み込みが途中かどうか.
	/// </summary>
	/// <param name="key">キー.</param>
	/// <returns>true=途中 false=終了</returns>
	public bool IsLoadingAudioClip(string key)
	{
		var info = this.GetAudioInfo(key);
		if (info == null || info.resourceLoadOperation == null) { return false; }
		return !info.resourceLoadOperation.IsDone();
	}

	/// <summary>
	/// 設定されている全てのリソースを読み込んでいるかどうか.
	/// </summary>
	/// <returns>true=途中 false=終了</returns>
	public bool IsLoadingAudioClip()
	{
		// True if any registered key has a started but unfinished load; keys never loaded don't
		// count.
		foreach (var info in this.m_InfoList)
		{
			if (info.resourceLoadOperation != null && !info.resourceLoadOperation.IsDone())
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	#region Play Audio

	/// <summary>
	/// BGM再生.
	/// </summary>
	/// <param name="key">音楽キー</param>
	/// <param name="fadeInterval">フェードインターバル</param>
	public void PlayBgm(string key, float fadeInterval = 1.0f)
	{
		// Requesting the current key does nothing, but that key is set only when playback starts,
		// so a request still loading isn't caught here.
		if (!string.IsNullOrEmpty(this.m_CurrentBgmKey) && string.CompareOrdinal(this.m_CurrentBgmKey, key) == 0) { return; }

		var operation = this.LoadAudioClip(key);
		if (operation == null)
		{
			// An unregistered key stops the current BGM immediately.
			this.StopBgm();
			return;
		}

		this.StartCoroutine(this.CoPlayBgm(key, fadeInterval));
	}

	/// <summary>
	/// BGM再生コルーチン.
	/// </summary>
	/// <param name="key">キー.</param>
	/// <param name="fadeInterval">フェードインターバル</param>
	/// <returns>コルーチン</returns>
	private IEnumerator CoPlayBgm(string key, float fadeInterval)
	{
		// Snapshot of the stop counter, checked after the wait so that a StopBgm during loading
		// cancels this play.
		int stopCount = this.m_BgmStopCount;
		// 読込が終わっているのをまつ.
		var operation = this.LoadAudioClip(key);
		if (operation == null)
		{
			this.StopBgm();
			yield break;
		}

		if (!operation.IsDone())
		{
			yield return operation;
		}

		// 待機中に停止された場合は再生しない.
		if (stopCount != this.m_BgmStopCount) { yield break; }

		// クリップを取得.
		var audioClip = operation.GetAsset<AudioClip>();
		if (audioClip == null)
		{
			this.StopBgm();
			yield break;
		}

		int prevIndex = this.m_CurrentBgmIndex;
		// Crossfade: with current index 0, source 0 fades out while source 1 fades in over the
		// same interval, and the next call swaps them back.
		int nextIndex = (m_CurrentBgmIndex + 1) % 2;
		this.m_BgmSourceList[prevIndex].StopWithFade(fadeInterval);
		this.m_BgmSourceList[nextIndex].PlayWithFade(audioClip, fadeInterval);
		this.m_CurrentBgmKey = key;
		this.m_CurrentBgmIndex = nextIndex;
	}

	/// <summary>
	/// BGM停止.
	/// </summary>
	/// <param name="fadeInterval">フェードタイミング</param>
	public void StopBgm(float fadeInterval = 0.0f)
	{
		// Acts only on the current source, so a source still fading out from an earlier crossfade
		// continues its fade.
		if (fadeInterval > 0.0f)
		{
			this.m_BgmSourceList[this.m_CurrentBgmIndex].StopWithFade(fadeInterval);
		}
		else
		{
			this.m_BgmSourceList[this.m_CurrentBgmIndex].Stop();
		}
		this.m_CurrentBgmKey = string.Empty;
		// Invalidates every CoPlayBgm still waiting for a load.
		this.m_BgmStopCount++;
	}

	/// <summary>
	/// 効果音再生.
	/// </summary>
	/// <param name="key">音楽キー</param>
	/// <param name="bLoop">ループ有無</param>
	/// <returns>チャンネル</returns>
	public int PlaySe(string key, bool bLoop = false)
	{
		// Round robin: with four channels, successive calls use 1, 2, 3, 0, 1. The index advances
		// even when the key turns out to be unknown.
		if (++this.m_CurrentSeIndex >= this.seChannelNum) { this.m_CurrentSeIndex = 0; }

		var operation = this.LoadAudioClip(key);
		if (operation == null)
		{
			// An unknown key also returns 0, so the result alone doesn't show whether anything
			// plays.
			return 0;
		}

		// The channel number is returned at once, but the clip starts only after loading,
		// replacing whatever that channel is playing then.
		this.StartCoroutine(this.CoPlaySe(key, this.m_CurrentSeIndex, bLoop));
		return this.m_CurrentSeIndex;
	}

	/// <summary>
	/// 効果音再生コルーチン.
	/// </summary>
	/// <param name="key">キー.</param>
	/// <param name="channel">チャンネル</param>
	/// <param name="bLoop">ループ</param>
	/// <returns>コルーチン</returns>
	private IEnumerator CoPlaySe(string key, int channel, bool bLoop)
	{
		// 読込が終わっているのをまつ.
		var operation = this.LoadAudioClip(key);
		if (operation == null)
		{
			yield break;
		}

		if (!operation.IsDone())
		{
			yield return operation;
		}

		// クリップを取得.
		var audioClip = operation.GetAsset<AudioClip>();
		if (audioClip == null)
		{
			yield break;
		}
		this.m_SeSourceList[channel].Play(audioClip, bLoop);
	}

	/// <summary>
	/// SE全停止.
	/// </summary>
	public void StopSe()
	{
		foreach (var source in this.m_SeSourceList)
		{
			source.Stop();
		}
	}

	/// <summary>
	/// 効果音を停止.
	/// </summary>
	/// <param name="channel">チャンネル番号</param>
	/// <param name="fadeInterval">フェードインターバル</param>
	public void StopSe(int channel, float fadeInterval = 0.0f)
	{
		// An out-of-range channel is ignored.
		if (channel < 0 || channel >= this.m_SeSourceList.Count) { return; }
		if (fadeInterval <= 0.0f)
		{
			this.m_SeSourceList[channel].Stop();
		}
		else
		{
			this.m_SeSourceList[channel].StopWithFade(fadeInterval);
		}
	}

	/// <summary>
	/// 指定SEが再生中か.
	/// </summary>
	/// <param name="channel">チャンネル番号</param>
	/// <returns>true=再生中 false=再生していない</returns>
	public bool IsPlayingSe(int channel = 0)
	{
		if (channel < 0 || channel >= this.m_SeSourceList.Count){ return false; }
		return this.m_SeSourceList[channel].isPlaying;
	}

	#endregion

	#region Utility

	/// <summary>
	/// BGMのキーリストを取得.
	/// </summary>
	/// <returns>BGMのキーリスト</returns>
	public List<string> GetBgmKeyList()
	{
		var keyList = new List<string>();
		foreach (var info in this.m_InfoList)
		{
			if (info.type == AudioType.BGM)
			{
				keyList.Add(info.key);
			}
		}
		return keyList;
	}

	/// <summary>
	/// SEのキーリストを取得.
	/// </summary>
	/// <returns>SEのキーリスト</returns>
	public List<string> GetSeKeyList()
	{
		var keyList = new List<string>();
		foreach (var info in this.m_InfoList)
		{
			if (info.type == AudioType.SE)
			{
				keyList.Add(info.key);
			}
		}
		return keyList;
	}

	/// <summary>
	/// Audio情報を取得.
	/// </summary>
	/// <param name="key">キー.</param>
	/// <returns>Audio情報</returns>
	private AudioInfo GetAudioInfo(string key)
	{
		// Linear search returning the first match; CompareTo is culture-sensitive, unlike the
		// ordinal check in PlayBgm.
		return this.m_InfoList.Find(x => x.key.CompareTo(key) == 0);
	}

	/// <summary>
	/// AudioClipを取得.
	/// </summary>
	/// <param name="key">キー.</param>
	/// <returns>AudioClip</returns>
	private AudioClip GetAudioClip(string key)
	{
		var info = this.GetAudioInfo(key);
		// Returns null unless the load has both started and finished.
		if (info == null || info.resourceLoadOperation == null || !info.resourceLoadOperation.IsDone()) { return null; }
		return info.resourceLoadOperation.GetAsset<AudioClip>();
	}

	/// <summary>
	/// AudioMixerのパラメーターをセット.
	/// </summary>
	/// <param name="paramKey">項目キー</param>
	/// <param name="value">値</param>
	protected void SetMixerParamVolume(string paramKey, float value)
	{
		// Converts linear volume to decibels: 1 gives 0 dB, 0.5 gives about -6.02 dB, and 0 is
		// clamped to 0.0001, giving the -80 dB floor.
		float volume = Mathf.Clamp(value, 0.0001f, 1.0f);
		float dB = 20.0f * Mathf.Log10(volume);
		m_Mixer.SetFloat(paramKey, Mathf.Clamp(dB, -80.0f, 0.0f));
	}
	#endregion
}
