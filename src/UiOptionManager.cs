/*
 * Fills the option screen's sliders and toggles from an OptionSettingData and sends slider moves
 * straight to AudioManager's volumes. Callers attach click handlers per ButtonType, and
 * GetSettingData reads the screen back out. Init must run before the sliders drive the audio,
 * because it is what adds those listeners. The name and favourite buttons are locked again on
 * every frame from GameDataManager's cool times.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using calvonor;

/// <summary>
/// オプションのUI管理
/// Shows the option settings (volumes heard at once while the sliders move, vibration, camera
/// reverse), wires the buttons and keeps the name and favourite change buttons shut during their
/// cool time.
/// </summary>
public class UiOptionManager : MonoBehaviour
{

	/// <summary>ボタンの種類</summary>
	public enum ButtonType
	{
		Back,
		Help,
		Migration,
		Inquiry,
		TOU,
		ChangeName,
		ChangeOsiMatsu,
		SpecialCommercialCode,
		FundSettlementMethod,
		License,
		Privacy,
		GoTitle,
	}

	[SerializeField, Tooltip("BGM音量スライダー")]
	private Slider m_BgmSlider;
	[SerializeField, Tooltip("SE音量スライダー")]
	private Slider m_SeSlider;
	[SerializeField, Tooltip("バイブレーショントグル")]
	private Toggle m_VibrationToggle;
	[SerializeField, Tooltip("カメラ反転トグル")]
	private Toggle m_CameraReverseToggle;

	[SerializeField, Tooltip("戻るボタン")]
	private Button m_BackBtn;
	[SerializeField, Tooltip("ヘルプボタン")]
	private Button m_HelpBtn;
	[SerializeField, Tooltip("引継ぎボタン")]
	private Button m_MigrationBtn;
	[SerializeField, Tooltip("お問い合わせボタン")]
	private Button m_InquiryBtn;
	[SerializeField, Tooltip("利用規約ボタン")]
	private Button m_TOUBtn;
	[SerializeField, Tooltip("名前変更ボタン")]
	private Button m_ChangeNameBtn;
	[SerializeField, Tooltip("推し松変更ボタン")]
	private Button m_ChangeOsiMatsuBtn;
	[SerializeField, Tooltip("特定商取引法ボタン")]
	private Button m_SpecialCommercialCodeBtn;
	[SerializeField, Tooltip("資金決済法ボタン")]
	private Button m_FundSettlementMethodBtn;
	[SerializeField, Tooltip("ライセンスボタン")]
	private Button m_LicenseBtn;
	[SerializeField, Tooltip("プライバシーポリシーボタン")]
	private Button m_PrivacyBtn;
	[SerializeField, Tooltip("タイトルへボタン")]
	private Button m_GoTitleBtn;

	[SerializeField, Tooltip("名前変更の残り時間テキスト")]
	private Text m_ChangeNameCountDownText;
	[SerializeField, Tooltip("推し松変更の残り時間テキスト")]
	private Text m_ChangeOsiMatsuCountDownText;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="settingData">表示する設定</param>
	public void Init(OptionSettingData settingData)
	{
		// The values are set before the listeners below are added, so loading the stored volumes
		// does not call back into AudioManager.
		m_BgmSlider.value = settingData.BgmVolume;
		m_SeSlider.value = settingData.SeVolume;
		m_VibrationToggle.isOn = settingData.Vibration;
		m_CameraReverseToggle.isOn = settingData.CameraReverse;

		// The volumes change live while the slider moves, whether or not the settings are later
		// saved.
		m_BgmSlider.onValueChanged.AddListener((value) =>
		{
			SingletonMono<AudioManager>.instance.bgmVolume = value;
		});
		m_SeSlider.onValueChanged.AddListener((value) =>
		{
			SingletonMono<AudioManager>.instance.seVolume = value;
		});

		// Applies the lock state at once, so the screen does not show the change buttons open
		// until the first Update.
		SetCountDownBtn();
	}

	/// <summary>ボタンのアクションを設定</summary>
	public void SetBtnTapAction(ButtonType type, UnityAction action)
	{
		// AddListener adds to any handler already set for the same button, so two calls for one
		// type run both actions on a click.
		GetButton(type).onClick.AddListener(action);
	}

	/// <summary>画面の設定を取得 ※毎回新しいデータを返す</summary>
	public OptionSettingData GetSettingData()
	{
		// A new instance, so GameDataManager.SetOptionSettingData sees a change and saves it.
		OptionSettingData settingData = new OptionSettingData();
		// These are the same slider values the listeners have already pushed to AudioManager.
		settingData.BgmVolume = m_BgmSlider.value;
		settingData.SeVolume = m_SeSlider.value;
		settingData.Vibration = m_VibrationToggle.isOn;
		settingData.CameraReverse = m_CameraReverseToggle.isOn;
		return settingData;
	}

	/// <summary>名前・推し松変更ボタンをクールタイムに合わせる</summary>
	public void SetCountDownBtn()
	{
		UpdateCountDown(m_ChangeNameBtn, m_ChangeNameCountDownText, Singleton<GameDataManager>.instance.changeNameCoolTime);
		UpdateCountDown(m_ChangeOsiMatsuBtn, m_ChangeOsiMatsuCountDownText, Singleton<GameDataManager>.instance.changeFavoriteMatsuCoolTime);
	}

	private void Update()
	{
		// The cool times run on the real clock, so the buttons open again by themselves.
		SetCountDownBtn();
	}

	/// <summary>クールタイム中はボタンを押せなくし、残り時間を表示</summary>
	private void UpdateCountDown(Button button, Text text, float coolTime)
	{
		// A cool time of zero or below means the change is allowed, and the countdown text is
		// hidden.
		bool isCoolTime = coolTime > 0.0f;
		button.interactable = !isCoolTime;
		text.gameObject.SetActive(isCoolTime);
		if (isCoolTime)
		{
			// Rounding up keeps a locked button from showing 00:00:00; for example, 0.2 seconds
			// shows 00:00:01, and 3725.4 becomes 3726, which shows 01:02:06.
			System.TimeSpan time = System.TimeSpan.FromSeconds(Mathf.CeilToInt(coolTime));
			// Using TotalHours lets the hours pass 24, so 90000 seconds shows 25:00:00 rather than
			// wrapping to 01:00:00.
			text.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}
	}

	/// <summary>種類のボタンを取得</summary>
	private Button GetButton(ButtonType type)
	{
		switch (type)
		{
		case ButtonType.Back:					return m_BackBtn;
		case ButtonType.Help:					return m_HelpBtn;
		case ButtonType.Migration:				return m_MigrationBtn;
		case ButtonType.Inquiry:				return m_InquiryBtn;
		case ButtonType.TOU:					return m_TOUBtn;
		case ButtonType.ChangeName:				return m_ChangeNameBtn;
		case ButtonType.ChangeOsiMatsu:			return m_ChangeOsiMatsuBtn;
		case ButtonType.SpecialCommercialCode:	return m_SpecialCommercialCodeBtn;
		case ButtonType.FundSettlementMethod:	return m_FundSettlementMethodBtn;
		case ButtonType.License:				return m_LicenseBtn;
		case ButtonType.Privacy:				return m_PrivacyBtn;
		// Every value not listed above, including GoTitle or an integer cast to ButtonType, gives
		// the title button.
		default:								return m_GoTitleBtn;
		}
	}
}
