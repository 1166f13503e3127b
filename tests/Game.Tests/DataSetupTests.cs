/*
 * Drives the game's data setup against the server and checks the outcome through singletons and
 * cache files. Each test either boots and registers a player or builds the common objects
 * directly, then loads the DataSetup scene through Host and polls with GameRun until a scene, a
 * callback result or a dialog appears. NetworkManager, GameDataManager and MasterDataManager are
 * shared by every test, so each test disposes pending requests in finally, and the failure test
 * also puts back the base URL and key it changed. The Server collection keeps xUnit from running
 * these tests in parallel with other tests in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Data setup: with a player known to the server, the DataSetup scene's controller downloads
/// master_info and every master table, caches each one, and asks for the Ops scene; a later update
/// takes the cached tables and downloads again only what it cannot read; a failed update goes back to
/// the title.
/// </summary>
[Collection("Server")]
public class DataSetupTests
{
	/// <summary>
	/// The path where one master table is cached in temporary-cache storage; the tests delete,
	/// time-stamp, read and overwrite this file directly.
	/// </summary>
	static string CacheFile(string table)
	{
		return StorageManager.GetFilePath(StorageManager.StorageType.TEMPORARY_CACHE, "MasterData_" + table);
	}

	/// <summary>Boots to the title and registers a player with the title's own requests, keeping id and key as it does.</summary>
	static void BootAndRegister()
	{
		GameRun.NewDataFolder();
		GameRun.Boot();
		Assert.True(GameRun.UntilScene(SceneId.Title));
		NetworkManager network = NetworkManager.instance;
		GameDataManager data = GameDataManager.instance;
		// Cleared first so the wait at the end can tell when the nested get_player_id callback has
		// stored the new key; a key left over from an earlier test would end that wait too early.
		data.securityKey = null;
		ReqUserRegisterNewUser register = new ReqUserRegisterNewUser();
		register.os_cd = CommonDefaines.OS_CD;
		// The second request is sent only from the first one's callback because it needs the uuid
		// that register_new_user returns; neither callback looks at result or error.
		network.Request<ResUserRegisterNewUser>("user/register_new_user", register, (result, error, res) =>
		{
			data.SetUUID(res.uuid);
			data.SetPlayerId(res.id);
			ReqUserGetPlayerId get = new ReqUserGetPlayerId();
			get.uuid = data.GetUUID();
			network.Request<ResUserGetPlayerId>("user/get_player_id", get, (result2, error2, res2) =>
			{
				data.SetPlayerId(res2.id);
				data.securityKey = res2.key;
			});
		});
		// The title is idle once it takes touches.
		Assert.True(GameRun.Until(() => data.securityKey != null
			&& UnityEngine.Object.FindObjectOfType<UiTitle>() != null
			&& GameRun.Field<Graphic>(UnityEngine.Object.FindObjectOfType<UiTitle>(), "m_TapArea").raycastTarget));
	}

	[Fact]
	public void EveryTableIsDownloadedAndCachedThenTheOpsSceneIsAskedFor()
	{
		try
		{
			BootAndRegister();
			foreach (string table in MasterDataManager.MASTER_TABLE_NAME_LIST)
			{
				// With no cache file for any table the scene has to download all of them;
				// File.Delete does not throw for a file that is already missing.
				File.Delete(CacheFile(table));
			}
			Host.LoadScene((int)SceneId.DataSetup);

			Assert.True(GameRun.UntilScene(SceneId.Ops));
			Assert.Equal(SceneId.Ops, soltazo.SceneManager.instance.currentSceneId);
			MasterDataManager master = MasterDataManager.instance;
			Assert.True(master.isInitialized);
			// Progress equal to the table count shows that every table was counted as done, not
			// only that the scene moved on.
			Assert.Equal(master.dataTypeNum, master.dataUpdateProgress);
			foreach (string table in MasterDataManager.MASTER_TABLE_NAME_LIST)
			{
				Assert.True(File.Exists(CacheFile(table)), table);
			}
			// A lookup in each of three tables checks that the downloaded rows were loaded into
			// memory, not only written to disk.
			Assert.NotNull(master.GetMatsuData(10001));
			Assert.NotNull(master.GetSkillData(1));
			Assert.NotEmpty(master.GetProductDataList());
		}
		finally
		{
			// Runs even after a failed assert, so no request of this test stays pending on the
			// shared NetworkManager.
			NetworkManager.instance.DisposeAll();
		}
	}

	[Fact]
	public void ALaterUpdateTakesTheCacheAndDownloadsAgainATableItCannotRead()
	{
		try
		{
			BootAndRegister();
			MasterDataManager master = MasterDataManager.instance;
			bool? result = null;
			// The first update fills the cache; result stays null until the callback runs, so the
			// wait ends on success or failure alike.
			master.UpdateData(ok => result = ok);
			Assert.True(GameRun.Until(() => result != null));
			Assert.True(result);
			Dictionary<string, DateTime> times = new Dictionary<string, DateTime>();
			foreach (string table in MasterDataManager.MASTER_TABLE_NAME_LIST)
			{
				// Write times taken now let the end of the test show that the second update
				// rewrote no readable table.
				times[table] = File.GetLastWriteTimeUtc(CacheFile(table));
			}
			// Text that is not a readable table makes only the cached mst_skill unusable, so only
			// that one should be fetched again.
			File.WriteAllText(CacheFile("mst_skill"), "broken");

			result = null;
			master.UpdateData(ok => result = ok);
			Assert.True(GameRun.Until(() => result != null));
			Assert.True(result);
			Assert.Equal(master.dataTypeNum, master.dataUpdateProgress);
			Assert.NotNull(master.GetSkillData(1));
			Assert.NotEqual("broken", File.ReadAllText(CacheFile("mst_skill")));
			foreach (string table in MasterDataManager.MASTER_TABLE_NAME_LIST)
			{
				if (table != "mst_skill")
				{
					Assert.Equal(times[table], File.GetLastWriteTimeUtc(CacheFile(table)));
				}
			}
		}
		finally
		{
			NetworkManager.instance.DisposeAll();
		}
	}

	[Fact]
	public void AnUpdateThatFailsShowsTheErrorDialogAndGoesBackToTheTitle()
	{
		// Builds the common objects and scene registrations without Boot, so no player is
		// registered and the key comes from MasterDataTests.KEY instead.
		MasterDataTests.StartCommonObject();
		Program.RegisterScenes();
		NetworkManager network = NetworkManager.instance;
		// Saved so that finally can restore the shared key, together with the default base URL,
		// for later tests.
		string key = GameDataManager.instance.securityKey;
		// master_info leaves a table out: the update fails.
		using (MasterDataTests.MasterServer server = new MasterDataTests.MasterServer(new Dictionary<string, string> { ["mst_message"] = null }))
		{
			try
			{
				network.SetBaseUrl(server.baseUrl);
				GameDataManager.instance.securityKey = MasterDataTests.KEY;
				Host.LoadScene((int)SceneId.DataSetup);

				SystemDialogError dialog = GameRun.Opened<SystemDialogError>();
				Assert.StartsWith("データの取得に失敗しました", GameRun.Field<Text>(dialog, "m_Text").text);
				// Confirming the dialog is what starts the return to the title.
				dialog.OnOk();
				Assert.True(GameRun.UntilScene(SceneId.Title, 10f));
				Assert.Equal(SceneId.Title, soltazo.SceneManager.instance.currentSceneId);
				Assert.False(MasterDataManager.instance.isInitialized);
			}
			finally
			{
				network.DisposeAll();
				network.SetBaseUrl(CommonDefaines.API_BASE_URL);
				GameDataManager.instance.securityKey = key;
			}
		}
	}

	[Fact]
	public void AfterAFailedKCheckTheNextTapOnTheTitleReachesTheMap()
	{
		// Registration runs all the way to Ops so that a player and its data exist; Boot then
		// returns the game to the title with that player.
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		GameRun.Boot();
		// Meanwhile the account is started elsewhere and gets a new key: master_info's k check fails.
		System.Action<int> elsewhere = index =>
		{
			ReqUserGetPlayerId req = new ReqUserGetPlayerId();
			req.uuid = GameDataManager.instance.GetUUID();
			// Sends the request only when DataSetup is the scene being loaded; the empty callback
			// discards the reply.
			if (index == (int)SceneId.DataSetup)
			{
				NetworkManager.instance.Request<ResUserGetPlayerId>("user/get_player_id", req, (result, error, res) => { }, true);
			}
		};
		Host.sceneLoaded += elsewhere;
		GameRun.TapTitle();
		SystemDialogError dialog = GameRun.Opened<SystemDialogError>();
		// Unsubscribed as soon as the error dialog is open, so the DataSetup load that follows the
		// second tap sends no further request.
		Host.sceneLoaded -= elsewhere;
		dialog.OnOk();
		GameRun.TapTitle();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
	}
}
