/*
 * Shows a store's name and description and closes either on tap or after CLOSE_TIME_SEC. The hooks
 * set in Initialize disable camera and touch input on open and restore them on close. OnOpened
 * starts the timer coroutine, which raises m_DoClose. Update sees that flag and calls Close from
 * the regular frame loop. A tap stops the timer and closes straight away.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using calvonor;

public class UIStoreInfoWindow : WindowBase {

	/// <summary>店舗名</summary>
	[SerializeField, Tooltip("店舗名")]
	private Text m_TextName;
	/// <summary>説明</summary>
	[SerializeField, Tooltip("説明")]
	private Text m_TextDescription;

	/// <summary>自動で閉じる</summary>
	private static readonly float CLOSE_TIME_SEC = 5.0f;

	/// <summary>閉じる</summary>
	private bool m_DoClose = false;

	/// <summary>
	/// This handle is kept so OnTap can stop the timer before it raises m_DoClose.
	/// </summary>
	private Coroutine m_CoCloseCheck = null;

	public void Initialize() {
		// ウインドウを開くイベント設定
		onBeginOpen = OnBeginOpen;
		onOpened = OnOpened;
		onClosed = OnClosed;
	}

	/// <summary>店名設定</summary>
	public void SetName(string i_name) {
		// A null or empty name hides the Text object instead of showing a blank line.
		if (string.IsNullOrEmpty(i_name)) {
			m_TextName.gameObject.SetActive(false);
		} else {
			m_TextName.gameObject.SetActive(true);
			m_TextName.text = i_name;
		}
	}

	/// <summary>店説明設定</summary>
	public void SetDescription(string i_description) {
		if (string.IsNullOrEmpty(i_description)) {
			m_TextDescription.gameObject.SetActive(false);
		} else {
			m_TextDescription.gameObject.SetActive(true);
			m_TextDescription.text = i_description;
		}
	}

	/// <summary>開く前に呼ばれる処理</summary>
	private void OnBeginOpen() {
		SingletonMono<OpsManager>.instance.isEnabledOperateCamera = false;
		SingletonMono<TouchManager>.instance.isEnabledTouch = false;
	}

	/// <summary>開いた後に呼ばれる処理</summary>
	private void OnOpened() {
		// 指定秒数経過で閉じるかチェック
		m_CoCloseCheck = StartCoroutine(CoCloseCheck());
	}

	/// <summary>閉じた後に呼ばれる処理</summary>
	private void OnClosed() {
		SingletonMono<OpsManager>.instance.isEnabledOperateCamera = true;
		SingletonMono<TouchManager>.instance.isEnabledTouch = true;
	}

	public void Update() {
		// The flag is cleared right after Close, so one timeout produces a single Close call.
		if (!m_DoClose) {
			return;
		}

		Close();
		m_DoClose = false;
	}

	/// <summary>ウインドウのタップイベント</summary>
	public void OnTap(UnityEngine.EventSystems.BaseEventData data) {

		// 自動で閉じる処理を止める
		if (m_CoCloseCheck != null) {
			// Stopping the timer here keeps it from requesting another Close later.
			StopCoroutine(m_CoCloseCheck);
			m_CoCloseCheck = null;
		}

		Close();
	}

	/// <summary>指定秒数経過したら自動で閉じる</summary>
	private IEnumerator CoCloseCheck() {
		// Elapsed time is summed from deltaTime. At about 0.0167 s per frame (60 fps), time
		// reaches 5.0 after roughly 300 frames and the loop breaks.
		float time = 0.0f;
		while (true) {
			time += Time.deltaTime;
			if (time >= CLOSE_TIME_SEC) {
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		m_DoClose = true;
	}
}
