using UnityEngine;
using Xunit;

/// <summary>
/// GPS walk (MoveSpeedManager) on the phone: the game sent to the background starts the background
/// GPS plug-in (BgGps stand-in), and back in front the walk that it logged is sent with gpsinfo/update.
/// </summary>
[Collection("Server")]
public class MoveSpeedTests
{
	[Fact]
	public void AWalkWhileTheGameIsInTheBackgroundIsSentWhenItComesBack()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		Assert.True(GameRun.Until(() => MoveSpeedManager.instance.activeGpsinfoUpdate));
		int walked = ItemTests.Request<ResPlayerGetResult>("player/get_result", new ReqPlayerGetResult()).dist_sum;

		// The home button; 300 m north in 25 fixes of 12 m, 5 s apart (2.4 m/s); back to the game.
		LocationInfo at = Input.location.lastData;
		Host.Pause(true);
		for (int i = 1; i <= 25; i++)
		{
			Input.location.SetPosition(at.latitude + i * 12f / 111195f, at.longitude, at.timestamp + 5 * i);
		}
		Host.Pause(false);
		Assert.True(GameRun.Until(() => MoveSpeedManager.instance.moveBgDistance > 0));
		Assert.InRange(MoveSpeedManager.instance.moveBgDistance, 299, 300);
		// gpsinfo/update, sent first, took the walk to the server.
		Assert.InRange(ItemTests.Request<ResPlayerGetResult>("player/get_result", new ReqPlayerGetResult()).dist_sum, walked + 299, walked + 300);
		Assert.False(System.IO.File.Exists(MoveSpeedManager.instance.gpsLogFilePath));
	}
}
