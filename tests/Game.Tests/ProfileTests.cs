using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Profile: the profile reached from the Ops menu shows the player, player/get_result and
/// player/get_notification; its back button returns to the Ops menu.
/// </summary>
[Collection("Server")]
public class ProfileTests : System.IDisposable
{
	public void Dispose()
	{
		ItemTests.Settle();
	}

	[Fact]
	public void TheProfileShowsThePlayerTheWalkAndTheCaughtMatsusAndGoesBackToTheMenu()
	{
		BattleTests.TutorialBattle();
		ReqGpsinfoUpdate walk = new ReqGpsinfoUpdate();
		walk.dist = 2500;
		walk.dispatch_matsu_dists = new List<DispatchMatsuDistData>();
		ItemTests.Request<ResGpsinfoUpdate>("gpsinfo/update", walk);
		// Of the six matsus (one caught again in the tutorial battle) one is caught three times, one not yet, the others once.
		List<OwnMatsuData> matsus = GameDataManager.instance.GetOwnMatsuList();
		matsus.ForEach(m => m.rank = 1);
		matsus.Find(m => m.matsuData.type == 1).rank = 3;
		matsus.Find(m => m.matsuData.type == 2).rank = 0;

		ItemTests.Menu(UIOpsMenuWindow.ButtonId.Profile);
		Assert.True(GameRun.UntilScene(SceneId.Profile));
		UiProfile ui = Object.FindObjectOfType<UiProfile>();
		List<string> rows = new List<string>();
		Assert.True(GameRun.Until(() =>
		{
			rows = new List<string>(System.Array.ConvertAll(System.Array.FindAll(Object.FindObjectsOfType<ProfileNode>(), n => n.name.EndsWith("(Clone)")),
				n => GameRun.Field<Text>(n, "m_PerformanceText").text + "=" + GameRun.Field<Text>(n, "m_PerformanceTextValue").text));
			return rows.Count == 15;
		}));
		Assert.Equal("Tester", GameRun.Field<Text>(ui, "m_PlayerNameText").text);
		Assert.Equal("チョロ松", GameRun.Field<Text>(ui, "m_FavoriteMatsuNameText").text);
		Assert.Equal("300", GameRun.Field<TMPro.TextMeshProUGUI>(ui, "m_CoinNumText").text);
		// The new player's three presents wait in the box.
		Assert.True(GameRun.Field<GameObject>(ui, "m_NoticeIconPresent").activeSelf);
		Assert.Equal(new List<string>
		{
			"歩いた距離=2.5km", "捕獲した6つ子の数=7", "捕獲した6つ子の種類=5",
			"捕獲したおそ松の数=3", "捕獲したカラ松の数=0", "捕獲したチョロ松の数=1",
			"捕獲したイチ松の数=1", "捕獲したじゅう松の数=1", "捕獲したトド松の数=1",
			"捕獲したおそ松の種類=1", "捕獲したカラ松の種類=0", "捕獲したチョロ松の種類=1",
			"捕獲したイチ松の種類=1", "捕獲したじゅう松の種類=1", "捕獲したトド松の種類=1",
		}, rows);

		ItemTests.FadedIn();
		ui.OnClickBack();
		Assert.True(GameRun.UntilScene(SceneId.Ops));
		// Coming back from the profile the Ops menu opens again.
		GameRun.Opened<UIOpsMenuWindow>();
	}
}
