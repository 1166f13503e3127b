/*
 * Handles title-screen taps with a four-state machine. SetActiveTap(true) plays the tap prompt's
 * In animation and only when it finishes enables the tap area and the migration and cache-clear
 * buttons. OnTap disables them at once, plays Out, and fires onTap once that animation is done.
 * Migration and cache-clear clicks are forwarded to their Action fields when set.
 */
using System;
using System.Collections;
using calvonor;
using UnityEngine;
using UnityEngine.UI;

public class UiTitle : MonoBehaviour
{
    [Tooltip("タップエリア")]
	[SerializeField]
	Image m_TapArea;

    [SerializeField]
	[Tooltip("タップオブジェクト")]
    private Animator m_TapAnimator;

	[Tooltip("プレイヤーIDグループ")]
	[SerializeField]
	GameObject m_GroupPlayerId;

	[Tooltip("プレイヤーIDテキスト")]
	[SerializeField]
	Text m_PlayerIdText;

	[Tooltip("バージョンテキスト")]
	[SerializeField]
	Text m_VersionText;

	[SerializeField]
	[Tooltip("引き継ぎボタン")]
	Button m_MigrationButton = null;

	[Tooltip("キャッシュクリアボタン")]
	[SerializeField]
	Button m_CacheClearButton = null;

    /// <summary>
    /// タップ演出が終わった時に呼ばれます.
    /// </summary>
    public Action onTap;

	public Action onClickMigration;

	public Action onClickCacheClear;

    /// <summary>
    /// Activate and Deactivate are the in-flight states while PlayTapIn or PlayTapOut runs; Active
    /// and Deactive are their resting ends.
    /// </summary>
    private TapState m_TapState = TapState.Deactive;

    /// <summary>
    /// タップの状態
    /// </summary>
    private enum TapState
    {
        None,

        Deactive,

        Activate,

        Active,

        Deactivate,
    }



    // アニメータのハッシュ
    public static readonly int ANIM_TRIGGER_IN = Animator.StringToHash("In");
    public static readonly int ANIM_TRIGGER_OUT = Animator.StringToHash("Out");

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Awake()
    {
        // Starts with input off and the prompt hidden until SetActiveTap(true).
        m_TapState = TapState.Deactive;

        // タップが無効になってる
        m_TapArea.raycastTarget = false;

		m_MigrationButton.interactable = false;
		m_CacheClearButton.interactable = false;

		m_TapAnimator.gameObject.SetActive(false);
    }

	/// <summary>
	/// プレイヤーIDを設定.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	public void SetPlayerId(int playerId)
	{
		// The invalid id hides the whole id group instead of showing that value.
		if (CommonDefaines.INVALID_PLAYER_ID != playerId)
		{
			m_GroupPlayerId.SetActive(true);
			m_PlayerIdText.text = playerId.ToString();
		}
		else
		{
			m_GroupPlayerId.SetActive(false);
		}
	}

	/// <summary>
	/// バージョンを設定.
	/// </summary>
	/// <param name="version">Version.</param>
	public void SetVersion(string version)
	{
		m_VersionText.text = version;
	}

	/// <summary>
	/// タップ時送られるイベント
	/// </summary>
	public void OnTap()
	{
        SingletonMono<AudioManager>.instance.StopSe();
        SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_GAME_START);
		// Input is cut off right away, before the out animation, so a second tap cannot start it
		// again.
		SetActiveTap(false);
	}



	public void OnClickMigration()
	{
		if (onClickMigration != null)
		{
			onClickMigration();
		}
	}

	public void OnClickCacheClear()
	{
		if (onClickCacheClear != null)
		{
			onClickCacheClear();
		}
	}

    /// <summary>
    /// タップUIの有効設定.
    /// </summary>
    /// <param name="bActive">If set to <c>true</c> b active.</param>
    public void SetActiveTap(bool bActive)
    {
        if (bActive)
        {
			// Ignored while the prompt is already shown or appearing, so repeated calls start only
			// one PlayTapIn.
			if (m_TapState != TapState.Active && m_TapState != TapState.Activate )
			{
				m_TapState = TapState.Activate;
				StartCoroutine(PlayTapIn());
			}
        }
        else
        {
            // Input is disabled before the animation so nothing is clickable during the Out
            // transition.
            if (m_TapState != TapState.Deactive && m_TapState != TapState.Deactivate)
            {
                m_TapArea.raycastTarget = false;

                m_MigrationButton.interactable = false;
                m_CacheClearButton.interactable = false;

                m_TapState = TapState.Deactivate;
                StartCoroutine(PlayTapOut());
            }
        }
    }



    /// <summary>
    /// タップ表示を有効にする.
    /// </summary>
    private IEnumerator PlayTapIn()
    {
        m_TapAnimator.gameObject.SetActive(true);

        m_TapAnimator.ResetTrigger(ANIM_TRIGGER_IN);
        m_TapAnimator.ResetTrigger(ANIM_TRIGGER_OUT);

        // Rewinds the animator so the In transition starts from the beginning even after an
        // earlier run.
        m_TapAnimator.SetTime(0);
        m_TapAnimator.SetTrigger(ANIM_TRIGGER_IN);
        // One frame lets the Animator act on the trigger before waiting for the animation to end.
        yield return null;
        yield return new WaitForAnimation(m_TapAnimator);

        // Input opens only after the In animation finishes.
        m_TapArea.raycastTarget = true;

        m_MigrationButton.interactable = true;
        m_CacheClearButton.interactable = true;
        
        m_TapState = TapState.Active;
    }



    /// <summary>
    /// タップ表示を無効にする.
    /// </summary>
    private IEnumerator PlayTapOut()
    {
        m_TapAnimator.SetTrigger(ANIM_TRIGGER_OUT);
        // Fixed 0.3 s wait before the animation state is checked.
        yield return new WaitForSeconds(0.3f);
        yield return new WaitForAnimation(m_TapAnimator);

        m_TapState = TapState.Deactive;
        m_TapAnimator.gameObject.SetActive(false);

        // onTap fires last, after the prompt is hidden and the state is Deactive.
        if (onTap != null)
        {
            onTap();
        }
    }

	public void SetDispMigrationButton(bool flag)
	{
		m_MigrationButton.gameObject.SetActive(flag);
	}
}
