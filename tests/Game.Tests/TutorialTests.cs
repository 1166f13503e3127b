using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tutorial: the Ops map's first-play tutorial of a new player, its pages from the shipped
/// message data (src/Resources/Tutorial), taps through to the end; the after-battle tutorial cleared on
/// the server (player/clear_tutorial) and recorded in GameDataManager; the error dialog when the clear fails;
/// the Hello Walk tutorial ending with its guide message (TutorialGuideMessage) and the first slot's arrow.
/// </summary>
[Collection("Server")]
public class TutorialTests
{
	public TutorialTests(GameServerFixture server)
	{
	}

	/// <summary>Waits for the page's text to finish coming in; the text shown.</summary>
	static string Page(Tutorial tutorial)
	{
		Assert.True(GameRun.Until(() => tutorial.isGoNextMessage));
		return GameRun.Field<Text>(tutorial, "m_Massage").text;
	}

	/// <summary>A new player back on the map from the tutorial battle: the after-battle tutorial opens.</summary>
	static Tutorial BattleEndTutorial()
	{
		BattleTests.TutorialBattle(false);
		Tutorial tutorial = GameRun.Opened<Tutorial>();
		Assert.Equal("Tutorial 6, page 1.", Page(tutorial));
		Assert.True(tutorial.ToNextText());
		Assert.Equal("Tutorial 6, page 2.", Page(tutorial));
		return tutorial;
	}

	[Fact]
	public void NewPlayerTapsThroughTheOpsTutorialAndTheMapTakesTouchesAgain()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		Tutorial tutorial = GameRun.Opened<Tutorial>();
		Assert.Equal("Tutorial 1, page 1.", Page(tutorial));
		Assert.False(TouchManager.instance.isEnabledTouch);

		tutorial.OnClickWindow();
		// A tap while the next text is still coming in is not taken.
		Assert.False(tutorial.ToNextText());
		Assert.Equal("Tutorial 1, page 2.", Page(tutorial));
		// Page 2 shows image 1 of the tutorial's bundle.
		Assert.Equal(1, GameRun.Field<GameObject>(tutorial, "m_ImageRoot").transform.childCount);

		tutorial.OnClickWindow();
		Assert.Equal("Tutorial 1, page 3.", Page(tutorial));
		// The last page has no cursor: the next tap ends the tutorial.
		Assert.False(GameRun.Field<GameObject>(tutorial, "m_MessageCursor").activeSelf);

		ResourceLoadOperation data = ResourceUtility.LoadTutorialMessageData(TutorialId.Ops_First);
		tutorial.OnClickWindow();
		Assert.True(GameRun.Until(() => tutorial == null));
		Assert.True(TouchManager.instance.isEnabledTouch);
		// The closed tutorial gave back its message data: after this load is given back too, a load starts anew.
		ResourceUtility.UnloadTutorialMessageData(TutorialId.Ops_First);
		Assert.NotSame(data, ResourceUtility.LoadTutorialMessageData(TutorialId.Ops_First));
		ResourceUtility.UnloadTutorialMessageData(TutorialId.Ops_First);
		// The first tutorial's window does not clear it (OpsMain opens it with Init(false)).
		Assert.Null(GameDataManager.instance.GetTutorialData(TutorialId.Ops_First));
	}

	[Fact]
	public void AfterBattleTutorialIsClearedOnTheServerAndStaysClearedAfterARestart()
	{
		Tutorial tutorial = BattleEndTutorial();
		Button menu = GameRun.Field<UIPlaceUiOps>(OpsUIManager.instance, "m_UiPlaceUiOps").menuButton;
		Assert.False(menu.interactable);

		tutorial.OnClickWindow();
		Assert.True(GameRun.Until(() => tutorial == null));
		Assert.True(GameDataManager.instance.GetTutorialData(TutorialId.Ops_BattleEnd).pregress);
		Assert.True(menu.interactable);

		// The title reads the tutorials again from player/get_status.
		GameDataManager.instance.ClearTutorialList();
		GameRun.Boot();
		GameRun.TapTitle();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		Assert.True(GameDataManager.instance.GetTutorialData(TutorialId.Ops_BattleEnd).pregress);
	}

	[Fact]
	public void FailedClearShowsTheErrorDialogAndKeepsTheTutorialOpen()
	{
		Tutorial tutorial = BattleEndTutorial();
		// No server answers there: player/clear_tutorial fails.
		NetworkManager.instance.SetBaseUrl("127.0.0.1:1/");
		try
		{
			tutorial.OnClickWindow();
			SystemDialogError error = GameRun.Opened<SystemDialogError>();
			Assert.StartsWith("通信エラーが発生しました", GameRun.Field<Text>(error, "m_Text").text);
		}
		finally
		{
			NetworkManager.instance.SetBaseUrl(CommonDefaines.API_BASE_URL);
		}
		Assert.True(tutorial != null);
		Assert.Null(GameDataManager.instance.GetTutorialData(TutorialId.Ops_BattleEnd));
		Assert.False(TouchManager.instance.isEnabledTouch);
	}

	[Fact]
	public void HelloWalkTutorialOfANewPlayerEndsWithTheGuideToTheFirstSlot()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		Assert.True(GameRun.Until(() => FadeManager.instance.GetColor().a == 0f));
		GameRun.Field<Button>(FooterManager.instance, "m_HelloWalkButton").onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.HelloWalk));
		Tutorial tutorial = GameRun.Opened<Tutorial>();
		Assert.Equal("Tutorial 3, page 1.", Page(tutorial));
		tutorial.OnClickWindow();
		Assert.Equal("Tutorial 3, page 2.", Page(tutorial));
		Assert.Empty(System.Array.FindAll(Object.FindObjectsOfType<TutorialGuideMessage>(), w => w.name.EndsWith("(Clone)")));

		tutorial.OnClickWindow();
		Assert.True(GameRun.Until(() => tutorial == null));
		Assert.True(GameDataManager.instance.GetTutorialData((int)TutorialType.HalloWork).pregress);
		GameRun.Opened<TutorialGuideMessage>();
		DispatchBtn slot = GameRun.Field<DispatchButtonController>(HelloWalkManager.instance, "dispatchButtonController").GetDispatchBtn(0);
		Assert.True(GameRun.Field<GameObject>(slot, "tutorialArrow").activeSelf);
	}
}
