using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start (Player's scene table) and the first jobs it runs: boot, title, registration of a new
/// player, data setup, the Ops scene; a returning player; the title without a server.
/// </summary>
[Collection("Server")]
public class StartTests
{
	readonly GameServerFixture m_Server;

	public StartTests(GameServerFixture server)
	{
		m_Server = server;
	}

	static T Field<T>(object target, string name)
	{
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				return (T)f.GetValue(target);
			}
		}
		throw new System.MissingFieldException(target.GetType().Name, name);
	}

	/// <summary>Waits for a window of the type that the scripts instantiated (the scene's own stand for prefabs).</summary>
	static T Opened<T>() where T : Component
	{
		T window = null;
		Assert.True(GameRun.Until(() => (window = System.Array.Find(Object.FindObjectsOfType<T>(), w => w.name.EndsWith("(Clone)"))) != null), typeof(T).Name + " did not open");
		GameRun.Until(() => false, 0.2f);
		return window;
	}

	/// <summary>Waits for the window and presses one of its buttons.</summary>
	static void Press<T>(string button) where T : Component
	{
		Field<Button>(Opened<T>(), button).onClick.Invoke();
	}

	static void TapTitle()
	{
		UiTitle title = null;
		Assert.True(GameRun.UntilScene(SceneId.Title));
		// The scene's tap area calls OnTap once it takes touches.
		Assert.True(GameRun.Until(() => (title = Object.FindObjectOfType<UiTitle>()) != null && Field<Graphic>(title, "m_TapArea").raycastTarget));
		title.OnTap();
	}

	/// <summary>Boots a new install and registers through the title's windows, as a player would.</summary>
	static void RegisterNewPlayer()
	{
		GameRun.NewDataFolder();
		GameRun.Boot();
		TapTitle();

		Field<Toggle>(Opened<UiTermsOfUse>(), "m_CheckBox").isOn = true;
		Press<UiTermsOfUse>("m_OkBtn");
		Field<InputField>(Opened<UiRegistrationInputName>(), "m_NameInputField").EndEdit("Tester");
		Press<UiRegistrationInputName>("m_NextBtn");
		Press<UiRegistrationInputNameConfirm>("m_OkBtn");
		System.Array icons = Field<System.Array>(Opened<UiRegistrationSelectMatu>(), "m_ChackIcon");
		Field<Toggle>(icons.GetValue(2), "CheckBtn").isOn = true;
		Press<UiRegistrationSelectMatu>("m_NextBtn");
		Press<UiRegistrationSelectOsiMatuConfirm>("m_OkBtn");
	}

	[Fact]
	public void NewPlayerRegistersOnTheTitleAndReachesTheOpsScene()
	{
		RegisterNewPlayer();

		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		Assert.NotEqual(CommonDefaines.INVALID_PLAYER_ID, GameDataManager.instance.playerId);
		Assert.Equal("Tester", GameDataManager.instance.playerName);
		// The third icon is Cho; MatsuType counts from 1.
		Assert.Equal(MatsuType.Cho, GameDataManager.instance.favoriteMatsuType);
		// The player id is stored: a fresh load finds it.
		int id = GameDataManager.instance.playerId;
		GameDataManager.instance.SetPlayerId(CommonDefaines.INVALID_PLAYER_ID);
		Assert.Equal(id, GameDataManager.instance.GetPlayerId());
	}

	[Fact]
	public void ReturningPlayerGoesFromBootToOpsWithoutRegistering()
	{
		RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		int id = GameDataManager.instance.playerId;

		GameRun.Boot();
		TapTitle();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		Assert.Empty(System.Array.FindAll(Object.FindObjectsOfType<UiTermsOfUse>(), w => w.name.EndsWith("(Clone)")));
		Assert.Equal(id, GameDataManager.instance.playerId);
	}

	[Fact]
	public void TitleWithoutTheServerShowsTheNetworkErrorDialog()
	{
		m_Server.Stop();
		try
		{
			GameRun.NewDataFolder();
			GameRun.Boot();
			SystemDialogError dialog = Opened<SystemDialogError>();
			Assert.StartsWith("通信エラーが発生しました", Field<Text>(dialog, "m_Text").text);
		}
		finally
		{
			m_Server.Start();
		}
	}
}
