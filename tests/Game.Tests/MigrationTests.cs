using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Account migration: a code issued in Options for player A and taken over on the title of a new
/// install through the migration windows; a wrong code and a cancel leave the new install as it was.
/// </summary>
[Collection("Server")]
public class MigrationTests
{
	public MigrationTests(GameServerFixture server)
	{
	}

	/// <summary>A new install's title, ready for touches; the migration button's action.</summary>
	static void OpenMigrationOnANewTitle()
	{
		UiTitle title = null;
		GameRun.Boot();
		Assert.True(GameRun.UntilScene(SceneId.Title));
		Assert.True(GameRun.Until(() => (title = Object.FindObjectOfType<UiTitle>()) != null && GameRun.Field<Graphic>(title, "m_TapArea").raycastTarget));
		title.OnClickMigration();
	}

	/// <summary>Types into the open migration input window and presses OK.</summary>
	static void Enter(string text)
	{
		UiMigrationInput input = GameRun.Opened<UiMigrationInput>();
		GameRun.Field<InputField>(input, "m_InputField").EndEdit(text);
		Assert.True(GameRun.Field<Button>(input, "m_OkBtn").interactable);
		GameRun.Field<Button>(input, "m_OkBtn").onClick.Invoke();
		Assert.True(GameRun.Until(() => !input));
	}

	[Fact]
	public void CodeIssuedInOptionsTakesThePlayerOverOnANewInstall()
	{
		GameRun.RegisterNewPlayer();
		UiOptionManager ui = OptionTests.ToOption();
		int id = GameDataManager.instance.playerId;
		GameRun.Field<Button>(ui, "m_MigrationBtn").onClick.Invoke();
		GameRun.Press<UiMigrationPublish>("m_OKBtn");
		GameRun.Press<UiMigrationPublishConfirm>("m_OKBtn");
		UiMigrationCode window = GameRun.Opened<UiMigrationCode>();
		string code = GameRun.Field<Text>(window, "m_MigrationCode").text;
		Assert.False(string.IsNullOrEmpty(code));
		// Once issued, the button shows the same code without asking again.
		GameRun.Field<Button>(window, "m_CloseBtn").onClick.Invoke();
		Assert.True(GameRun.Until(() => !window));
		GameRun.Field<Button>(ui, "m_MigrationBtn").onClick.Invoke();
		Assert.Equal(code, GameRun.Field<Text>(GameRun.Opened<UiMigrationCode>(), "m_MigrationCode").text);
		Assert.Null(System.Array.Find(Object.FindObjectsOfType<UiMigrationPublish>(), w => w.name.EndsWith("(Clone)")));

		// Another device, whose own settings must not outlive the takeover.
		GameRun.NewDataFolder();
		OptionSettingData own = new OptionSettingData();
		own.BgmVolume = 0.1f;
		GameDataManager.instance.SetOptionSettingData(own);
		OpenMigrationOnANewTitle();
		GameRun.Press<UiMigrationStart>("m_OkBtn");
		Enter(id.ToString());
		Enter(code);
		UiMigrationCollation collation = GameRun.Opened<UiMigrationCollation>();
		Assert.Equal(id.ToString(), GameRun.Field<Text>(collation, "m_UserIDText").text);
		Assert.Equal("Tester", GameRun.Field<Text>(collation, "m_UserNameText").text);
		GameRun.Field<Button>(collation, "m_OkBtn").onClick.Invoke();
		SystemDialogError done = GameRun.Opened<SystemDialogError>();
		Assert.Equal("データの引き継ぎが完了しました", GameRun.Field<Text>(done, "m_Text").text);
		Assert.Equal(0.5f, GameDataManager.instance.GetOptionSettingData().BgmVolume);
		done.OnOk();

		// The tap starts as player A, known to the server by the new device's uuid.
		GameRun.TapTitle();
		Assert.True(GameRun.UntilScene(SceneId.DataSetup));
		Assert.Equal(id, GameDataManager.instance.playerId);
		Assert.Equal("Tester", GameDataManager.instance.playerName);
		Assert.Null(GameDataManager.instance.GetMigrationData());
	}

	[Fact]
	public void CancelAndAWrongCodeLeaveTheNewInstallAsItWas()
	{
		GameRun.NewDataFolder();
		OpenMigrationOnANewTitle();
		GameRun.Press<UiMigrationStart>("m_OkBtn");
		// Closing the input asks first; "no" goes back to the same input.
		GameRun.Press<UiMigrationInput>("m_CloseBtn");
		GameRun.Press<UiMigrationInquiryCancel>("m_CancelBtn");
		Enter("1");
		GameRun.Press<UiMigrationInput>("m_CloseBtn");
		GameRun.Press<UiMigrationInquiryCancel>("m_CancelBtn");
		Enter("000");
		// No such code: the problem window, then the title as before.
		Assert.Equal(1, GameDataManager.instance.playerId);
		GameRun.Press<UiMigrationInquiryProblem>("m_OkBtn");
		Assert.True(GameRun.Until(() => System.Array.Find(Object.FindObjectsOfType<UiMigrationInquiryProblem>(), w => w.name.EndsWith("(Clone)")) == null));
		Assert.Equal(CommonDefaines.INVALID_PLAYER_ID, GameDataManager.instance.playerId);
		Assert.Null(GameDataManager.instance.GetMigrationData());
		Assert.Null(System.Array.Find(Object.FindObjectsOfType<UiMigrationCollation>(), w => w.name.EndsWith("(Clone)")));

		// Giving up from the start window: the tap still registers a new player.
		Object.FindObjectOfType<UiTitle>().OnClickMigration();
		GameRun.Press<UiMigrationStart>("m_CloseBtn");
		GameRun.TapTitle();
		GameRun.Opened<UiTermsOfUse>();
	}

	[Fact]
	public void TheOldPhoneAfterATakeoverShowsAnErrorAndReturnsToTheTitle()
	{
		GameRun.RegisterNewPlayer();
		UiOptionManager ui = OptionTests.ToOption();
		int id = GameDataManager.instance.playerId;
		string oldUuid = GameDataManager.instance.GetUUID();
		GameRun.Field<Button>(ui, "m_MigrationBtn").onClick.Invoke();
		GameRun.Press<UiMigrationPublish>("m_OKBtn");
		GameRun.Press<UiMigrationPublishConfirm>("m_OKBtn");
		string code = GameRun.Field<Text>(GameRun.Opened<UiMigrationCode>(), "m_MigrationCode").text;
		GameRun.NewDataFolder();
		OpenMigrationOnANewTitle();
		GameRun.Press<UiMigrationStart>("m_OkBtn");
		Enter(id.ToString());
		Enter(code);
		GameRun.Press<UiMigrationCollation>("m_OkBtn");
		GameRun.Opened<SystemDialogError>().OnOk();

		// The old phone, which still holds its uuid.
		GameRun.NewDataFolder();
		GameDataManager.instance.SetUUID(oldUuid);
		GameRun.Boot();
		GameRun.TapTitle();
		SystemDialogError error = GameRun.Opened<SystemDialogError>();
		Assert.Contains("エラーコード", GameRun.Field<Text>(error, "m_Text").text);
		error.OnOk();
		Assert.True(GameRun.UntilScene(SceneId.Title));
		Assert.True(GameRun.Until(() => GameRun.Field<Graphic>(Object.FindObjectOfType<UiTitle>(), "m_TapArea").raycastTarget));
	}
}
