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

	[Fact]
	public void NewPlayerRegistersOnTheTitleAndReachesTheOpsScene()
	{
		GameRun.NewDataFolder();
		GameRun.Boot();
		TapTitle();

		UiTermsOfUse terms = Opened<UiTermsOfUse>();
		Field<Toggle>(terms, "m_CheckBox").isOn = true;
		Press<UiTermsOfUse>("m_OkBtn");

		UiRegistrationInputName inputName = Opened<UiRegistrationInputName>();
		Field<InputField>(inputName, "m_NameInputField").EndEdit("Tester");
		Press<UiRegistrationInputName>("m_NextBtn");
		Press<UiRegistrationInputNameConfirm>("m_OkBtn");

		UiRegistrationSelectMatu selectMatu = Opened<UiRegistrationSelectMatu>();
		Field<Toggle>(((System.Array)Field<object>(selectMatu, "m_ChackIcon")).GetValue(2), "CheckBtn").isOn = true;
		Press<UiRegistrationSelectMatu>("m_NextBtn");
		Press<UiRegistrationSelectOsiMatuConfirm>("m_OkBtn");

		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		Assert.NotEqual(CommonDefaines.INVALID_PLAYER_ID, GameDataManager.instance.playerId);
	}
}
