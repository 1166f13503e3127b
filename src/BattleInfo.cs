using UnityEngine;
using System.Collections.Generic;
using calvonor;


/// <summary>
/// バトルに関する情報
/// </summary>
[System.Serializable]
public class BattleInfo
{
	/// <summary>
	/// 松の情報
	/// </summary>
	private MatsuData m_MatsuData = null;

	/// <summary>
	/// バトルID
	/// </summary>
	private int m_BattleId = 0;
	/// <summary>
	/// 勝利数
	/// </summary>
	private int m_WinNum = 0;
	/// <summary>
	/// 敗北数
	/// </summary>
	private int m_LoseNum = 0;
	/// <summary>
	/// 引き分け数
	/// </summary>
	private int m_DrawNum = 0;
	/// <summary>
	/// ターン数
	/// </summary>
	private int m_TurnNum = 0;
	/// <summary>
	/// 救済の値段
	/// </summary>
	private int m_RescuePrice = 0;
	/// <summary>
	/// 最大体力
	/// </summary>
	private int m_MaxLifePt = 0;
	/// <summary>
	/// 残り体力
	/// </summary>
	private int m_ResLifePt = 0;
	/// <summary>
	/// 使用したアイテムのリスト
	/// </summary>
	List<int> m_UseItemIds = new List<int>();
	/// <summary>
	/// 使用したカードのリスト
	/// </summary>
	List<BattleCardManager.CardType> m_UseCards = new List<BattleCardManager.CardType>();
	/// <summary>
	/// 救済アイテムリスト
	/// </summary>
	List<RescueItem> m_RescueItems = null;

	/// <summary>
	/// 松の情報
	/// </summary>
	public MatsuData matsuData { get { return m_MatsuData; } set { m_MatsuData = value; } }

	/// <summary>
	/// バトル終了時のバトルID受け渡し用
	/// </summary>
	public int battleId { get { return m_BattleId; } set { m_BattleId = value; } }

	/// <summary>
	/// 勝利数
	/// </summary>
	public int winNum { get { return m_WinNum; } }

	/// <summary>
	/// 敗北数
	/// </summary>
	public int loseNum { get { return m_LoseNum; } }

	/// <summary>
	/// ひきわけ数
	/// </summary>
	public int drawNum { get { return m_DrawNum; } }

	/// <summary>
	/// ターン数
	/// </summary>
	public int turnNum { get{ return m_TurnNum; } set{ m_TurnNum = value; } }

	/// <summary>
	/// 救済の金額
	/// </summary>
	public int rescuePrice { get { return m_RescuePrice; } set { m_RescuePrice = value; } }

	/// <summary>
	/// 最大HP
	/// </summary>
	public int maxLifePt { get { return m_MaxLifePt; } set { m_MaxLifePt = value; } }

	/// <summary>
	/// 残りHP
	/// </summary>
	public int resLifePt { get { return m_ResLifePt; } set { m_ResLifePt = value; } }

	/// <summary>
	/// 使用したアイテムIDリスト
	/// </summary>
	public List<int> useItemIds { get { return m_UseItemIds; } }

	/// <summary>
	/// 使用したカードの枚数
	/// </summary>
	public List<int> useCardNums {
		get {
			// The slots are ordered rock, scissors, paper, which matches useCardGu, useCardChoki
			// and useCardPa in SetBattleReturnData.
			List<int> num = new List<int>(){0,0,0};
			// This is rebuilt from m_UseCards on every read, so editing the returned list changes
			// nothing stored.
			foreach(BattleCardManager.CardType card in m_UseCards)
			{
				// チュートリアルなら記録しない
				if( SingletonMono<BattleManager>.instance.isTutorial == true ){ break; }
				switch(card)
				{
					case BattleCardManager.CardType.Rock:     num[0]++; break;
					case BattleCardManager.CardType.Scissors: num[1]++; break;
					case BattleCardManager.CardType.Paper:    num[2]++; break;
				}
			}
			return num;
		}
	}

	/// <summary>
	/// 救済のプレゼントリスト
	/// </summary>
	public List<RescueItem> rescueItems { get { return m_RescueItems; } set { m_RescueItems = value; } }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
	}

	/// <summary>
	/// バトルの結果の反映する
	/// </summary>
	/// <param name="i_judge"></param>
	public void RefBattleJudgment(BattleManager.Judgment i_judge)
	{
		// Any judgment other than Win, Lose or Draw leaves every tally unchanged.
		switch (i_judge)
		{
		case BattleManager.Judgment.Win:
			++m_WinNum;
			break;
		case BattleManager.Judgment.Lose:
			++m_LoseNum;
			break;
		case BattleManager.Judgment.Draw:
			++m_DrawNum;
			break;
		}
	}

	/// <summary>
	/// 使用したアイテムを追加する
	/// </summary>
	/// <param name="i_itemId"></param>
	public void AddUseItem(int i_itemId)
	{
		// Only IDs the player owns item data for are recorded, and unknown IDs are dropped
		// silently.
		OwnItemData data = Singleton<GameDataManager>.instance.GetOwnItemData(i_itemId);
		if (data != null)
		{
			m_UseItemIds.Add(data.id);
		}
	}

	/// <summary>
	/// 使用したカードを追加する
	/// </summary>
	/// <param name="i_type"></param>
	public void AddUseCard(BattleCardManager.CardType i_type) { m_UseCards.Add(i_type); }

	/// <summary>
	/// 使用したカードを第二引数分追加する
	/// </summary>
	/// <param name="i_type"></param>
	/// <param name="i_num"></param>
	public void AddUseCards(BattleCardManager.CardType i_type, int i_num)
	{
		// Zero or a negative count adds nothing.
		for (int i = 0; i < i_num; i++)
		{
			this.AddUseCard(i_type);
		}
	}

	/// <summary>
	/// バトル開始時の受信データを格納する
	/// </summary>
	/// <param name="i_data"></param>
	public void SetBattleReturnData(BattleReturnData i_data)
	{
		//----- エラー時の処理 -----
		if (false == i_data.isReceiveStart) { return; }

		// The battle ID and matsu data are stored even in a tutorial. Only the tallies below are
		// skipped.
		m_BattleId = i_data.battleId;

		m_MatsuData = Singleton<MasterDataManager>.instance.GetMatsuData(i_data.matsuId);

		if (false == i_data.isTutorial) // チュートリアルの時は勝ち記録等をしない
		{
			m_WinNum = i_data.winNum;
			m_LoseNum = i_data.loseNum;
			m_DrawNum = i_data.drawNum;
			m_TurnNum = i_data.turnNum;
			m_MaxLifePt = i_data.maxLifePt;

			m_ResLifePt = i_data.resLifePt;
			// After this the list is the one from i_data, not a copy, so later AddUseItem calls
			// also change i_data.useItemIds.
			m_UseItemIds = i_data.useItemIds;
			m_RescuePrice = i_data.rescuePrice;

			m_RescueItems = i_data.rescueItems;

			// Received counts are added on top of any cards already in m_UseCards, so calling this
			// twice doubles them.
			this.AddUseCards(BattleCardManager.CardType.Rock, i_data.useCardGu);
			this.AddUseCards(BattleCardManager.CardType.Scissors, i_data.useCardChoki);
			this.AddUseCards(BattleCardManager.CardType.Paper, i_data.useCardPa);
		}
	}
}
