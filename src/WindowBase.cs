using UnityEngine;
using System;
using System.Collections;
using calvonor;

/// <summary>
/// ウインドウの基底
/// Open plays the open sound and animation and locks input until it ends; Close plays the close
/// sound and animation, then runs onClosed and destroys or disables the window.
/// </summary>
public class WindowBase : MonoBehaviour
{

	/// <summary>閉じる時の挙動</summary>
	public enum CloseType
	{
		/// <summary>Destroyする</summary>
		Destroy,
		/// <summary>SetActive(false)にする</summary>
		Disable,
	}

	/// <summary>開くアニメーショントリガー</summary>
	public static readonly int ANIM_TRIGGER_OPEN = Animator.StringToHash("In");
	/// <summary>閉じるアニメーショントリガー</summary>
	public static readonly int ANIM_TRIGGER_CLOSE = Animator.StringToHash("Out");

	/// <summary>アニメーター</summary>
	[SerializeField, Tooltip("アニメーター")]
	private Animator m_Animator;

	/// <summary>CanvasGroup</summary>
	public CanvasGroup canvasGroup
	{
		get
		{
			// キャッシュが無ければ取得、無ければ追加
			if (m_CanvasGroup == null)
			{
				m_CanvasGroup = gameObject.GetComponent<CanvasGroup>();
				if (m_CanvasGroup == null)
				{
					m_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
				}
			}
			return m_CanvasGroup;
		}
	}
	/// <summary>CanvasGroup</summary>
	private CanvasGroup m_CanvasGroup;

	/// <summary>開く直前のイベント</summary>
	public Action onBeginOpen { get; set; }
	/// <summary>開いた直後のイベント</summary>
	public Action onOpened { get; set; }
	/// <summary>閉じる直前のイベント</summary>
	public Action onBeginClose { get; set; }
	/// <summary>閉じた直後のイベント</summary>
	public Action onClosed { get; set; }

	/// <summary>ウインドウを閉じた時の挙動</summary>
	public CloseType closeType { get; set; }

	/// <summary>開く時の効果音</summary>
	[NonSerialized]
	public string openSeId = SeId.SYS_WND_OPEN;
	/// <summary>閉じる時の効果音</summary>
	[NonSerialized]
	public string closeSeId = SeId.SYS_WND_CLOSE;

	/// <summary>開く</summary>
	public virtual void Open()
	{
		// 操作禁止
		canvasGroup.interactable = false;

		// 開く前処理
		if (onBeginOpen != null)
		{
			onBeginOpen();
		}

		// 効果音再生
		if (!string.IsNullOrEmpty(openSeId))
		{
			SingletonMono<AudioManager>.instance.PlaySe(openSeId);
		}

		// The coroutine needs an active object, so SetActive comes before StartCoroutine.
		gameObject.SetActive(true);
		StartCoroutine(OpenInternal());
	}

	/// <summary>閉じる</summary>
	public virtual void Close()
	{
		// 操作禁止
		canvasGroup.interactable = false;

		// 閉じる前処理
		if (onBeginClose != null)
		{
			onBeginClose();
		}

		// 効果音再生
		if (!string.IsNullOrEmpty(closeSeId))
		{
			SingletonMono<AudioManager>.instance.PlaySe(closeSeId);
		}

		StartCoroutine(CloseInternal());
	}

	/// <summary>開く処理</summary>
	private IEnumerator OpenInternal()
	{
		// 開くアニメーション
		if (m_Animator != null)
		{
			m_Animator.SetTrigger(ANIM_TRIGGER_OPEN);
			// アニメーション開始直後はトランジションが行われていないため1フレーム待つ
			yield return null;
			yield return new WaitForAnimation(m_Animator, 0);
		}

		// 操作許可
		canvasGroup.interactable = true;

		// 開いた後処理
		if (onOpened != null)
		{
			onOpened();
		}
	}

	/// <summary>閉じる処理</summary>
	private IEnumerator CloseInternal()
	{
		// 閉じるアニメーション
		if (m_Animator != null)
		{
			m_Animator.SetTrigger(ANIM_TRIGGER_CLOSE);
			yield return null;
			yield return new WaitForAnimation(m_Animator, 0);
		}

		// 閉じた後処理
		if (onClosed != null)
		{
			onClosed();
		}

		switch (closeType)
		{
		case CloseType.Destroy:
			Destroy(gameObject);
			break;
		case CloseType.Disable:
			gameObject.SetActive(false);
			break;
		}
	}
}
