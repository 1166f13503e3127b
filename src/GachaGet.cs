/*
 * Plays one gacha draw animation with a skip button. Init creates the hidden skip button and wraps
 * the end action. StartAnim runs the draw, and either the animation finishing or a skip leads to
 * PlayGachaGetEndAnim, which plays the end clip and then calls the end action. The skip button
 * stays non-interactable for m_BtnActiveWaitTime seconds after the start. CloseAnimWindow plays
 * the exit, then destroys this object and its skip button and fades back in. IsLoadEnd reports
 * whether all three picture loaders are done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// ガチャアニメ_Normal
/// </summary>
public class GachaGet : MonoBehaviour
{
	[SerializeField, Tooltip("ボタン入力を有効にするまでの待ち時間")]
	float						m_BtnActiveWaitTime;

	[SerializeField, Tooltip("アニメーションウィンドウ")]
	GameObject					m_AnimWindow;

	[SerializeField, Tooltip("ガチャアニメーション")]
	Animator					m_GachaAnim;

	[SerializeField, Tooltip("スキップボタンアニメーション")]
	GachaAnimSkipBtn			m_SkipBtn;
	GachaAnimSkipBtn			m_DispSkipBtn;

	[SerializeField, Tooltip("背景画像読み込み")]
	PictureLoader				m_BgLoader;

	[SerializeField, Tooltip("キャラ画像読み込み_演出中")]
	PictureLoader				m_CharaLoader;

	[SerializeField, Tooltip("キャラ画像読み込み_演出終了")]
	PictureLoader				m_CharaEndLoader;

	bool m_isSkipActive;
	UnityAction m_AnimEndAction;
	MatsuRarity m_Rarity;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(UnityAction animEndAction, MatsuRarity rarity)
	{
        m_AnimWindow.SetActive(false);
		m_Rarity = rarity;
		// The skip button is a separate instance, so it is destroyed on its own in
		// CloseAnimWindow.
		m_DispSkipBtn = Instantiate(m_SkipBtn);
		m_DispSkipBtn.SetPushAction(TapAnimSkipBtn);
		m_DispSkipBtn.gameObject.SetActive(false);
		m_isSkipActive = false;
		m_AnimEndAction = () => {
			// スキップボタンを押しても終わらないように
			m_isSkipActive = false;
			animEndAction();
		};
		//ガチャの効果音を事前に読み込んでおく
		calvonor.SingletonMono<AudioManager>.instance.LoadAudioClip(SeId.GACHA_POSE);
	}

	/// <summary>
	/// アニメーション開始
	/// </summary>
    public void StartAnim()
    {
		//演出開始時にフッターを消す
		calvonor.SingletonMono<FooterManager>.instance.SetType(FooterManager.Type.Undisp);

		// スキップボタンを有効化
		m_isSkipActive = true;
		m_DispSkipBtn.gameObject.SetActive(true);

		//演出中BGMの再生
		calvonor.SingletonMono<AudioManager>.instance.StopBgm();
		// Looping draw sound, stopped when the animation ends or when the draw is skipped.
		calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.GACHA_LOT, true);

        StartCoroutine(CoWaitAnim(() =>
        {
			calvonor.SingletonMono<AudioManager>.instance.StopSe();
            PlayGachaGetEndAnim();
        }));
		// スキップボタンをクリック不可に
		m_DispSkipBtn.SetInteractable(false);

		// 数秒後スキップボタンをクリック可能に
		StartCoroutine(CoChangeBtnActiveWait());
    }

	/// <summary>
	/// アニメーションウィンドウ終了
	/// </summary>
	/// <param name="finishAction"></param>
	public void CloseAnimWindow(UnityAction finishAction = null)
	{
		m_GachaAnim.SetTrigger("Out");
		//フェードの色を保存
		Color defaultCol = calvonor.SingletonMono<FadeManager>.instance.GetColor();
		//フェードの色を白色にする
		Color col = Color.white;
		calvonor.SingletonMono<FadeManager>.instance.SetColor(col);
		StartCoroutine(CoWaitAnim(() =>
		{
			calvonor.SingletonMono<FadeManager>.instance.On();
			if (finishAction != null)
			{
				// finishAction runs before this object and the skip button are destroyed.
				finishAction();
			}
			Destroy(gameObject);
			Destroy(m_DispSkipBtn.gameObject);

			//事前に消したフッターを再度表示
			calvonor.SingletonMono<FooterManager>.instance.SetType(FooterManager.Type.Ops);

			//退避した色に戻す
			calvonor.SingletonMono<FadeManager>.instance.Play(FadeManager.Type.IN, () => {
				calvonor.SingletonMono<FadeManager>.instance.SetColor(defaultCol);
			});
		}));
	}

	public bool IsLoadEnd()
	{
		// Starts true and ANDs in each loader, so a single unloaded picture makes the result
		// false.
		bool isFinish = true;
		isFinish &= m_BgLoader.isLoaded;
		isFinish &= m_CharaLoader.isLoaded;
		isFinish &= m_CharaEndLoader.isLoaded;
		return isFinish;
	}

	/// <summary>
	/// スキップボタンタップ時処理
	/// </summary>
	private void TapAnimSkipBtn()
	{
		if (m_isSkipActive)
		{
			m_isSkipActive = false;
			//SEの停止
			calvonor.SingletonMono<AudioManager>.instance.StopSe();
			// Stops both the wait for the draw and the button delay, so the natural end cannot
			// also call PlayGachaGetEndAnim.
			StopAllCoroutines();
			PlayGachaGetEndAnim();
		}
	}

	private void PlayGachaGetEndAnim()
	{
		//効果音を再生
		calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.GACHA_POSE, false);
		m_DispSkipBtn.SetAnimTrigger("Out");
		m_GachaAnim.Play("GachaEffectEnd");
        StartCoroutine(CoWaitAnim(() =>
        {
            m_AnimEndAction();
        }));
	}

    /// <summary>
    /// アニメーション終了を待つ
    /// </summary>
    /// <param name="CallBack"></param>
    /// <returns></returns>
    private IEnumerator CoWaitAnim(UnityAction CallBack = null)
    {
        // Skips one frame, then waits on layer 0 of m_GachaAnim before calling back.
        yield return null;
        yield return new WaitForAnimation(m_GachaAnim, 0);
        if (CallBack != null)
        {
            CallBack();
        }
    }

		/// <summary>
	/// ボタンタップ時の待ち時間
	/// </summary>
	/// <returns></returns>
	private IEnumerator CoChangeBtnActiveWait()
	{
		yield return new WaitForSeconds(m_BtnActiveWaitTime);
		m_DispSkipBtn.SetInteractable(true);
	}
}
