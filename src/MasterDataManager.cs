/*
 * Keeps the game's master data tables in memory, keeps a cached copy of each on the device, and
 * answers lookups over them. UpdateData loads the stored per-table update times and asks the
 * server for the current ones. A coroutine then walks every table in order: a table whose update
 * time has not changed is read from the device, and each other table is requested, with its typed
 * response saving the table, replacing its list and counting toward completion. FinishUpdate acts
 * once per update: on success it saves the update-time list and refreshes the config values from
 * the config table, then it reports the outcome through the stored callback. Lookups scan the
 * lists, and per-key sorted sublists and two maximum rows are cached until the next update clears
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;


/// <summary>
/// マスターデータ管理
/// </summary>
public class MasterDataManager : calvonor.Singleton<MasterDataManager>
{
    #region Enum/Const/Struct

    /// <summary>
    /// Each member's numeric value is used as an index into MASTER_TABLE_NAME_LIST, and the
    /// coroutine casts loop indices back to this type, so members and table names must stay in the
    /// same order and count. Adding a table means adding both, plus a list field, a LoadMasterData
    /// case, a RequestMasterData case and a response handler.
    /// </summary>
    private enum MasterDataType
    {
        Config,            // システム用各種設定値(定数で扱いたくないもの)
        Item,              // アイテム
        JankenItem,        // じゃんけんチケット用データ
        Jiisiki,           // 爺式
        SkillItem,         // スキルを持つアイテム
        ExtensionItem,     // 拡張パックアイテム
        EventItem,         // イベントアイテム
        Skill,             // スキル
        SkillCondition,    // スキル条件データ
        Matsu,             // 松
        MatsuPhrase,       // 松のセリフ
        MatsuSkill,        // 松スキル
        MatsuSpeed,        // 松スピード
        MatsuPickup,       // 松ピックアップ
        Mbox,              // マジックボックス
        Product,           // 購入アイテム
        HellowalkArea,     // ハローウォークの移動範囲
        Messege,           // メッセージデータ
    };

    // マスターデータのテーブル名リスト
    public static readonly string[] MASTER_TABLE_NAME_LIST = new string[]
    {
        "mst_config",           // システム用各種設定値(定数で扱いたくないもの)
		"mst_item",             // アイテム
		"mst_janken_item",      // じゃんけんチケット
		"mst_jiisiki",          // じぃ式
        "mst_skill_item",       // スキルを持つアイテム
        "mst_extension_item",   // 拡張パックアイテム
        "mst_event_item",       // イベントアイテム
        "mst_skill",            // スキル
		"mst_skill_condition",	// スキル条件データ
        "mst_matsu",            // 松
        "mst_matsu_phrase",     // 松のセリフ
        "mst_matsu_skill",      // 松スキル
        "mst_matsu_speed",      // 松スピード
        "mst_matsu_pickup",     // 松ピックアップ
        "mst_mbox",             // マジックボックス
        "mst_product",          // 購入アイテム
        "mst_hellowalk_area",   // ハローウォークの移動範囲
        "mst_message",          // メッセージデータ
    };

    // マスターデータの保存ファイル情報
    private static readonly string MASTER_DATA_INFO_FILE_NAME = "MasterDataInfo";
    /// <summary>
    /// Each table is cached in its own file named by this prefix plus the table name, e.g.
    /// MasterData_mst_item for the item table; save, load and delete all build the name the same
    /// way.
    /// </summary>
    private static readonly string MASTER_DATA_FILE_PREFIX = "MasterData_";
    /// <summary>
    /// Passed to every storage save and load in this class, for the info file and each table file
    /// alike.
    /// </summary>
    private static readonly string MASTER_DATA_CRYPT_KEY = "YOUR_MASTER_DATA_CRYPT_KEY";

    #endregion

    #region Config

    /// <summary>
    /// The cfg properties stay at zero until the first successful update, when FinishUpdate calls
    /// ResetConfig to fill them from the config table or from the defaults written there.
    /// </summary>
    public int cfgBattleCardChangeNum { get; private set; }            // バトル：表示するカードの変更数
    public double cfgGpsLimitSpeed { get; private set; }               // GPS：移動可能速度
    public float cfgGpsSpeedOverLimitRate { get; private set; }        // GPS：速度ペナルティの制限[%]
    public float cfgGpsSpeedOverIncRate { get; private set; }          // GPS：速度ペナルティの増加数[%/分]
    public float cfgGpsSpeedOverDecRate { get; private set; }          // GPS：速度ペナルティの回復数[%/分]
    public double cfgGpsUpdateDistance { get; private set; }           // GPS：演出用位置情報更新距離
    public float cfgGpsCheckInterval { get; private set; }             // GPS：位置情報取得間隔
    public double cfgGpsCheckFgMoveAccuracy { get; private set; }      // GPS：かくかく防止：精度[m]
    public double cfgGpsCheckFgMoveDistMin { get; private set; }       // GPS：かくかく防止：下限距離[m]
    public double cfgGpsCheckFgMoveDistMax { get; private set; }       // GPS：かくかく防止：距離上限[m]
    public double cfgGpsCheckFgMoveTimeMin { get; private set; }       // GPS：かくかく防止：下限チェック秒
    public double cfgGpsCheckFgMoveTimeMax { get; private set; }       // GPS：かくかく防止：上限チェック秒
    public double cfgGpsCheckBgMoveDistMin { get; private set; }       // GPS：かくかく防止：下限距離[m]
    public double cfgGpsCheckBgMoveDistMax { get; private set; }       // GPS：かくかく防止：距離上限[m]
    public double cfgGpsCheckBgMoveTimeMin { get; private set; }       // GPS：かくかく防止：下限チェック秒
    public double cfgGpsCheckBgMoveTimeMax { get; private set; }       // GPS：かくかく防止：上限チェック秒
    public float cfgGpsWeakAlertTime { get; private set; }             // GPS：GPSが弱いときにアラートを出す時間
    public int cfgMboxRequiredDistance_1 { get; private set; }          // MBOX移動距離[Rare_1]
    public int cfgMboxRequiredDistance_2 { get; private set; }          // MBOX移動距離[Rare_2]
    public int cfgMboxRequiredDistance_3 { get; private set; }          // MBOX移動距離[Rare_3]
    public double cfgCaptureRangeOps { get; private set; }             // キャプチャー範囲[OPS][m]
    public double cfgCaptureRangeHw { get; private set; }              // キャプチャー範囲[ハローウォーク][m]
    public int cfgGetTargetRangeHw { get; private set; }               // ハローウォーク：ターゲット検索範囲[m]
    public int cfgMaxOwnItemNumLimit { get; private set; }             // 所持できるアイテム種類の最大数
    public int cfgMaxOwnDtxNum { get; private set; }                   // 所持できる懸賞の最大数
    public int cfgMaxOwnMboxNum { get; private set; }                  // 所持できるMBOXの最大数
    public int cfgMaxOwnJiisikiNum { get; private set; }               // 所持できる爺式の最大数
    public int cfgMaxDispatchMatsuNumLimit { get; private set; }       // 同時召喚できる最大の松の数
    public int cfgMaxContinueNum { get; private set; }                 // アプリを連続して起動できる最大の回数

    #endregion

    #region Member
    
    /// <summary>
    /// Per-table server info (table name and update time) for the data held on the device.
    /// UpdateData replaces it with the stored copy, CheckUpdateFinish swaps in the server's entry
    /// for each downloaded table, and FinishUpdate writes it back so the next update can compare
    /// update times.
    /// </summary>
    private List<MasterDataInfo> m_MasterDataInfoList = new List<MasterDataInfo>();
    /// <summary>
    /// Holds the server infos for tables still being downloaded. An update is complete when this
    /// list is empty and every table has been loaded or downloaded.
    /// </summary>
    private List<MasterDataInfo> m_RequestingMasterDataInfoList;

    /// <summary>
    /// Message of the most recent failed update, or empty after a successful one; it is set only in
    /// FinishUpdate and exposed through error.
    /// </summary>
    private string m_Error = string.Empty;
    /// <summary>
    /// Callback of the update in progress; FinishUpdate calls it once with the outcome and then
    /// drops it, and a new UpdateData call replaces it.
    /// </summary>
    private Action<bool> m_OnFinishUpdate;


    /// <summary>
    /// True while an update runs. FinishUpdate returns early
    /// once this is false, so responses that arrive after a failure cannot report completion a
    /// second time.
    /// </summary>
    private bool m_IsUpdating = false;
    /// <summary>
    /// Cleared at the start of UpdateData and set from the outcome in FinishUpdate, so it is true
    /// only after the latest update succeeded.
    /// </summary>
    private bool m_IsInitialized = false;

    // マスターデータ
    private List<ConfigData> m_ConfigDataList = new List<ConfigData>();
    /// <summary>
    /// Item lookups match either the row id alone or item_type plus item_type_id, and
    /// GetSkillIconIdFromSkillId reaches icons through the second form.
    /// </summary>
    private List<ItemData> m_ItemDataList = new List<ItemData>();
    private List<JankenItemData> m_JankenItemDataList = new List<JankenItemData>();
    private List<JiisikiData> m_JiisikiDataList = new List<JiisikiData>();
    private List<SkillItemData> m_SkillItemDataList = new List<SkillItemData>();
    private List<ExtensionItemData> m_ExtensionItemDataList = new List<ExtensionItemData>();
    private List<EventItemData> m_EventItemDataList = new List<EventItemData>();
    private List<SkillData> m_SkillDataList = new List<SkillData>();
    private List<SkillConditionData> m_SkillConditionDataList = new List<SkillConditionData>();
    private List<MatsuData> m_MatsuDataList = new List<MatsuData>();
    private List<MatsuPhraseData> m_MatsuPhraseDataList = new List<MatsuPhraseData>();
    private List<MatsuSkillData> m_MatsuSkillDataList = new List<MatsuSkillData>();
    private List<MatsuSpeedData> m_MatsuSpeedDataList = new List<MatsuSpeedData>();
    private List<MatsuPickupData> m_MatsuPickupDataList = new List<MatsuPickupData>();
    private List<MboxData> m_MboxDataList = new List<MboxData>();
    private List<ProductData> m_ProductDataList = new List<ProductData>();
    private List<HellowalkAreaData> m_HellowalkAreaDataList = new List<HellowalkAreaData>();
    private List<MessageData> m_MessageDataList = new List<MessageData>();

    /// <summary>
    /// These per-key caches hold sorted subsets built on first request. Each cached list object is
    /// shared by every caller that asks for the same key, and UpdateData clears them so a subset
    /// does not outlive the update that built it.
    /// </summary>
    private Dictionary<int,List<MatsuSkillData>>   m_MatsuSkillDataTable   = new Dictionary<int,List<MatsuSkillData>>();    // タイプ別松スキルデータテーブル
    private Dictionary<int,List<MatsuPhraseData>>  m_MatsuPhraseDataTable  = new Dictionary<int,List<MatsuPhraseData>>();   // 松別松のセリフデータテーブル
    private Dictionary<int,List<MatsuSpeedData>>   m_MatsuSpeedDataTable   = new Dictionary<int,List<MatsuSpeedData>>();    // タイプ別松スピードデータテーブル
    private Dictionary<int,List<MatsuPickupData>>  m_MatsuPickupDataTable  = new Dictionary<int,List<MatsuPickupData>>();   // タイプ別松ピックアップデータテーブル
    private Dictionary<int, List<EventItemData>>   m_EventItemDataTable    = new Dictionary<int, List<EventItemData>>();    // タイプ別イベントアイテムデータテーブル

    /// <summary>
    /// Highest-speed row found by GetMaxMatsuSpeedData; null means not yet computed, and UpdateData
    /// resets it.
    /// </summary>
    private MatsuSpeedData  m_MaxMatsuSpeedData  = null;
    /// <summary>
    /// Row with the largest num found by GetMaxMatsuPickupData; it is reset together with the speed
    /// maximum.
    /// </summary>
    private MatsuPickupData m_MaxMatsuPickupData = null; 
    #endregion

    #region Initializeation

    /// <summary>
    /// Does nothing itself; the field initializers give every list and table an empty instance, so
    /// getters work before any update and simply find nothing.
    /// </summary>
    public MasterDataManager() { }

    //------------------------------------------------------------------
    /// <summary>
    /// システム周り：デフォルト値リセット
    /// </summary>
    private void ResetConfig()
    {
        // Every setting is looked up by its config name, and a missing row or a value that does
        // not parse yields the default given here; e.g. with no BattleCardChangeNum row the count
        // is 5.
        cfgBattleCardChangeNum = this.GetConfigInt("BattleCardChangeNum", 5);
        // The default is 10 × 1000 / 3600, about 2.78, the product of the three factors written
        // here.
        cfgGpsLimitSpeed = this.GetConfigDouble("GpsLimitSpeed", 10.0 * 1000.0 / 3600.0);
        cfgGpsSpeedOverLimitRate = this.GetConfigFloat("GpsSpeedOverLimitRate", 100.0f);
        // This default and the next derive from the limit rate assigned just above, so that
        // assignment must stay first. With the limit at 100, the increase defaults to ceil(100 /
        // 5) = 20 and the decrease to ceil(100 / 3) = 34.
        cfgGpsSpeedOverIncRate = this.GetConfigFloat("GpsSpeedOverIncRate", Mathf.Ceil(cfgGpsSpeedOverLimitRate / 5.0f));
        cfgGpsSpeedOverDecRate = this.GetConfigFloat("GpsSpeedOverDecRate", Mathf.Ceil(cfgGpsSpeedOverLimitRate / 3.0f));
        cfgGpsUpdateDistance = this.GetConfigDouble("GpsUpdateDistance", 10);
        cfgGpsCheckInterval = this.GetConfigFloat("GpsCheckInterval", 1.0f);
        cfgGpsCheckFgMoveAccuracy = this.GetConfigDouble("GpsCheckFgMoveAccuracy", 20);
        cfgGpsCheckFgMoveAccuracy = this.GetConfigDouble("GpsCheckFgMoveAccuracyAndroid", 20);
        cfgGpsCheckFgMoveDistMin = this.GetConfigDouble("GpsCheckFgMoveDistMin", 10);
        cfgGpsCheckFgMoveDistMax = this.GetConfigDouble("GpsCheckFgMoveDistMax", 20);
        cfgGpsCheckFgMoveTimeMin = this.GetConfigDouble("GpsCheckFgMoveTimeMin", 1);
        cfgGpsCheckFgMoveTimeMax = this.GetConfigDouble("GpsCheckFgMoveTimeMax", 5);
        cfgGpsCheckBgMoveDistMin = this.GetConfigDouble("GpsCheckBgMoveDistMin", 10);
        cfgGpsCheckBgMoveDistMax = this.GetConfigDouble("GpsCheckBgMoveDistMax", 20);
        cfgGpsCheckBgMoveTimeMin = this.GetConfigDouble("GpsCheckBgMoveTimeMin", 1);
        cfgGpsCheckBgMoveTimeMax = this.GetConfigDouble("GpsCheckBgMoveTimeMax", 5);
        cfgGpsWeakAlertTime = this.GetConfigFloat("GpsWeakAlertTime", 3.0f);
        cfgMboxRequiredDistance_1 = this.GetConfigInt("MboxRequiredDistance_1", 2000);
        cfgMboxRequiredDistance_2 = this.GetConfigInt("MboxRequiredDistance_2", 5000);
        cfgMboxRequiredDistance_3 = this.GetConfigInt("MboxRequiredDistance_3", 10000);
        // 0.125 × 1000 gives a default of 125 for this capture range and the next.
        cfgCaptureRangeOps = this.GetConfigDouble("CaptureRangeOps", 0.125 * 1000.0);
        cfgCaptureRangeHw = this.GetConfigDouble("CaptureRangeHw", 0.125 * 1000.0);
        // 100 * 1000 gives a default of 100000.
        cfgGetTargetRangeHw = this.GetConfigInt("GetTargetRangeHw", 100 * 1000);
        cfgMaxOwnItemNumLimit = this.GetConfigInt("MaxOwnItemNumLimit", 2000);
        cfgMaxOwnDtxNum = this.GetConfigInt("MaxOwnDtxNum", 15);
        cfgMaxOwnMboxNum = this.GetConfigInt("MaxOwnMboxNum", 9);
        cfgMaxOwnJiisikiNum = this.GetConfigInt("MaxOwnJiisikiNum", 100);
        cfgMaxDispatchMatsuNumLimit = this.GetConfigInt("MaxDispatchMatsuNumLimit", 6);
        cfgMaxContinueNum = this.GetConfigInt("MaxContinueNum", 3);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 指定したMBOX種別のマラソン移動必要距離を取得する
    /// </summary>
    public int GetCfgMboxRequireDistance(int mboxRarity)
    {
        // Rarities 1 to 3 map to the three configured distances; any other value falls through to
        // 0.
        switch (mboxRarity)
        {
            case 1: return cfgMboxRequiredDistance_1;   // Rare_1
            case 2: return cfgMboxRequiredDistance_2;   // Rare_2
            case 3: return cfgMboxRequiredDistance_3;   // Rare_3
        }
        return 0;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// Config用の値を取得
    /// </summary>
    private string GetConfigString(string name)
    {
        // Find returns the first row with a matching name, so a duplicated name uses its earliest
        // row.
        ConfigData conf = m_ConfigDataList.Find((x) => { return x.name == name; });
        if (conf != null)
        {
            return conf.value;
        }
        // Empty for a missing row; the typed readers below fail to parse it and so return their
        // default.
        return string.Empty;
    }
    /// <summary>
    /// Each typed reader parses the raw string and keeps the caller's default on failure. A value
    /// such as 12.5 fails int parsing, so GetConfigInt returns the default for it.
    /// </summary>
    private int GetConfigInt(string name, int def)
    {
        string value = this.GetConfigString(name);
        int num = 0;
        if (int.TryParse(value, out num)) { return num; }
        return def;
    }
    private float GetConfigFloat(string name, float def)
    {
        string value = this.GetConfigString(name);
        float num = 0.0f;
        if (float.TryParse(value, out num)) { return num; }
        return def;
    }
    private double GetConfigDouble(string name, double def)
    {
        string value = this.GetConfigString(name);
        double num = 0.0f;
        if (double.TryParse(value, out num)) { return num; }
        return def;
    }


    #endregion

    #region Propety

    //------------------------------------------------------------------
    /// <summary>
    /// 初期化済みか取得
    /// </summary>
    public bool isInitialized { get { return m_IsInitialized; } }

    //------------------------------------------------------------------
    /// <summary>
    /// エラー内容を取得
    /// </summary>
    public string error { get { return m_Error; } }

    //------------------------------------------------------------------
    /// <summary>
    /// マスターデータのタイプ数
    /// </summary>
    public int dataTypeNum { get { return MASTER_TABLE_NAME_LIST.Length; } }

    //------------------------------------------------------------------
    /// <summary>
    /// 更新進捗値
    /// </summary>
    public int dataUpdateProgress { get; set; }
    #endregion

    #region GetterMethods

    //------------------------------------------------------------------
    /// <summary>
    /// アイテムデータを取得
    /// </summary>
    public ItemData GetItemData(int id)
    {
        // Linear scan returning the first row with that id, or null when none matches; the other
        // single-row getters work the same way.
        return m_ItemDataList.Find((x) => { return x.id == id; });
    }

    //------------------------------------------------------------------
    /// <summary>
    /// アイテムデータを取得
    /// </summary>
    public ItemData GetItemData(ItemType type, int id)
    {
        // Matches on the pair of item type and per-type id rather than on the row id. For example,
        // the skill item whose id is 7 is found as type Skill with item_type_id 7.
        return m_ItemDataList.Find((x) => { return x.item_type == (int)type && x.item_type_id == id; });
    }

    //------------------------------------------------------------------
    /// <summary>
    /// じゃんけんアイテムデータを取得
    /// </summary>
    public JankenItemData GetJankenItemData(int id)
    {
        return m_JankenItemDataList.Find((x) => { return x.id == id; });
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 爺式データを取得
    /// </summary>
    public JiisikiData GetJiisikiData(int id)
    {
        return m_JiisikiDataList.Find((x) => { return x.id == id; });
    }

    //------------------------------------------------------------------
    /// <summary>
    /// スキルアイテムデータを取得
    /// </summary>
    /// <param name="id">skill_item.id</param>
    public SkillItemData GetSkillItemData(int id)
    {
        return m_SkillItemDataList.Find( (x) =>{ return x.id == id; } );
    }

    //------------------------------------------------------------------
    /// <summary>
    /// スキルアイテムデータを取得(スキルIDから)
    /// </summary>
    /// <param name="skillId">スキルID</param>
    public SkillItemData GetSkillItemDataFromSkillId(int skillId)
    {
        // Searches by skill_id rather than by the row id; when several rows share one skill, the
        // first is returned.
        return m_SkillItemDataList.Find( (data)=>{ return data.skill_id == skillId; } );
    }
    //------------------------------------------------------------------
    /// <summary>
    /// 拡張パックアイテムデータを取得
    /// </summary>
    public ExtensionItemData GetExtensionItemData(int id)
    {
        return m_ExtensionItemDataList.Find((item) => { return item.id == id; });
    }


    //--------------------------------------------------------------------------
    /// <summary>
    /// イベントアイテムデータを取得
    /// </summary>
    public EventItemData GetEventItemData(int id)
    {
        return m_EventItemDataList.Find((item) => { return item.id == id; });
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// イベントIDを指定して、そのイベントIDに属するアイテムリストを取得
    /// </summary>
    public List<EventItemData> GetEventItemListFromEventId(int eventId)
    {
        List<EventItemData> list = null;
        // The first call for an event builds and caches its subset; later calls return that same
        // list object until the next update clears the cache.
        if (!m_EventItemDataTable.TryGetValue(eventId, out list))
        {
            // FindAll yields a new list, empty if the event has no items, and an empty list is
            // cached as well.
            list = m_EventItemDataList.FindAll(item => { return item.event_id == eventId; });
            if (list != null && list.Count > 1)
            {
                // Orders the event's items by matsu_type ascending, e.g. types 3, 1, 2 become 1,
                // 2, 3.
                list.Sort((a, b) => { return a.matsu_type - b.matsu_type; });
            }
            
            m_EventItemDataTable.Add(eventId, list);
        }
        return list;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 指定したスキルデータを取得
    /// </summary>
    /// <param name="id">skill.id</param>
    public SkillData GetSkillData(int id)
    {
        return m_SkillDataList.Find( (data) => { return data.id == id; } );
    }

    //------------------------------------------------------------------
    /// <summary>
    /// スキルID → スキルアイコン画像りソースIDの取得
    /// </summary>
    /// <param name="skillId">スキルID</param>
    public int GetSkillIconIdFromSkillId(int skillId)
    {
        // Chains two lookups: the skill id finds the skill item row, and that row's id finds the
        // item of type Skill, whose icon_id is the result. A missing row at either step yields 0.
        SkillItemData skillItem = GetSkillItemDataFromSkillId(skillId);
        if (skillItem == null) { return 0; }
        ItemData item = GetItemData(ItemType.Skill, skillItem.id);
        if (item == null) { return 0; }
        return item.icon_id;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// スキル条件データを取得
    /// </summary>
    public SkillConditionData GetSkillConditionData(int id)
    {
        return m_SkillConditionDataList.Find((data) => { return data.id == id; });
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 松データを取得
    /// </summary>
    public MatsuData GetMatsuData(int id)
    {
        return m_MatsuDataList.Find((data) => { return data.id == id; });
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 松リストを取得
    /// </summary>
    public List<MatsuData> GetMatsuDataList()
    {
        // Hands out the stored list itself, not a copy, so callers must not change it; a download
        // replaces it with another list object.
        return m_MatsuDataList;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 松のセリフリストを取得
    /// </summary>
    /// <param name="matsuId">松ID</param>
    public List<MatsuPhraseData> GetMatsuPhraseDataList(int matsuId)
    {
        List<MatsuPhraseData> list = null;
        // Same cache pattern as the event items: the matsu's phrases are collected once, sorted by
        // rank ascending and stored under the matsu id.
        if (!m_MatsuPhraseDataTable.TryGetValue(matsuId, out list))
        {
            // 新規取得
            list = m_MatsuPhraseDataList.FindAll(x => { return x.matsu_id == matsuId; });
            if (list != null && list.Count > 0)
            {
                // ランク昇順に並び変え
                list.Sort((a, b) => { return (a.rank - b.rank); });
            }
            // リストにキャッシュ
            m_MatsuPhraseDataTable.Add(matsuId, list);
        }
        return list;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 現在のランク以下の松のセリフリストを取得
    /// </summary>
    /// <param name="matsuId">松ID</param>
    public List<MatsuPhraseData> GetMatsuPhraseDataList(int matsuId, int rank)
    {
        // Relies on the sorted cached list and returns null when the matsu has no phrases.
        // Otherwise it returns a new list of every phrase ranked at or below the given rank; e.g.
        // ranks 1, 3, 5 with rank 4 give 1 and 3.
        List<MatsuPhraseData> list = this.GetMatsuPhraseDataList(matsuId);
        if (list == null || list.Count <= 0) { return null; } // データ未取得
        return list.FindAll(x => { return x.rank <= rank; });
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 現在のランクに応じた松のセリフデータを取得。(指定したランクでない場合はディフォルト(一番ランクの低いもの)を返す)
    /// </summary>
    /// <param name="matsuId">松ID</param>
    public MatsuPhraseData GetMatsuPhraseData(int matsuId, int rank)
    {
        List<MatsuPhraseData> list = this.GetMatsuPhraseDataList(matsuId);
        if (list == null || list.Count <= 0) { return null; } // データ未取得
        // Walks the rank-sorted list from the top, so the first hit is the highest rank not above
        // the request: ranks 1, 3, 5 with rank 4 give the rank 3 phrase.
        for(int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].rank <= rank)
            {
                return list[i];
            }
        }
        // Reached only when every rank exceeds the request, e.g. ranks 2 and 4 with rank 1, where
        // the lowest row is returned anyway.
        return list[0]; // ディフォルト
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 松のスキルリストを取得
    /// </summary>
    public List<MatsuSkillData> GetMatsuSkillDataList(int matsuId)
    {
        List<MatsuSkillData> list = null;
        // Cached per matsu id like the phrases, and sorted by rank ascending when there is more
        // than one row.
        if (!m_MatsuSkillDataTable.TryGetValue(matsuId, out list))
        {
            // 新規取得
            list = m_MatsuSkillDataList.FindAll(x => { return x.matsu_id == matsuId; });
            if (list != null && list.Count > 1)
            {
                // ランク昇順に並び変え
                list.Sort((a, b) => { return (a.rank - b.rank); });
            }
            // リストにキャッシュ
            m_MatsuSkillDataTable.Add(matsuId, list);
        }
        return list;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 松のスキルデータを取得
    /// </summary>
    public MatsuSkillData GetMatsuSkillData(int matsuId, int rank)
    {
        List<MatsuSkillData> list = this.GetMatsuSkillDataList(matsuId);
        if (list == null || list.Count <= 0) { return null; } // データ未取得
        // Same selection as GetMatsuPhraseData: the highest rank at or below the request, or the
        // lowest row when the request is below them all.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].rank <= rank)
            {
                return list[i];
            }
        }
        return list[0]; // ディフォルト
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 松スピードデータリストを取得
    /// </summary>
    public List<MatsuSpeedData> GetMatsuSpeedDataList(int speedId)
    {
        // Keyed by speed_id rather than by matsu id; the rows for one speed id form a
        // rank-to-speed curve sorted by rank.
        List<MatsuSpeedData> list = null;
        if (!m_MatsuSpeedDataTable.TryGetValue(speedId, out list))
        {
            // 新規取得
            list = m_MatsuSpeedDataList.FindAll(x => { return x.speed_id == speedId; });
            if (list != null && list.Count > 1)
            {
                // ランク昇順に並び変え
                list.Sort((a, b) => { return (a.rank - b.rank); });
            }
            // リストにキャッシュ
            m_MatsuSpeedDataTable.Add(speedId, list);
        }
        return list;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 松スピードデータを取得
    /// </summary>
    public MatsuSpeedData GetMatsuSpeedData(int speedId, int rank)
    {
        // Unlike the other rank lookups, this one can return a row built on the fly between two
        // stored ranks.
        List<MatsuSpeedData> list = this.GetMatsuSpeedDataList(speedId);
        if (list == null || list.Count <= 0) { return null; } // データ未取得

        // データがランクにひっかかるものがないケースのチェック
        if (list[0].rank >= rank || list.Count == 1) { return list[0]; }
        // Together with the check above, ranks outside the table clamp to its ends. With ranks 10
        // to 50, a rank of 5 gives the rank-10 row and a rank of 60 the rank-50 row, and a
        // single-row table answers every rank with that row.
        if (list[list.Count - 1].rank <= rank) { return list[list.Count - 1]; }


        // 基本的に、ランク:「10, 20, 30, 40, 50」のようなデータなので
        // 線形補間で求める
        MatsuSpeedData src = null;
        // After the clamping, the first row ranks below the request and the last above it, so the
        // loop below sets both rows and breaks at the first row ranked above the request.
        MatsuSpeedData dst = null;

        // 指定ランクを挟むデータ範囲を探す
        for (int i = 1; i < list.Count; ++i) {
            dst = list[i];
            src = list[i-1];
            
            // An exact rank match returns the stored row itself.
            if (dst.rank == rank) { return dst; }// 完全一致
            if (dst.rank > rank)  { break;    } // ループから抜ける
        }

        // Interpolation example: with rows rank 10 speed 100 and rank 20 speed 200, rank 15 gives
        // percent 0.5 and speed 100 + floor(100 × 0.5) = 150.
        float deltaRank = (float)(dst.rank - src.rank);
        // Equal ranks leave nothing to divide between, so the upper row is used.
        if (deltaRank <= 0.0f) { return dst; } // 分母がゼロ
        float deltaSpeed = (float)(dst.speed - src.speed);
        // Speeds that stay flat or fall from the lower row to the upper one are not interpolated;
        // the upper row is returned.
        if (deltaSpeed <= 0.0f) { return dst; } // 速度差なし

        // 求める
        float percent = ((rank - src.rank) / deltaRank); // 補間の割合: 0～1.0
        // Flooring keeps the result between the two rows' speeds: ranks 10 and 20 with speeds 100
        // and 105 at rank 13 give 100 + floor(1.5) = 101.
        int value = src.speed + Mathf.FloorToInt(deltaSpeed * percent); // 移動量

        // The interpolated result is a new row that no list or cache stores. It carries the
        // requested rank, the computed speed and the lower row's speed_id.
        MatsuSpeedData speedData = new MatsuSpeedData();
        speedData.rank = rank;
        speedData.speed = value;
        speedData.speed_id = src.speed_id;

        return speedData;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 一番松スピードデータの高いものを取得
    /// </summary>
    public MatsuSpeedData GetMaxMatsuSpeedData()
    {
        // Scanned on the first call and cached; with an empty speed table nothing is cached, so
        // each call rescans and returns null.
        if (m_MaxMatsuSpeedData == null)
        {
            foreach (MatsuSpeedData data in m_MatsuSpeedDataList)
            {
                // Strict less-than keeps the earliest row among equal top speeds.
                if (m_MaxMatsuSpeedData == null || m_MaxMatsuSpeedData.speed < data.speed)
                {
                    m_MaxMatsuSpeedData = data;
                }
            }
        }
        return m_MaxMatsuSpeedData;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 松ピックアップデータリストを取得
    /// </summary>
    public List<MatsuPickupData> GetMatsuPickupDataList(int pickupId)
    {
        List<MatsuPickupData> list = null;
        // Cached per pickup_id and sorted by rank, like the speed curves.
        if (!m_MatsuPickupDataTable.TryGetValue(pickupId, out list))
        {
            // 新規取得
            list = m_MatsuPickupDataList.FindAll(x => { return x.pickup_id == pickupId; });
            if (list != null && list.Count > 1)
            {
                // ランク昇順に並び変え
                list.Sort((a, b) => { return (a.rank - b.rank); });
            }
            // リストにキャッシュ
            m_MatsuPickupDataTable.Add(pickupId, list);
        }
        return list;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 松ピックアップデータを取得
    /// </summary>
    public MatsuPickupData GetMatsuPickupData(int pickupId, int rank)
    {
        List<MatsuPickupData> list = this.GetMatsuPickupDataList(pickupId);
        if (list == null || list.Count <= 0) { return null; } // データ未取得
        // Picks the highest rank at or below the request, or the lowest row when all ranks exceed
        // it; unlike speed, no interpolation is done.
        for (int i = list.Count - 1; i >= 0; --i)
        {
            if (list[i].rank <= rank)
            {
                return list[i];
            }
        }
        return list[0]; // ディフォルト
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 一番松ピリックアップデータの高いものを取得
    /// </summary>
    public MatsuPickupData GetMaxMatsuPickupData()
    {
        // Same lazy maximum as the speed data, compared on num; ties keep the earliest row.
        if (m_MaxMatsuPickupData == null)
        {
            foreach (MatsuPickupData data in m_MatsuPickupDataList)
            {
                if (m_MaxMatsuPickupData == null || m_MaxMatsuPickupData.num < data.num)
                {
                    m_MaxMatsuPickupData = data;
                }
            }
        }
        return m_MaxMatsuPickupData;
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 指定したIDのマジックボックスデータを返却
    /// </summary>
    public MboxData GetMboxData(int id)
    {
        return m_MboxDataList.Find( (data)=>{ return data.id == id; } );
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 商品データを取得
    /// </summary>
    public ProductData GetProductData(int id)
    {
        return m_ProductDataList.Find((data) => { return data.id == id; });
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 商品データを取得
    /// </summary>
    public ProductData GetProductData(string commonId)
    {
        // Looks a product up by its common_id string using ordinal equality; a null argument
        // matches only rows whose common_id is null.
        return m_ProductDataList.Find((data) => { return data.common_id == commonId; });
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 商品データのリストを取得
    /// </summary>
    public List<ProductData> GetProductDataList()
    {
        return m_ProductDataList;
    }

    //------------------------------------------------------------------
    // ハローウォークエリアデータのリストを取得
    public List<HellowalkAreaData> GetHellowalkAreaDataList()
    {
        // Returns the stored list itself, which a later download replaces.
        return m_HellowalkAreaDataList;
    }

    // ハローウォークの移動範囲チェック
    public bool CheckInsideHellowalkArea(double lat, double lng)
    {
        // A point counts as inside when it lies within any area's latitude and longitude bounds,
        // edges included; an empty area table gives false.
        foreach (HellowalkAreaData hellowalkArea in m_HellowalkAreaDataList)
        {
            // Each box is tested as start ≤ value ≤ end on both axes, so an area contains points
            // only when slat ≤ elat and slng ≤ elng.
            if ((lat >= hellowalkArea.slat && lat <= hellowalkArea.elat) &&
                (lng >= hellowalkArea.slng && lng <= hellowalkArea.elng))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the area whose centre point (clat, clng) is nearest to the given position, or null
    /// when there are no areas. It does not check whether the position is inside that area.
    /// </summary>
    public HellowalkAreaData GetNearHellowalkArea(double lat, double lng)
    {
        HellowalkAreaData result = null;
        // Points are built as (longitude, latitude) floats, matching the order used for the area
        // centres below, so both sides pass the same axis order to the distance function.
        Vector2 myPos = new Vector2((float)lng, (float)lat);
        double range = 0;

        foreach (HellowalkAreaData hellowalkArea in m_HellowalkAreaDataList)
        {
            Vector2 areaPos = new Vector2((float)hellowalkArea.clng, (float)hellowalkArea.clat);
            double areaRange = OnlineMapsUtils.DistanceBetweenPointsD(myPos, areaPos);

            // The first area is taken unconditionally, and a later one replaces it only when
            // strictly nearer, so of two equally near areas the earlier wins.
            if (result == null || range > areaRange)
            {
                result = hellowalkArea;
                range = areaRange;
            }
        }
        
        return result;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 指定したIDのメッセージデータを返却
    /// </summary>
    public MessageData GetMessageData(int id)
    {
        return m_MessageDataList.Find((data) => { return data.id == id; });
    }

    #endregion

    #region Method

    //------------------------------------------------------------------
    /// <summary>
    /// 端末内のマスターデータを削除
    /// </summary>
    public void ClearMasterData()
    {
        // 情報データと各マスターデータのファイルを削除
        StorageUtility.DeleteFile(StorageManager.StorageType.TEMPORARY_CACHE, MASTER_DATA_INFO_FILE_NAME);
        // Iterating the enum covers every table file, while the in-memory lists and caches are
        // untouched. With the info file gone, the next UpdateData finds no stored update times and
        // downloads every table.
        foreach(MasterDataType master in Enum.GetValues(typeof(MasterDataType))) {
            this.DeleteMasterData(master);
        }
        // キャッシュ上のデータはそのまま
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 指定したマスターデータを更新
    /// </summary>
    public void UpdateData(Action<bool> onFinish)
    {
        // A new call starts over: an update whose requests a network error disposed never finishes.
        // isInitialized reads false for the whole update. It becomes true again only if
        // FinishUpdate succeeds.
        m_IsInitialized = false;
        // FinishUpdate ignores calls while this is false, so setting it here is what lets this
        // update report its result.
        m_IsUpdating = true;
        // Progress counts tables loaded or downloaded; the update is complete when it reaches
        // dataTypeNum, which is 18 for the current table list.
        dataUpdateProgress = 0;
        // A callback from an earlier, unfinished update is replaced here and will not be called.
        m_OnFinishUpdate = onFinish;

        // キャッシュしているリストをクリア
        m_MatsuSkillDataTable.Clear();  // 松スキルテーブルクリア
        m_MatsuPhraseDataTable.Clear(); // 松のセリフテーブルクリア
        m_MatsuPickupDataTable.Clear(); // 松ピックアップテーブルクリア
        m_MatsuSpeedDataTable.Clear();  // 松スピードテーブルクリア
        m_EventItemDataTable.Clear();   // イベントアイテムテーブルクリア
        // The maximum rows are recomputed lazily once the new lists are in place.
        m_MaxMatsuSpeedData  = null;
        m_MaxMatsuPickupData = null; 
        
        // キャッシュしたローカルの情報を読み込む
        List<MasterDataInfo> masterInfo = null;
        // The stored info list supplies the update time of every cached table for the comparison
        // in CoLoadMasterInfo.
        if (StorageUtility.LoadObject(StorageManager.StorageType.TEMPORARY_CACHE, MASTER_DATA_INFO_FILE_NAME, MASTER_DATA_CRYPT_KEY, out masterInfo))
        {
            m_MasterDataInfoList = masterInfo;
        }
        else // ファイル読み込み失敗(ローカルに保存していなかったりなど)
        {
            // With no stored info, no table's update time is known, so every table is downloaded.
            m_MasterDataInfoList = new List<MasterDataInfo>();
        }

        // マスターデータの情報をGet
        ReqMasterDataMasterInfo req = new ReqMasterDataMasterInfo();
        Action<NetworkClient.Result, string, ResMasterDataMasterInfo> requset = OnResponseMasterInfo;
        NetworkManager nw = calvonor.Singleton<NetworkManager>.instance;
        // The request is asynchronous; OnResponseMasterInfo continues the update when the server
        // answers.
        nw.Request<ResMasterDataMasterInfo>("master/data/master_info", req, requset);
    }

    //------------------------------------------------------------------
    /// <summary>
    /// マスターデータ情報レスポンス
    /// </summary>
    private void OnResponseMasterInfo(NetworkClient.Result result, string error, ResMasterDataMasterInfo res)
    {
        // A failed info request ends the update with false and the network error text. On success,
        // the table walk runs as a coroutine started on a scene object, because this class does
        // not run coroutines itself.
        if (result != NetworkClient.Result.Success)
        {
            this.FinishUpdate(false, "MasterDataResponse Failed!! : " + error);
            return;
        }

        // マスターデータの取得
        calvonor.SingletonMono<CommonObject>.instance.StartCoroutine(this.CoLoadMasterInfo(res));
    }

    //------------------------------------------------------------------
    /// <summary>
    /// マスター情報のロード
    /// </summary>
    private IEnumerator CoLoadMasterInfo(ResMasterDataMasterInfo res)
    {
        // A fresh list of the server infos for tables that had to be downloaded; CheckUpdateFinish
        // removes each entry once its response is stored.
        m_RequestingMasterDataInfoList = new List<MasterDataInfo>();

        // Index i runs through the table name list and is cast to the enum, which relies on the
        // two sharing their order.
        for (int i = 0; i < MASTER_TABLE_NAME_LIST.Length; ++i)
        {
            MasterDataType type = (MasterDataType)i;
            
            // ローカルのマスターデータ
            MasterDataInfo oldInfo = m_MasterDataInfoList.Find((x) => { return x.master_name == MASTER_TABLE_NAME_LIST[i]; });

            // サーバーのマスターデータ
            MasterDataInfo newInfo = res.data.Find((x) => { return x.master_name == MASTER_TABLE_NAME_LIST[i]; });
            // The server must list every table in MASTER_TABLE_NAME_LIST. A missing one aborts the
            // whole update with false, even after earlier tables were loaded or requested.
            if (newInfo == null)
            {
                // エラー
                this.FinishUpdate(false, "NotMasterData : " + type);
                yield break;
            }
            else
            {
                // Equal update times allow reuse of the device copy; a load that fails or throws
                // falls through to a download instead.
                if (oldInfo != null
                    && (oldInfo.update_time == newInfo.update_time))
                {
                    // サーバのマス更新日時と端末に保存しているマス更新日時が一緒ならローカルのキャッシュを使用

                    if (this.LoadMasterData(type))
                    {
                        // Cached tables count here and downloaded ones in CheckUpdateFinish. For
                        // example, with 15 cached and 3 downloaded, this loop adds 15 and the
                        // three responses add the remaining 3 to reach 18.
                        dataUpdateProgress++;
                        // Loading one cached table per frame spreads the file reads out, and
                        // responses to earlier downloads may arrive between these frames.
                        yield return null; // 次のフレームへ
                        continue;
                    }
                }
                // ローカルのキャシュが使用できなかった場合はリクエスト開始

                // マスターデータをリクエスト
                INetworkOperation network = this.RequestMasterData(type);
                // A null operation ends the update with false. Requests already issued still
                // answer and store their tables, but FinishUpdate then ignores their completion.
                if (network == null)
                {
                    this.FinishUpdate(false, "RequestMasterData Failed!! : " + type);
                    yield break;
                }
                // The server info is kept until the table's response is stored, which is when
                // CheckUpdateFinish moves it into the device info list.
                m_RequestingMasterDataInfoList.Add(newInfo);
            }
        }

        // When every table came from the device, no response will arrive, so the update finishes
        // here; otherwise the last response finishes it in CheckUpdateFinish.
        if (m_RequestingMasterDataInfoList.Count <= 0)
        {
            this.FinishUpdate(true);
        }
    }

    //------------------------------------------------------------------
    /// <summary>
    /// マスター情報テーブルに対してのリクエストを発行
    /// </summary>
    private INetworkOperation RequestMasterData(MasterDataType type)
    {
        NetworkManager network = calvonor.Singleton<NetworkManager>.instance;
        // The endpoint path is the fixed prefix plus the table name, e.g. master/data/mst_item for
        // the item table.
        string reqUrl = "master/data/" + MASTER_TABLE_NAME_LIST[(int)type];
        ReqMasterData req = new ReqMasterData();

        // Each case binds the typed response handler for its table; the caller only checks the
        // returned operation for null.
        switch (type)
        {
            case MasterDataType.Config:
                Action<NetworkClient.Result, string, ResMasterData<ConfigData>> configReq = this.OnResponseMasterData_ConfigData;
                return network.Request<ResMasterData<ConfigData>>(reqUrl, req, configReq);

            case MasterDataType.Item:
                Action<NetworkClient.Result, string, ResMasterData<ItemData>> itemReq = this.OnResponseMasterData_ItemData;
                return network.Request<ResMasterData<ItemData>>(reqUrl, req, itemReq);

            case MasterDataType.JankenItem:
                Action<NetworkClient.Result, string, ResMasterData<JankenItemData>> jankenItimReq = this.OnResponseMasterData_JankenItemData;
                return network.Request<ResMasterData<JankenItemData>>(reqUrl, req, jankenItimReq);

            case MasterDataType.Jiisiki:
                Action<NetworkClient.Result, string, ResMasterData<JiisikiData>> jiisikiReq = this.OnResponseMasterData_JiisikiData;
                return network.Request<ResMasterData<JiisikiData>>(reqUrl, req, jiisikiReq);

            case MasterDataType.SkillItem:
                Action<NetworkClient.Result, string, ResMasterData<SkillItemData>> skillItemReq = this.OnResponseMasterData_SkillItemData;
                return network.Request(reqUrl, req, skillItemReq);
            
            case MasterDataType.ExtensionItem:
                Action<NetworkClient.Result, string, ResMasterData<ExtensionItemData>> extensionItimReq = this.OnResponseMasterData_ExtensionItemData;
                return network.Request<ResMasterData<ExtensionItemData>>(reqUrl, req, extensionItimReq);

            case MasterDataType.EventItem:
                Action<NetworkClient.Result, string, ResMasterData<EventItemData>> eventItemReq = this.OnResponseMasterData_EventItemData;
                return network.Request<ResMasterData<EventItemData>>(reqUrl, req, eventItemReq);

            case MasterDataType.Skill:
                Action<NetworkClient.Result, string, ResMasterData<SkillData>> skillReq = this.OnResponseMasterData_SkillData;
                return network.Request(reqUrl, req, skillReq);

            case MasterDataType.SkillCondition:
                Action<NetworkClient.Result, string, ResMasterData<SkillConditionData>> skillCondReq = this.OnResponseMasterData_SkillConditionData;
                return network.Request<ResMasterData<SkillConditionData>>(reqUrl, req, skillCondReq);

            case MasterDataType.Matsu:
                Action<NetworkClient.Result, string, ResMasterData<MatsuData>> matsuReq = this.OnResponseMasterData_MatsuData;
                return network.Request<ResMasterData<MatsuData>>(reqUrl, req, matsuReq);

            case MasterDataType.MatsuPhrase:
                Action<NetworkClient.Result, string, ResMasterData<MatsuPhraseData>> matsuPhraseReq = this.OnResponseMasterData_MatsuPhraseData;
                return network.Request<ResMasterData<MatsuPhraseData>>(reqUrl, req, matsuPhraseReq);

            case MasterDataType.MatsuSkill:
                Action<NetworkClient.Result, string, ResMasterData<MatsuSkillData>> matsuSkillReq = this.OnResponseMasterData_MatsuSkillData;
                return network.Request<ResMasterData<MatsuSkillData>>(reqUrl, req, matsuSkillReq);

            case MasterDataType.MatsuSpeed:
                Action<NetworkClient.Result, string, ResMasterData<MatsuSpeedData>> matsuSpeedReq = this.OnResponseMasterData_MatsuSpeedData;
                return network.Request<ResMasterData<MatsuSpeedData>>(reqUrl, req, matsuSpeedReq);

            case MasterDataType.MatsuPickup:
                Action<NetworkClient.Result, string, ResMasterData<MatsuPickupData>> matsuPicupReq = this.OnResponseMasterData_MatsuPickupData;
                return network.Request<ResMasterData<MatsuPickupData>>(reqUrl, req, matsuPicupReq);

            case MasterDataType.Mbox:
                Action<NetworkClient.Result, string, ResMasterData<MboxData>> mboxReq = this.OnResponseMasterData_MboxData;
                return network.Request<ResMasterData<MboxData>>(reqUrl, req, mboxReq);

            case MasterDataType.Product:
                Action<NetworkClient.Result, string, ResMasterData<ProductData>> prodictReq = this.OnResponseMasterData_ProductData;
                return network.Request<ResMasterData<ProductData>>(reqUrl, req, prodictReq);

            case MasterDataType.HellowalkArea:
                Action<NetworkClient.Result, string, ResMasterData<HellowalkAreaData>> hellowalkAreaReq = this.OnResponseMasterData_HellowalkAreaData;
                return network.Request<ResMasterData<HellowalkAreaData>>(reqUrl, req, hellowalkAreaReq);

            case MasterDataType.Messege:
                Action<NetworkClient.Result, string, ResMasterData<MessageData>> messageReq = this.OnResponseMasterData_MessageData;
                return network.Request<ResMasterData<MessageData>>(reqUrl, req, messageReq);
        }
        // A type without a case yields null, which CoLoadMasterInfo treats as a failed request.
        return null;
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// システム周り：マスターデータ受け取り
    /// </summary>
    private void OnResponseMasterData_ConfigData(NetworkClient.Result result, string error, ResMasterData<ConfigData> res)
    {
        // Any nonzero err_no ends the update with false. The save comes before the list is
        // replaced, so a failed save also leaves the old config rows in memory. New rows reach the
        // cfg properties only when FinishUpdate succeeds and calls ResetConfig.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_ConfigData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<ConfigData>>(MasterDataType.Config, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_ConfigData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_ConfigDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.Config);
    }

    // アイテムデータ受け取り
    private void OnResponseMasterData_ItemData(NetworkClient.Result result, string error, ResMasterData<ItemData> res)
    {
        // A nonzero err_no or a failed save ends the update with false before the list is
        // replaced; once it is replaced, both item getters and the skill icon lookup read the new
        // rows.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_ItemData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<ItemData>>(MasterDataType.Item, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_ItemData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_ItemDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.Item);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// じゃんけんアイテムデータ受け取り
    /// </summary>
    private void OnResponseMasterData_JankenItemData(NetworkClient.Result result, string error, ResMasterData<JankenItemData> res)
    {
        // Same order as the other handlers: check err_no, save the device copy, replace the list,
        // then count the table toward completion.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_JankenItemData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<JankenItemData>>(MasterDataType.JankenItem, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_JankenItemData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_JankenItemDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.JankenItem);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 爺式データ受け取り
    /// </summary>
    private void OnResponseMasterData_JiisikiData(NetworkClient.Result result, string error, ResMasterData<JiisikiData> res)
    {
        // The device copy is written under this table's file name before GetJiisikiData can see
        // the new rows.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_JiisikiData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<JiisikiData>>(MasterDataType.Jiisiki, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_JiisikiData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_JiisikiDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.Jiisiki);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// スキルアイテムデータ受け取り
    /// </summary>
    private void OnResponseMasterData_SkillItemData(NetworkClient.Result result, string error, ResMasterData<SkillItemData> res)
    {
        // New skill item rows change what GetSkillItemDataFromSkillId and the icon lookup chain
        // resolve.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_SkillItemData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<SkillItemData>>(MasterDataType.SkillItem, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_SkillItemData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_SkillItemDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.SkillItem);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 拡張パックアイテムデータ受け取り
    /// </summary>
    private void OnResponseMasterData_ExtensionItemData(NetworkClient.Result result, string error, ResMasterData<ExtensionItemData> res)
    {
        // A rejected or unsaved response leaves the previous extension item list in place and ends
        // the update with false.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_ExtensionItemData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<ExtensionItemData>>(MasterDataType.ExtensionItem, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_ExtensionItemData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_ExtensionItemDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.ExtensionItem);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// イベントアイテムデータ受け取り
    /// </summary>
    private void OnResponseMasterData_EventItemData(NetworkClient.Result result, string error, ResMasterData<EventItemData> res)
    {
        // The per-event cache was cleared when the update began, so subsets built after this point
        // come from these rows. A subset built earlier in the same update from the old list stays
        // cached until the next update.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_EventItemData Response Failed!!");
            return;
        }

        // 保存
        if(!this.SaveMasterData<List<EventItemData>>(MasterDataType.EventItem, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_EventItemData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_EventItemDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.EventItem);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// スキルデータ受け取り
    /// </summary>
    private void OnResponseMasterData_SkillData(NetworkClient.Result result, string error, ResMasterData<SkillData> res)
    {
        // Skill rows feed GetSkillData; a failure at either check stops here without counting the
        // table toward progress.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_SkillData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<SkillData>>(MasterDataType.Skill, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_SkillData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_SkillDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.Skill);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// スキル条件データ受け取り
    /// </summary>
    private void OnResponseMasterData_SkillConditionData(NetworkClient.Result result, string error, ResMasterData<SkillConditionData> res)
    {
        // Condition rows are stored as delivered, with no sorting or indexing, and are looked up
        // by id through a linear scan.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_SkillConditionData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<SkillConditionData>>(MasterDataType.SkillCondition, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_SkillConditionData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_SkillConditionDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.SkillCondition);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 松データ受け取り
    /// </summary>
    private void OnResponseMasterData_MatsuData(NetworkClient.Result result, string error, ResMasterData<MatsuData> res)
    {
        // GetMatsuDataList hands out the list object, so callers holding the previous one keep
        // seeing the old rows after this replacement.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_MatsuData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<MatsuData>>(MasterDataType.Matsu, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_MatsuData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_MatsuDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.Matsu);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 松のセリフデータ受け取り
    /// </summary>
    private void OnResponseMasterData_MatsuPhraseData(NetworkClient.Result result, string error, ResMasterData<MatsuPhraseData> res)
    {
        // Phrase subsets are cut from this list on demand by GetMatsuPhraseDataList and sorted by
        // rank there, so the server's row order does not matter.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_MatsuPhraseData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<MatsuPhraseData>>(MasterDataType.MatsuPhrase, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_MatsuPhraseData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_MatsuPhraseDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.MatsuPhrase);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 松スキルデータ受け取り
    /// </summary>
    private void OnResponseMasterData_MatsuSkillData(NetworkClient.Result result, string error, ResMasterData<MatsuSkillData> res)
    {
        // Skill rows per matsu are sorted by rank only when first requested, so the rank selection
        // in GetMatsuSkillData works on any delivered order.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_MatsuSkillData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<MatsuSkillData>>(MasterDataType.MatsuSkill, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_MatsuSkillData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_MatsuSkillDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.MatsuSkill);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 松スピードデータ受け取り
    /// </summary>
    private void OnResponseMasterData_MatsuSpeedData(NetworkClient.Result result, string error, ResMasterData<MatsuSpeedData> res)
    {
        // The speed curves and the cached maximum are rebuilt lazily from these rows; only
        // counting toward completion happens in this handler.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_MatsuSpeedData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<MatsuSpeedData>>(MasterDataType.MatsuSpeed, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_MatsuSpeedData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_MatsuSpeedDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.MatsuSpeed);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 松ピックアップデータ受け取り
    /// </summary>
    private void OnResponseMasterData_MatsuPickupData(NetworkClient.Result result, string error, ResMasterData<MatsuPickupData> res)
    {
        // Pickup rows feed both the per-pickup_id cache and the largest-num search.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_MatsuPickupData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<MatsuPickupData>>(MasterDataType.MatsuPickup, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_MatsuPickupData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_MatsuPickupDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.MatsuPickup);
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// MboxData受け取り
    /// </summary>
    private void OnResponseMasterData_MboxData(NetworkClient.Result result, string error, ResMasterData<MboxData> res)
    {
        // Box rows are found by id through GetMboxData; the travel distances per rarity come from
        // the config table, not from here.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_MboxData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<MboxData>>(MasterDataType.Mbox, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_MboxData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_MboxDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.Mbox);
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 商品データ受け取り
    /// </summary>
    private void OnResponseMasterData_ProductData(NetworkClient.Result result, string error, ResMasterData<ProductData> res)
    {
        // GetProductDataList callers also hold the list object, which this assignment replaces
        // rather than changes.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_ProductData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<ProductData>>(MasterDataType.Product, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_ProductData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_ProductDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.Product);
    }

    //------------------------------------------------------------------
    // ハローウォークデータ受け取り
    private void OnResponseMasterData_HellowalkAreaData(NetworkClient.Result result, string error, ResMasterData<HellowalkAreaData> res)
    {
        // The bounds and centres used by the inside-area check and the nearest-area search come
        // from these rows.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_HellowalkAreaData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<HellowalkAreaData>>(MasterDataType.HellowalkArea, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_HellowalkAreaData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_HellowalkAreaDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.HellowalkArea);
    }

    //------------------------------------------------------------------
    /// <summary>
    /// メッセージデータ受け取り
    /// </summary>
    private void OnResponseMasterData_MessageData(NetworkClient.Result result, string error, ResMasterData<MessageData> res)
    {
        // Message rows are looked up by id; like every handler, the device file is written before
        // the in-memory list changes.
        if (res.err_no != 0)
        {
            // レスポンス不正
            this.FinishUpdate(false, "OnResponseMasterData_MessageData Response Failed!!");
            return;
        }

        // 保存
        if (!this.SaveMasterData<List<MessageData>>(MasterDataType.Messege, res.data))
        {
            // エラー
            this.FinishUpdate(false, "OnResponseMasterData_MessageData Save Failed!!");
            return;
        }

        // ロード(リストへ)
        m_MessageDataList = res.data;

        // 配信終了チェック
        this.CheckUpdateFinish(MasterDataType.Messege);
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 指定したマスターデータテーブルを保存(端末内に保存)
    /// </summary>
    private bool SaveMasterData<T>(MasterDataType type, T data)
    {
        // Writes one table to its own cache file. The result is the storage call's success flag,
        // which the response handlers turn into a failed update.
        return StorageUtility.SaveObject<T>(StorageManager.StorageType.TEMPORARY_CACHE, MASTER_DATA_FILE_PREFIX + MASTER_TABLE_NAME_LIST[(int)type], MASTER_DATA_CRYPT_KEY, data);
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 指定したマスターデータテーブルを読み込み(端末に保存してあるもの)
    /// </summary>
    private bool LoadMasterData<T>(MasterDataType type, out T data)
    {
        // Reads one table file into the out argument; LoadMasterData(type) passes the list fields
        // themselves as that argument.
        return StorageUtility.LoadObject<T>(StorageManager.StorageType.TEMPORARY_CACHE, MASTER_DATA_FILE_PREFIX + MASTER_TABLE_NAME_LIST[(int)type], MASTER_DATA_CRYPT_KEY, out data);
    }

    //------------------------------------------------------------------
    /// <summary>
    /// 指定したマスターデータテーブルを削除
    /// </summary>
    private bool DeleteMasterData(MasterDataType type)
    {
        // Removes one table file; ClearMasterData ignores the returned flag.
        return StorageUtility.DeleteFile(StorageManager.StorageType.TEMPORARY_CACHE, MASTER_DATA_FILE_PREFIX + MASTER_TABLE_NAME_LIST[(int)type]);
    }

    /// <summary>
    /// Loads the device copy of one table into its list field. False, including after an exception,
    /// makes CoLoadMasterInfo download the table instead.
    /// </summary>
    private bool LoadMasterData(MasterDataType type)
    {
        try
        {
            switch (type)
            {
                case MasterDataType.Config:
                    // Each case passes its own list field as the out target, so the field takes
                    // whatever the read assigns, and the download that follows a failure then
                    // replaces it.
                    return this.LoadMasterData(type, out m_ConfigDataList);
                case MasterDataType.Item:
                    return this.LoadMasterData(type, out m_ItemDataList);
                case MasterDataType.JankenItem:
                    return this.LoadMasterData(type, out m_JankenItemDataList);
                case MasterDataType.Jiisiki:
                    return this.LoadMasterData(type, out m_JiisikiDataList);
                case MasterDataType.SkillItem:
                    return this.LoadMasterData(type, out m_SkillItemDataList);
                case MasterDataType.ExtensionItem:
                    return this.LoadMasterData(type, out m_ExtensionItemDataList);
                case MasterDataType.EventItem:
                    return this.LoadMasterData(type, out m_EventItemDataList);
                case MasterDataType.Skill:
                    return this.LoadMasterData(type, out m_SkillDataList);
                case MasterDataType.SkillCondition:
                    return this.LoadMasterData(type, out m_SkillConditionDataList);
                case MasterDataType.Matsu:
                    return this.LoadMasterData(type, out m_MatsuDataList);
                case MasterDataType.MatsuPhrase:
                    return this.LoadMasterData(type, out m_MatsuPhraseDataList);
                case MasterDataType.MatsuSkill:
                    return this.LoadMasterData(type, out m_MatsuSkillDataList);
                case MasterDataType.MatsuSpeed:
                    return this.LoadMasterData(type, out m_MatsuSpeedDataList);
                case MasterDataType.MatsuPickup:
                    return this.LoadMasterData(type, out m_MatsuPickupDataList);
                case MasterDataType.Mbox:
                    return this.LoadMasterData(type, out m_MboxDataList);
                case MasterDataType.Product:
                    return this.LoadMasterData(type, out m_ProductDataList);
                case MasterDataType.HellowalkArea:
                    return this.LoadMasterData(type, out m_HellowalkAreaDataList);
                case MasterDataType.Messege:
                    return this.LoadMasterData(type, out m_MessageDataList);
            }
        }
        catch (Exception ex)
        {
            // Any exception from the read is logged as a warning and turned into false, so the
            // coroutine keeps running and downloads the table.
            Debug.LogWarning("Master data load filed: type:" + type + " error:" + ex.Message);
        }

        // Also reached for a type with no case.
        return false;
    }

    //------------------------------------------------------------------
    /// <summary>
    /// マスター情報テーブルの更新完了チェック
    /// </summary>
    private void CheckUpdateFinish(MasterDataType type)
    {
        // Counts the table even when its info is not found in the requesting list, so progress
        // reflects the responses received.
        this.dataUpdateProgress++;

        // The table's server info is found by table name; a table that was not requested has no
        // entry here.
        MasterDataInfo newInfo = m_RequestingMasterDataInfoList.Find((x) => { return x.master_name == MASTER_TABLE_NAME_LIST[(int)type]; });
        if (newInfo != null)
        {
            // Replaces the stored entry for the same table rather than adding a second one, so the
            // info list keeps one entry per table name.
            MasterDataInfo old = m_MasterDataInfoList.Find((x) => { return x.master_name == newInfo.master_name; });
            if (old != null)
            {
                m_MasterDataInfoList.Remove(old);
            }
            m_MasterDataInfoList.Add(newInfo);
            m_RequestingMasterDataInfoList.Remove(newInfo);
        }

        // A download can be answered while CoLoadMasterInfo is still loading later tables from the
        // cache, so the update also waits until every table has been counted.
        if (m_RequestingMasterDataInfoList.Count > 0 || this.dataUpdateProgress < this.dataTypeNum)
        {
            return;
        }

        // Dropping the list marks that no requests remain for this update.
        m_RequestingMasterDataInfoList = null;
        this.FinishUpdate(true);
    }

    //------------------------------------------------------------------
    /// 終了処理。
    /// 更新終了になったのでマスターデータの更新フラグをfalseに設定します
    /// 次回取得時は更新日時の比較に使用するためマスターデータの状態を保存しておきます
    private void FinishUpdate(bool result, string error = null)
    {
        // Only the first call per update proceeds. Later calls, e.g. a response arriving after
        // another table already failed, return without touching the error or the callback.
        if (!m_IsUpdating)
        {
            return;
        }
        m_IsUpdating = false;

        // 最終状態を保存
        if (result)
        {
            // A success becomes a failure when the info list cannot be written; the error text
            // below is then set and the config reset is skipped.
            result = StorageUtility.SaveObject<List<MasterDataInfo>>(StorageManager.StorageType.TEMPORARY_CACHE, MASTER_DATA_INFO_FILE_NAME, MASTER_DATA_CRYPT_KEY, m_MasterDataInfoList);
            if (!result)
            {
                error = "Master data info save filed!!";
            }
        }

        // エラー設定
        if (!string.IsNullOrEmpty(error))
        {
            // Any error text, including the save failure above, is kept for the error property and
            // logged; success with no text clears the previous error.
            m_Error = error;
            Debug.LogWarning(error);
        }
        else
        {
            m_Error = string.Empty;
        }

        // この時点で最新の状態でマスターデータが揃っているため
        // 一応リセットしておく
        if (result)
        {
            // Reloads every cfg property from the config list now in memory, whether that list
            // came from the device or the server.
            this.ResetConfig();
        }

        // 初期化したフラグを更新
        m_IsInitialized = result;

        // コールバック呼び出し
        if (m_OnFinishUpdate != null)
        {
            // The callback runs after error is set and just before isInitialized is updated. It is
            // cleared afterward, so it runs once per update.
            m_OnFinishUpdate(result);
            m_OnFinishUpdate = null;
        }
    }

    #endregion
}
