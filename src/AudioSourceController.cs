/*
 * Wraps one AudioSource and adds volume fades. PlayWithFade and StopWithFade set a start volume,
 * an end volume and a duration, and each frame Update advances the progress and interpolates the
 * volume. When a fade that ends at zero completes, Update stops the source and clears its clip. A
 * duration above zero marks an active fade, while Play and a finished fade reset it to zero.
 */
using UnityEngine;

/// <summary>
/// 再生用コントローラー.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioSourceController : MonoBehaviour
{
	protected AudioSource m_Source;	//!< AudioSource			
	protected float m_StartVolume;	//!< 開始音量			
	protected float m_EndVolume;	//!< 終了音量			
	protected float m_Progress;		//!< 進捗
	/// <summary>
	/// Greater than zero only while a fade is running, and Update does nothing otherwise.
	/// </summary>
	protected float m_During;		//!< フェードイン/アウト期間

	/// <summary>
	/// 再生中かどうか.
	/// </summary>
	/// <value>true=再生中</value>
	public bool isPlaying { get { return this.m_Source.isPlaying; } }

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		this.m_Source = GetComponent<AudioSource>();
	}

	/// <summary>
	/// 再生.
	/// </summary>
	/// <param name="clip">オーディオクリップ</param>
	/// <param name="bLoop">ループ有無</param>
	public void Play(AudioClip clip, bool bLoop)
	{
		this.m_Source.clip = clip;
		this.m_Source.volume = 1.0f;
		this.m_Source.loop = bLoop;
		this.m_Source.Play();
		this.m_StartVolume = 1.0f;
		this.m_EndVolume = 1.0f;
		this.m_During = 0.0f;
		this.m_Progress = 0.0f;
	}

	/// <summary>
	/// フェードイン再生.
	/// </summary>
	/// <param name="clip">ロードしたアセット</param>
	/// <param name="during">フェードイン期間</param>
	public void PlayWithFade(AudioClip clip, float during = 1.0f)
	{
		this.m_Source.clip = clip;
		// A zero or negative duration starts at full volume, and since m_During is not positive,
		// Update leaves it there.
		this.m_Source.volume = during > 0.0f ? 0.0f : 1.0f;
		this.m_Source.Play();
		this.m_StartVolume = 0.0f;
		this.m_EndVolume = 1.0f;
		this.m_During = during;
		this.m_Progress = 0.0f;
	}

	/// <summary>
	/// 停止.
	/// </summary>
	public void Stop()
	{
		m_Source.Stop();
	}

	/// <summary>
	/// フェードアウトして停止する.
	/// </summary>
	/// <param name="during">停止までの期間</param>
	public void StopWithFade(float during = 1.0f)
	{
		// A stopped source is left untouched, so a fade already finished is not restarted.
		if (!this.m_Source.isPlaying) { return; }
		this.m_StartVolume = this.m_Source.volume;
		this.m_EndVolume = 0.0f;
		// The duration is scaled by the current volume, so the fade runs at a fixed rate: 2
		// seconds at volume 0.5 becomes 1 second.
		this.m_During = during * this.m_StartVolume;
		this.m_Progress = 0.0f;
		if (this.m_During <= 0.0f)
		{
			this.m_Source.Stop();
			this.m_Source.clip = null;
		}
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update()
	{
		if (this.m_During <= 0.0f) { return; }

		this.m_Progress += Time.deltaTime;
		// The clamp keeps the rate at or below 1 when the last frame overshoots.
		if (this.m_Progress > this.m_During) { this.m_Progress = this.m_During; }
		var rate = this.m_Progress / this.m_During;
		// For values in 0 to 1, LerpAngle gives the same result as Lerp, since the difference
		// never nears 180.
		this.m_Source.volume = Mathf.LerpAngle(this.m_StartVolume, this.m_EndVolume, rate);

		if (this.m_Progress >= this.m_During)
		{
			this.m_Progress = 0.0f;
			this.m_During = 0.0f;

			if (this.m_EndVolume <= 0.0f)
			{
				this.m_Source.Stop();
				this.m_Source.clip = null;
			}
		}
	}
}
