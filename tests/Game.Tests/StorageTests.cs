using System;
using System.Collections.Generic;
using System.IO;
using AndroidPlugins;
using Xunit;

/// <summary>
/// Local storage: GameDataManager saves its data through StorageUtility and Crypter, encrypted,
/// and a fresh GameDataManager (the next start of the app) reads it back; a file it cannot decrypt
/// does not load.
/// </summary>
public class StorageTests
{
	/// <summary>A new GameDataManager, as the next start of the app has (the singleton lives for the run).</summary>
	static GameDataManager FreshLoad()
	{
		return (GameDataManager)Activator.CreateInstance(typeof(GameDataManager), true);
	}

	static string PersistentFile(string name)
	{
		return StorageManager.GetFilePath(StorageManager.StorageType.PERSISTENT_DATA, name);
	}

	[Fact]
	public void OptionSettingsAreSavedEncryptedInThePhotoPlugInsFolderAndReadBackOnTheNextStart()
	{
		GameRun.NewDataFolder();
		GameRun.Boot();
		OptionSettingData saved = new OptionSettingData();
		saved.BgmVolume = 0.25f;
		saved.SeVolume = 0.75f;
		saved.Vibration = false;
		saved.CameraReverse = true;

		Assert.True(FreshLoad().SetOptionSettingData(saved));

		OptionSettingData loaded = FreshLoad().optionSettingData;
		Assert.Equal(0.25f, loaded.BgmVolume);
		Assert.Equal(0.75f, loaded.SeVolume);
		Assert.False(loaded.Vibration);
		Assert.True(loaded.CameraReverse);
		// On the phone the file is in the app's files folder that the photo plug-in gives; it is not the plain data.
		Assert.DoesNotContain("BgmVolume", File.ReadAllText(Path.Combine(PhotoProc.GetFilesDir(), CommonDefaines.OPTION_SETTING_DATA_FILE_NAME)));
	}

	[Fact]
	public void AFileThatCannotBeDecryptedDoesNotLoadAndTheDefaultsAreUsed()
	{
		GameRun.NewDataFolder();
		OptionSettingData other = new OptionSettingData();
		other.BgmVolume = 0.1f;
		Assert.True(StorageUtility.SaveObject(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.OPTION_SETTING_DATA_FILE_NAME, "another key", other));

		OptionSettingData loaded;
		Assert.False(StorageUtility.LoadObject(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.OPTION_SETTING_DATA_FILE_NAME, CommonDefaines.OPTION_SETTING_DATA_CRYPT_KEY, out loaded));
		Assert.Null(loaded);
		OptionSettingData defaults = FreshLoad().optionSettingData;
		Assert.Equal(0.5f, defaults.BgmVolume);
		Assert.Equal(1f, defaults.SeVolume);
		Assert.True(defaults.Vibration);
		Assert.False(defaults.CameraReverse);

		// A file shorter than the password in front of the data, and a missing file, do not load either.
		File.WriteAllText(PersistentFile(CommonDefaines.OPTION_SETTING_DATA_FILE_NAME), "short");
		Assert.False(StorageUtility.LoadObject(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.OPTION_SETTING_DATA_FILE_NAME, CommonDefaines.OPTION_SETTING_DATA_CRYPT_KEY, out loaded));
		Assert.True(FreshLoad().ClearOptionSettingData());
		Assert.False(StorageUtility.LoadObject(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.OPTION_SETTING_DATA_FILE_NAME, CommonDefaines.OPTION_SETTING_DATA_CRYPT_KEY, out loaded));
	}

	[Fact]
	public void BattleReturnDataOfTheCurrentVersionIsKeptAndAnOlderOneDeleted()
	{
		GameRun.NewDataFolder();
		BattleReturnData data = new BattleReturnData();
		data.version = CommonDefaines.BATTLE_RETURN_DATA_VERSION;
		data.battleId = 77;
		data.rescueItems = new List<RescueItem> { new RescueItem { item_id = 301, num = 2 } };
		data.useItemIds = new List<int> { 5, 6 };
		Assert.True(FreshLoad().SaveBattleReturnData(data));

		GameDataManager next = FreshLoad();
		Assert.True(next.IsBattleReturn());
		Assert.Equal(77, next.battleReturnData.battleId);
		Assert.Equal(301, next.battleReturnData.rescueItems[0].item_id);
		Assert.Equal(2, next.battleReturnData.rescueItems[0].num);
		Assert.Equal(new List<int> { 5, 6 }, next.battleReturnData.useItemIds);

		data.version = CommonDefaines.BATTLE_RETURN_DATA_VERSION - 1;
		Assert.True(next.SaveBattleReturnData(data));
		GameDataManager after = FreshLoad();
		Assert.False(after.IsBattleReturn());
		Assert.False(File.Exists(PersistentFile(CommonDefaines.BATTLE_RETURN_DATA_FILE_NAME)));
		Assert.Null(after.battleReturnData);
	}
}
