/// <summary>
/// バトルプレイヤークラス.
/// プレイヤー毎に使用する.
/// </summary>
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// バトルプレイヤークラス.
/// </summary>
public class BattlePlayer : MonoBehaviour
{
	/// <summary>
	/// プレイヤータイプ
	/// </summary>
	public enum PlayerType
	{
		/// <summary>
		/// These values are not consecutive, so code must not use PlayerType as an index from 0 to
		/// 1.
		/// </summary>
		Soltazo = 0,	// おそ松.
		User = 3,	// ユーザー.
	}

	//---------------------------------------------------------
	// 変数.-------------.

	protected BattleCard m_SelectCard = null;		// 選択中のカード.

	[Tooltip("プレイヤータイプ")]

	[SerializeField] protected PlayerType m_PlayerType;	// プレイヤーのタイプ.

	/// <summary>
	/// The deck; index 0 is the top card, which GetFirstCardType reads and RemoveFirstCardType
	/// removes.
	/// </summary>
	protected List<BattleCardManager.CardType> m_CardList = new List<BattleCardManager.CardType>();

	//---------------------------------------------------------
	// 見分け処理用.-------------.

	private int m_BetGuCount = 0;		// グー見分け数.
	/// <summary>
	/// The bet counts are how many cards of that type OnEndTurn removes from the deck, and they are
	/// reset to zero there every turn.
	/// </summary>
	private int m_BetChokiCount = 0;	// チョキ見分け数.
	private int m_BetPaCount = 0;		// パー見分け数.

	/// <summary>
	/// Only stored here; it is read and written through restChange.
	/// </summary>
	private int m_RestChange = 0;		// 残り回数.

	//---------------------------------------------------------
	// プロパティ.-------------.

	/// <summary>
	/// プレイヤータイプ
	/// </summary>
	public PlayerType playerType { get { return m_PlayerType; } }

	/// <summary>
	/// 選択中のカード
	/// </summary>
	public BattleCard selectCard{ get { return m_SelectCard; } set { m_SelectCard = value; } }

	/// <summary>
	/// 見極めロゴ表示フラグ
	///	見極めモードそのもの.
	/// </summary>
	public bool isBet { get { return ((m_BetGuCount <= 0 && m_BetChokiCount <= 0 && m_BetPaCount <= 0) == false); } }

	/// <summary>
	/// グー見分け数
	/// </summary>
	public int betGuCount { get { return m_BetGuCount; } set { m_BetGuCount = value; } }

	/// <summary>
	/// チョキ見分け数
	/// </summary>
	public int betChokiCount { get { return m_BetChokiCount; } set { m_BetChokiCount = value; } }

	/// <summary>
	/// パー見分け数.
	/// </summary>
	public int betPaCount { get { return m_BetPaCount; } set { m_BetPaCount = value; } }

	/// <summary>
	/// カード交換の残り回数.
	/// </summary>
	public int restChange { get { return m_RestChange; } set { m_RestChange = value; } }

	//---------------------------------------------------------
	// メソッド.-------------.

	// デリカシー無いメソッド.
	private static int CnvToInt(BattleCardManager.CardType i_type) { return (int)i_type; }
	/// <summary>
	/// Used by cardList and AddCardRange; the casts do not check that an int maps to a defined
	/// CardType.
	/// </summary>
	private static BattleCardManager.CardType CnvToCardType(int i_type) { return (BattleCardManager.CardType)i_type; }

	/// <summary>
	/// 手札のカードの数.
	/// </summary>
	public int handCount { get { return BattleCardManager.instance.GetUseCardCount(playerType); } }

	/// <summary>
	/// 山札のカードの残り枚数.
	/// </summary>
	public int restCardCount { get { return m_CardList.Count; } }

	/// <summary>
	///	山札の一覧.
	/// </summary>
	public List<int> cardList { get { return m_CardList.ConvertAll<int>(CnvToInt); } }

	/// <summary>
	/// 初期化
	/// </summary>
	public virtual void Initialize()
	{
		// Only the deck is cleared; bet counts and restChange keep their values.
		m_CardList.Clear();
	}

	/// <summary>
	/// バトルターン開始処理
	/// </summary>
	public virtual void OnStartTurn()
	{
		// The selection is cleared at the start of every turn, so OnEndTurn acts only on a card
		// chosen during this turn.
		m_SelectCard = null;
	}

	/// <summary>
	/// バトルターン終了処理
	/// </summary>
	public virtual void OnEndTurn()
	{
		// Only the User's selected card removes cards from the deck. Example: a selected Rock with
		// betGuCount 2 removes up to two Rock cards and then reshuffles; a count of 0 returns
		// early and does no shuffle.
		if (m_SelectCard != null && m_PlayerType == PlayerType.User)
		{
			var num = 0;
			switch(m_SelectCard.cardType)
			{
				case BattleCardManager.CardType.Rock:		num = m_BetGuCount; break;
				case BattleCardManager.CardType.Scissors:	num = m_BetChokiCount; break;
				case BattleCardManager.CardType.Paper:		num = m_BetPaCount; break;
			}
			RemoveCard(m_SelectCard.cardType, num, true);
		}
		
		// The reset runs for both players, whether or not anything was removed.
		m_BetGuCount = 0;
		m_BetChokiCount = 0;
		m_BetPaCount = 0;
	}

	//---------------------------------------------------------
	// カード管理.-------------.

	/// <summary>
	/// 山札にカードを追加する.
	/// </summary>
	public void AddCard(int i_rock, int i_scissors, int i_paper, bool i_shuffle)
	{
		// Each type is inserted at random positions, so the deck is mixed even when i_shuffle is
		// false.
		AddCardRandom(BattleCardManager.CardType.Rock, i_rock);
		AddCardRandom(BattleCardManager.CardType.Scissors, i_scissors);
		AddCardRandom(BattleCardManager.CardType.Paper, i_paper);

		if(i_shuffle) { Shuffle(); }
	}

	/// <summary>
	/// 山札カードを追加する.
	/// </summary>
	public void AddCardRange(List<int> i_cards)
	{
		// Appends at the bottom in the given order, with no shuffle.
		m_CardList.AddRange(i_cards.ConvertAll<BattleCardManager.CardType>(CnvToCardType));
	}

	/// <summary>
	/// 山札カードを任意のタイプ、数だけ追加する.
	/// </summary>
	/// <param name="i_type">Type.</param>
	/// <param name="i_num">The number.</param>
	public void AddCard(BattleCardManager.CardType i_type, int i_num)
	{
		// Appends at the bottom; a count of zero or less adds nothing.
		for (int i = 0; i < i_num; i++)
		{
			m_CardList.Add(i_type);
		}
	}

	/// <summary>
	/// 指定した位置にカードを追加する.
	/// 指定位置が存在しない場合末尾に追加する.
	/// </summary>
	public void InsertCard(BattleCardManager.CardType i_type, int i_index)
	{
		// Index 0 puts the card on top; any index at or past the end appends it.
		if (i_index >= m_CardList.Count)
		{
			m_CardList.Add(i_type);
		}
		else
		{
			m_CardList.Insert(i_index, i_type);
		}
	}

	/// <summary>
	/// カードを指定位置に移動する.
	///	指定位置が存在しない場合末尾に追加する.
	/// </summary>
	public void MoveCard(BattleCardManager.CardType i_type, int i_index)
	{
		// If the deck holds no card of that type, nothing is removed and the insert still adds
		// one, so the deck grows by a card.
		RemoveCard(i_type);
		InsertCard(i_type, i_index);
	}

	/// <summary>
	/// カードをランダムな位置に追加する.
	/// </summary>
	public void AddCardRandom(BattleCardManager.CardType i_type, int i_num)
	{
		//山札カードを任意のタイプ、数だけ追加する

		int index = 0;
		for (int i = 0; i < i_num; i++)
		{
			// With the integer overload the upper bound is exclusive, so the index runs from 0 to
			// Count - 2 before InsertCard places the card there.
			index = UnityEngine.Random.Range(0, m_CardList.Count - 1);
			InsertCard(i_type, index);
		}
	}

	/// <summary>
	/// 山札カードを随時削除する.
	/// </summary>
	/// <returns><c>true</c>, if card was removed, <c>false</c> otherwise.</returns>
	public bool RemoveCard(BattleCardManager.CardType i_type)
	{
		// The last match is the one nearest the bottom, so the top of the deck is left as it was.
		int index = m_CardList.FindLastIndex(t => t == i_type);
		if (index != -1)
		{
			m_CardList.RemoveAt(index);
		}

		return index != -1;
	}

	/// <summary>
	/// 山札カードを随時削除する.
	/// </summary>
	/// <returns><c>true</c>, if card was removed, <c>false</c> otherwise.</returns>
	/// <param name="i_num">The number.</param>
	public bool RemoveCard(BattleCardManager.CardType i_type, int i_num, bool i_shuffle)
	{
		// Zero is reported as success without touching or shuffling the deck.
		if (i_num == 0)
		{
			return true;
		}

		var num = 0;
		for (int i = 0; i < i_num; i++)
		{
			if (RemoveCard(i_type))
			{
				num++;
			}
		}

		if (i_shuffle) { Shuffle(); }

		// True if at least one card went. Example: asking for 3 Rock with only 1 in the deck
		// removes 1 and returns true.
		return num > 0;
	}

	/// <summary>
	/// カード配置をシャッフルする.
	/// </summary>
	private void Shuffle()
	{
		// Each position is swapped with a random index from 0 to Count - 2, under the same
		// exclusive upper bound.
		var work = BattleCardManager.CardType.None;
		int index = 0;

		// カード位置を再配置.
		for(var i = 0; i < m_CardList.Count; i++)
		{
			// バグ対策でランダムな数値をもう一度取得する.
			index = UnityEngine.Random.Range(0, m_CardList.Count - 1);

			// 配置カード交換.
			work = m_CardList[i];
			m_CardList[i] = m_CardList[index];
			m_CardList[index] = work;
		}
	}

	/// <summary>
	/// 残りの山札カードの枚数を取得.
	/// </summary>
	public int GetCardCount(BattleCardManager.CardType i_type)
	{
		// Counts the deck only; BattleManager adds the cards in play separately.
		var count = 0;

		for (int i = 0; i < m_CardList.Count; i++)
		{
			if (m_CardList[i] == i_type)
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// 一番上の山札カードを取得.
	/// </summary>
	public virtual BattleCardManager.CardType GetFirstCardType()
	{
		// Reading index 0 throws on an empty deck, which is why GiveOutCard caps the User's deal
		// by restCardCount.
		return m_CardList[0];
	}

	/// <summary>
	/// 一番上の山札カードを削除.
	/// </summary>
	public virtual void RemoveFirstCardType()
	{
		m_CardList.RemoveAt(0);
	}

	/// <summary>
	/// 持ち札を使い切る.
	/// </summary>
	public virtual void ClearCards()
	{
		m_CardList.Clear();
	}

	//---------------------------------------------------------
	// AI用メソッド.

	public virtual BattleCard GetStrongestCard()
	{
		// Looks up the position chosen by BattleManager's point comparison and returns the card at
		// that position.
		return BattleCardManager.instance.GetCard(playerType, BattleManager.instance.GetStrongestCardPos(playerType));
	}

	//---------------------------------------------------------
	// チュートリアル用メソッド.

	/// <summary>
	/// チュートリアル用のカードデッキを作ります、設定できない場合はペーパーです。
	/// </summary>
	public virtual void CreateTutorialDeck(int i_currTurn)
	{
		// The turn is clamped to 0 through 3, and Paper cards are added from index max(turn - 1,
		// 0). Example: turn 2 adds three, turn 3 adds two. The GameDataManager counts are then
		// appended with no shuffle.
		ClearCards();

		BattleCardManager.CardType[] limitedCardSet = { BattleCardManager.CardType.Paper, BattleCardManager.CardType.Paper, BattleCardManager.CardType.Paper, BattleCardManager.CardType.Paper };

		if (i_currTurn < 0)
		{
			i_currTurn = 0;
		}
		if (i_currTurn >= limitedCardSet.Length)
		{
			i_currTurn = limitedCardSet.Length - 1;
		}

		for (int i = Math.Max(i_currTurn - 1, 0); i < limitedCardSet.Length; i++)
		{
			AddCard(limitedCardSet[i], 1);
		}

		AddCard(BattleCardManager.CardType.Paper, GameDataManager.instance.cardNumP);
		AddCard(BattleCardManager.CardType.Rock, GameDataManager.instance.cardNumG);
		AddCard(BattleCardManager.CardType.Scissors, GameDataManager.instance.cardNumC);
	}
}
