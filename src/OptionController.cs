/*
 * Runs the option screen. Start hides the network indicator and fades in, sets the footer and
 * music, seeds the UI manager with the stored option settings, prepares the dialog manager, then
 * binds one handler to each of the twelve button types. Every handler plays a sound effect first,
 * then opens a web view, opens a dialog, or leaves the scene. Back writes the edited settings into
 * GameDataManager before it fades out to Profile. Going to the title needs an OK in a confirmation
 * dialog first.
 */
using UnityEngine;
using UnityEngine.Events;
using calvonor;

/// <summary>
/// オプション編集コントローラー
/// </summary>
public class OptionController : MonoBehaviour {

	/// <summary>オプションのUI管理</summary>
	[SerializeField, Tooltip("オプションのUI管理")]
	private UiOptionManager m_UIOptionMng;

	/// <summary>オプションのダイアログ管理</summary>
	[SerializeField, Tooltip("オプションのダイアログ管理")]
	private OptionDialogManager m_OptionDialogMng;

	private void Start() {

		// The fade-in is not started here; it is handed to Undisp as a callback, so it runs
		// whenever Undisp invokes it.
		NetworkIndicator.instance.Undisp(() => {
			// フェードイン
			SingletonMono<FadeManager>.instance.Play(FadeManager.Type.IN);
		});

		// BGM再生
		SingletonMono<FooterManager>.instance.SetType(FooterManager.Type.Profile);
		SingletonMono<AudioManager>.instance.PlayBgm(BgmId.INVENTORY);

		// TapBackBtn later reads the edited values back with GetSettingData, so the UI manager
		// must be seeded before any button can be tapped.
		m_UIOptionMng.Init(GameDataManager.instance.optionSettingData);

		m_OptionDialogMng.Init();

		// Binding comes last, after both managers have run Init, because the handlers call into
		// them.
		InitUIBtn();
	}

	/// <summary>
	/// UIの初期化
	/// </summary>
	private void InitUIBtn() {

		// Each lambda only forwards to a private handler. Adding a button type needs a new
		// SetBtnTapAction line here.
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.Back, () => TapBackBtn());
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.Help, () => TapHelpBtn());
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.Migration, () => TapMigrationBtn());
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.Inquiry, () => TapInquiryBtn());
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.TOU, () => TapTOUBtn());
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.ChangeName, () => TapChangeNameBtn());
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.ChangeOsiMatsu, () => TapChangeOsiMatsuBtn());
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.SpecialCommercialCode, () => TapSpecialCommercialCodeBtn());
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.FundSettlementMethod, () => TapFundSettlementMethodBtn());
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.License, () => TapLicenseBtn());
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.Privacy, () => TapPrivacyBtn());
		m_UIOptionMng.SetBtnTapAction(UiOptionManager.ButtonType.GoTitle, () => TapGoTitleBtn());
	}

	/// <summary>
	/// 戻るボタンのアクション
	/// </summary>
	private void TapBackBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL);
		// This is the only path that copies the on-screen settings into GameDataManager.
		// TapGoTitleBtn changes scene without this call.
		GameDataManager.instance.SetOptionSettingData(m_UIOptionMng.GetSettingData());
		ChangeScane(SceneId.Profile);
	}

	/// <summary>
	/// ヘルプボタンのアクション
	/// </summary>
	private void TapHelpBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
		SingletonMono<WebviewManager>.instance.Open(CommonDefaines.HELP_URL);
	}

	/// <summary>サーバー間移行ボタンのアクション</summary>
	private void TapMigrationBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
		m_OptionDialogMng.OpenMigrationCodeDialog();
	}

	/// <summary>
	/// 問合せボタンのアクション
	/// </summary>
	private void TapInquiryBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
		SingletonMono<WebviewManager>.instance.Open(CommonDefaines.CONTACT_URL);
	}

	/// <summary>
	/// TOUボタンのアクション
	/// </summary>
	private void TapTOUBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
		SingletonMono<WebviewManager>.instance.Open(CommonDefaines.TERMS_OF_SERVICE_URL);
	}

	/// <summary>
	/// 名称変更ボタンのアクション
	/// </summary>
	private void TapChangeNameBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
		// The UI manager's SetCountDownBtn is passed as a method group for the dialog manager to
		// call back. The same callback is passed by TapChangeOsiMatsuBtn.
		m_OptionDialogMng.OpenDialogRegistrationInputName(m_UIOptionMng.SetCountDownBtn);
	}

	/// <summary>
	/// おし松変更ボタンのアクション
	/// </summary>
	private void TapChangeOsiMatsuBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
		m_OptionDialogMng.OpenDialogRegistrationSelectMatu(m_UIOptionMng.SetCountDownBtn);
	}

	/// <summary>
	/// 特商法表記のアクション
	/// </summary>
	private void TapSpecialCommercialCodeBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
		SingletonMono<WebviewManager>.instance.Open(CommonDefaines.TRADING_URL);
	}

	/// <summary>
	/// 資金決済法の表記のアクション
	/// </summary>
	private void TapFundSettlementMethodBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
		SingletonMono<WebviewManager>.instance.Open(CommonDefaines.FUND_SETTLEMENT_URL);
	}

	/// <summary>ライセンスのアクション</summary>
	private void TapLicenseBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
		SingletonMono<WebviewManager>.instance.Open(CommonDefaines.LICENSE_URL);
	}

	/// <summary>プライバシーポリシーのアクション</summary>
	private void TapPrivacyBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
		SingletonMono<WebviewManager>.instance.Open(CommonDefaines.PRIVACY_URL);
	}

	/// <summary>作品一覧ボタンのアクション</summary>
	private void TapGoTitleBtn() {
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);

		// A new dialog is created on every tap. Cancel has no handler, so it only closes the
		// dialog.
		SystemDialogOkCancel dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOkCancel();
		dialog.SetText("タイトルへ戻りますか？");
		// onOk only registers onClosed, so the scene change waits until the dialog raises onClosed
		// after OK, not at the OK press itself.
		dialog.onOk = () => {
			dialog.onClosed = () => {
				// Cleared before the Title load starts, so the value is already set when that
				// scene begins.
				GameDataManager.instance.isDispLogo = false;
				ChangeScane(SceneId.Title);
			};
		};
		dialog.Open();
	}

	/// <summary>シーン遷移</summary>
	private void ChangeScane(SceneId sceneId) {

		// フェードアウト
		SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () => {
			// 遷移先シーン
			soltazo.SceneManager.instance.LoadScene(sceneId);
		});
	}
}
