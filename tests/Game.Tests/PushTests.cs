using UnityEngine;
using Xunit;

/// <summary>
/// Push notifications: CommonObject makes the PushNotificationManager (with its FelloPush) at
/// boot; it lives on across scene loads, once.
/// </summary>
[Collection("Server")]
public class PushTests
{
	[Fact]
	public void PushManagerMadeAtBootLivesOnInTheTitle()
	{
		GameRun.NewDataFolder();
		GameRun.Boot();
		Assert.True(GameRun.UntilScene(SceneId.Title));

		PushNotificationManager[] managers = Object.FindObjectsOfType<PushNotificationManager>();
		Assert.Single(managers);
		Assert.Equal("PushNotificationManager", managers[0].name);
	}
}
