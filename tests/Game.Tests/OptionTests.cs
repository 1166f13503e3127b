using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Options: the Option scene reached from the footer's profile; volumes, vibration
/// and camera reverse saved on Back and applied at the next boot; name and favourite changed through the
/// option dialogs (cool times lock the buttons); links through WebviewManager; back to the title.
/// </summary>
[Collection("Server")]
public class OptionTests
{
	public OptionTests(GameServerFixture server)
	{
	}

	/// <summary>Waits until the fade-in has uncovered the screen (a player taps only then).</summary>
	internal static void Shown()
	{
		Assert.True(GameRun.Until(() => FadeManager.instance.GetColor().a == 0f), "the screen did not fade in");
	}

	/// <summary>From the Ops map, past its first tutorial, to the footer's profile, as a player goes there.</summary>
	internal static void ToProfile()
	{
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		OpsTests.TapThrough(GameRun.Opened<Tutorial>());
		Shown();
		GameRun.Field<Button>(FooterManager.instance, "m_ProfileButton").onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Profile));
		Shown();
	}

	/// <summary>From the Ops map: profile, option.</summary>
	internal static UiOptionManager ToOption()
	{
		ToProfile();
		Object.FindObjectOfType<UiProfile>().OnClickOption();
		Assert.True(GameRun.UntilScene(SceneId.Option));
		Shown();
		return Object.FindObjectOfType<UiOptionManager>();
	}

	static float Mixer(string name)
	{
		float value;
		Assert.True(GameRun.Field<AudioMixer>(AudioManager.instance, "m_Mixer").GetFloat(name, out value));
		return value;
	}

	[Fact]
	public void SettingsSavedOnBackAreAppliedAtTheNextBoot()
	{
		GameRun.RegisterNewPlayer();
		UiOptionManager ui = ToOption();
		// A new install shows the defaults.
		Assert.Equal(0.5f, GameRun.Field<Slider>(ui, "m_BgmSlider").value);
		Assert.True(GameRun.Field<Toggle>(ui, "m_VibrationToggle").isOn);

		// The sliders are heard at once; silence is -80 dB, not minus infinity.
		GameRun.Field<Slider>(ui, "m_BgmSlider").value = 0f;
		GameRun.Field<Slider>(ui, "m_SeSlider").value = 0.1f;
		Assert.Equal(-80f, Mixer("VolumeOfBgm"));
		Assert.Equal(-20f, Mixer("VolumeOfSe"), 3);
		GameRun.Field<Toggle>(ui, "m_VibrationToggle").isOn = false;
		GameRun.Field<Toggle>(ui, "m_CameraReverseToggle").isOn = true;
		GameRun.Field<Button>(ui, "m_BackBtn").onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Profile));

		// A fresh start: nothing kept in memory, the boot reads the saved settings and applies them.
		typeof(GameDataManager).GetField("m_OptionSettingData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameDataManager.instance, null);
		GameRun.Boot();
		Assert.True(GameRun.UntilScene(SceneId.Title));
		Assert.Equal(0f, AudioManager.instance.bgmVolume);
		Assert.Equal(0.1f, AudioManager.instance.seVolume);
		Assert.Equal(-80f, Mixer("VolumeOfBgm"));
		OptionSettingData data = GameDataManager.instance.GetOptionSettingData();
		Assert.False(data.Vibration);
		Assert.True(data.CameraReverse);
	}

	[Fact]
	public void NameAndFavouriteChangeThroughTheOptionDialogsAndCoolTimesLockThem()
	{
		GameRun.RegisterNewPlayer();
		UiOptionManager ui = ToOption();
		// The favourite was just changed: an hour, a minute and a second of cool time left (as player/get_status gives it).
		GameDataManager.instance.changeFavoriteMatsuCoolTime = 3660.5f;
		Host.Step();
		Assert.False(GameRun.Field<Button>(ui, "m_ChangeOsiMatsuBtn").interactable);
		Assert.Equal("01:01:01", GameRun.Field<Text>(ui, "m_ChangeOsiMatsuCountDownText").text);
		Assert.True(GameRun.Field<Button>(ui, "m_ChangeNameBtn").interactable);
		Assert.False(GameRun.Field<Text>(ui, "m_ChangeNameCountDownText").gameObject.activeSelf);

		GameRun.Field<Button>(ui, "m_ChangeNameBtn").onClick.Invoke();
		GameRun.Field<InputField>(GameRun.Opened<UiRegistrationInputName>(), "m_NameInputField").EndEdit("Re named");
		GameRun.Press<UiRegistrationInputName>("m_NextBtn");
		UiRegistrationInputNameConfirm confirm = GameRun.Opened<UiRegistrationInputNameConfirm>();
		GameRun.Field<Button>(confirm, "m_OkBtn").onClick.Invoke();
		Assert.True(GameRun.Until(() => !confirm));
		// Spaces are not allowed in names.
		Assert.Equal("Renamed", GameDataManager.instance.playerName);

		// Once the cool time has run out the favourite can be changed: the fifth icon is Jyu.
		GameDataManager.instance.changeFavoriteMatsuCoolTime = 0f;
		Assert.True(GameRun.Until(() => GameRun.Field<Button>(ui, "m_ChangeOsiMatsuBtn").interactable));
		GameRun.Field<Button>(ui, "m_ChangeOsiMatsuBtn").onClick.Invoke();
		System.Array icons = GameRun.Field<System.Array>(GameRun.Opened<UiRegistrationSelectMatu>(), "m_ChackIcon");
		// The scene's toggle group turns the current one (Cho) off.
		GameRun.Field<Toggle>(icons.GetValue(4), "CheckBtn").isOn = true;
		Assert.False(GameRun.Field<Toggle>(icons.GetValue(2), "CheckBtn").isOn);
		GameRun.Press<UiRegistrationSelectMatu>("m_NextBtn");
		UiRegistrationSelectOsiMatuConfirm matsu = GameRun.Opened<UiRegistrationSelectOsiMatuConfirm>();
		GameRun.Field<Button>(matsu, "m_OkBtn").onClick.Invoke();
		Assert.True(GameRun.Until(() => !matsu));
		Assert.Equal(MatsuType.Jyu, GameDataManager.instance.favoriteMatsuType);

		// The server kept both: the title loads them again for this player.
		GameRun.Boot();
		GameRun.TapTitle();
		Assert.True(GameRun.UntilScene(SceneId.DataSetup));
		Assert.Equal("Renamed", GameDataManager.instance.playerName);
		Assert.Equal(MatsuType.Jyu, GameDataManager.instance.favoriteMatsuType);
	}

	[Fact]
	public void LinksOpenTheWebViewAndTheTitleButtonAsksFirst()
	{
		GameRun.RegisterNewPlayer();
		UiOptionManager ui = ToOption();
		GameRun.Field<Button>(ui, "m_HelpBtn").onClick.Invoke();
		WebviewWindow web = GameRun.Field<WebviewWindow>(WebviewManager.instance, "m_WebviewWindow");
		Assert.True(web.gameObject.activeSelf);
		Assert.StartsWith(CommonDefaines.HELP_URL + "?p=", GameRun.Field<string>(WebviewManager.instance, "m_Url"));
		// A second link while the page is shown is ignored.
		GameRun.Field<Button>(ui, "m_PrivacyBtn").onClick.Invoke();
		Assert.StartsWith(CommonDefaines.HELP_URL, GameRun.Field<string>(WebviewManager.instance, "m_Url"));
		web.OnOk();
		Assert.True(GameRun.Until(() => !web.gameObject.activeSelf));
		GameRun.Field<Button>(ui, "m_PrivacyBtn").onClick.Invoke();
		Assert.StartsWith(CommonDefaines.PRIVACY_URL + "?p=", GameRun.Field<string>(WebviewManager.instance, "m_Url"));
		web.OnOk();
		Assert.True(GameRun.Until(() => !web.gameObject.activeSelf));

		// Cancel stays; OK goes back to the title, which then skips the logo.
		GameRun.Field<Button>(ui, "m_GoTitleBtn").onClick.Invoke();
		GameRun.Opened<SystemDialogOkCancel>().OnCancel();
		GameRun.Until(() => false, 1f);
		Assert.Equal((int)SceneId.Option, Host.currentScene);
		GameRun.Field<Button>(ui, "m_GoTitleBtn").onClick.Invoke();
		SystemDialogOkCancel dialog = GameRun.Opened<SystemDialogOkCancel>();
		Assert.Equal("タイトルへ戻りますか？", GameRun.Field<Text>(dialog, "m_Text").text);
		dialog.OnOk();
		Assert.True(GameRun.UntilScene(SceneId.Title));
		Assert.False(GameDataManager.instance.isDispLogo);
	}

	[Fact]
	public void AChangedNameLocksItsButtonWithACountdownThatEnds()
	{
		GameRun.RegisterNewPlayer();
		UiOptionManager ui = ToOption();
		Button button = GameRun.Field<Button>(ui, "m_ChangeNameBtn");
		button.onClick.Invoke();
		GameRun.Field<InputField>(GameRun.Opened<UiRegistrationInputName>(), "m_NameInputField").EndEdit("Again");
		GameRun.Press<UiRegistrationInputName>("m_NextBtn");
		GameRun.Press<UiRegistrationInputNameConfirm>("m_OkBtn");
		Assert.True(GameRun.Until(() => !button.interactable));
		Text countdown = GameRun.Field<Text>(ui, "m_ChangeNameCountDownText");
		Assert.Matches("^00:00:0[1-5]$", countdown.text);
		Assert.True(GameRun.Until(() => button.interactable, 10f));
		Assert.False(countdown.gameObject.activeSelf);
	}
}
