/*
 * Holds the player's session state as one shared singleton: counters, values passed between
 * screens, and the owned item, Matsu, box, Dtx, event item, tutorial, active skill and dispatch
 * lists, plus small records kept in local storage. Incoming data enters through the Set methods,
 * which update a matching entry in place or add what calvonor.CloneObject.clone returns. The Get
 * list methods hand out new List copies. Stored records such as the player id, UUID and option
 * settings are loaded through StorageUtility on first read, cached in fields and reset by the
 * Clear methods. CalcSkillEffect combines the dispatch, owned Matsu and active skill lists with
 * master data to total skill bonuses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameDataManager : calvonor.Singleton<GameDataManager>
{
	//	スキル発動条件
	private const int	SKILL_CONDITION_MATSU_TYPE_NUM		= 10000;	//	同タイプのマツ派遣数
	/// <summary>
	/// Condition codes are matched against SkillConditionData.type in IsSkillConditionCleared; a
	/// code not listed here counts as met.
	/// </summary>
	private const int	SKILL_CONDITION_DISTANCE_WITHIN		= 20000;	//	プレイヤーとの距離(以内)
	private const int	SKILL_CONDITION_DISTANCE_OVER		= 20001;	//	プレイヤーとの距離(以上)
	private const int	SKILL_CONDITION_CARD_NUM_OVER		= 30000;	//	カード所持数(以上)
	private const int	SKILL_CONDITION_CARD_NUM_UNDER		= 30001;	//	カード所持数(以下)

	//	スキル効果
	private const int	SKILL_EFFECT_SPEED_UP_SELF			= 10000;	//	自身の移動速度アップ
	/// <summary>
	/// Effect codes are matched against SkillData.type in ApplySkillEffect; any other type adds
	/// nothing.
	/// </summary>
	private const int	SKILL_EFFECT_SPEED_UP_MATSU_TYPE	= 11000;	//	マツの移動速度アップ
	private const int	SKILL_EFFECT_SPEED_UP_ALL			= 12000;	//	全てのマツ移動速度アップ
	private const int	SKILL_EFFECT_SPEED_UP_LEADER		= 13000;	//	先頭のマツ移動速度アップ
	private const int	SKILL_EFFECT_MBOX_APPEAR_UP			= 20000;	//	箱出現アップ
	private const int	SKILL_EFFECT_MBOX_ITEM_UP			= 21000;	//	箱獲得アイテム増加
	private const int	SKILL_EFFECT_MATSU_APPEAR_UP		= 40000;	//	マツ出現アップ
	private const int	SKILL_EFFECT_DTX_DIST_UP			= 60000;	//	第四原子距離補正

	//	カード種別
	private const int	CARD_TYPE_G		= 1;
	/// <summary>
	/// These are the keys of the card count table built in CalcSkillEffect, so a card condition's
	/// param1 must use these values to find a count.
	/// </summary>
	private const int	CARD_TYPE_C		= 2;
	private const int	CARD_TYPE_P		= 3;

	//	セキュリティキー
	public string securityKey { get;			set; }

	//	レビュー中

	public bool		isReview		{ get;			set; }	//	レビュー中

	// プレイヤーID
	private int m_PlayerId		= CommonDefaines.INVALID_PLAYER_ID;		//	プレイヤーID

	// UUID

	private string m_UUID;	//	UUID

	// プレイヤーID

	/**
	 * プレイヤーID
	 */
	public int		playerId
	{
		// While the field holds INVALID_PLAYER_ID this falls back to GetPlayerId, which reads
		// storage and caches the id when the load succeeds.
		get { return (m_PlayerId==CommonDefaines.INVALID_PLAYER_ID)?GetPlayerId():m_PlayerId; }
	}

	//	プレイヤー名
	public string	playerName		{ get; set; }

	//	お気に入りマツ
	public MatsuType	favoriteMatsuType	{ get; set; }

	//	お気に入りポイント
	public int		favoritePt		{ get; set; }

	// オプション設定

	private OptionSettingData	m_OptionSettingData;

	// オプション設定

	public OptionSettingData optionSettingData
	{
		// Never null, because GetOptionSettingData builds and caches defaults when nothing is
		// stored.
		get { return (m_OptionSettingData==null)?GetOptionSettingData():m_OptionSettingData; }
	}

	// 散策帰還データ

	private BattleReturnData	m_BattlleReturnData;
	private OpsRequestTimeData	m_OpsReqTimeData;

	// 散策帰還データ

	public BattleReturnData battleReturnData
	{
		// Can be null when no return record is stored, since GetBattleReturnData caches only a
		// successful load.
		get { return (m_BattlleReturnData==null)?GetBattleReturnData():m_BattlleReturnData; }
	}

	// 実況移動データ

	private OpsPositionData	m_OpsPositionData;

	// 実況移動データ

	public OpsRequestTimeData opsRequestTimeData
	{
		// Delegates straight to the loader, which returns its cached record when one is present.
		get { return GetOpsReqestTimeData(); }
	}

	public OpsPositionData opsPositionData
	{
		get { return GetOpsPositionData(); }
	}

	/**
	 * マイグレーションデータ
	 */
	private MigrationData m_MigrationData;		//	マイグレーションデータ

	/**
	 * マイグレーションデータを取得
	 */
	public MigrationData migrationData
	{
		// Null when no migration record exists in storage.
		get { return (m_MigrationData==null)?GetMigrationData():m_MigrationData; }
	}

	/// <summary>
	/// Plain values; coin and gachaTicketNum are also overwritten by SetOwnItemData when it
	/// receives an id-0 entry for their item ids.
	/// </summary>
	public int coin { get; set; }
	public int gachaTicketNum { get; set; }
	public int coinBuy { get; set; }
	public int coinFree { get; set; }

	/// <summary>
	/// These hold absolute deadlines on the Time.realtimeSinceStartup clock, not durations.
	/// </summary>
	private float m_ChangeNameCoolTime;
	private float m_ChangeFavoriteMatsuCoolTime;

	public float changeNameCoolTime
	{
		// Returns the seconds remaining, negative once the deadline has passed; setting 30 at
		// clock 100 stores 130, so reading at 110 gives 20 and reading at 140 gives -10.
		get { return m_ChangeNameCoolTime-Time.realtimeSinceStartup; }
		set { m_ChangeNameCoolTime=value+Time.realtimeSinceStartup; }
	}
	public float changeFavoriteMatsuCoolTime
	{
		get { return m_ChangeFavoriteMatsuCoolTime-Time.realtimeSinceStartup; }
		set { m_ChangeFavoriteMatsuCoolTime=value+Time.realtimeSinceStartup; }
	}

	// オペレーションリクエストインターバルデータ

	private float m_RequestMatsuTime;
	private float m_RequestMBoxTime;

	// オペレーション要求マツインターバル
	public float requestMatsuTime
	{
		// Uses the same deadline scheme as the cool times: the setter adds the current clock and
		// the getter subtracts it, so callers see a countdown.
		get { return m_RequestMatsuTime-Time.realtimeSinceStartup; }
		set { m_RequestMatsuTime=value+Time.realtimeSinceStartup; }
	}

	// オペレーション要求MBoxインターバル
	public float requestMBoxTime
	{
		get { return m_RequestMBoxTime-Time.realtimeSinceStartup; }
		set { m_RequestMBoxTime=value+Time.realtimeSinceStartup; }
	}

	public int cardNumG
	{
		get
		{
			// Zero when no owned item has this item id; the lookup is a linear Find over the owned
			// item list, repeated on every read.
			OwnItemData itemData=this.GetOwnItemData(CommonDefaines.ITEM_ID_JCARD_G);
			return (itemData==null)?0:itemData.num;
		}
	}
	public int cardNumC
	{
		get
		{
			OwnItemData itemData=this.GetOwnItemData(CommonDefaines.ITEM_ID_JCARD_C);
			return (itemData==null)?0:itemData.num;
		}
	}
	public int cardNumP
	{
		get
		{
			OwnItemData itemData=this.GetOwnItemData(CommonDefaines.ITEM_ID_JCARD_P);
			return (itemData==null)?0:itemData.num;
		}
	}

	//　様々な設定
	public int maxOwnItemNum { get; set; }		// アイテム所持数
	/// <summary>
	/// Also overwritten by SetOwnItemData for an id-0 ITEM_ID_EXT_DISPATCH_NUM entry and
	/// recalculated by every SetDispatchMatsu call, so whichever runs last wins.
	/// </summary>
	public int dispatchMatsuExtNum { get; set; }	// 拡張派遣可能数

	//	散策マツ選択ｖに渡すID
	public int selectMatsuTargetId { get; set; }

	//	散策マツ選択ｖに渡すタイプ
	public int selectMatsuTargetType { get; set; }

	//	実況帰還でゲットしたマツ
	public int captureOwnMatsuId { get; set; }

	//	お気に入りポイント増加
	public int favoritPtAdd { get; set; }

	// 派遣管理

	//	派遣管理中で戦闘チェック帰還したかを判断
	public bool isDispatch { get; set; }

	/**
	 * 派遣マツリスト
	 */
	public List<DispatchMatsuData>	dispatchMatsuDataList		{ get; set; }		//	派遣マツリスト

	//	派遣中の選択中のマスを記憶
	public int dispatchMatsuID { get; set; }

	//	詳細を表示するマツID
	public int dispDetaikMatsuID { get; set; }

	//	マツ一覧でのスクロール位置の記憶
	public float prevCharaListScrollPosY { get; set; }

	//	マツ一覧でのソート値の記憶
	public int prevCharaLisSortParam { get; set; }

	//	マツ一覧でのフィルター値(配列)の記憶
	public bool[] prevCharaLisFilterParam { get; set; }

	// 使用するアイテムID
	public int useItemID { get; set; }

	// アイテム使用フラグ
	public bool isUseItem { get; set; }

	// アイテM使用時に表示するアイテムリストタイプ
	public ItemListType startItemListType { get; set; }

	// 実況砕いたフラグ
	public bool isUseJiisiki { get; set; }

	// 実況砕いた対象マツデータ
	public OpsTargetMatsuData useJiisikiTargetMatsuData { get; set; }

	/**
	 * ロック解除で取得したマツのユニークIDを記憶
	 */
	public int openLockGetOwnMatusId		{ get; set; }		//	ロック解除で取得したマツのユニークIDを記憶

	/**
	 * ロック解除で取得したアイテム情報のディクショナリ
	 */
	public List<OwnItemGetData> openLockGetOwnItems		{ get; set; }		//	ロック解除で取得したアイテム情報のディクショナリ

	/**
	 * ロック解除で取得した第四原子を記憶
	 */
	public DtxType openLockDtxType		{ get; set; }		//	ロック解除で取得した第四原子を記憶

	// 次シーン(散策、実況、プレゼントBOX)

	/**
	 * 戦闘を行う移行先のシーンID
	 */
	public SceneId nextSceneIdBattle		{ get; set; }		//	戦闘を行う移行先のシーンID

	/**
	 * ショップに行く移行先のシーンID
	 */
	public SceneId nextSceneIdShop		{ get; set; }		//	ショップに行く移行先のシーンID

	/**
	 * マツ一覧に戻る移行先のシーンID
	 */
	public SceneId nextSceneIdItemList	{ get; set; }		//	マツ一覧に戻る移行先のシーンID

	/**
	 * 前のシーン
	 */
	public SceneId prevSceneId	{ get; set; }		//	前のシーン

	/**
	 * プレゼントお知らせフラグ
	 */
	public bool isNoticePresent		{ get; set; }		//	プレゼントお知らせフラグ
	public bool isNoticeDtx		{ get; set; }		//	第四原子お知らせフラグ
	public bool isNoticeDispatch		{ get; set; }		//	派遣のお知らせフラグ

	/**
	 * 散策帰還データクリアフラグ
	 */
	public bool isClearBattleReturn		{ get; set; }		//	散策帰還データクリアフラグ

	/**
	 * ロゴディスプレイフラグ
	 */
	private bool m_IsDispLogo			= true;		//	ロゴディスプレイフラグ
	/// <summary>
	/// Starts true until something sets it.
	/// </summary>
	public bool isDispLogo
	{
		get { return m_IsDispLogo; }
		set { m_IsDispLogo=value; }
	}


	/// <summary>
	/// 利用カメラのステータスを格納
	/// </summary>
	public string webCamStatus { get; set; }

	//	所持アイテム
	private List<OwnItemData>		m_OwnItemList		= new List<OwnItemData>();

	//	所持マツ
	private List<OwnMatsuData>		m_OwnMatsuList		= new List<OwnMatsuData>();

	//	所持餅箱
	private List<OwnMboxData>		m_OwnMboxList		= new List<OwnMboxData>();

	//	所持第四原子
	private List<OwnDtxData>		m_OwnDtxList		= new List<OwnDtxData>();

	//	イベント所持アイテム
	private List<OwnEventItemData>	m_OwnEventItemList	= new List<OwnEventItemData>();

	/**
	 * チュートリアルリスト
	 */
	private List<TutorialData>		m_TutorialList		= new List<TutorialData>();		//	チュートリアルリスト

	//	発動中のスキルリスト
	private List<ActiveSkillData>	m_ActiveSkillList	= new List<ActiveSkillData>();

	//	復帰用レシート情報
	private List<ReceiptData>		m_RestoreReceiptList	= new List<ReceiptData>();

	/**
	 * スキル効果を計算
	 */
	public SkillEffectData CalcSkillEffect(double lat, double lng)
	{
		// Fills the card counts from the current owned items, so the result follows the latest
		// SetOwnItemData calls.
		return CalcSkillEffect(lat, lng, cardNumG, cardNumC, cardNumP);
	}

	/**
	 * スキル効果を計算
	 */
	public SkillEffectData CalcSkillEffect(double lat, double lng, int cardNumG, int cardNumC, int cardNumP)
	{
		// Works in three passes: build one effect entry per dispatch record while counting Matsu
		// types, apply the skills of entries whose condition holds, then apply active skills that
		// still have time left. The type counts are complete before any condition is tested, so
		// the order of dispatch records does not change which conditions pass.
		SkillEffectData									effectData		= new SkillEffectData();
		Dictionary<int, DispatchMatsuSkillEffectData>	effectTable		= effectData.dispatchMatsuSkillEffectTable;
		MasterDataManager								master			= MasterDataManager.instance;
		// These are copies, so Set calls made during the calculation do not disturb the loops.
		List<ActiveSkillData>							activeSkills	= GetActiveSkillList();

		//	カード所持数
		Dictionary<int, int>	cardNums	= new Dictionary<int, int>();
		cardNums.Add(CARD_TYPE_G, cardNumG);
		cardNums.Add(CARD_TYPE_C, cardNumC);
		cardNums.Add(CARD_TYPE_P, cardNumP);

		//	派遣中マツのタイプ毎の数
		Dictionary<int, int>	matsuTypeNums	= new Dictionary<int, int>();

		foreach(DispatchMatsuData dispatchData in GetDispatchMatsuList())
		{
			DispatchMatsuSkillEffectData	matsuEffect	= new DispatchMatsuSkillEffectData();
			// Every dispatch record gets an entry before any check, so dispatch ids must be unique
			// or Dictionary.Add throws; records that stop early stay in the table without a skill.
			effectTable.Add(dispatchData.id, matsuEffect);
			matsuEffect.data	= dispatchData;

			// A record with no owned Matsu (id zero or less) keeps an empty entry and is never
			// counted or boosted.
			if(dispatchData.own_matsu_id<=0)
				continue;

			OwnMatsuData ownMatsu=GetOwnMatsuData(dispatchData.own_matsu_id);
			if(ownMatsu==null || ownMatsu.rank<=0)
				continue;

			MatsuSpeedData speedData=master.GetMatsuSpeedData(ownMatsu.matsu_id, ownMatsu.rank);
			if(speedData==null)
				continue;

			// baseSpeedRate is set before the master Matsu lookup, so an entry can have a base
			// speed but no Matsu data; such an entry is neither counted by type nor given speed
			// bonuses, because ApplySkillEffect requires matsu.
			matsuEffect.baseSpeedRate	= speedData.speed;
			matsuEffect.matsu			= master.GetMatsuData(ownMatsu.matsu_id);
			if(matsuEffect.matsu==null)
				continue;

			int matsuType	= matsuEffect.matsu.type;
			int typeNum		= 0;
			// Counts dispatched Matsu per type; for example, two dispatched of type 3 and one of
			// type 5 give {3:2, 5:1}. A Matsu is counted even when it has no skill.
			if(matsuTypeNums.TryGetValue(matsuType, out typeNum))
			{
				matsuTypeNums[matsuType]=typeNum+1;
			}
			else
			{
				matsuTypeNums.Add(matsuType, 1);
			}

			MatsuSkillData matsuSkill=master.GetMatsuSkillData(ownMatsu.matsu_id, ownMatsu.rank);
			if(matsuSkill==null)
				continue;

			matsuEffect.skill	= master.GetSkillData(matsuSkill.skill_id);
			if(matsuEffect.skill==null)
				continue;

			// The condition may be null, which IsSkillConditionCleared treats as met.
			matsuEffect.skillCondition	= master.GetSkillConditionData(matsuEffect.skill.condition_id);
		}

		//	派遣中マツのスキル
		foreach(DispatchMatsuSkillEffectData matsuEffect in effectTable.Values)
		{
			if(matsuEffect.skill==null)
				continue;

			// Each passing skill adds on top of earlier ones, so two SPEED_UP_ALL skills with
			// param1 10 raise every entry that has Matsu data by 20.
			if(!IsSkillConditionCleared(matsuEffect.skillCondition, matsuEffect, lat, lng, matsuTypeNums, cardNums))
				continue;

			ApplySkillEffect(effectData, effectTable, matsuEffect.skill, matsuEffect);
		}

		//	発動中のスキル
		foreach(ActiveSkillData activeSkill in activeSkills)
		{
			// Active skills whose rest_time is zero or less are skipped.
			if(activeSkill.rest_time<=0)
				continue;

			SkillData skillData=master.GetSkillData(activeSkill.skill_id);
			if(skillData==null)
				continue;

			// Passing null as owner means SPEED_UP_SELF from an active skill has no target and
			// adds nothing; other effect types apply as usual.
			ApplySkillEffect(effectData, effectTable, skillData, null);
		}

		return effectData;
	}

	/**
	 * スキル発動条件を満たしているか
	 */
	private bool IsSkillConditionCleared(SkillConditionData condition, DispatchMatsuSkillEffectData matsuEffect, double lat, double lng, Dictionary<int, int> matsuTypeNums, Dictionary<int, int> cardNums)
	{
		// A missing condition always passes.
		if(condition==null)
			return true;

		int num=0;
		switch(condition.type)
		{
			case SKILL_CONDITION_MATSU_TYPE_NUM:
				// Needs at least param2 dispatched Matsu of type param1; with param1 2 and param2
				// 2, two type-2 Matsu dispatched passes and one fails.
				return matsuTypeNums.TryGetValue(condition.param1, out num) && num>=condition.param2;
			case SKILL_CONDITION_DISTANCE_WITHIN:
				// Distance is measured from the given position to this entry's dispatch record;
				// both bounds are inclusive, so a distance equal to param1 satisfies both the
				// within case and the over case.
				return MoveSpeedManager.DistanceBetweenPlayerToDispatchMatsu(lat, lng, matsuEffect.data)<=condition.param1;
			case SKILL_CONDITION_DISTANCE_OVER:
				return MoveSpeedManager.DistanceBetweenPlayerToDispatchMatsu(lat, lng, matsuEffect.data)>=condition.param1;
			case SKILL_CONDITION_CARD_NUM_OVER:
				// Needs at least param2 cards of card type param1; a type missing from the table
				// fails.
				return cardNums.TryGetValue(condition.param1, out num) && num>=condition.param2;
			case SKILL_CONDITION_CARD_NUM_UNDER:
				// Passes when the count is at most param2 or the card type is not in the table;
				// with param2 3, holding 3 passes and holding 4 fails.
				return !(cardNums.TryGetValue(condition.param1, out num) && num>condition.param2);
			default:
				return true;
		}
	}

	/**
	 * スキル効果を反映
	 */
	private void ApplySkillEffect(SkillEffectData effectData, Dictionary<int, DispatchMatsuSkillEffectData> effectTable, SkillData skill, DispatchMatsuSkillEffectData owner)
	{
		// param1 is the amount added, and for the type-wide speed effect param2 names the Matsu
		// type. Only entries with Matsu data receive speed changes.
		switch(skill.type)
		{
			case SKILL_EFFECT_SPEED_UP_SELF:
				if(owner!=null && owner.matsu!=null)
				{
					owner.riseSpeedRate+=skill.param1;
				}
				break;
			case SKILL_EFFECT_SPEED_UP_MATSU_TYPE:
				foreach(DispatchMatsuSkillEffectData matsuEffect in effectTable.Values)
				{
					if(matsuEffect.matsu!=null && matsuEffect.matsu.type==skill.param2)
					{
						matsuEffect.riseSpeedRate+=skill.param1;
					}
				}
				break;
			case SKILL_EFFECT_SPEED_UP_ALL:
				foreach(DispatchMatsuSkillEffectData matsuEffect in effectTable.Values)
				{
					if(matsuEffect.matsu!=null)
					{
						matsuEffect.riseSpeedRate+=skill.param1;
					}
				}
				break;
			case SKILL_EFFECT_SPEED_UP_LEADER:
				foreach(DispatchMatsuSkillEffectData matsuEffect in effectTable.Values)
				{
					// Boosts only the first entry found with seq 0 and then stops the inner loop;
					// the later break leaves the switch.
					if(matsuEffect.matsu!=null && matsuEffect.data.seq==0)
					{
						matsuEffect.riseSpeedRate+=skill.param1;
						break;
					}
				}
				break;
			case SKILL_EFFECT_DTX_DIST_UP:
				// The remaining effects add to totals on SkillEffectData instead of to individual
				// entries.
				effectData.ownDtxDistRiseRate+=skill.param1;
				break;
			case SKILL_EFFECT_MATSU_APPEAR_UP:
				effectData.matsuAppearRiseRate+=skill.param1;
				break;
			case SKILL_EFFECT_MBOX_APPEAR_UP:
				effectData.mboxAppearRiseRate+=skill.param1;
				break;
			case SKILL_EFFECT_MBOX_ITEM_UP:
				effectData.mboxItemNumRiseRate+=skill.param1;
				break;
			default:
				break;
		}
	}

	/**
	 * 所持アイテムリストを取得
	 */
	public OwnItemData GetOwnItemData(int itemId)
	{
		// Returns the first match or null; the other single lookups below use the same linear
		// Find.
		return m_OwnItemList.Find((OwnItemData x)=> x.item_id==itemId);
	}

	/**
	 * 所持マツリストを取得
	 */
	public OwnMatsuData GetOwnMatsuData(int id)
	{
		return m_OwnMatsuList.Find((OwnMatsuData x)=> x.id==id);
	}

	/**
	 * 所持マツリストを取得
	 */
	public OwnMatsuData GetOwnMatsuDataFromMatsuId(int matusId)
	{
		// Matches on the master Matsu id rather than the owned id, so only the first owned entry
		// of that Matsu is returned.
		return m_OwnMatsuList.Find((OwnMatsuData x)=> x.matsu_id==matusId);
	}

	/**
	 * 所持マツリストを取得
	 */
	public List<OwnMatsuData> GetOwnMatsuDataFromMatsuType(MatsuType matsuType, bool bCaptured=true)
	{
		// With bCaptured true only rank 1 and above are returned; false also includes rank 0
		// entries.
		int rank=(bCaptured==false)?0:1;
		int type=(int)matsuType;
		return m_OwnMatsuList.FindAll((OwnMatsuData x)=> x.matsuData.type==type && x.rank>=rank);
	}

	/**
	 * 所持餅箱リストを取得
	 */
	public OwnDtxData GetOwnDtxData(int ownMboxId)
	{
		// Looks up by the owned box id and returns the first Dtx entry linked to that box, or
		// null.
		return m_OwnDtxList.Find((OwnDtxData x)=> x.own_mbox_id==ownMboxId);
	}

	/**
	 * 所持イベントアイテムリストを取得
	 */
	public OwnEventItemData GetOwnEventItemDAta(int ownEventItemId)
	{
		return m_OwnEventItemList.Find((OwnEventItemData x)=> x.id==ownEventItemId);
	}

	/**
	 * チュートリアルデータを取得
	 */
	public TutorialData GetTutorialData(int tutorialId)
	{
		return m_TutorialList.Find((TutorialData x)=> x.tutorial_id==tutorialId);
	}

	/**
	 * 所持アイテムリストのコピーを取得
	 */
	public List<OwnItemData> GetOwnItemList()
	{
		// Each call returns a new list, so changing it does not change the stored list, though its
		// elements are the stored objects themselves.
		return new List<OwnItemData>(m_OwnItemList);
	}

	/**
	 * 所持マツリストのコピーを取得
	 */
	public List<OwnMatsuData> GetOwnMatsuList()
	{
		return new List<OwnMatsuData>(m_OwnMatsuList);
	}

	/**
	 * 所持餅箱リストのコピーを取得
	 */
	public List<OwnMboxData> GetOwnMboxList()
	{
		return new List<OwnMboxData>(m_OwnMboxList);
	}

	/**
	 * 所持第四原子リストのコピーを取得
	 */
	public List<OwnDtxData> GetOwnDtxList()
	{
		return new List<OwnDtxData>(m_OwnDtxList);
	}

	/**
	 * 所持イベントアイテムリストのコピーを取得
	 */
	public List<OwnEventItemData> GetOwnEventItemList()
	{
		return new List<OwnEventItemData>(m_OwnEventItemList);
	}

	/**
	 * チュートリアルリストのコピーを取得
	 */
	public List<TutorialData> GetTutorialList()
	{
		return new List<TutorialData>(m_TutorialList);
	}

	/**
	 * 発動中スキルリストのコピーを取得
	 */
	public List<ActiveSkillData> GetActiveSkillList()
	{
		return new List<ActiveSkillData>(m_ActiveSkillList);
	}

	/**
	 * オペレーション用発動中スキルリストを取得
	 */
	public List<ActiveSkillData> GetActiveSkillListForOps()
	{
		// Keeps only unexpired active skills whose type is one of the four listed; every other
		// type is dropped.
		List<ActiveSkillData>	retList	= new List<ActiveSkillData>();
		foreach(ActiveSkillData activeSkill in m_ActiveSkillList)
		{
			if(activeSkill.rest_time<=0)
				continue;

			switch((SkillType)activeSkill.type)
			{
				case SkillType.MboxDropUp:			// 箱出現獲得アイテム増加
				case SkillType.MboxItemUp:			// 箱獲得アイテム増加
				case SkillType.MatsuMobOccurUp:		// マツ役モブ出現アップ
				case SkillType.DTXCountUp:			// 原子スキル補正(D1)
					retList.Add(activeSkill);
					break;
				default:
					break;
			}
		}
		return retList;
	}

	/**
	 * ハローウォーク用発動中スキルリストを取得
	 */
	public List<ActiveSkillData> GetActiveSkillListForHelloWalk(MatsuType matsuType)
	{
		List<ActiveSkillData>	retList	= new List<ActiveSkillData>();
		foreach(ActiveSkillData activeSkill in m_ActiveSkillList)
		{
			if(activeSkill.rest_time<=0)
				continue;

			switch((SkillType)activeSkill.type)
			{
				case SkillType.SpeedUpMatsu:		// マツの移動速度アップ
				case SkillType.SpeedUpAll:			// 全てのマツ移動速度アップ
					// SpeedUpAll always passes. SpeedUpMatsu passes only when its master skill's
					// param2 equals the given type; the continue moves on to the next active skill
					// when the master data is missing or the type differs.
					if((SkillType)activeSkill.type==SkillType.SpeedUpMatsu)
					{
						SkillData skillData=MasterDataManager.instance.GetSkillData(activeSkill.skill_id);
						if(skillData==null || skillData.param2!=(int)matsuType)
							continue;
					}
					retList.Add(activeSkill);
					break;
				default:
					break;
			}
		}
		return retList;
	}

	/**
	 * 派遣リストのコピーを取得
	 */
	public List<DispatchMatsuData> GetDispatchMatsuList()
	{
		// Copy of the dispatch list in the seq order that SetDispatchMatsu leaves it in.
		return new List<DispatchMatsuData>(m_DispatchMatsuList);
	}

	/**
	 * 所持アイテムデータの設定
	 */
	public OwnItemData SetOwnItemData(OwnItemData data)
	{
		//	人型、板チョコレート等の情報は別で返される為、ここで保存してやる
		if(data.id==0)
		{
			// Entries with id 0 are counters rather than owned items: the four known item ids go
			// to their properties, any other id-0 entry is ignored, and the input is returned
			// without touching the list.
			if(data.item_id==CommonDefaines.ITEM_ID_COIN)
			{
				coin=data.num;
			}
			else if(data.item_id==CommonDefaines.ITEM_ID_GACHA_TICKET)
			{
				gachaTicketNum=data.num;
			}
			else if(data.item_id==CommonDefaines.ITEM_ID_EXT_MAX_ITEM_NUM)
			{
				maxOwnItemNum=data.num;
			}
			else if(data.item_id==CommonDefaines.ITEM_ID_EXT_DISPATCH_NUM)
			{
				dispatchMatsuExtNum=data.num;
			}
			return data;
		}
		// Item ids in the event range go to the event item list instead; the returned object is
		// the input, not the stored event entry.
		if(data.item_id >= CommonDefaines.ITEM_ID_EVENT_ITEM_START && data.item_id <= CommonDefaines.ITEM_ID_EVENT_ITEM_END)
		{
			OwnEventItemData	eventItem	= new OwnEventItemData();
			eventItem.id		= data.id;
			eventItem.item_id	= data.item_id;
			eventItem.num		= data.num;
			SetOwnEventItemData(eventItem);

			return data;
		}
		OwnItemData itemData=m_OwnItemList.Find((OwnItemData x)=> x.id==data.id);
		if(itemData!=null)
		{
			// A count of zero deletes the entry and returns null; on the add path a zero count
			// also returns null, so callers must handle a null result.
			if(data.num==0)
			{
				m_OwnItemList.Remove(itemData);
				return null;
			}
			itemData.id=data.id;
			itemData.item_id=data.item_id;
			itemData.num=data.num;
		}
		else
		{
			if(data.num==0)
			{
				return null;
			}
			// The list keeps what CloneObject.clone returns, not the caller's object.
			itemData=calvonor.CloneObject.clone<OwnItemData>(data);
			m_OwnItemList.Add(itemData);
		}

		return itemData;
	}

	/**
	 * 所持アイテムデータの設定
	 */
	public void SetOwnItemDataList<T>(List<T> dataList, bool reset=false) where T:OwnItemData
	{
		if(reset==true)
		{
			// With reset the list afterwards holds only the new data; without it, entries absent
			// from dataList are kept.
			ClearOwnItemList();
		}

		foreach(T data in dataList)
		{
			SetOwnItemData(data);
		}
	}

	/**
	 * 所持マツデータの設定
	 */
	public OwnMatsuData SetOwnMatsuData(OwnMatsuData data)
	{
		// Matched by owned id; an update copies only id, matsu_id and rank onto the stored object,
		// so its other fields keep their old values.
		OwnMatsuData matsuData=m_OwnMatsuList.Find((OwnMatsuData x)=> x.id==data.id);
		if(matsuData!=null)
		{
			matsuData.id=data.id;
			matsuData.matsu_id=data.matsu_id;
			matsuData.rank=data.rank;
		}
		else
		{
			matsuData=calvonor.CloneObject.clone<OwnMatsuData>(data);
			m_OwnMatsuList.Add(matsuData);
		}

		return matsuData;
	}

	/**
	 * 所持マツデータの設定
	 */
	public void SetOwnMatsuDataList(List<OwnMatsuData> dataList, bool reset=false)
	{
		if(reset==true)
		{
			ClearOwnMatsuList();
		}

		foreach(OwnMatsuData data in dataList)
		{
			SetOwnMatsuData(data);
		}
	}

	/**
	 * 所持マツデータの設定
	 */
	public OwnMboxData SetOwnMboxData(OwnMboxData data)
	{
		// Only id and mbox_id are copied onto an existing entry, and there is no count check, so
		// entries leave the list only through RemoveMboxData or a clear.
		OwnMboxData mboxData=m_OwnMboxList.Find((OwnMboxData x)=> x.id==data.id);
		if(mboxData!=null)
		{
			mboxData.id=data.id;
			mboxData.mbox_id=data.mbox_id;
		}
		else
		{
			mboxData=calvonor.CloneObject.clone<OwnMboxData>(data);
			m_OwnMboxList.Add(mboxData);
		}

		return mboxData;
	}

	/**
	 * 所持マツデータの設定
	 */
	public void SetOwnMboxDataList(List<OwnMboxData> dataList, bool reset=false)
	{
		if(reset==true)
		{
			ClearOwnMboxList();
		}

		foreach(OwnMboxData data in dataList)
		{
			SetOwnMboxData(data);
		}
	}

	/**
	 * 所持第四原子の設定
	 */
	public OwnDtxData SetOwnDtxData(OwnDtxData data)
	{
		// Entries with id zero or less are returned as they are and never stored.
		if(data.id<=0)
			return data;

		OwnDtxData dtxData=m_OwnDtxList.Find((OwnDtxData x)=> x.id==data.id);
		if(dtxData!=null)
		{
			// A zero count removes the stored entry; unlike SetOwnItemData, the input is returned
			// here rather than null.
			if(data.count==0)
			{
				m_OwnDtxList.Remove(dtxData);
				return data;
			}
			dtxData.id=data.id;
			dtxData.own_mbox_id=data.own_mbox_id;
			dtxData.count=data.count;
			dtxData.distance=data.distance;
		}
		else
		{
			if(data.count==0)
			{
				return data;
			}
			dtxData=calvonor.CloneObject.clone<OwnDtxData>(data);
			m_OwnDtxList.Add(dtxData);
		}

		return dtxData;
	}

	/**
	 * 所持第四原子リストの設定
	 */
	public void SetOwnDtxDataList(List<OwnDtxData> dataList, bool reset=false)
	{
		// The reset runs before the null and empty check, so a reset with null or an empty list
		// leaves the Dtx list empty, while without reset such a list changes nothing.
		if(reset==true)
		{
			ClearOwnDtxList();
		}

		// mboxが設定されていない(タグの為、設定されたマツ全体が再取得された)際はここでreturnする
		if(dataList==null || dataList.Count<=0)
			return;

		foreach(OwnDtxData data in dataList)
		{
			SetOwnDtxData(data);
		}
	}

	/**
	 * 所持イベントアイテムの設定
	 */
	public OwnEventItemData	SetOwnEventItemData(OwnEventItemData data)
	{
		// Follows the same rules as owned items: matched by id, a zero count removes the entry and
		// returns null, and a new non-zero entry is added from a clone.
		OwnEventItemData	eventItemData	= m_OwnEventItemList.Find((OwnEventItemData x)=> x.id==data.id);

		if(eventItemData!=null)
		{
			if(data.num==0)
			{
				m_OwnEventItemList.Remove(eventItemData);
				return null;
			}

			eventItemData.id		= data.id;
			eventItemData.item_id	= data.item_id;
			eventItemData.num		= data.num;
		}
		else
		{
			if(data.num==0)
			{
				return null;
			}

			eventItemData	= calvonor.CloneObject.clone<OwnEventItemData>(data);
			m_OwnEventItemList.Add(eventItemData);
		}

		return eventItemData;
	}

	/**
	 * チュートリアルデータの設定
	 */
	public TutorialData SetTutorialData(TutorialData data)
	{
		TutorialData	tutorialData	= m_TutorialList.Find((TutorialData x)=> x.tutorial_id==data.tutorial_id);

		if(tutorialData!=null)
		{
			// Only pregress is copied onto an existing tutorial; matching is by tutorial_id.
			tutorialData.pregress	= data.pregress;
		}
		else
		{
			tutorialData	= calvonor.CloneObject.clone<TutorialData>(data);
			m_TutorialList.Add(tutorialData);
		}

		return tutorialData;
	}

	/**
	 * チュートリアルデータの設定
	 */
	public void SetTutorialList(List<TutorialData> dataList, bool reset=false)
	{
		if(reset==true)
		{
			ClearTutorialList();
		}

		foreach(TutorialData data in dataList)
		{
			SetTutorialData(data);
		}
	}

	/**
	 * アクティブスキルの設定
	 */
	public ActiveSkillData SetActiveSkill(ActiveSkillData data, int realtimeSinceStartup=-1)
	{
		// A negative stamp, including the default -1, means the current clock floored to whole
		// seconds.
		if(realtimeSinceStartup<0)
		{
			realtimeSinceStartup=Mathf.FloorToInt(Time.realtimeSinceStartup);
		}
		ActiveSkillData activeData=m_ActiveSkillList.Find((ActiveSkillData x)=> x.id==data.id);
		if(activeData!=null)
		{
			activeData.id=data.id;
			activeData.skill_id=data.skill_id;
			activeData.type=data.type;
			// life_time is stored as an absolute clock value, so a 600-second skill set at clock
			// 123.7 stores 723. Setting the same id again restarts it from the new stamp.
			activeData.life_time=data.life_time+realtimeSinceStartup;
		}
		else
		{
			activeData=calvonor.CloneObject.clone<ActiveSkillData>(data);
			activeData.life_time=data.life_time+realtimeSinceStartup;
			m_ActiveSkillList.Add(activeData);
		}

		return activeData;
	}

	/**
	 * アクティブスキルリストの設定
	 */
	public void SetActiveSkillList(List<ActiveSkillData> dataList, bool reset, int realtimeSinceStartup=-1)
	{
		if(reset==true)
		{
			ClearActiveSkillList();
		}

		foreach(ActiveSkillData data in dataList)
		{
			// The same stamp is passed for every entry, so a caller-supplied stamp gives all
			// skills one base time; with -1 each call reads the clock itself.
			SetActiveSkill(data, realtimeSinceStartup);
		}
	}

	/**
	 * 復帰用レシート情報の追加
	 * ※Dictionaryで保持しているとはいっても可読性の為リストで実装
	 */
	public void AddRestoreReceipt(ReceiptData data)
	{
		// Receipts are unique by productId; a second receipt for a product already queued is
		// ignored.
		foreach(ReceiptData obtDatas in m_RestoreReceiptList)
		{
			if(obtDatas.productId==data.productId)
			{
				return;
			}
		}

		m_RestoreReceiptList.Add(data);
	}

	/**
	 * 復帰用レシート情報の削除
	 * ※Dictionaryで保持しているとはいっても可読性の為リストで実装
	 */
	public void RemoveRestoreReceipt(string productId)
	{
		foreach(ReceiptData data in m_RestoreReceiptList)
		{
			if(data.productId==productId)
			{
				// Removing inside the foreach works only because the method returns at once,
				// before the enumerator moves on.
				m_RestoreReceiptList.Remove(data);
				return;
			}
		}
	}

	/**
	 * 復帰用レシート情報を取得
	 * ※リクエストコールバック毎に1つずつ処理している（処理した時に要素は削除される）ので、常にリストの先頭アイテムを返す
	 */
	public ReceiptData GetRestoreReceipt()
	{
		if(m_RestoreReceiptList.Count>0)
		{
			// Receipts are appended at the end and removed by product id, so the list acts as a
			// queue and the oldest pending receipt comes back first.
			return m_RestoreReceiptList[0];
		}
		return null;
	}

	/**
	 * 派遣データの設定
	 */
	public DispatchMatsuData SetDispatchMatsu(DispatchMatsuData data)
	{
		// Matched by id; after either branch dispatchMatsuExtNum is reset to the record count
		// minus one, floored at zero, so 3 records give 2 and 0 or 1 records give 0.
		DispatchMatsuData matsuData=m_DispatchMatsuList.Find((DispatchMatsuData x)=> x.id==data.id);

		if(matsuData!=null)
		{
			// Every listed field is copied onto the stored record, so objects obtained from
			// earlier calls see the new values.
			matsuData.id		= data.id;
			matsuData.seq		= data.seq;
			matsuData.status	= data.status;
			matsuData.own_matsu_id	= data.own_matsu_id;
			matsuData.dist		= data.dist;
			matsuData.cur_pos	= data.cur_pos;
			matsuData.cool_time	= data.cool_time;
			matsuData.start_lat	= data.start_lat;
			matsuData.start_lng	= data.start_lng;
			matsuData.target_lat	= data.target_lat;
			matsuData.target_lng	= data.target_lng;
		}
		else
		{
			matsuData	= calvonor.CloneObject.clone<DispatchMatsuData>(data);
			m_DispatchMatsuList.Add(matsuData);

			// Sorting happens only when a record is inserted, ordering by seq ascending; an update
			// that changes seq leaves the order as it is until the next insert.
			m_DispatchMatsuList.Sort((DispatchMatsuData a, DispatchMatsuData b)=>a.seq-b.seq);
		}

		//	派遣拡張を更新しておく
		dispatchMatsuExtNum	= Mathf.Max(m_DispatchMatsuList.Count-1 , 0);

		return matsuData;
	}

	/**
	 * 派遣データリストの設定
	 */
	public void SetDispatchMatsuList(List<DispatchMatsuData> dataList, bool reset=false)
	{
		if(reset==true)
		{
			ClearDispatchMatsuList();
		}

		foreach(DispatchMatsuData data in dataList)
		{
			SetDispatchMatsu(data);
		}
	}

	/**
	 * 所持餅箱データの削除
	 */
	public void RemoveMboxData(int ownMboxId)
	{
		// Removes every box entry with this owned id; Dtx entries linked to the box are left in
		// their own list.
		m_OwnMboxList.RemoveAll((OwnMboxData x)=> x.id==ownMboxId);
	}

	/**
	 * 所持アイテムリストをクリア
	 */
	public void ClearOwnItemList()
	{
		// The Clear methods empty only the in-memory lists and do not touch storage.
		m_OwnItemList.Clear();
	}

	/**
	 * 所持マツリストをクリア
	 */
	public void ClearOwnMatsuList()
	{
		m_OwnMatsuList.Clear();
	}

	/**
	 * 所持マツリストをクリア
	 */
	public void ClearOwnMboxList()
	{
		m_OwnMboxList.Clear();
	}

	/**
	 * 所持第四原子リストをクリア
	 */
	public void ClearOwnDtxList()
	{
		m_OwnDtxList.Clear();
	}

	/**
	 * 所持イベントアイテムリストをクリア
	 */
	public void ClearOwnEventItemList()
	{
		m_OwnEventItemList.Clear();
	}

	/**
	 * チュートリアルリストをクリア
	 */
	public void ClearTutorialList()
	{
		m_TutorialList.Clear();
	}

	/**
	 * 発動中スキルリストをクリア
	 */
	public void ClearActiveSkillList()
	{
		m_ActiveSkillList.Clear();
	}

	/**
	 * 派遣リストをクリア
	 */
	public void ClearDispatchMatsuList()
	{
		m_DispatchMatsuList.Clear();
	}


	/// <summary>
	/// UUIDを取得
	/// </summary>
	public string GetUUID()
	{
		// The cached value wins; storage is read only while the field is null, and a failed load
		// leaves it null so the next call tries again.
		if(m_UUID!=null)
			return m_UUID;

		string uuid=null;
		if(StorageUtility.LoadObject<string>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.UUID_FILE_NAME, CommonDefaines.UUID_CRYPT_KEY, out uuid)==true)
		{
			m_UUID=uuid;
		}

		return m_UUID;
	}

	public bool SetUUID(string uuid)
	{
		// An existing UUID is never replaced, and the call reports true only when the new value
		// equals it. A new UUID is cached only after the save succeeds.
		string tempUUID=GetUUID();

		if(tempUUID!=null)
		{
			// 異なるユーザーからは上書きできない
			return (tempUUID==uuid);
		}

		if(StorageUtility.SaveObject<string>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.UUID_FILE_NAME, CommonDefaines.UUID_CRYPT_KEY, uuid)==false)
		{
			return false;
		}
		m_UUID=uuid;

		return true;
	}

	public bool ClearUUID()
	{
		// The cache is cleared only when the file delete succeeds, so a failed delete keeps the
		// old UUID in memory.
		if(StorageUtility.DeleteFile(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.UUID_FILE_NAME)==true)
		{
			m_UUID=null;
			return true;
		}

		return false;
	}

	/**
	 * プレイヤーIDを取得
	 */
	public int GetPlayerId()
	{
		// Follows the same lazy pattern as GetUUID; a failed load leaves INVALID_PLAYER_ID in
		// place so later calls read storage again.
		if(m_PlayerId!=CommonDefaines.INVALID_PLAYER_ID)
			return m_PlayerId;

		int id=CommonDefaines.INVALID_PLAYER_ID;
		if(StorageUtility.LoadObject<int>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.PLAYER_ID_FILE_NAME, CommonDefaines.PLAYER_ID_CRYPT_KEY, out id)==true)
		{
			m_PlayerId=id;
		}

		return m_PlayerId;
	}

	/**
	 * プレイヤーIDを設定
	 */
	public void SetPlayerId(int playerId)
	{
		// Changes memory only, and SavePlayerId is needed to store the value; the comparison
		// through playerId may first load the stored id.
		if(this.playerId==playerId)
			return;

		m_PlayerId=playerId;
	}

	/**
	 * プレイヤーIDを保存
	 */
	public bool SavePlayerId()
	{
		// Writes whatever playerId returns, which comes from storage when nothing has been set in
		// memory.
		return StorageUtility.SaveObject<int>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.PLAYER_ID_FILE_NAME, CommonDefaines.PLAYER_ID_CRYPT_KEY, playerId);
	}

	/**
	 * プレイヤーIDを消去
	 */
	public bool ClearPlayerId()
	{
		// Memory is reset even when the file delete fails, unlike ClearUUID.
		m_PlayerId=CommonDefaines.INVALID_PLAYER_ID;
		return StorageUtility.DeleteFile(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.PLAYER_ID_FILE_NAME);
	}

	/**
	 * オプション設定情報を取得
	 */
	public OptionSettingData GetOptionSettingData()
	{
		if(m_OptionSettingData!=null)
			return m_OptionSettingData;

		OptionSettingData optionSettingData=null;
		if(StorageUtility.LoadObject<OptionSettingData>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.OPTION_SETTING_DATA_FILE_NAME, CommonDefaines.OPTION_SETTING_DATA_CRYPT_KEY, out optionSettingData)==true)
		{
			m_OptionSettingData=optionSettingData;
		}
		else
		{
			// These defaults are used when nothing is stored: BGM 0.5, SE 1, vibration on, camera
			// not reversed. They are cached but not written to storage.
			OptionSettingData temp=new OptionSettingData();
			temp.BgmVolume=0.5f;
			temp.SeVolume=1f;
			temp.Vibration=true;
			temp.CameraReverse=false;
			m_OptionSettingData=temp;
		}

		return m_OptionSettingData;
	}

	/**
	 * オプション設定情報を設定
	 */
	public bool SetOptionSettingData(OptionSettingData optionSettingData)
	{
		// This is a reference check, so passing the cached object back, even after editing it,
		// returns true without writing to storage.
		if(this.optionSettingData==optionSettingData)
			return true;

		if(StorageUtility.SaveObject<OptionSettingData>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.OPTION_SETTING_DATA_FILE_NAME, CommonDefaines.OPTION_SETTING_DATA_CRYPT_KEY, optionSettingData)==false)
		{
			return false;
		}
		m_OptionSettingData=optionSettingData;

		return true;
	}

	/**
	 * オプション設定情報を消去
	 */
	public bool ClearOptionSettingData()
	{
		m_OptionSettingData=null;
		return StorageUtility.DeleteFile(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.OPTION_SETTING_DATA_FILE_NAME);
	}

	/**
	 * 散策帰還かどうか
	 */
	public bool IsBattleReturn()
	{
		if(GetBattleReturnData()!=null)
		{
			// Reads the field directly because GetBattleReturnData has just cached the non-null
			// record; a version mismatch deletes the record and reports false.
			if(m_BattlleReturnData.version==CommonDefaines.BATTLE_RETURN_DATA_VERSION)
			{
				return true;
			}

			// バージョン不一致する散策帰還データはクリアー
			ClearBattleReturnData();
		}

		return false;
	}

	/**
	 * 散策帰還データを取得
	 */
	public BattleReturnData GetBattleReturnData()
	{
		if(m_BattlleReturnData!=null)
			return m_BattlleReturnData;

		BattleReturnData battleReturnData=null;
		if(StorageUtility.LoadObject<BattleReturnData>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.BATTLE_RETURN_DATA_FILE_NAME, CommonDefaines.BATTLE_RETURN_DATA_CRYPT_KEY, out battleReturnData)==true)
		{
			m_BattlleReturnData=battleReturnData;
		}
		else
		{
			m_BattlleReturnData=null;
		}

		return m_BattlleReturnData;
	}

	/**
	 * 散策帰還データを保存
	 */
	public bool SaveBattleReturnData(BattleReturnData battleReturnData)
	{
		// Writes storage only and leaves the cached field unchanged, so a record already loaded
		// stays in memory until ClearBattleReturnData.
		return StorageUtility.SaveObject<BattleReturnData>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.BATTLE_RETURN_DATA_FILE_NAME, CommonDefaines.BATTLE_RETURN_DATA_CRYPT_KEY, battleReturnData);
	}

	/**
	 * 散策帰還データを消去
	 */
	public bool ClearBattleReturnData()
	{
		m_BattlleReturnData=null;
		return StorageUtility.DeleteFile(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.BATTLE_RETURN_DATA_FILE_NAME);
	}

	/**
	 * 実況リクエストタイムデータを取得
	 */
	public OpsRequestTimeData GetOpsReqestTimeData()
	{
		if(m_OpsReqTimeData==null)
		{
			OpsRequestTimeData opsRequestTimeData=null;
			if(StorageUtility.LoadObject<OpsRequestTimeData>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.OPS_REQUEST_TIME_DATA_FILE_NAME, CommonDefaines.OPS_REQUEST_TIME_DATA_CRYPT_KEY, out opsRequestTimeData)==true)
			{
				m_OpsReqTimeData=opsRequestTimeData;
			}
			else
			{
				// These defaults are used when nothing is stored: expire times -1, both request
				// times set to now, distances and current request times zero, and an empty item id
				// list. They stay unsaved until SaveOpsReqestTimeData.
				OpsRequestTimeData temp=new OpsRequestTimeData();
				temp.version=Application.version;
				temp.lastMatsuReqExpireTime=-1;
				temp.lastMBoxReqExpireTime=-1;

				temp.lastMatsuReqRealTime=DateTime.Now;
				temp.lastMBoxReqRealTime=DateTime.Now;

				temp.moveDistanceMatsu=0f;
				temp.moveDistanceMBox=0f;
				temp.moveDistanceSpot=0f;
				temp.currReqTimeMatsu=0f;
				temp.currReqTimeMBox=0f;
				temp.useItemIds=new List<int>();

				m_OpsReqTimeData=temp;
			}
		}

		return m_OpsReqTimeData;
	}

	/**
	 * 実況リクエストタイムデータを保存
	 */
	public bool SaveOpsReqestTimeData(OpsRequestTimeData opsRequestTimeData)
	{
		// Unlike the battle return save, this caches the passed record, and only when the write
		// succeeds.
		if(StorageUtility.SaveObject<OpsRequestTimeData>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.OPS_REQUEST_TIME_DATA_FILE_NAME, CommonDefaines.OPS_REQUEST_TIME_DATA_CRYPT_KEY, opsRequestTimeData)==false)
		{
			return false;
		}

		m_OpsReqTimeData=opsRequestTimeData;

		return true;
	}

	/**
	 * 実況リクエストタイムデータを消去
	 */
	public bool ClearOpsRequestTimeData()
	{
		m_OpsReqTimeData=null;
		return StorageUtility.DeleteFile(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.OPS_REQUEST_TIME_DATA_FILE_NAME);
	}

	/**
	 * 実況移動データを取得
	 */
	public OpsPositionData GetOpsPositionData()
	{
		if(m_OpsPositionData!=null)
			return m_OpsPositionData;

		OpsPositionData opsPositionData=null;
		// Kept in TEMPORARY_CACHE storage, unlike the other records; after a failed load an empty
		// position list is cached.
		if(StorageUtility.LoadObject<OpsPositionData>(StorageManager.StorageType.TEMPORARY_CACHE, CommonDefaines.OPS_POSITION_DATA_FILE_NAME, CommonDefaines.OPS_POSITION_DATA_CRYPT_KEY, out opsPositionData)==true)
		{
			m_OpsPositionData=opsPositionData;
		}
		else
		{
			m_OpsPositionData=new OpsPositionData();
			m_OpsPositionData.matsuPositions=new List<OpsTargetPositionData>();
		}

		return m_OpsPositionData;
	}

	/**
	 * 実況移動データを保存
	 */
	public bool SaveOpsPositionData(OpsPositionData opsPositionData)
	{
		if(StorageUtility.SaveObject<OpsPositionData>(StorageManager.StorageType.TEMPORARY_CACHE, CommonDefaines.OPS_POSITION_DATA_FILE_NAME, CommonDefaines.OPS_POSITION_DATA_CRYPT_KEY, opsPositionData)==false)
		{
			return false;
		}

		m_OpsPositionData=opsPositionData;
		
		return true;
	}

	/**
	 * 実況リクエストターゲットフラグを更新
	 */
	public void CheckOpsPositionData(List<OpsTargetMatsuData> targets)
	{
		// Drops every stored position whose targetId and targetType match none of the given
		// targets; with stored A, B and C and targets A and C, only B is removed. Storage is
		// written only when something was removed.
		List<OpsTargetPositionData> tempOpsTargetPositionList=new List<OpsTargetPositionData>();

		List<OpsTargetPositionData> targetPositionList=opsPositionData.matsuPositions;
		// Works on a copy so matched entries can be struck off while the original list is
		// searched.
		tempOpsTargetPositionList.AddRange(opsPositionData.matsuPositions);

		foreach(OpsTargetMatsuData target in targets)
		{
			OpsTargetPositionData	targetPosition	= targetPositionList.Find((OpsTargetPositionData p)=> p.targetId==target.id && p.targetType==target.type);
			if(targetPosition!=null)
			{
				tempOpsTargetPositionList.Remove(targetPosition);
			}
		}

		if(tempOpsTargetPositionList.Count>0)
		{
			foreach(OpsTargetPositionData remove in tempOpsTargetPositionList)
			{
				opsPositionData.matsuPositions.Remove(remove);
			}
			SaveOpsPositionData(opsPositionData);
		}
	}

	/**
	 * 実況移動データを消去
	 */
	public bool ClearOpsPositionData()
	{
		m_OpsPositionData=null;
		return StorageUtility.DeleteFile(StorageManager.StorageType.TEMPORARY_CACHE, CommonDefaines.OPS_POSITION_DATA_FILE_NAME);
	}

	/**
	 * マイグレーションデータを取得する
	 */
	public MigrationData GetMigrationData()
	{
		if(m_MigrationData!=null)
			return m_MigrationData;

		MigrationData migrationData=null;
		if(StorageUtility.LoadObject<MigrationData>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.MIGRATION_DATA_FILE_NAME, CommonDefaines.MIGRATION_DATA_CRYPT_KEY, out migrationData)==true)
		{
			m_MigrationData=migrationData;
		}
		else
		{
			m_MigrationData=null;
		}

		return m_MigrationData;
	}

	/**
	 * マイグレーションデータを保存
	 */
	public bool SetMigrationData(MigrationData MigrationData)
	{
		if(this.migrationData==MigrationData)
			return true;

		if(StorageUtility.SaveObject<MigrationData>(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.MIGRATION_DATA_FILE_NAME, CommonDefaines.MIGRATION_DATA_CRYPT_KEY, MigrationData)==false)
		{
			return false;
		}
		m_MigrationData=MigrationData;

		return true;
	}

	/**
	 * マイグレーションデータを消去
	 */
	public bool ClearMigrationData()
	{
		m_MigrationData=null;
		return StorageUtility.DeleteFile(StorageManager.StorageType.PERSISTENT_DATA, CommonDefaines.MIGRATION_DATA_FILE_NAME);
	}

	/**
	 *　所有数（アイテム＋第四原子）を取得
	 */
	public int GetHaveItemNum()
	{
		// Sums item counts except Jiisiki-type items, then adds one per Dtx entry with a positive
		// count. Items of 3 and 2, a Jiisiki item of 5, and Dtx counts of 4 and 0 give 3 + 2 + 1 =
		// 6. Items without item data are counted.
		int ret = 0;
		foreach(OwnItemData itemData in m_OwnItemList)
		{
			//	アイテム数取得時は時化識(大)は除外する
			if(itemData.itemData==null || itemData.itemData.item_type!=(int)ItemType.Jiisiki)
			{
				ret += itemData.num;
			}
		}
		ret+= GetHaveDtxNum();
		return ret;
	}

	/**
	 *　所有数（第四原子）を取得
	 */
	public int GetHaveDtxNum()
	{
		int ret = 0;
		foreach(OwnDtxData dtxData in m_OwnDtxList)
		{
			if(dtxData.count>0){
				ret += 1;
			}
		}
		return ret;
	}

	/**
	 *　実況時化識（大）の所有数を取得
	 */
	public int GetHaveJiisikiNum()
	{
		int ret = 0;
		foreach(OwnItemData itemData in m_OwnItemList)
		{
			// Items with no item data are left out here but counted by GetHaveItemNum, so the two
			// totals never include the same item.
			if(itemData.itemData!=null && itemData.itemData.item_type==(int)ItemType.Jiisiki)
			{
				ret += itemData.num;
			}
		}
		return ret;
	}

	// 派遣管理

	/**
	 * 派遣データリスト
	 */
	List<DispatchMatsuData>	m_DispatchMatsuList		= new List<DispatchMatsuData>();		//	派遣データリスト
}
