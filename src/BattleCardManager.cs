using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// バトルカード管理
/// </summary>
public class BattleCardManager : calvonor.SingletonMono<BattleCardManager> {
    /// <summary>
    /// カードの位置
    /// </summary>
    public enum CardPos {
        Left,
        Right,
        Battle
    }

    /// <summary>
    /// カードの種類
    /// </summary>
    public enum CardType {
        None = -1,  // なし
        Rock,       // グー
        Scissors,   // チョキ
        Paper       // パー
    }

    /// <summary>
    /// カードのスプライトのID
    /// </summary>
    public enum CardSpriteId {
        Rock,       // グー
        Scissors,   // チョキ
        Paper,      // パー
        BackSide    // 裏面
    }

    /// <summary>
    /// カードのスプライト
    /// </summary>
    [SerializeField]
    [Tooltip("カードのスプライト")]
    private Sprite[] m_CardSprites;

    /// <summary>
    /// カードオプション
    /// </summary>
    [SerializeField]
    [Tooltip("カードのオプション")]
    private BattleCardOptions m_CardOptions;

    /// <summary>
    /// バトルカード配列
    /// </summary>
    private BattleCard[] m_Cards;

    /// <summary>
    /// ユーザーのデッキ配列
    /// </summary>
    private Transform[] m_UserDeck;

    /// <summary>
    /// オルフェンのデッキ
    /// </summary>
    private Transform m_SoltazoDeck;

    /// <summary>
    /// カードオプション
    /// </summary>
    public BattleCardOptions cardOptions {
        get { return m_CardOptions; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize() {
        // 全カード取得
        m_Cards = BattleUIManager.instance.uiPlaceUiBattle.cards;
        m_UserDeck = BattleUIManager.instance.uiPlaceUiBattle.userDeck;
        m_SoltazoDeck = BattleUIManager.instance.uiPlaceUiBattle.soltazoDeck;

        // 各カードの初期化
        for (int i = 0; i < m_Cards.Length; ++i) {
            m_Cards[i].Initialize();
        }
    }

    /// <summary>
    /// ターン開始時の処理
    /// </summary>
    public void OnStartTurn() {
        for (int i = 0; i < m_Cards.Length; ++i) {
            m_Cards[i].OnStartTurn();
        }
    }

    /// <summary>
    /// ターン終了時の処理
    /// </summary>
    public void OnEndTurn() {
        for (int i = 0; i < m_Cards.Length; ++i) {
            m_Cards[i].OnEndTurn();
        }
    }

    /// <summary>
    /// スプライト取得
    /// </summary>
    /// <param name="i_id">カードIDタイプ</param>
    /// <returns>カードスプライト</returns>
    public Sprite GetCardSprite(CardSpriteId i_id) {
        // m_CardSprites must hold at least one entry per CardSpriteId in enum order, back side
        // last.
        return m_CardSprites[(int)i_id];
    }

    /// <summary>
    /// スプライト取得
    /// </summary>
    /// <param name="i_type">カードの種類タイプ</param>
    /// <returns>カードスプライト</returns>
    public Sprite GetCardSprite(CardType i_type) {
        return m_CardSprites[(int)i_type];
    }

    /// <summary>
    /// バトルカード取得
    /// </summary>
    /// <param name="i_type">プレイヤータイプ</param>
    /// <param name="i_pos">カードの位置タイプ</param>
    /// <returns>カード（見つからない場合は「null」返す）</returns>
    public BattleCard GetCard(BattlePlayer.PlayerType i_type, CardPos i_pos) {
        return GetCard(delegate (BattleCard c) {
            return (c.playerType == i_type && c.cardPos == i_pos);
        });
    }

    /// <summary>
    /// バトルカード1枚取得
    /// </summary>
    /// <param name="i_match">検索条件</param>
    public BattleCard GetCard(Predicate<BattleCard> i_match) {
        // The array is copied into a list on every query; m_Cards is set by Initialize and must be
        // set before any query.
        List<BattleCard> list = new List<BattleCard>(m_Cards);
        return list.Find(i_match);
    }

    /// <summary>
    /// バトルカード複数取得
    /// </summary>
    /// <param name="i_type">プレイヤータイプ</param>
    /// <returns>検索に合致したカード配列</returns>
    public BattleCard[] GetCards(BattlePlayer.PlayerType i_type) {
        return GetCards(delegate(BattleCard c) {
            // Battle-slot cards are left out, so only hand cards are returned.
            return (c.playerType == i_type && c.cardPos != CardPos.Battle);
        });
    }

    /// <summary>
    /// バトルカード複数取得
    /// </summary>
    /// <param name="i_playerTYpe">プレイヤータイプ</param>
    /// <param name="i_cardType">カードタイプ</param>
    /// <returns>検索に合致したカード配列</returns>
    public BattleCard[] GetCards(BattlePlayer.PlayerType i_playerTYpe, CardType i_cardType) {
        return GetCards(delegate(BattleCard c) {
            return (c.playerType == i_playerTYpe && c.cardType == i_cardType
                && c.cardPos != CardPos.Battle);
        });
    }

    /// <summary>
    /// バトルカード複数取得
    /// </summary>
    /// <param name="i_match">検索条件</param>
    /// <returns>検索に合致したカード配列</returns>
    public BattleCard[] GetCards(Predicate<BattleCard> i_match) {
        List<BattleCard> list = new List<BattleCard>(m_Cards);
        return list.FindAll(i_match).ToArray();
    }

    /// <summary>
    /// 使用していないカードを取得
    /// </summary>
    /// <param name="i_type">プレイヤータイプ</param>
    /// <returns>「左」から優先して未使用のカード、全て使用していた場合は「null」返す</returns>
    public BattleCard GetUnusedCard(BattlePlayer.PlayerType i_type) {
        // 左のカード
        BattleCard card = GetCard(i_type, CardPos.Left);
        // This assumes both hand cards exist for the player type; a missing card would be null
        // here.
        if (!card.isUse) return card; 

        // 右のカード
        card = GetCard(i_type, CardPos.Right);
        if (!card.isUse) return card;

        // 両方の位置のカードが使用されている場合はnullを返す
        return null;
    }

    /// <summary>
    /// 使用しているカードの枚数を取得
    /// </summary>
    /// <param name="i_type">プレイヤータイプ</param>
    /// <returns>使用しているカードの枚数</returns>
    public int GetUseCardCount(BattlePlayer.PlayerType i_type) {
        int count = 0;

        // 左のカード
        if (GetCard(i_type, CardPos.Left).isUse) count += 1;
        // 右のカード
        if (GetCard(i_type, CardPos.Right).isUse) count += 1;

        return count;
    }

    /// <summary>
    /// 使用しているカードの枚数を取得
    /// </summary>
    /// <param name="i_playerType">プレイヤータイプ</param>
    /// <param name="i_cardType">カードのタイプ</param>
    /// <returns>使用しているカードの枚数</returns>
    public int GetUseCardCount(BattlePlayer.PlayerType i_playerType, CardType i_cardType) {
        int count = 0;

        // 左のカード
        BattleCard card = GetCard(i_playerType, CardPos.Left);
        if (card.isUse && card.cardType == i_cardType) {
            count += 1;
        }

        // 右のカード
        card = GetCard(i_playerType, CardPos.Right);
        if (card.isUse && card.cardType == i_cardType) {
            count += 1;
        }

        return count;
    }

    /// <summary>
    /// ユーザーのデッキの一番上の位置を取得
    /// </summary>
    /// <returns>一番上の位置</returns>
    public Transform GetUserDeckTop() {
        // The top is the last active entry in the array; this returns null when no deck cards are
        // active.
        for (int i = m_UserDeck.Length - 1; i >= 0; --i) {
            if (m_UserDeck[i].gameObject.activeSelf) {
                return m_UserDeck[i];
            }
        }
        return null;
    }

    /// <summary>
    /// オルフェンのデッキの一番上の位置を取得
    /// </summary>
    /// <returns>一番上の位置</returns>
    public Transform GetSoltazoDeckTop() {
        return m_SoltazoDeck;
    }

    /// <summary>
    /// デッキの枚数を調整
    /// </summary>
    public void AdjustDeckCount() {
        int restCount = BattleManager.instance.playerUser.restCardCount;

        for (int i = 0; i < m_UserDeck.Length; ++i) {
            // Example: restCardCount 3 shows entries 0 to 2 and hides the rest; a count of the
            // array length or more shows all.
            m_UserDeck[i].gameObject.SetActive(i < restCount ? true : false);
        }
    }

    /// <summary>
    /// アクション中のカードがあるか
    /// </summary>
    /// <returns></returns>
    public bool IsActionCard() {
        for (int i = 0; i < m_Cards.Length; ++i) {
            if (m_Cards[i].isAction) {
                return true;
            }
        }
        return false;
    }
}
