using System;
using UnityEngine;
using calvonor;

/// <summary>
/// 各リソース取得ユーティリティ.
/// </summary>
public static class ResourceUtility
{
	/// <summary>
	/// 松小さいプレハブのパス.
	/// </summary>
	public static readonly string MATSU_SMALL_PREFAB_PATH = "chara-small-bundle";
	/// <summary>
	/// 松エフェクトプレハブのパス.
	/// </summary>
	public static readonly string MATSU_EFFECT_PREFAB_PATH = "chara-effect-bundle";
	/// <summary>
	/// アイテムアイコンプレハブのパス.
	/// </summary>
	public static readonly string ITEM_ICON_PATH = "itemicon-bundle";
	/// <summary>
	/// にんげんアイコンプレハブのパス.
	/// </summary>
	public static readonly string SKILL_ICON_PATH = "skillicon-bundle";
	/// <summary>
	/// 松データの背景プレハブのパス.
	/// </summary>
	public static readonly string CHARA_DETAIL_BG_PREFAB_PATH = "CharaList";
	/// <summary>
	/// 松コースエフェクトの名前.
	/// </summary>
	public static readonly string MATSU_STATING_EFFECT_NAME = "MatsuStatingEffect";
	/// <summary>
	/// チュートリアルメッセージデータのパス.
	/// </summary>
	public static readonly string TUTORIAL_MESSAGE_DATA_PATH = "Tutorial";

	/// <summary>
	/// 松のリソース識別IDを返す.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	/// <returns>松のリソース識別ID</returns>
	public static string GetMatsuResourceId(int matsuId)
	{
		// An ID is five digits of type and number; e.g. 30012 gives type 3, number 12.
		int typeNo = (matsuId / 10000);
		int no = matsuId % 10000;

		// Only types 1 to 6 produce an ID; anything else yields an empty string.
		if (0 < typeNo && typeNo <= 6)
		{
			// The number is zero-padded to four digits, e.g. 12 becomes "0012" after the type
			// code.
			return string.Format("{0}{1:D4}", CommonDefaines.MATSU_CODE_LIST[typeNo], no);
		}

		return string.Empty;
	}

	/// <summary>
	/// 松のアセットバンドル名を返す.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	/// <returns>松リソースのアセットバンドル名</returns>
	public static string GetMatsuAssetBundleName(int matsuId)
	{
		int typeNo = (matsuId / 10000);
		int no = matsuId % 10000;

		if (0 < typeNo && typeNo <= 6)
		{
			// Uses the lower-case code list, and the "-bundle" suffix routes the load to asset
			// bundles.
			return string.Format("chara-{0}{1:D4}{2}", CommonDefaines.MATSU_LOWER_CODE_LIST[typeNo], no, ResourceManager.ASSET_BUNDLE_SUFFIX);
		}

		return string.Empty;
	}

	/// <summary>
	/// ガチャリソースのアセットバンドルフォルダ名を返す.
	/// </summary>
	/// <param name="gachaId">ガチャID</param>
	/// <returns>ガチャリソースのアセットバンドル名</returns>
	public static string GetGachaAssetBundleName(int gachaId)
	{
		// The "-bundle" suffix makes ResourceManager load this from an asset bundle, e.g.
		// "gacha-5-bundle".
		return string.Format("gacha-{0}{1}", gachaId, ResourceManager.ASSET_BUNDLE_SUFFIX);
	}

	/// <summary>
	/// イベントリソースのアセットバンドル名を返す.
	/// </summary>
	/// <param name="eventId">イベントID</param>
	/// <returns>イベントリソースのアセットバンドル名</returns>
	public static string GetEventAssetBundleName(int eventId)
	{
		// Format is "event-{id}-bundle", loaded from an asset bundle.
		return string.Format("event-{0}{1}", eventId, ResourceManager.ASSET_BUNDLE_SUFFIX);
	}

	/// <summary>
	/// チュートリアルリソースのアセットバンドル名を返す.
	/// </summary>
	/// <param name="tutorialId">チュートリアルID</param>
	/// <returns>チュートリアルリソースのアセットバンドル名</returns>
	public static string GetTutorialAssetBundleName(int tutorialId)
	{
		// Format is "tutorial-{id}-bundle", loaded from an asset bundle.
		return string.Format("tutorial-{0}{1}", tutorialId, ResourceManager.ASSET_BUNDLE_SUFFIX);
	}

	/// <summary>
	/// 画像リソースのアセットバンドル名を返す.
	/// </summary>
	/// <param name="pictureName">画像名</param>
	/// <returns>画像リソースのアセットバンドル名</returns>
	public static string GetPictureAssetBundleName(string pictureName)
	{
		// The bundle name is lower-cased while the asset name keeps the original case.
		return string.Format("picture-{0}{1}", pictureName.ToLower(), ResourceManager.ASSET_BUNDLE_SUFFIX);
	}

	/// <summary>
	/// アイテムアイコン識別名を返す.
	/// </summary>
	/// <param name="itemIconId">アイテムアイコンID</param>
	/// <returns>アイテムアイコンの識別名</returns>
	public static string GetItemIconAssetName(int itemIconId)
	{
		// Loaded from the shared item icon bundle, e.g. "ITEM_P_7".
		return string.Format("ITEM_P_{0}", itemIconId);
	}

	/// <summary>
	/// にんげんアイコン識別名を返す.
	/// </summary>
	/// <param name="skillIconId">にんげんアイコンID</param>
	/// <returns>にんげんアイコンの識別名</returns>
	public static string GetSkillIconAssetName(int skillIconId)
	{
		// Loaded from the shared skill icon bundle, e.g. "SKILL_P_7".
		return string.Format("SKILL_P_{0}", skillIconId);
	}

	/// <summary>
	/// 松リソースの大プレハブ名を返す.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	/// <param name="bBattle">バトル用かどうか</param>
	/// <returns>大プレハブの名前</returns>
	public static string GetMatsuPrefabLAssetName(int matsuId, bool bBattle)
	{
		if (bBattle)
		{
			// The battle variant adds "LB"; an ID outside types 1 to 6 gives just "SOLTAZO_P_LB".
			return string.Format("SOLTAZO_P_{0}LB", GetMatsuResourceId(matsuId));
		}
		else
		{
			return string.Format("SOLTAZO_P_{0}", GetMatsuResourceId(matsuId));
		}
	}

	/// <summary>
	/// 松リソースの小プレハブ名を返す.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	/// <returns>小プレハブの名前</returns>
	public static string GetMatsuPrefabSAssetName(int matsuId)
	{
		// The small variant adds "S" after the resource ID.
		return string.Format("SOLTAZO_P_{0}S", GetMatsuResourceId(matsuId));
	}

	/// <summary>
	/// 松リソースのフェードプレハブ名を返す.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	/// <returns>フェードプレハブの名前</returns>
	public static string GetMatsuPrefabMFAssetName(int matsuId)
	{
		// Adds "MF" after the resource ID and lives in the same bundle as the large prefab.
		return string.Format("SOLTAZO_P_{0}MF", GetMatsuResourceId(matsuId));
	}

	/// <summary>
	/// 松リソースのテクスチャ大の名前を返す.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	/// <returns>テクスチャ大の名前</returns>
	public static string GetMatsuTextureMAssetName(int matsuId)
	{
		// Texture names drop the "_P" prefab marker and add "M".
		return string.Format("SOLTAZO_{0}M", GetMatsuResourceId(matsuId));
	}

	/// <summary>
	/// 松データの背景プレハブ名を返す.
	/// </summary>
	/// <param name="matsuType">松タイプ</param>
	/// <param name="rarity">レア度</param>
	/// <returns>プレハブ名</returns>
	public static string GetMatsuDetailBgAssetName(MatsuType matsuType, int rarity)
	{
		// The type code comes from the enum value and rarity is padded to two digits, e.g. rarity
		// 3 becomes "03".
		return string.Format("CharaWindowBg{0}{1:D2}", CommonDefaines.MATSU_CODE_LIST[(int)matsuType], rarity);
	}

	/// <summary>
	/// チュートリアルメッセージデータのアセット名を返す.
	/// </summary>
	/// <param name="tutorialId">チュートリアルID</param>
	/// <returns>アセット名</returns>
	public static string GetTutorialMessageDataAssetName(int tutorialId)
	{
		// Loads from packaged Resources because its folder has no "-bundle" suffix.
		return string.Format("Tutorial{0}", tutorialId);
	}

	//
	// ガチャリソース.
	//

	/// <summary>
	/// ガチャ画像プレハブのアセット名を返す.
	/// </summary>
	/// <param name="gachaId">ガチャID</param>
	/// <returns>アセット名</returns>
	public static string GetGachaBannerPrefabAssetName(int gachaId)
	{
		// One bundle per gacha ID holds its banner.
		return string.Format("GACHA_BANNER_P_{0}", gachaId);
	}

	/// <summary>
	/// イベント画像プレハブのアセット名を返す.
	/// </summary>
	/// <param name="eventId">イベントID</param>
	/// <param name="bWindow">ウィンドウ用かどうか</param>
	/// <returns>アセット名</returns>
	public static string GetEventBannerPrefabAssetName(int eventId, bool bWindow)
	{
		// The window variant inserts "W" before the ID, e.g. "EVENT_BANNER_PW_4" and
		// "EVENT_BANNER_P_4".
		return string.Format("EVENT_BANNER_P{0}_{1}", bWindow ? "W" : string.Empty, eventId);
	}

	//
	// チュートリアルリソース.
	//

	/// <summary>
	/// チュートリアル画像プレハブのアセット名を返す.
	/// </summary>
	/// <param name="tutorialId">チュートリアルID</param>
	/// <param name="no">ウィンドウ通し番号</param>
	/// <returns>アセット名</returns>
	public static string GetTutorialImagePrefabAssetName(int tutorialId, int no)
	{
		// Every page of one tutorial comes from the same bundle and is told apart by its page
		// number.
		return string.Format("TUTORIAL_P_{0}_{1}", tutorialId, no);
	}

	/// <summary>
	/// 画像プレハブのアセット名を返す.
	/// </summary>
	/// <param name="pictureName">画像名</param>
	/// <returns>アセット名</returns>
	public static string GetPicturePrefabAssetName(string pictureName)
	{
		// Keeps the name's case, unlike the bundle name.
		return string.Format("PIC_{0}_P", pictureName);
	}

	//
	// リソースのロードアンロード.
	//

	/// <summary>
	/// 松の大プレハブを読み込む.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	/// <param name="bBattle">バトル用かどうか</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadMatsuPrefabL(int matsuId, bool bBattle = false)
	{
		// Each load is counted and must be paired with UnloadMatsuPrefabL using the same ID and
		// bBattle value, or the key differs and the count never drops.
		string resourceFolderName = GetMatsuAssetBundleName(matsuId);
		string assetName = GetMatsuPrefabLAssetName(matsuId, bBattle);
		return Singleton<ResourceManager>.instance.LoadAssetAsync(resourceFolderName, assetName, typeof(GameObject));
	}

	/// <summary>
	/// 松の大プレハブを破棄する.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	/// <param name="bBattle">バトル用かどうか</param>
	public static void UnloadMatsuPrefabL(int matsuId, bool bBattle = false)
	{
		// The name must be built the same way as in the load, since the key is compared as a
		// string.
		string resourceFolderName = GetMatsuAssetBundleName(matsuId);
		string assetName = GetMatsuPrefabLAssetName(matsuId, bBattle);
		Singleton<ResourceManager>.instance.RemoveAsset(resourceFolderName, assetName);
	}

	/// <summary>
	/// 松の小プレハブを読み込む.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadMatsuPrefabS(int matsuId)
	{
		string assetName = GetMatsuPrefabSAssetName(matsuId);
		// Every small prefab shares one bundle folder instead of a per-character bundle.
		return Singleton<ResourceManager>.instance.LoadAssetAsync(MATSU_SMALL_PREFAB_PATH, assetName, typeof(GameObject));
	}

	/// <summary>
	/// 松の小プレハブを破棄する.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	public static void UnloadMatsuPrefabS(int matsuId)
	{
		string assetName = GetMatsuPrefabSAssetName(matsuId);
		Singleton<ResourceManager>.instance.RemoveAsset(MATSU_SMALL_PREFAB_PATH, assetName);
	}

	/// <summary>
	/// 松の背景付大プレハブを読み込む.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadMatsuPrefabMF(int matsuId)
	{
		string resourceFolderName = GetMatsuAssetBundleName(matsuId);
		string assetName = GetMatsuPrefabMFAssetName(matsuId);
		return Singleton<ResourceManager>.instance.LoadAssetAsync(resourceFolderName, assetName, typeof(GameObject));
	}

	/// <summary>
	/// 松の背景付大プレハブを破棄する.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	public static void UnloadMatsuPrefabMF(int matsuId)
	{
		string resourceFolderName = GetMatsuAssetBundleName(matsuId);
		string assetName = GetMatsuPrefabMFAssetName(matsuId);
		Singleton<ResourceManager>.instance.RemoveAsset(resourceFolderName, assetName);
	}

	/// <summary>
	/// 松の大テクスチャを読み込む.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadMatsuTextureM(int matsuId)
	{
		string resourceFolderName = GetMatsuAssetBundleName(matsuId);
		string assetName = GetMatsuTextureMAssetName(matsuId);
		// Requested as Texture, but the key ignores type, so a cached entry of another type would
		// be returned.
		return Singleton<ResourceManager>.instance.LoadAssetAsync(resourceFolderName, assetName, typeof(Texture));
	}

	/// <summary>
	/// 松の大テクスチャを破棄する.
	/// </summary>
	/// <param name="matsuId">松ID</param>
	public static void UnloadMatsuTextureM(int matsuId)
	{
		string resourceFolderName = GetMatsuAssetBundleName(matsuId);
		string assetName = GetMatsuTextureMAssetName(matsuId);
		Singleton<ResourceManager>.instance.RemoveAsset(resourceFolderName, assetName);
	}

	/// <summary>
	/// アイテムアイコンを読み込む.
	/// </summary>
	/// <param name="itemIconId">アイテムアイコンID</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadItemIcon(int itemIconId)
	{
		string assetName = GetItemIconAssetName(itemIconId);
		return Singleton<ResourceManager>.instance.LoadAssetAsync(ITEM_ICON_PATH, assetName, typeof(GameObject));
	}

	/// <summary>
	/// アイテムアイコンを破棄する.
	/// </summary>
	/// <param name="itemIconId">アイテムアイコンID</param>
	public static void UnloadItemIcon(int itemIconId)
	{
		string assetName = GetItemIconAssetName(itemIconId);
		Singleton<ResourceManager>.instance.RemoveAsset(ITEM_ICON_PATH, assetName);
	}

	/// <summary>
	/// にんげんアイコンを読み込む.
	/// </summary>
	/// <param name="skillIconId">にんげんアイコンID</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadSkillIcon(int skillIconId)
	{
		string assetName = GetSkillIconAssetName(skillIconId);
		return Singleton<ResourceManager>.instance.LoadAssetAsync(SKILL_ICON_PATH, assetName, typeof(GameObject));
	}

	/// <summary>
	/// にんげんアイコンを破棄する.
	/// </summary>
	/// <param name="skillIconId">にんげんアイコンID</param>
	public static void UnloadSkillIcon(int skillIconId)
	{
		string assetName = GetSkillIconAssetName(skillIconId);
		Singleton<ResourceManager>.instance.RemoveAsset(SKILL_ICON_PATH, assetName);
	}

	/// <summary>
	/// 松データの背景プレハブを読み込む.
	/// </summary>
	/// <param name="matsuType">松タイプ</param>
	/// <param name="rarity">レア度</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadMatsuDetailBg(MatsuType matsuType, int rarity)
	{
		string assetName = GetMatsuDetailBgAssetName(matsuType, rarity);
		// The folder has no "-bundle" suffix, so these load from packaged Resources.
		return Singleton<ResourceManager>.instance.LoadAssetAsync(CHARA_DETAIL_BG_PREFAB_PATH, assetName, typeof(GameObject));
	}

	/// <summary>
	/// 松データの背景プレハブを破棄する.
	/// </summary>
	/// <param name="matsuType">松タイプ</param>
	/// <param name="rarity">レア度</param>
	public static void UnloadMatsuDetailBg(MatsuType matsuType, int rarity)
	{
		string assetName = GetMatsuDetailBgAssetName(matsuType, rarity);
		Singleton<ResourceManager>.instance.RemoveAsset(CHARA_DETAIL_BG_PREFAB_PATH, assetName);
	}

	/// <summary>
	/// 松コースエフェクトを読み込む.
	/// </summary>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadMatsuStatingEffect()
	{
		// A single shared effect; each load adds one reference to the same entry.
		return Singleton<ResourceManager>.instance.LoadAssetAsync(MATSU_EFFECT_PREFAB_PATH, MATSU_STATING_EFFECT_NAME, typeof(GameObject));
	}

	/// <summary>
	/// 松コースエフェクトを破棄する.
	/// </summary>
	public static void UnloadMatsuStatingEffect()
	{
		Singleton<ResourceManager>.instance.RemoveAsset(MATSU_EFFECT_PREFAB_PATH, MATSU_STATING_EFFECT_NAME);
	}

	/// <summary>
	/// チュートリアルメッセージデータを読み込む.
	/// </summary>
	/// <param name="tutorialId">チュートリアルID</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadTutorialMessageData(int tutorialId)
	{
		string assetName = GetTutorialMessageDataAssetName(tutorialId);
		// Packaged Resources; the caller casts the loaded ScriptableObject to its concrete type.
		return Singleton<ResourceManager>.instance.LoadAssetAsync(TUTORIAL_MESSAGE_DATA_PATH, assetName, typeof(ScriptableObject));
	}

	/// <summary>
	/// チュートリアルメッセージデータを破棄する.
	/// </summary>
	/// <param name="tutorialId">チュートリアルID</param>
	public static void UnloadTutorialMessageData(int tutorialId)
	{
		string assetName = GetTutorialMessageDataAssetName(tutorialId);
		Singleton<ResourceManager>.instance.RemoveAsset(TUTORIAL_MESSAGE_DATA_PATH, assetName);
	}

	/// <summary>
	/// ガチャ画像プレハブを読み込む.
	/// </summary>
	/// <param name="gachaId">ガチャID</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadGachaBannerPrefab(int gachaId)
	{
		string assetBundleName = GetGachaAssetBundleName(gachaId);
		string assetName = GetGachaBannerPrefabAssetName(gachaId);
		return Singleton<ResourceManager>.instance.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
	}

	/// <summary>
	/// ガチャ画像プレハブを破棄する.
	/// </summary>
	/// <param name="gachaId">ガチャID</param>
	public static void UnloadGachaBannerPrefab(int gachaId)
	{
		string assetBundleName = GetGachaAssetBundleName(gachaId);
		string assetName = GetGachaBannerPrefabAssetName(gachaId);
		Singleton<ResourceManager>.instance.RemoveAsset(assetBundleName, assetName);
	}

	/// <summary>
	/// イベント画像プレハブを読み込む.
	/// </summary>
	/// <param name="eventId">イベントID</param>
	/// <param name="bWindow">ウィンドウ用かどうか</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadEventBannerPrefab(int eventId, bool bWindow)
	{
		string assetBundleName = GetEventAssetBundleName(eventId);
		string assetName = GetEventBannerPrefabAssetName(eventId, bWindow);
		return Singleton<ResourceManager>.instance.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
	}

	/// <summary>
	/// イベント画像プレハブを破棄する.
	/// </summary>
	/// <param name="eventId">イベントID</param>
	/// <param name="bWindow">ウィンドウ用かどうか</param>
	public static void UnloadEventBannerPrefab(int eventId, bool bWindow)
	{
		string assetBundleName = GetEventAssetBundleName(eventId);
		string assetName = GetEventBannerPrefabAssetName(eventId, bWindow);
		Singleton<ResourceManager>.instance.RemoveAsset(assetBundleName, assetName);
	}

	/// <summary>
	/// チュートリアル画像プレハブを読み込む.
	/// </summary>
	/// <param name="tutorialId">チュートリアルID</param>
	/// <param name="no">ウィンドウ通し番号</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadTutorialImagePrefab(int tutorialId, int no)
	{
		string assetBundleName = GetTutorialAssetBundleName(tutorialId);
		string assetName = GetTutorialImagePrefabAssetName(tutorialId, no);
		return Singleton<ResourceManager>.instance.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
	}

	/// <summary>
	/// チュートリアル画像プレハブを破棄する.
	/// </summary>
	/// <param name="tutorialId">チュートリアルID</param>
	/// <param name="no">ウィンドウ通し番号</param>
	public static void UnloadTutorialImagePrefab(int tutorialId, int no)
	{
		string assetBundleName = GetTutorialAssetBundleName(tutorialId);
		string assetName = GetTutorialImagePrefabAssetName(tutorialId, no);
		Singleton<ResourceManager>.instance.RemoveAsset(assetBundleName, assetName);
	}

	/// <summary>
	/// 画像プレハブを読み込む.
	/// </summary>
	/// <param name="pictureName">画像名</param>
	/// <returns>ロードオペレーション</returns>
	public static ResourceLoadOperation LoadPicturePrefab(string pictureName)
	{
		// Each picture name has its own bundle; unloading must use the same name.
		string assetBundleName = GetPictureAssetBundleName(pictureName);
		string assetName = GetPicturePrefabAssetName(pictureName);
		return Singleton<ResourceManager>.instance.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
	}

	/// <summary>
	/// 画像プレハブを破棄する.
	/// </summary>
	/// <param name="pictureName">画像名</param>
	public static void UnloadPicturePrefab(string pictureName)
	{
		string assetBundleName = GetPictureAssetBundleName(pictureName);
		string assetName = GetPicturePrefabAssetName(pictureName);
		Singleton<ResourceManager>.instance.RemoveAsset(assetBundleName, assetName);
	}
}
