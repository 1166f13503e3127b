/*
 * Drives the ops screen's overlay. Initialize sizes the capture-range object from master config,
 * tints the player icon for the favorite type and hides the menu notice badge; callers then push
 * card counts, button handlers and flags through the id-keyed setters. Buttons and notice icons
 * are looked up on each call from the serialized UIPlaceUiOps, so an id with no mapping is
 * silently ignored. The menu and event windows are cloned from serialized templates on demand and
 * kept in fields, which the open, close and notice methods test before use.
 */
using UnityEngine;
using UnityEngine.UI;
using calvonor;

/// <summary>
/// ops用UIを管理するクラスです.
/// </summary>
public class OpsUIManager : SingletonMono<OpsUIManager>
{
	/// <summary>お知らせアイコン表示フラグ.</summary>
	public bool isDispNoticeIcon { set; get; }

	/// <summary>
	/// Keys into both GetButton and GetNoticeIcon; a new member needs a case in each, or every
	/// setter will quietly skip it.
	/// </summary>
	public enum ButtonId
	{
		Menu,
	}

	/// <summary>
	/// 初期化します.
	/// </summary>
	public void Initialize()
	{
		// The config value is a percentage: 150 gives 1.5, and the float cast keeps the fraction
		// that integer division would drop.
		float captureScale = (float)MasterDataManager.instance.cfgCaptureRangeOps / 100f;
		// Only x and z are scaled, so the range widens on the ground plane while its height stays
		// 1.
		m_CaptureRange.transform.localScale = new Vector3(captureScale, 1, captureScale);

		m_PlayerIcon.SetMatsuType(GameDataManager.instance.favoriteMatsuType);

		SetActiveNoticeIcon(ButtonId.Menu, false);
	}

	/// <summary>
	/// 所持カード数を設定します.
	/// </summary>
	/// <param name="i_type">カードタイプ.</param>
	/// <param name="i_num">カード数.</param>
	public void SetCardNum(BattleCardManager.CardType i_type, int i_num)
	{
		Text cardNumText = null;
		// Each card type maps to its own text; any other value returns without touching the
		// display.
		switch (i_type)
		{
			case BattleCardManager.CardType.Rock:
				cardNumText = m_UiPlaceUiOps.cardGuText;
				break;
			case BattleCardManager.CardType.Scissors:
				cardNumText = m_UiPlaceUiOps.cardChokiText;
				break;
			case BattleCardManager.CardType.Paper:
				cardNumText = m_UiPlaceUiOps.cardPaText;
				break;
			default:
				return;
		}
		// A count of 3 shows as "x3".
		cardNumText.text = "x" + i_num.ToString();
	}

	/// <summary>
	/// 所持カード数を設定します.
	/// </summary>
	/// <param name="i_rock">Rockの枚数.</param>
	/// <param name="i_scissors">Scissorsの枚数.</param>
	/// <param name="i_paper">Paperの枚数.</param>
	public void SetCardNum(int i_rock, int i_scissors, int i_paper)
	{
		SetCardNum(BattleCardManager.CardType.Rock, i_rock);
		SetCardNum(BattleCardManager.CardType.Scissors, i_scissors);
		SetCardNum(BattleCardManager.CardType.Paper, i_paper);
	}

	/// <summary>
	/// ボタンを取得します.
	/// </summary>
	/// <param name="i_id">ボタンID.</param>
	/// <returns>ボタン.</returns>
	private Button GetButton(ButtonId i_id)
	{
		// Returns null for ids without a case, and every caller checks for that before using the
		// result.
		switch (i_id)
		{
			case ButtonId.Menu:
				return m_UiPlaceUiOps.menuButton;
		}
		return null;
	}

	/// <summary>
	/// ボタンを押された時の処理を設定します.
	/// </summary>
	/// <param name="i_id">ボタンID.</param>
	/// <param name="i_onClick">イベント処理.</param>
	public void SetButtonAction(ButtonId i_id, UnityEngine.Events.UnityAction i_onClick)
	{
		Button button = GetButton(i_id);
		// UnityEvent listeners accumulate, so calling this twice for the same id registers the
		// handler twice.
		if (button)
		{
			GetButton(i_id).onClick.AddListener(i_onClick);
		}
	}

	/// <summary>
	/// ボタンの有効を設定します.
	/// </summary>
	/// <param name="i_id">ボタンID.</param>
	/// <param name="i_enabled">有効.</param>
	public void SetButtonEnabled(ButtonId i_id, bool i_enabled)
	{
		Button button = GetButton(i_id);
		if (button)
		{
			// Toggles the Button component itself; SetButtonInteractable instead leaves the
			// component running and changes only its interactable flag.
			button.enabled = i_enabled;
		}
	}

	/// <summary>
	/// ボタンのインタラクトを設定します.
	/// </summary>
	/// <param name="i_id">ボタンID.</param>
	/// <param name="i_interactable">インタラクトの有効.</param>
	public void SetButtonInteractable(ButtonId i_id, bool i_interactable)
	{
		Button button = GetButton(i_id);
		if (button)
		{
			button.interactable = i_interactable;
		}
	}

	/// <summary>
	/// お知らせアイコンを取得します.
	/// </summary>
	/// <param name="i_id">ボタンID.</param>
	/// <returns>お知らせアイコン.</returns>
	private GameObject GetNoticeIcon(ButtonId i_id)
	{
		switch (i_id)
		{
			case ButtonId.Menu:
				return m_UiPlaceUiOps.menuNoticeIcon;
		}
		return null;
	}

	/// <summary>
	/// お知らせアイコンのアクティブを設定します.
	/// </summary>
	/// <param name="i_id">ボタンID.</param>
	/// <param name="i_active">アクティブ.</param>
	public void SetActiveNoticeIcon(ButtonId i_id, bool i_active)
	{
		GameObject noticeIcon = GetNoticeIcon(i_id);
		if (noticeIcon)
		{
			noticeIcon.SetActive(i_active);
		}
	}

	/// <summary>
	/// 射程範囲のアクティブを設定します.
	/// </summary>
	/// <param name="i_active">アクティブ.</param>
	public void SetActiveCaptureRange(bool i_active)
	{
		m_CaptureRange.SetActive(i_active);
	}

	/// <summary>
	/// 射程範囲GameObjectを取得します.
	/// </summary>
	/// <returns>射程範囲GameObject.</returns>
	public GameObject GetCaptureRange()
	{
		return m_CaptureRange;
	}

	/// <summary>
	/// プレイヤーアイコンのアクティブを設定します.
	/// </summary>
	/// <param name="i_active">アクティブ.</param>
	public void SetActivePlayerIcon(bool i_active)
	{
		m_PlayerIconParent.SetActive(i_active);
	}

	/// <summary>
	/// プレイヤーアイコンGameObjectを取得します.
	/// </summary>
	/// <returns>プレイヤーアイコンGameObject.</returns>
	public GameObject GetPlayerIcon()
	{
		return m_PlayerIconParent;
	}

	/// <summary>メニューウインドウのオープン.</summary>
	public void OpenMenuWindow()
	{
		// A window is created only when none is held. Unity's bool test also treats a destroyed
		// instance as absent, so a window that has been destroyed is rebuilt on the next open.
		if (!m_MenuWindow)
		{
			m_MenuWindow = Instantiate(m_MenuWindowBase);
			m_MenuWindow.Initialize();
			m_MenuWindow.SetProfileButtonImage(m_UiPlaceUiOps, GameDataManager.instance.favoriteMatsuType);

			// The menu badge stays hidden while a window is held; SetNoticeIconMenuWindow shows it
			// again only once no window is held.
			SetActiveNoticeIcon(ButtonId.Menu, false);

			m_MenuWindow.Open();
		}
	}

	/// <summary>メニューウインドウのクローズ.</summary>
	public void CloseMenuWindow()
	{
		if (m_MenuWindow)
		{
			m_MenuWindow.Close();
		}
	}

	/// <summary>
	/// メニューウィンドウのお知らせアイコンを設定します.
	/// </summary>
	public void SetNoticeIconMenuWindow()
	{
		if (m_MenuWindow)
		{
			// Only an existing window gets its per-item badges; the outer menu badge below is
			// updated either way.
			m_MenuWindow.SetNoticeIconActive(UIOpsMenuWindow.ButtonId.MatsuBox, GameDataManager.instance.isNoticeDtx);
			m_MenuWindow.SetNoticeIconActive(UIOpsMenuWindow.ButtonId.Profile, GameDataManager.instance.isNoticePresent);
			m_MenuWindow.SetNoticeIconActive(UIOpsMenuWindow.ButtonId.HelloWalk, GameDataManager.instance.isNoticeDispatch);
		}
		// メニューが開いている場合は非表示、それ以外は設定通りに
		SetActiveNoticeIcon(ButtonId.Menu, isDispNoticeIcon && m_MenuWindow == null);
	}

	/// <summary>
	/// イベントウインドウを開く.
	/// </summary>
	/// <param name="eventId"></param>
	public void OpenEventWindow(int eventId)
	{
		// A held window is reused when it shows the same event. For a different id it is destroyed
		// and rebuilt, so its banner and items reload for the new id. Either way Open runs.
		if (m_EventWindow == null || m_EventWindow.eventId != eventId)
		{
			// 別の内容で初期化する場合は一度削除する
			if (m_EventWindow != null)
			{
				DestroyObject(m_EventWindow.gameObject);
			}
			m_EventWindow = Instantiate(m_EventWindowBase);
			m_EventWindow.Setup(eventId);
		}
		m_EventWindow.Open();
	}

	/// <summary>
	/// イベントウインドウを閉じる.
	/// </summary>
	public void CloseEventWindow()
	{
		if (m_EventWindow)
		{
			m_EventWindow.Close();
		}
	}

	/// <summary>
	/// イベントバナーをセットアップします.
	/// </summary>
	/// <param name="eventId">バナー表示対象のイベントID.</param>
	/// <param name="onClickBanner">バナーをタップした時の処理.</param>
	public void SetupEventBanner(int eventId, System.Action<int> onClickBanner)
	{
		// The callback is stored before Setup starts loading, so it is already in place when the
		// banner button appears.
		m_UiPlaceUiOps.uiEventBanner.onClickBanner = onClickBanner;
		m_UiPlaceUiOps.uiEventBanner.Setup(eventId);
	}

	/// <summary>
	/// 所有スキルをセットアップする.
	/// </summary>
	public void SetupActiveSkill()
	{
		m_UiPlaceUiOps.uiActiveSkill.Setup(GameDataManager.instance.GetActiveSkillListForOps());
	}

	/// <summary>
	/// gpsアラート表示.
	/// </summary>
	public void OpenGpsNoSignalAlert()
	{
		// Checking activeSelf means repeated calls while the alert is already up do not reopen it;
		// CloseGpsNoSignalAlert mirrors this.
		if (!m_GpsNoSignalAlert.gameObject.activeSelf)
		{
			m_GpsNoSignalAlert.Open();
		}
	}

	/// <summary>
	/// gpsアラート非表示.
	/// </summary>
	public void CloseGpsNoSignalAlert()
	{
		if (m_GpsNoSignalAlert.gameObject.activeSelf)
		{
			m_GpsNoSignalAlert.Close();
		}
	}

	// コントロール
	[SerializeField, Tooltip("捕獲範囲")]
	private GameObject m_CaptureRange;
	[Tooltip("プレイヤーアイコン親")]
	[SerializeField]
	private GameObject m_PlayerIconParent;
	[SerializeField, Tooltip("プレイヤーアイコン")]
	private PlayerIconObject m_PlayerIcon;

	[SerializeField, Tooltip("UiOPSのUI")]
	private UIPlaceUiOps m_UiPlaceUiOps;
	[SerializeField, Tooltip("メニューウィンドウ")]
	private UIOpsMenuWindow m_MenuWindowBase;
	/// <summary>
	/// Live clone of m_MenuWindowBase made by OpenMenuWindow; null until the first open.
	/// </summary>
	private UIOpsMenuWindow m_MenuWindow;
	[Tooltip("イベントウインドウ")]
	[SerializeField]
	private UIOpsEventWindow m_EventWindowBase;
	/// <summary>
	/// Live clone of m_EventWindowBase; OpenEventWindow compares its eventId to decide whether to
	/// rebuild.
	/// </summary>
	private UIOpsEventWindow m_EventWindow;
	[SerializeField, Tooltip("GPSシグナル警告ウインドウ")]
	private GpsNoSignalAlert m_GpsNoSignalAlert;
}
