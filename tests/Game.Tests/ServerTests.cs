using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The game server stand-in (stubs/GameServer) through the game's own code: NetworkManager with the
/// API attributes and the check delegate CommonObject sets at boot, the k check of ATTR_PROTECT_S2C answers,
/// and MasterDataManager.UpdateData downloading the master tables and taking them from its cache later.
/// </summary>
[Collection("Server")]
public class ServerTests
{
	/// <summary>Boots the game to the title scene, then registers a new player and stores its id and key as TitleController does.</summary>
	static void SignIn()
	{
		GameRun.NewDataFolder();
		GameRun.Boot();
		Assert.True(GameRun.UntilScene(SceneId.Title));
		// TitleController.Start resets the player id: let it run first.
		Host.Step();
		Host.Step();

		ReqUserRegisterNewUser register = new ReqUserRegisterNewUser();
		register.os_cd = CommonDefaines.OS_CD;
		ResUserRegisterNewUser user = Send<ResUserRegisterNewUser>("user/register_new_user", register);
		Assert.Equal(0, user.err_no);
		GameDataManager.instance.SetPlayerId(user.id);

		// The uuid the game keeps in memory belongs to an earlier test's player: send the new one.
		ReqUserGetPlayerId get = new ReqUserGetPlayerId();
		get.uuid = user.uuid;
		ResUserGetPlayerId player = Send<ResUserGetPlayerId>("user/get_player_id", get);
		Assert.Equal(user.id, player.id);
		GameDataManager.instance.SetPlayerId(player.id);
		GameDataManager.instance.securityKey = player.key;
	}

	/// <summary>Sends a request and steps frames (CommonObject.Update pumps NetworkManager) until its callback.</summary>
	static T Send<T>(string api, ReqBase req) where T : ResBase
	{
		bool called = false;
		T answer = null;
		calvonor.Singleton<NetworkManager>.instance.Request<T>(api, req, (result, error, res) => { called = true; answer = res; });
		Assert.True(GameRun.Until(() => called, 10f), api + " got no answer");
		return answer;
	}

	/// <summary>Runs MasterDataManager.UpdateData to its end; returns the master tables it requested (from the request log).</summary>
	static List<string> UpdateMasterData()
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(TextWriter.Synchronized(log));
		bool? ok = null;
		try
		{
			MasterDataManager.instance.UpdateData(result => ok = result);
			GameRun.Until(() => ok != null, 15f);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.True(ok, "UpdateData failed: " + MasterDataManager.instance.error);
		Assert.True(MasterDataManager.instance.isInitialized);
		Assert.Equal(MasterDataManager.instance.dataTypeNum, MasterDataManager.instance.dataUpdateProgress);
		Assert.Contains("/master/data/master_info", log.ToString());
		return Regex.Matches(log.ToString(), "---- REQUEST ----\nhttps?://[^/\n]+/master/data/(mst_\\w+)")
			.Select(m => m.Groups[1].Value).OrderBy(x => x).ToList();
	}

	static string MatsuIds()
	{
		return string.Join(",", MasterDataManager.instance.GetMatsuDataList().Select(m => m.id));
	}

	[Fact]
	public void NewPlayerIsRegisteredAndItsStatusPassesTheKCheck()
	{
		SignIn();
		Assert.Equal(32, GameDataManager.instance.securityKey.Length);

		bool called = false;
		ResPlayerGetStatus status = null;
		NetworkOperation<ResPlayerGetStatus> op = calvonor.Singleton<NetworkManager>.instance.Request<ResPlayerGetStatus>(
			"player/get_status", new ReqPlayerGetStatus(), (result, error, res) => { called = true; status = res; });
		Assert.True(GameRun.Until(() => called, 10f));

		Assert.True(op.isValidResponse);
		Assert.NotNull(status);
		Assert.Equal(0, status.err_no);
		Assert.True(status.coin > 0);
		Assert.NotEmpty(status.own_matsus);
		Assert.NotEmpty(status.own_items);
	}

	[Fact]
	public void AnswerWhoseKDoesNotMatchNeverReachesTheCaller()
	{
		SignIn();
		// The server signs with the player's key; the client checks with another one.
		GameDataManager.instance.securityKey = Guid.NewGuid().ToString("N");

		bool called = false;
		NetworkOperation<ResPlayerGetStatus> op = calvonor.Singleton<NetworkManager>.instance.Request<ResPlayerGetStatus>(
			"player/get_status", new ReqPlayerGetStatus(), (result, error, res) => called = true);
		// CommonObject's check delegate gets a null response: it disposes the requests and opens the error dialog.
		Assert.True(GameRun.Until(() => op.isDisposed, 10f));
		Host.Step();

		Assert.False(called);
		Assert.False(op.isValidResponse);
		Assert.Null(op.response);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<SystemDialogError>());
	}

	[Fact]
	public void MasterDataIsDownloadedOnceAndTakenFromTheCacheNextTime()
	{
		SignIn();
		// StorageManager keeps the cache folder it first got: start from none, as the title's cache clear does.
		MasterDataManager.instance.ClearMasterData();
		List<string> first = UpdateMasterData();
		Assert.Equal(MasterDataManager.MASTER_TABLE_NAME_LIST.OrderBy(x => x), first);
		string matsus = MatsuIds();
		Assert.NotEmpty(MasterDataManager.instance.GetMatsuDataList());
		Assert.NotEmpty(MasterDataManager.instance.GetProductDataList());

		List<string> second = UpdateMasterData();
		Assert.Empty(second);
		Assert.Equal(matsus, MatsuIds());
		Assert.NotEmpty(MasterDataManager.instance.GetProductDataList());
		Assert.NotNull(MasterDataManager.instance.GetMatsuData(MasterDataManager.instance.GetMatsuDataList()[0].id));
	}

	[Fact]
	public void OnlyAStaleOrMissingTableIsDownloadedAgain()
	{
		SignIn();
		MasterDataManager.instance.ClearMasterData();
		UpdateMasterData();

		// The stored update time of mst_matsu no longer matches the server's; the first table's cache file is gone.
		// Frames paced as on a device (a cached table takes a frame): the first download is answered
		// while later tables are still being loaded, and the update must not end before them.
		Host.unpaced = false;
		FieldInfo keyField = typeof(MasterDataManager).GetField("MASTER_DATA_CRYPT_KEY", BindingFlags.NonPublic | BindingFlags.Static);
		FieldInfo infoField = typeof(MasterDataManager).GetField("MASTER_DATA_INFO_FILE_NAME", BindingFlags.NonPublic | BindingFlags.Static);
		string key = (string)keyField.GetValue(null);
		string infoFile = (string)infoField.GetValue(null);
		List<MasterDataInfo> infos;
		Assert.True(StorageUtility.LoadObject(StorageManager.StorageType.TEMPORARY_CACHE, infoFile, key, out infos));
		infos.Find(x => x.master_name == "mst_matsu").update_time = "2000-01-01 00:00:00";
		Assert.True(StorageUtility.SaveObject(StorageManager.StorageType.TEMPORARY_CACHE, infoFile, key, infos));
		Assert.True(StorageUtility.DeleteFile(StorageManager.StorageType.TEMPORARY_CACHE, "MasterData_mst_config"));

		Assert.Equal(new List<string> { "mst_config", "mst_matsu" }, UpdateMasterData());
		// The downloaded tables' times replace the stale ones: nothing is asked for again.
		Assert.Empty(UpdateMasterData());
		Assert.True(StorageUtility.LoadObject(StorageManager.StorageType.TEMPORARY_CACHE, infoFile, key, out infos));
		Assert.Single(infos, x => x.master_name == "mst_matsu");
		Assert.NotEmpty(MasterDataManager.instance.GetMatsuDataList());
		Host.unpaced = true;
	}

	[Fact]
	public void BattleOfAnotherIdIsNotFinishedAndContinuesCostCoinsUntilTooFew()
	{
		SignIn();
		ReqJbattleFinish finish = new ReqJbattleFinish();
		finish.battle_id = 999;
		Assert.Equal(NetworkCode.API_CODE_NOT_FOUND_BATTLE_ID, Send<ResJbattleFinish>("jbattle/finish", finish).err_no);
		// A new player has 300 coins and no continue ticket: three continues of 100 coins.
		int[] coins = Enumerable.Range(0, 4).Select(i => Send<ResJbattleDoContinue>("jbattle/do_continue", new ReqJbattleDoContinue())).Select(r => r.err_no == 0 ? r.coin : -r.err_no).ToArray();
		Assert.Equal(new[] { 200, 100, 0, -NetworkCode.API_CODE_NOT_ENOUGH_COIN }, coins);
	}
}
