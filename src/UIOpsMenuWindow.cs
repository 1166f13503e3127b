/*
 * Drives the ops-scene menu window: one button and one notice icon per ButtonId. Initialize
 * installs OnBeginOpen and OnClosed as the open and close hooks. Open runs onBeginOpen, which
 * disables camera and touch input and the ops Menu button, binds every button to a scene change
 * and sets the icons. OpenInternal then waits for the open animation before enabling interaction.
 * Close only starts the close animation; OnWindowClose must then be invoked to run onClosed, which
 * restores input, and to apply m_CloseType. The overlay path closes at most once per Initialize,
 * guarded by m_IsOverlayPressable.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using calvonor;

public class UIOpsMenuWindow : MonoBehaviour {

	/// <summary>ボタンのID</summary>
	public enum ButtonId {
		/// <summary>
		/// Enum values double as indices into m_Buttons and m_NoticeIcons, so both inspector arrays
		/// must follow this order. For example, Shop = 3 selects m_Buttons[3].
		/// </summary>
		MatsuList,
		MatsuBox,
		Jiisiki,
		Shop,
		Gacha,
		Item,
		HelloWalk,
		Profile,
	}

	/// <summary>閉じる時の挙動</summary>
	public enum CloseType {
		/// <summary>Destoryする</summary>
		Destory,
		/// <summary>SetActive(false)にする</summary>
		Disable,
		/// <summary>何もしない ※開き直しが必要な場合に使用する</summary>
		Idle,
	}

	/// <summary>
	/// Hashed once so SetTrigger takes an int ID instead of hashing a string on every call.
	/// </summary>
	public static readonly int ANIM_TRIGGER_OPEN = Animator.StringToHash("In");
	public static readonly int ANIM_TRIGGER_CLOSE = Animator.StringToHash("Out");

	/// <summary>各ボタン</summary>
	[SerializeField, Tooltip("各ボタン")]
	private Button[] m_Buttons;
	/// <summary>通知アイコン</summary>
	[SerializeField, Tooltip("通知アイコン")]
	private GameObject[] m_NoticeIcons;
	/// <summary>プロフィールボタンイメージ</summary>
	[SerializeField, Tooltip("プロフィールボタンイメージ")]
	private Image m_ProfileButtonImage;
	/// <summary>アニメーター</summary>
	[SerializeField, Tooltip("アニメーター")]
	private Animator m_Animator;

	/// <summary>CanvasGroup</summary>
	public CanvasGroup canvasGroup {
		get {
			// キャッシュが無ければ取得
			if (m_CanvasGroup == null) {
				// The component is looked up lazily and cached in m_CanvasGroup.
				m_CanvasGroup = gameObject.GetComponent<CanvasGroup>();
				if (m_CanvasGroup == null) {
					// It is added when missing, so Open and Close can toggle interactable even on
					// a prefab without a CanvasGroup.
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
	private CloseType m_CloseType = CloseType.Destory;

	/// <summary>開く時の効果音</summary>
	[NonSerialized]
	public string openSeId = SeId.SYS_WND_OPEN;
	/// <summary>閉じる時の効果音</summary>
	[NonSerialized]
	public string closeSeId = SeId.SYS_WND_CLOSE;

	/// <summary>部分オーバーレイ閉じるを可能にするか</summary>
	private bool m_IsOverlayPressable = false;
	
	/// <summary>使用準備</summary>
	public void Initialize() {
		// m_IsOverlayPressable starts false, so overlay taps do nothing until Initialize has run.
		m_IsOverlayPressable = true;
		// Plain assignment replaces any handler set earlier instead of combining with it.
		onBeginOpen = OnBeginOpen;
		onClosed = OnClosed;
		closeSeId = SeId.SYS_CANCEL;
	}

	/// <summary>ボタンイベント設定</summary>
	public void SetButtonAction(ButtonId i_id, UnityEngine.Events.UnityAction i_onClick) {
		// AddListener appends without removing listeners added before. An id whose value is past
		// the array length throws IndexOutOfRangeException.
		m_Buttons[(int)i_id].onClick.AddListener(i_onClick);
	}

	/// <summary>通知アイコンのアクティブ状態を設定</summary>
	public void SetNoticeIconActive(ButtonId i_id, bool i_active) {
		m_NoticeIcons[(int)i_id].SetActive(i_active);
	}
	
	/// <summary>ボタン有効状態を設定</summary>
	public void SetButtonEnabled(ButtonId i_id, bool i_enabled) {
		// Toggles the Button component itself, not its interactable flag.
		m_Buttons[(int)i_id].enabled = i_enabled;
	}
	
	/// <summary>開く前</summary>
	private void OnBeginOpen() {
		// 操引きとタッチの機能を停止
		SingletonMono<OpsManager>.instance.isEnabledOperateCamera = false;
		// Paired with OnClosed, which turns both flags back on. Changing one side needs the
		// matching change on the other.
		SingletonMono<TouchManager>.instance.isEnabledTouch = false;

		// 操作UIの機能を停止
		SingletonMono<OpsUIManager>.instance.SetButtonEnabled(OpsUIManager.ButtonId.Menu, false);

		// マツリストに遷移
		SetButtonAction(ButtonId.MatsuList, () => {
			OnButtonClickSceneChange(SceneId.CharaList);
		});

		// 松箱に遷移
		SetButtonAction(ButtonId.MatsuBox, () => {
			OnButtonClickSceneChangeItemList(ItemListType.MBox);
		});

		// 自販機に遷移
		SetButtonAction(ButtonId.Jiisiki, () => {
			OnButtonClickSceneChangeItemList(ItemListType.Jiisiki);
		});

		// ショップに遷移
		SetButtonAction(ButtonId.Shop, () => {
			OnButtonClickSceneChange(SceneId.Shop);
		});

		// ガチャに遷移
		SetButtonAction(ButtonId.Gacha, () => {
			OnButtonClickSceneChange(SceneId.Gacha);
		});

		// アイテムに遷移
		SetButtonAction(ButtonId.Item, () => {
			OnButtonClickSceneChangeItemList(ItemListType.Item);
		});

		// ハローウォークに遷移
		SetButtonAction(ButtonId.HelloWalk, () => {
			OnButtonClickSceneChange(SceneId.HelloWalk);
		});

		// プロフィールに遷移
		SetButtonAction(ButtonId.Profile, () => {
			OnButtonClickSceneChange(SceneId.Profile);
		});

		// 通知アイコン設定
		SetNoticeIconActive(ButtonId.MatsuList, false);
		// Only MatsuBox, HelloWalk and Profile follow GameDataManager flags. The other five icons
		// are hidden on every open.
		SetNoticeIconActive(ButtonId.MatsuBox, GameDataManager.instance.isNoticeDtx);
		SetNoticeIconActive(ButtonId.Jiisiki, false);
		SetNoticeIconActive(ButtonId.Shop, false);
		SetNoticeIconActive(ButtonId.Gacha, false);
		SetNoticeIconActive(ButtonId.Item, false);
		SetNoticeIconActive(ButtonId.HelloWalk, GameDataManager.instance.isNoticeDispatch);
		SetNoticeIconActive(ButtonId.Profile, GameDataManager.instance.isNoticePresent);

		// Open also activates the object, but only after this hook; here it happens before the
		// open sound plays.
		gameObject.SetActive(true);
	}

	/// <summary>閉じた後</summary>
	private void OnClosed() {
		// 操引きとタッチの機能を再開
		SingletonMono<OpsManager>.instance.isEnabledOperateCamera = true;
		// Undoes exactly what OnBeginOpen disabled.
		SingletonMono<TouchManager>.instance.isEnabledTouch = true;

		// 操作UIの機能を再開
		SingletonMono<OpsUIManager>.instance.SetButtonEnabled(OpsUIManager.ButtonId.Menu, true);

		// メニューボタンの通知アイコンは再表示可能な場合のみ表示
		SingletonMono<OpsUIManager>.instance.SetActiveNoticeIcon(
		OpsUIManager.ButtonId.Menu,
		SingletonMono<OpsUIManager>.instance.isDispNoticeIcon);
	}

	/// <summary>ボタンクリック ※シーン遷移を行う</summary>
	public void OnButtonClickSceneChange(SceneId i_scene) {
		// シーン遷移時の演出設定
		SingletonMono<OpsManager>.instance.SetSceneChangeSetting();

		// 効果音
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);

		// フェードアウト
		SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () => {
			// The scene load waits for the fade-out callback, so the fade finishes before the
			// scene switch begins.
			soltazo.SceneManager.instance.LoadScene(i_scene);
		});
	}

	/// <summary>ボタンクリック ※シーン遷移を行う ※アイテムリスト専用</summary>
	public void OnButtonClickSceneChangeItemList(ItemListType i_type) {
		// アイテムリストに遷移する前準備
		GameDataManager.instance.startItemListType = i_type;
		// Both values are stored in GameDataManager before the transition starts, with Ops as the
		// next scene after the item list.
		GameDataManager.instance.nextSceneIdItemList = SceneId.Ops;

		// シーン遷移する
		OnButtonClickSceneChange(SceneId.ItemList);
	}

	/// <summary>プロフィールボタンのスプライト設定</summary>
	public void SetProfileButtonImage(UIPlaceUiOps i_uiPlace, MatsuType i_matsuType) {
		// This is a linear search where the first entry with the matching type wins. If nothing
		// matches, the previous sprite is kept.
		foreach (var info in i_uiPlace.profileButtonSpriteInfoList) {
			if (info.matsuType == i_matsuType) {
				m_ProfileButtonImage.sprite = info.sprite;
				break;
			}
		}
	}
	
	/// <summary>部分オーバーレイのタップ時イベント</summary>
	public void OnTapOverlay(UnityEngine.EventSystems.BaseEventData data) {

		// ボタンが複数同時に呼び出されないようにする
		if (!m_IsOverlayPressable) {
			// Only Initialize sets the flag back to true, so a second overlay tap during the close
			// animation is ignored.
			return;
		}
		m_IsOverlayPressable = false;

		Close();
	}

	/// <summary>開く</summary>
	public void Open() {
		// 操作禁止
		canvasGroup.interactable = false;

		// 開く前処理
		if (onBeginOpen != null) {
			onBeginOpen();
		}

		// 効果音再生
		if (!string.IsNullOrEmpty(openSeId)) {
			SingletonMono<AudioManager>.instance.PlaySe(openSeId);
		}

		gameObject.SetActive(true);
		// StartCoroutine needs an active GameObject, which is why SetActive(true) comes first.
		StartCoroutine(OpenInternal());
	}

	/// <summary>開く処理</summary>
	private IEnumerator OpenInternal() {
		// 開くアニメーション
		if (m_Animator != null) {
			// With no Animator, this whole block is skipped and interaction is enabled in the same
			// frame.
			m_Animator.SetTrigger(GetOpenAnimTrigger());

			// アニメーション開始直後はトランジションが行われていないため1フレーム待つ
			yield return null;

			yield return new WaitForAnimation(m_Animator);
		}

		// 操作許可
		this.canvasGroup.interactable = true;

		// 開いた後処理
		if (onOpened != null) {
			onOpened();
		}
	}

	/// <summary>閉じる</summary>
	public void Close() {
		// 操作禁止
		canvasGroup.interactable = false;

		// 閉じる前処理
		if (onBeginClose != null) {
			onBeginClose();
		}

		// 効果音再生
		if (!string.IsNullOrEmpty(closeSeId)) {
			SingletonMono<AudioManager>.instance.PlaySe(closeSeId);
		}

		// 閉じるアニメーションを再生
		// ※アニメーション終了時にOnWindowCloseが呼ばれない場合は、AnimationEventを使用しているか確認
		m_Animator.SetTrigger(GetCloseAnimTrigger());
	}

	/// <summary>ウインドウを閉じた時の処理</summary>
	public void OnWindowClose() {
		// 閉じた後処理
		if (onClosed != null) {
			onClosed();
		}

		// Idle has no case, so the object stays active and can be opened again.
		switch (m_CloseType) {
		case CloseType.Destory:
			GameObject.Destroy(this.gameObject);
			break;
		case CloseType.Disable:
			gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>ウインドウを開くアニメーショントリガー指定</summary>
	protected virtual int GetOpenAnimTrigger() {
		// Virtual so subclasses can choose other trigger hashes.
		return ANIM_TRIGGER_OPEN;
	}

	/// <summary>ウインドウを閉じるアニメーショントリガー指定</summary>
	protected virtual int GetCloseAnimTrigger() {
		return ANIM_TRIGGER_CLOSE;
	}
}
