/*
 * Holds the string keys for sound assets: two folder paths, the sound-effect ids and the
 * background-music ids. SeId first declares raw ids whose values spell out their own names. It
 * then declares readable aliases grouped by screen, each copying one raw id. Last come a prefix
 * and a helper that turns an effect id into a bundle name. Callers pick an alias and can pass the
 * same string to GetSeAssetBundelName to find its bundle. Every field is static readonly and is
 * set once when its class is first initialized, so nothing here changes at run time.
 */
using UnityEngine;

/// <summary>
/// Both folder strings are static readonly rather than const, so other assemblies read them when
/// they run instead of copying the value in at compile time.
/// </summary>
public static class AudioDefines{
	public static readonly string BGM_RESOURCE_PATH = "Audio/BGM";
	public static readonly string SE_RESOURCE_PATH = "Audio/SE";
}

/// <summary>
/// Each raw field's value equals its name, but only the value matters to callers and to
/// GetSeAssetBundelName. Renaming a field alone leaves every key built from it unchanged.
/// </summary>
public static class SeId {
	/// <summary>
	/// System ids run from 01 to 06 with no gaps.
	/// </summary>
	public static readonly string SOLTAZO_SESYS_01 = "SOLTAZO_SESYS_01";
	public static readonly string SOLTAZO_SESYS_02 = "SOLTAZO_SESYS_02";
	public static readonly string SOLTAZO_SESYS_03 = "SOLTAZO_SESYS_03";
	public static readonly string SOLTAZO_SESYS_04 = "SOLTAZO_SESYS_04";
	public static readonly string SOLTAZO_SESYS_05 = "SOLTAZO_SESYS_05";
	public static readonly string SOLTAZO_SESYS_06 = "SOLTAZO_SESYS_06";

	/// <summary>
	/// The SEIG run skips 06 and 23, and no field is declared for those numbers.
	/// </summary>
	public static readonly string SOLTAZO_SEIG_01 = "SOLTAZO_SEIG_01";
	public static readonly string SOLTAZO_SEIG_02 = "SOLTAZO_SEIG_02";
	public static readonly string SOLTAZO_SEIG_03 = "SOLTAZO_SEIG_03";
	public static readonly string SOLTAZO_SEIG_04 = "SOLTAZO_SEIG_04";
	public static readonly string SOLTAZO_SEIG_05 = "SOLTAZO_SEIG_05";
	public static readonly string SOLTAZO_SEIG_07 = "SOLTAZO_SEIG_07";
	public static readonly string SOLTAZO_SEIG_08 = "SOLTAZO_SEIG_08";
	public static readonly string SOLTAZO_SEIG_09 = "SOLTAZO_SEIG_09";
	public static readonly string SOLTAZO_SEIG_10 = "SOLTAZO_SEIG_10";
	public static readonly string SOLTAZO_SEIG_11 = "SOLTAZO_SEIG_11";
	public static readonly string SOLTAZO_SEIG_12 = "SOLTAZO_SEIG_12";
	public static readonly string SOLTAZO_SEIG_13 = "SOLTAZO_SEIG_13";
	public static readonly string SOLTAZO_SEIG_14 = "SOLTAZO_SEIG_14";
	public static readonly string SOLTAZO_SEIG_15 = "SOLTAZO_SEIG_15";
	public static readonly string SOLTAZO_SEIG_16 = "SOLTAZO_SEIG_16";
	public static readonly string SOLTAZO_SEIG_17 = "SOLTAZO_SEIG_17";
	public static readonly string SOLTAZO_SEIG_18 = "SOLTAZO_SEIG_18";
	public static readonly string SOLTAZO_SEIG_19 = "SOLTAZO_SEIG_19";
	public static readonly string SOLTAZO_SEIG_20 = "SOLTAZO_SEIG_20";
	public static readonly string SOLTAZO_SEIG_21 = "SOLTAZO_SEIG_21";
	public static readonly string SOLTAZO_SEIG_22 = "SOLTAZO_SEIG_22";
	public static readonly string SOLTAZO_SEIG_24 = "SOLTAZO_SEIG_24";
	public static readonly string SOLTAZO_SEIG_25 = "SOLTAZO_SEIG_25";
	public static readonly string SOLTAZO_SEIG_26 = "SOLTAZO_SEIG_26";
	public static readonly string SOLTAZO_SEIG_27 = "SOLTAZO_SEIG_27";
	public static readonly string SOLTAZO_SEIG_28 = "SOLTAZO_SEIG_28";
	public static readonly string SOLTAZO_SEIG_29 = "SOLTAZO_SEIG_29";
	public static readonly string SOLTAZO_SEIG_30 = "SOLTAZO_SEIG_30";
	public static readonly string SOLTAZO_SEIG_31 = "SOLTAZO_SEIG_31";
	public static readonly string SOLTAZO_SEIG_32 = "SOLTAZO_SEIG_32";
	public static readonly string SOLTAZO_SEIG_33 = "SOLTAZO_SEIG_33";
	public static readonly string SOLTAZO_SEIG_34 = "SOLTAZO_SEIG_34";
	public static readonly string SOLTAZO_SEIG_35 = "SOLTAZO_SEIG_35";
	public static readonly string SOLTAZO_SEIG_36 = "SOLTAZO_SEIG_36";
	public static readonly string SOLTAZO_SEIG_37 = "SOLTAZO_SEIG_37";
	public static readonly string SOLTAZO_SEIG_38 = "SOLTAZO_SEIG_38";
	public static readonly string SOLTAZO_SEIG_39 = "SOLTAZO_SEIG_39";
	public static readonly string SOLTAZO_SEIG_40 = "SOLTAZO_SEIG_40";
	public static readonly string SOLTAZO_SEIG_41 = "SOLTAZO_SEIG_41";
	public static readonly string SOLTAZO_SEIG_42 = "SOLTAZO_SEIG_42";
	public static readonly string SOLTAZO_SEIG_43 = "SOLTAZO_SEIG_43";
	public static readonly string SOLTAZO_SEIG_44 = "SOLTAZO_SEIG_44";
	public static readonly string SOLTAZO_SEIG_45 = "SOLTAZO_SEIG_45";
	public static readonly string SOLTAZO_SEIG_46 = "SOLTAZO_SEIG_46";
	public static readonly string SOLTAZO_SEIG_47 = "SOLTAZO_SEIG_47";
	public static readonly string SOLTAZO_SEIG_48 = "SOLTAZO_SEIG_48";
	public static readonly string SOLTAZO_SEIG_49 = "SOLTAZO_SEIG_49";
	public static readonly string SOLTAZO_SEIG_50 = "SOLTAZO_SEIG_50";
	public static readonly string SOLTAZO_SEIG_51 = "SOLTAZO_SEIG_51";
	public static readonly string SOLTAZO_SEIG_52 = "SOLTAZO_SEIG_52";
	public static readonly string SOLTAZO_SEIG_53 = "SOLTAZO_SEIG_53";
	public static readonly string SOLTAZO_SEIG_54 = "SOLTAZO_SEIG_54";

	/// <summary>
	/// The SEOG run skips 04; otherwise its values end in 01 to 13.
	/// </summary>
	public static readonly string SOLTAZO_SEOG_01 = "SOLTAZO_SEOG_01";
	public static readonly string SOLTAZO_SEOG_02 = "SOLTAZO_SEOG_02";
	public static readonly string SOLTAZO_SEOG_03 = "SOLTAZO_SEOG_03";
	public static readonly string SOLTAZO_SEOG_05 = "SOLTAZO_SEOG_05";
	public static readonly string SOLTAZO_SEOG_06 = "SOLTAZO_SEOG_06";
	public static readonly string SOLTAZO_SEOG_07 = "SOLTAZO_SEOG_07";
	public static readonly string SOLTAZO_SEOG_08 = "SOLTAZO_SEOG_08";
	public static readonly string SOLTAZO_SEOG_09 = "SOLTAZO_SEOG_09";
	public static readonly string SOLTAZO_SEOG_10 = "SOLTAZO_SEOG_10";
	public static readonly string SOLTAZO_SEOG_11 = "SOLTAZO_SEOG_11";
	public static readonly string SOLTAZO_SEOG_12 = "SOLTAZO_SEOG_12";
	public static readonly string SOLTAZO_SEOG_13 = "SOLTAZO_SEOG_13";

	/// <summary>
	/// Static field initializers run in textual order, so every alias must sit below the raw field
	/// it copies. An alias moved above its source would read the field before it is set and hold
	/// null.
	/// </summary>
	public static readonly string SYS_GAME_START = SOLTAZO_SESYS_01;
	public static readonly string SYS_DECIDE = SOLTAZO_SESYS_02;
	public static readonly string SYS_CANCEL = SOLTAZO_SESYS_03;
	public static readonly string SYS_DISABLE = SOLTAZO_SESYS_04;
	public static readonly string SYS_WND_OPEN = SOLTAZO_SESYS_05;
	public static readonly string SYS_WND_CLOSE = SOLTAZO_SESYS_06;

	public static readonly string COMMON_CAPTURE_SIGNE = SOLTAZO_SEIG_05;
	public static readonly string COMMON_BATTLE_IN = SOLTAZO_SEIG_07;
	public static readonly string COMMON_SHUTTER = SOLTAZO_SEIG_24;
	public static readonly string COMMON_INVOKE_SKILL = SOLTAZO_SEIG_28;
	public static readonly string COMMON_FINISH_SKILL = SOLTAZO_SEIG_31;

	/// <summary>
	/// No two aliases in this class share a raw id, so each alias can be told apart by its string
	/// alone.
	/// </summary>
	public static readonly string OPS_TAP_MBOX = SOLTAZO_SEIG_01;
	public static readonly string OPS_TAP_MBOX_FOR_DTX = SOLTAZO_SEIG_03;
	/// <summary> OPS 提灯 </summary>
	public static readonly string OPS_TAP_SPOT_LANTERN = SOLTAZO_SEIG_39;
	/// <summary> OPS アドバルーン </summary>
	public static readonly string OPS_TAP_SPOT_ADBALLOON = SOLTAZO_SEIG_40;
	public static readonly string OPS_APPEAR_MATSU = SOLTAZO_SEIG_38;
	public static readonly string OPS_APPEAR_MBOX = SOLTAZO_SEIG_04;

	/// <summary>
	/// BATTLE aliases are split into two blocks, and both draw only from the SEIG range.
	/// </summary>
	public static readonly string BATTLE_TAP_CARD = SOLTAZO_SEIG_10;
	public static readonly string BATTLE_CHANGE = SOLTAZO_SEIG_11;
	public static readonly string BATTLE_CD_JAN_KEN = SOLTAZO_SEIG_12;
	public static readonly string BATTLE_CD_PON = SOLTAZO_SEIG_13;
	public static readonly string BATTLE_PUT_CARD = SOLTAZO_SEIG_14;
	public static readonly string BATTLE_WIN= SOLTAZO_SEIG_15;
	public static readonly string BATTLE_LOSE = SOLTAZO_SEIG_16;
	public static readonly string BATTLE_DRAW = SOLTAZO_SEIG_17;
	public static readonly string BATTLE_GAUGE_DOWN = SOLTAZO_SEIG_18;
	public static readonly string BATTLE_ESCAPE_MATSU = SOLTAZO_SEIG_19;
	/// <summary>
	/// Raw numbers follow no order within a group: this alias uses 51 while its neighbours use 19
	/// and 20.
	/// </summary>
	public static readonly string BATTLE_ESCAPE_MATSU_F = SOLTAZO_SEIG_51;
	public static readonly string BATTLE_ESCAPE_PLAYER = SOLTAZO_SEIG_20;
	public static readonly string BATTLE_CAPTURE_SUCCESS = SOLTAZO_SEIG_21;
	public static readonly string BATTLE_CAPTURE_FAILURE = SOLTAZO_SEIG_22;
	public static readonly string BATTLE_CAPTURE_FAILURE_E = SOLTAZO_SEIG_52;
	public static readonly string BATTLE_CAGE_IN = SOLTAZO_SEIG_33;
	public static readonly string BATTLE_CAGE_SHAKE = SOLTAZO_SEIG_34;
	public static readonly string BATTLE_CAGE_FINISH = SOLTAZO_SEIG_35;
	public static readonly string BATTLE_CAGE_BREAK = SOLTAZO_SEIG_36;
	/// <summary>
	/// 53 and 54 are declared after 36. The order of aliases among themselves does not affect their
	/// values, since each reads only a raw field declared above.
	/// </summary>
	public static readonly string BATTLE_GAUGE_FALL = SOLTAZO_SEIG_53;
	public static readonly string BATTLE_GAUGE_BOM = SOLTAZO_SEIG_54;

	public static readonly string BATTLE_CHARA_IN_NORMAL = SOLTAZO_SEIG_08;
	public static readonly string BATTLE_CHARA_IN_RARE = SOLTAZO_SEIG_09;
	public static readonly string BATTLE_START = SOLTAZO_SEIG_43;
	public static readonly string BATTLE_ITEM_ODEN = SOLTAZO_SEIG_45;
	public static readonly string BATTLE_ITEM_TOTOKO = SOLTAZO_SEIG_41;
	public static readonly string BATTLE_ITEM_TOTOKO_IN = SOLTAZO_SEIG_49;
	public static readonly string BATTLE_ITEM_TOTOKO_PUNCH = SOLTAZO_SEIG_50;
	public static readonly string BATTLE_CHANGE_BUTTON = SOLTAZO_SEIG_42;
	public static readonly string BATTLE_BET_BUTTON = SOLTAZO_SEIG_44;
	public static readonly string BATTLE_RESULT = SOLTAZO_SEIG_37;
	public static readonly string BATTLE_RESULT_GET = SOLTAZO_SEIG_46;
	
	public static readonly string HELLOWALK_SELECT_POS = SOLTAZO_SEIG_25;
	public static readonly string HELLOWALK_SELECT_MATSU = SOLTAZO_SEIG_27;
	public static readonly string HELLOWALK_GOAL = SOLTAZO_SEIG_26;
	public static readonly string HELLOWALK_CAPTURABLE = SOLTAZO_SEIG_32;
	public static readonly string HELLOWALK_MAP_IN = SOLTAZO_SEIG_47;
	public static readonly string HELLOWALK_MAP_OUT = SOLTAZO_SEIG_48;

	public static readonly string CHARA_LIST_DISPATCH = SOLTAZO_SEOG_01;
	public static readonly string SHOP_RESULT = SOLTAZO_SEOG_02;

	/// <summary>
	/// GACHA_POSE uses 03 while GACHA_LOT uses 05, so the raw numbers do not follow the order in
	/// which the aliases are listed.
	/// </summary>
	public static readonly string GACHA_LOT = SOLTAZO_SEOG_05;
	public static readonly string GACHA_POSE = SOLTAZO_SEOG_03;
	public static readonly string GACHA_RESULT = SOLTAZO_SEOG_06;

	/// <summary>
	/// This group mixes one SEIG id with SEOG ids. ITEM_LIST_TAP_ITEM therefore maps to
	/// "se-ig_02-bundle", while ITEM_LIST_SET_DTX maps to "se-og_07-bundle".
	/// </summary>
	public static readonly string ITEM_LIST_TAP_ITEM = SOLTAZO_SEIG_02;
	public static readonly string ITEM_LIST_SET_DTX = SOLTAZO_SEOG_07;
	public static readonly string ITEM_LIST_TAP_DTX = SOLTAZO_SEOG_09;
	public static readonly string ITEM_LIST_OPEN_DTX = SOLTAZO_SEOG_10;
	public static readonly string ITEM_LIST_RECYCLE = SOLTAZO_SEOG_12;
	public static readonly string ITEM_LIST_USE_JIISIKI = SOLTAZO_SEOG_13;

	/// <summary>
	/// GetSeAssetBundelName removes PREFIX.Length characters, ten here, without checking that the
	/// id starts with this text. "SOLTAZO_SEIG_01" is fifteen characters, so five remain, "IG_01",
	/// and an id shorter than ten characters throws ArgumentOutOfRangeException. Editing this
	/// string changes every bundle name the helper builds.
	/// </summary>
	public static readonly string PREFIX = "SOLTAZO_SE";

	/// <summary>
	/// Strips the prefix by length, not by matching, then lowercases the rest. "SOLTAZO_SEIG_01" has 11
	/// characters; dropping 6 leaves "IG_01", which gives "se-ig_01-bundle". A null id throws
	/// NullReferenceException, and an id shorter than six characters makes Substring throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public static string GetSeAssetBundelName(string seId){
		// SOLTAZO_SEIG_01 => se-ig_01-bundle
		string key = seId.Substring (PREFIX.Length).ToLower();
		// Only SeId values fit this pattern. A BgmId such as "SOLTAZO_BG_02" also loses six characters
		// and yields "se-_02-bundle".
		return string.Format("se-{0}-bundle", key);
	}
}

/// <summary>
/// Music ids are "SOLTAZO_BG_" plus a two-digit number from 00 to 06, one per screen name, and none
/// starts with PREFIX.
/// </summary>
public static class BgmId {
	public static readonly string TITLE = "SOLTAZO_BG_00";
	public static readonly string OPS  = "SOLTAZO_BG_01";
	public static readonly string BATTLE = "SOLTAZO_BG_02";
	public static readonly string RESULT = "SOLTAZO_BG_03";
	public static readonly string SHOP = "SOLTAZO_BG_04";
	public static readonly string INVENTORY = "SOLTAZO_BG_05";
	public static readonly string HELLO_WALK = "SOLTAZO_BG_06";

}
