using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Footer navigation: FooterManager, made by CommonObject, shown on the main scenes and hidden on
/// the title; its buttons load the scenes they name through a fade; the button of the scene shown does nothing.
/// </summary>
[Collection("Server")]
public class FooterTests
{
	public FooterTests(GameServerFixture server)
	{
	}

	static void Press(string button, SceneId scene)
	{
		OptionTests.Shown();
		GameRun.Field<Button>(FooterManager.instance, button).onClick.Invoke();
		Assert.True(GameRun.UntilScene(scene), "footer " + button + " did not load " + scene);
	}

	[Fact]
	public void FooterButtonsLoadTheScenesTheyName()
	{
		GameRun.RegisterNewPlayer();
		GameObject root = GameRun.Field<GameObject>(FooterManager.instance, "m_Root");
		Assert.False(root.activeSelf);
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		OptionTests.Shown();
		Assert.Equal(FooterManager.Type.Ops, FooterManager.instance.currType);
		Assert.True(root.activeSelf);

		Press("m_ProfileButton", SceneId.Profile);
		Assert.Equal(FooterManager.Type.Profile, FooterManager.instance.currType);
		// The scene shown: no fade, no load.
		OptionTests.Shown();
		GameRun.Field<Button>(FooterManager.instance, "m_ProfileButton").onClick.Invoke();
		GameRun.Until(() => false, 1f);
		Assert.Equal(0f, FadeManager.instance.GetColor().a);
		Assert.Equal((int)SceneId.Profile, Host.currentScene);

		Press("m_CharaListButton", SceneId.CharaList);
		Press("m_HelloWalkButton", SceneId.HelloWalk);
		Press("m_OpsButton", SceneId.Ops);
		OptionTests.Shown();
	}

	[Fact]
	public void OpsLeftByTheFooterTakesNoMoreTouchesAndKeepsItsRequestTimesAndCamera()
	{
		OpsTests.OpenMap();
		OptionTests.Shown();
		GameRun.Until(() => false, 1.5f);
		OpsTests.Drag(200f, 0f, 90f);
		float yaw = Camera.main.transform.eulerAngles.y;
		Assert.True(TouchManager.instance.isEnabledTouch);
		GameRun.Field<Button>(FooterManager.instance, "m_CharaListButton").onClick.Invoke();
		// A tap during the fade out starts nothing; the time since the last request is kept for the way back.
		Assert.False(TouchManager.instance.isEnabledTouch);
		Assert.InRange(GameDataManager.instance.opsRequestTimeData.currReqTimeMatsu, 1f, 30f);
		Assert.True(GameRun.UntilScene(SceneId.CharaList));
		Press("m_OpsButton", SceneId.Ops);

		// Back from the list the menu is open; closed by a tap beside it, the map turns again from where it was left.
		GameRun.Opened<UIOpsMenuWindow>().OnTapOverlay(null);
		Assert.True(GameRun.Until(() => Camera.main.GetComponent<TwoXOrbitGesture>().enabled));
		GameRun.Until(() => false, 0.2f);
		Assert.InRange(Mathf.DeltaAngle(yaw, Camera.main.transform.eulerAngles.y), -1f, 1f);
	}
}
