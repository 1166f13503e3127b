using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start (Player's scene table) and what it runs first: boot, title, registration of a new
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

	[Fact]
	public void NewPlayerRegistersOnTheTitleAndReachesTheOpsScene()
	{
		GameRun.RegisterNewPlayer();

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
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		int id = GameDataManager.instance.playerId;

		GameRun.Boot();
		GameRun.TapTitle();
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
			SystemDialogError dialog = GameRun.Opened<SystemDialogError>();
			Assert.StartsWith("通信エラーが発生しました", GameRun.Field<Text>(dialog, "m_Text").text);
		}
		finally
		{
			m_Server.Start();
		}
	}
}
