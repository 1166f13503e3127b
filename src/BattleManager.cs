/// <summary>
/// バトルデータ管理クラス.
/// バトル中にデータを保持する.
/// </summary>
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// バトル管理クラス.
/// </summary>
public class BattleManager : calvonor.SingletonMono<BattleManager>
{
	// 固定ポイント差.

	private static readonly int FIXED_POINT_DIFF = 2;

	//---------------------------------------------------------
	// 公開変数.-------------.

	[Tooltip("おそ松(SOLTAZO)のプレイヤーデータ")]

	[SerializeField] private BattlePlayerAI m_PlayerSoltazo;	// おそ松プレイヤーデータ.

	[Tooltip("ユーザーのプレイヤーデータ")]

	[SerializeField] private BattlePlayer m_PlayerUser;		// ユーザープレイヤーデータ.

	//---------------------------------------------------------
	// プロパティ.-------------.

	/// <summary>
	/// おそ松(SOLTAZO)のプレイヤーデータ
	/// </summary>
	public BattlePlayerAI playerSoltazo { get { return m_PlayerSoltazo; } }

	/// <summary>
	/// ユーザーのプレイヤーデータ
	/// </summary>
	public BattlePlayer playerUser	{ get { return m_PlayerUser; } }

	/// <summary>
	/// バトル中情報
	/// </summary>
	public BattleInfo battleInfo
	{
		// The setter can replace the whole BattleInfo object; OnStartTurn and ChangeCard then
		// write into whichever instance is current, so a replacement mid-battle drops the turn
		// count and the recorded card uses.
		get { return m_BattleInfo; }
		set { m_BattleInfo = value; }
	}

	/// <summary>
	/// チュートリアルかどうか
	/// </summary>
	public bool isTutorial
	{
		get { return m_IsTutorial; }
		set { m_IsTutorial = value; }
	}

	/// <summary>
	/// バトルからのパーティーシーンか
	/// </summary>
	public bool isBattleReturn
	{
		get { return m_IsBattleReturn; }
		set { m_IsBattleReturn = value; }
	}

	/// <summary>
	/// Read by CheckMatsuSkill to decide whether the one-time BattleForceCard skill may still
	/// apply.
	/// </summary>
	public bool isFirstSkillCheck
	{
		get { return m_IsFirstSkillCheck; }
		set { m_IsFirstSkillCheck = value; }
	}

	/// <summary>
	/// Created once with the manager and never reset by Initialize; turnNum only ever increases,
	/// through OnStartTurn.
	/// </summary>
	private BattleInfo m_BattleInfo = new BattleInfo();
	private bool m_IsTutorial = false;
	private bool m_IsBattleReturn = false;

	/// <summary>
	/// Starts true, and CheckMatsuSkill sets it false at the end of every run, so only the first
	/// skill check inserts forced cards unless something sets it back to true through the property.
	/// </summary>
	private bool m_IsFirstSkillCheck = true;

	//---------------------------------------------------------
	// メソッド.---------------.

	public void Initialize()
	{
		// Only the two decks are reset here; BattleInfo, the tutorial flag and the first-skill
		// flag keep their values across battles unless set through their properties.
		m_PlayerSoltazo.Initialize();
		m_PlayerUser.Initialize();
	}

	/// <summary>
	/// バトルターン開始処理
	/// </summary>
	public void OnStartTurn()
	{
		// The turn counter is raised before the players reset their per-turn state, so turnNum is
		// 1 during the first turn when it starts at 0.
		m_BattleInfo.turnNum++;

		m_PlayerSoltazo.OnStartTurn();
		m_PlayerUser.OnStartTurn();
	}

	/// <summary>
	/// バトルターン終了処理
	/// </summary>
	public void OnEndTurn()
	{
		m_PlayerSoltazo.OnEndTurn();
		m_PlayerUser.OnEndTurn();
	}

	/// <summary>
	/// 勝敗結果
	/// </summary>
	public enum Judgment
	{
		/// <summary>
		/// These numeric values are used as scores: GetCardPoint casts the result to int, so a win
		/// counts 2, a draw 1 and a loss 0.
		/// </summary>
		Lose = 0,	// 敗北.
		Draw,		// 引き分け.
		Win,		// 勝利.
	}

	/// <summary>
	/// 勝敗結果を取得する
	/// </summary>
	public Judgment GetJudgmentResult(BattleCardManager.CardType i_type1, BattleCardManager.CardType i_type2)
	{
		// 勝てる.

		if(i_type1 == BattleCardManager.CardType.Rock && i_type2 == BattleCardManager.CardType.Scissors) { return Judgment.Win; }
		// Only the six winning and losing pairings are listed, so identical types and any pairing
		// with a value outside Rock, Scissors and Paper all fall through to Draw.
		if(i_type1 == BattleCardManager.CardType.Scissors && i_type2 == BattleCardManager.CardType.Paper){ return Judgment.Win; }
		if(i_type1 == BattleCardManager.CardType.Paper && i_type2 == BattleCardManager.CardType.Rock) { return Judgment.Win; }

		// 負けた.

		if(i_type1 == BattleCardManager.CardType.Rock && i_type2 == BattleCardManager.CardType.Paper) { return Judgment.Lose; }
		if(i_type1 == BattleCardManager.CardType.Scissors && i_type2 == BattleCardManager.CardType.Rock) { return Judgment.Lose; }
		if(i_type1 == BattleCardManager.CardType.Paper && i_type2 == BattleCardManager.CardType.Scissors) { return Judgment.Lose; }

		// 引き分け.

		return Judgment.Draw;
	}

	/// <summary>
	/// プレイヤーを取得する
	/// </summary>
	public BattlePlayer GetPlayer(BattlePlayer.PlayerType i_type)
	{
		switch(i_type)
		{
			case BattlePlayer.PlayerType.Soltazo:	return m_PlayerSoltazo;
			case BattlePlayer.PlayerType.User:	return m_PlayerUser;
		}
		// Any PlayerType value other than Soltazo or User gives null.
		return null;
	}

	/// <summary>
	/// バトルカードを使用表面にする
	/// </summary>
	public void UseCardFrontSide(BattlePlayer.PlayerType i_type, bool i_isAnim)
	{
		// The filter takes only used cards that are still face down, so the animated TurnOver is
		// applied only to cards that need flipping and face-up cards are left alone.
		var cards = BattleCardManager.instance.GetCards(c => c.playerType == i_type && c.isUse == true && c.isFrontSide == false);
		for(var i = 0; i < cards.Length; i++)
		{
			if(i_isAnim)
				cards[i].TurnOver();
			else
				cards[i].isFrontSide = true;
		}
	}

	/// <summary>
	/// バトルカードを使用非表面にする
	/// </summary>
	public void UseCardBackSide(BattlePlayer.PlayerType i_type, bool i_isAnim)
	{
		// The mirror of UseCardFrontSide: only used cards that are currently face up are selected,
		// so each one is turned once.
		var cards = BattleCardManager.instance.GetCards(c => c.playerType == i_type && c.isUse == true && c.isFrontSide == true);
		for(var i = 0; i < cards.Length; i++)
		{
			if(i_isAnim)
				cards[i].TurnOver();
			else
				cards[i].isFrontSide = false;
		}
	}

	/// <summary>
	/// 場のカードを初期位置に戻す
	/// </summary>
	public void UseCardMoveToOrigin(BattlePlayer.PlayerType i_type)
	{
		// Every used card of that player is moved back, whether face up or not.
		var cards = BattleCardManager.instance.GetCards(c => c.playerType == i_type && c.isUse == true);
		foreach(var card in cards)
		{
			card.MoveToOriginFromCenter();
		}
	}

	/// <summary>
	/// カードを渡す
	/// </summary>
	public void GiveOutCard(BattlePlayer i_player, bool i_isTurnOver)
	{
		// 手札消費数.

		var cnt = 0;
		// A hand holds two cards: an empty hand needs 2, one card needs 1, and two or more needs
		// none. The User's count is then capped by the deck size so the loop never reads an empty
		// deck; the Soltazo side gets no such cap here.
		if(i_player.handCount == 0) cnt = 2;
		if(i_player.handCount == 1) cnt = 1;

		// 残りカード確認.

		if(i_player.playerType == BattlePlayer.PlayerType.User && i_player.restCardCount < cnt)
			cnt = i_player.restCardCount;

		// カードをわたす.

		for(var i = 0; i < cnt; i++)
		{
			// 未使用カードを取得.
			var card = BattleCardManager.instance.GetUnusedCard(i_player.playerType);
			// A missing free card skips this pass without taking a type from the deck, so fewer
			// than cnt cards may be dealt.
			if(!card) continue;

			// カードを使用.
			card.Use(i_player.GetFirstCardType(), false);
			// カードを所定の位置に移動.
			card.MoveToOriginFromDeck(i_isTurnOver);
			// 使用したカードを削除.
			i_player.RemoveFirstCardType();

			// SE再生.
			if(i_player.playerType == BattlePlayer.PlayerType.User)
				AudioManager.instance.PlaySe(SeId.BATTLE_CHANGE, false);
		}

		// カード残り枚数更新.
		if(i_player.playerType == BattlePlayer.PlayerType.User)
		{
			// カード使用時は見分けボタンの活性を確認する.
			if(i_isTurnOver) CheckUIBet();

			// Each step here runs only for the User: the bet check happens only when the dealt
			// cards are turned over, and the change button is active only while the deck still has
			// cards.
			BattleUIManager.instance.SetCardNum(i_player);
			BattleUIManager.instance.SetActiveChangeUI(i_player.restCardCount > 0);

			BattleCardManager.instance.AdjustDeckCount();
		}
	}

	/// <summary>
	/// カードのポイントを計算する
	/// </summary>
	public void CalcCardPoint()
	{
		CalcCardPoint(BattlePlayer.PlayerType.Soltazo);
		CalcCardPoint(BattlePlayer.PlayerType.User);
	}

	private void CalcCardPoint(BattlePlayer.PlayerType i_type)
	{
		// 相手のカードを取得.
		var oppositeType = (i_type == BattlePlayer.PlayerType.User) ? BattlePlayer.PlayerType.Soltazo : BattlePlayer.PlayerType.User;
		// 左カードを取得.
		var leftCard = BattleCardManager.instance.GetCard(i_type, BattleCardManager.CardPos.Left);
		// 右カードを取得.
		var rightCard = BattleCardManager.instance.GetCard(i_type, BattleCardManager.CardPos.Right);

		// This array holds every opposite-side card; GetCardPoint itself keeps only those that are
		// used and face up.
		var opCards = BattleCardManager.instance.GetCards(oppositeType);

		// 左右のポイントを算出.
		leftCard.cardPoint = GetCardPoint(leftCard, opCards);
		// Both hand cards need an opposite-side card list, so the Soltazo and User points must be
		// worked out after both sides' cards are placed and turned.
		rightCard.cardPoint = GetCardPoint(rightCard, opCards);
	}

	/// <summary>
	/// Sums the judgment of this card against each used, face-up opposite card. Example: Rock
	/// against face-up Scissors and Paper gives 2 + 0 = 2.
	/// </summary>
	private int GetCardPoint(BattleCard i_card, BattleCard[] i_cards)
	{
		var point = 0;
		for(var i = 0; i < i_cards.Length; i++)
		{
			// 使用かつ表.
			if(i_cards[i].isUse == true && i_cards[i].isFrontSide == true)
			{
				// ポイントを加算.
				point += (int)GetJudgmentResult(i_card.cardType, i_cards[i].cardType);
			}
		}
		return point;
	}

	public BattleCardManager.CardPos GetStrongestCardPos(BattlePlayer.PlayerType i_type)
	{
		// Index 0 is the left card and index 1 the right, so a random index maps straight to a
		// position through cardPos.
		BattleCard[] cards = new BattleCard[2];
		// 左右カードを取得.
		cards[0] = BattleCardManager.instance.GetCard(i_type, BattleCardManager.CardPos.Left);
		cards[1] = BattleCardManager.instance.GetCard(i_type, BattleCardManager.CardPos.Right);

		var left = cards[0].cardPoint;
		var right = cards[1].cardPoint;
		// Example: left 4 and right 1 give diff 3, so Left is chosen; left 2 and right 1 give diff
		// 1, below FIXED_POINT_DIFF, so the choice is random.
		var diff = Mathf.Abs(left - right);

		// ポイント差が固定値以上.
		if(diff >= FIXED_POINT_DIFF)
		{
			// 左が勝つ.
			if(left > right) return BattleCardManager.CardPos.Left;
			// 右が勝つ.
			if(left < right) return BattleCardManager.CardPos.Right;
		}

		// With the integer overload of Random.Range the upper bound is exclusive, so idx is 0 or 1
		// with even chance.
		int idx = UnityEngine.Random.Range(0, cards.Length);
		return cards[idx].cardPos;
	}

	/// <summary>
	/// Returns the type that beats i_type. Example: Scissors gives Rock. A value that nothing
	/// beats, such as one outside the three hand types, comes back unchanged.
	/// </summary>
	public BattleCardManager.CardType GetCardTypeWin(BattleCardManager.CardType i_type)
	{
		// 勝てるカードをグーチョキパーの順番で確認. .

		if(GetJudgmentResult(BattleCardManager.CardType.Rock, i_type) == BattleManager.Judgment.Win)
			return BattleCardManager.CardType.Rock;
		
		if(GetJudgmentResult(BattleCardManager.CardType.Scissors, i_type) == BattleManager.Judgment.Win)
			return BattleCardManager.CardType.Scissors;
		
		if(GetJudgmentResult(BattleCardManager.CardType.Paper, i_type) == BattleManager.Judgment.Win)
			return BattleCardManager.CardType.Paper;

		return i_type;
	}

	/// <summary>
	/// Returns the type that loses to i_type. Example: Scissors gives Paper. A value with no losing
	/// counterpart comes back unchanged.
	/// </summary>
	public BattleCardManager.CardType GetCardTypeLose(BattleCardManager.CardType i_type)
	{
		// 負けるカードをグーチョキパーの順番で確認. .

		if(GetJudgmentResult(BattleCardManager.CardType.Rock, i_type) == BattleManager.Judgment.Lose)
			return BattleCardManager.CardType.Rock;
		
		if(GetJudgmentResult(BattleCardManager.CardType.Scissors, i_type) == BattleManager.Judgment.Lose)
			return BattleCardManager.CardType.Scissors;
		
		if(GetJudgmentResult(BattleCardManager.CardType.Paper, i_type) == BattleManager.Judgment.Lose)
			return BattleCardManager.CardType.Paper;

		return i_type;
	}

	/// <summary>
	/// カードを交換する
	/// </summary>
	public void ChangeCard()
	{
		// ユーザーカードを取得.
		var cards = BattleCardManager.instance.GetCards(playerUser.playerType);
		// Every card of the User is processed, not only the hand cards: each use is counted in
		// battleInfo before the card is marked used and dusted.
		foreach(var card in cards)
		{
			// 呼び出し回数を記録.
			battleInfo.AddUseCard(card.cardType);

			// 使用済みを記録.
			card.AlreadyUsed();

			// ちりとり再生.
			card.Dust(true);
		}
	}

	/// <summary>
	/// カード群の操作の有効無効.
	/// </summary>
	public void SetOperationCards(BattlePlayer.PlayerType i_type, bool i_operation)
	{
		// Both hand positions are assumed to hold a card; GetCard's result is used without a null
		// check.
		BattleCardManager.instance.GetCard(i_type, BattleCardManager.CardPos.Left).SetOperation(i_operation);
		BattleCardManager.instance.GetCard(i_type, BattleCardManager.CardPos.Right).SetOperation(i_operation);
	}

	//-------------------------------------------.------
	//  見分け処理.

	public void DispBetCard(BattleCardManager.CardType i_type)
	{
		// Each hand card shows the bet mark only if its type matches, so two cards of the same
		// type both show it.
		var leftCard = BattleCardManager.instance.GetCard(BattlePlayer.PlayerType.User, BattleCardManager.CardPos.Left);
		if(leftCard.cardType == i_type) leftCard.DispBet(true);
		
		var rightCard = BattleCardManager.instance.GetCard(BattlePlayer.PlayerType.User, BattleCardManager.CardPos.Right);
		if(rightCard.cardType == i_type) rightCard.DispBet(true);
	}

	public void HideBetCard()
	{
		BattleCardManager.instance.GetCard(BattlePlayer.PlayerType.User, BattleCardManager.CardPos.Left).HideBet(true);
		BattleCardManager.instance.GetCard(BattlePlayer.PlayerType.User, BattleCardManager.CardPos.Right).HideBet(true);
	}

	public void CancelBetCard()
	{
		BattleCardManager.instance.GetCard(BattlePlayer.PlayerType.User, BattleCardManager.CardPos.Left).BetCancel();
		BattleCardManager.instance.GetCard(BattlePlayer.PlayerType.User, BattleCardManager.CardPos.Right).BetCancel();
	}

	/// <summary>
	/// True when either hand card has the given type and reports an active bet; the left card is
	/// checked first.
	/// </summary>
	public bool IsBetUseCard(BattleCardManager.CardType i_type)
	{
		var leftCard = BattleCardManager.instance.GetCard(BattlePlayer.PlayerType.User, BattleCardManager.CardPos.Left);
		if(leftCard.cardType == i_type && leftCard.IsUseBet()) return true;

		var rightCard = BattleCardManager.instance.GetCard(BattlePlayer.PlayerType.User, BattleCardManager.CardPos.Right);
		if(rightCard.cardType == i_type && rightCard.IsUseBet()) return true;

		return false;
	}

	/// <summary>
	/// In the tutorial the bet UI is never refreshed. Otherwise the button state is refreshed
	/// first, then each of the three types whose bet is in use shows its mark on the matching hand
	/// cards.
	/// </summary>
	public void CheckUIBet()
	{
		if(m_IsTutorial) return;
		
		BattleUIManager.instance.CheckButtonBet();

		if(IsBetUseCard(BattleCardManager.CardType.Rock)) DispBetCard(BattleCardManager.CardType.Rock);
		if(IsBetUseCard(BattleCardManager.CardType.Scissors)) DispBetCard(BattleCardManager.CardType.Scissors);
		if(IsBetUseCard(BattleCardManager.CardType.Paper)) DispBetCard(BattleCardManager.CardType.Paper);
	}

	/// <summary>
	/// Pairs a skill with its condition and the dispatched matsu it came from; the condition may be
	/// null.
	/// </summary>
	private class DispatchMatsuSkillParam
	{
		public SkillData skill { get; set; }
		public SkillConditionData skillCondition { get; set; }
		public DispatchMatsuData dispatchMatsu { get; set; }
	}

	/// <summary>
	/// Builds the list of skills from dispatched matsu and drops those whose condition fails. Card
	/// counts include both the deck and the cards in play, keyed 1, 2 and 3 for Rock, Scissors and
	/// Paper to match condition.param1.
	/// </summary>
	private List<DispatchMatsuSkillParam> GetDispatchMatsuSkillParams()
	{
		MasterDataManager master = MasterDataManager.instance;
		GameDataManager gameData = GameDataManager.instance;
		// 珠玉データを取得.
		var activeSkills = gameData.GetActiveSkillList();

		// 派遣松データを取得.

		var dispatchMatsus = gameData.GetDispatchMatsuList();
		// 派遣中松をSEQ順に並び替える.
		dispatchMatsus.Sort((a, b) => -(a.seq - b.seq));

		// 派遣中珠玉リスト.

		var dispatchSkillParams = new List<DispatchMatsuSkillParam>();

		// 発動対象外リスト.

		var ignoreSkillParams = new List<DispatchMatsuSkillParam>();

		// 派遣している松のタイプ数を算出する.

		// カウント格納用辞書.
		var matsuTTypeMatsuCounts = new Dictionary<int, int>();

		// プレイヤーの手持ちのカードタイプ数を算出する.

		// 手持ちのグー数.
		var restGuCount = playerUser.GetCardCount(BattleCardManager.CardType.Rock)
			+ BattleCardManager.instance.GetUseCardCount(playerUser.playerType, BattleCardManager.CardType.Rock);

		// 手持ちのチョキ数.
		var restChoyCount = playerUser.GetCardCount(BattleCardManager.CardType.Scissors)
			+ BattleCardManager.instance.GetUseCardCount(playerUser.playerType, BattleCardManager.CardType.Scissors);

		// 手持ちのパー数.
		var restPaCount = playerUser.GetCardCount(BattleCardManager.CardType.Paper)
			+ BattleCardManager.instance.GetUseCardCount(playerUser.playerType, BattleCardManager.CardType.Paper);

		// These keys must match the values that conditions store in param1; an unknown key makes
		// BattleCardMore and BattleCardLess fail.
		var cardTypeCounts = new Dictionary<int, int>
		{
			{ 1, restGuCount },
			{ 2, restChoyCount },
			{ 3, restPaCount },
		};

		// The sort is by descending seq, so skills are later applied from the highest seq down.
		foreach(var dispatchMatsu in dispatchMatsus)
		{
			// 派遣中松情報が無い場合.

			if(dispatchMatsu.own_matsu_id <= 0) continue;

			// A matsu is skipped here, before it is counted by type, if its own data is missing or
			// its rank is not positive.
			var ownMatsu = gameData.GetOwnMatsuData(dispatchMatsu.own_matsu_id);
			if(ownMatsu == null || ownMatsu.rank <= 0) continue;
			
			// 松情報.

			var matsu = master.GetMatsuData(ownMatsu.matsu_id);
			if(matsu == null) continue;

			// The type count is recorded before the skill lookups, so a matsu without a skill
			// still counts toward DispatchMatsuNum conditions.
			var tpye = matsu.type;	// 松タイプ.

			// 松タイプ街数を記録する.

			if(matsuTTypeMatsuCounts.ContainsKey(tpye)) { matsuTTypeMatsuCounts[tpye]++; }
			else { matsuTTypeMatsuCounts.Add(tpye, 1); }

			// スキルデータを取得.
			var matsuSkill = master.GetMatsuSkillData(ownMatsu.matsu_id, ownMatsu.rank);
			if(matsuSkill == null) continue;
			var skill = master.GetSkillData(matsuSkill.skill_id);
			if(skill == null) continue;

			// スキル発動情報を作成.

			var param = new DispatchMatsuSkillParam();
			// Each param is a new object, and List.Remove later matches it by reference, so only
			// this exact entry is dropped.
			param.skill = skill;
			param.skillCondition = master.GetSkillConditionData(skill.condition_id);
			param.dispatchMatsu = dispatchMatsu;

			// 派遣中スキル一覧に保存.
			dispatchSkillParams.Add(param);
		}

		// 条件を満たしていないスキルを確認する.

		foreach(var param in dispatchSkillParams)
		{
			// A skill with no condition data is always kept.
			if(param.skillCondition == null) continue;
			var condition = param.skillCondition;

			// Inside this switch, continue skips the ignore step, meaning the condition holds;
			// break, or any condition type not listed, sends the skill to the ignore list.
			switch((SkillConditionType)condition.type)
			{
				// プレイヤーの座標（範囲内）.

				case SkillConditionType.PlayerPositionIn:
					var pdIn = MoveSpeedManager.instance.DistanceBetweenPlayerToDispatchMatsu(param.dispatchMatsu);
					// Kept when the player is within param1 of the matsu, the boundary included.
					if(pdIn <= condition.param1) continue;
					break;

				// プレイヤーの座標（範囲外）.

				case SkillConditionType.PlayerPositionOut:
					var pdOut = MoveSpeedManager.instance.DistanceBetweenPlayerToDispatchMatsu(param.dispatchMatsu);
					// Kept when the player is at least param1 away, the boundary included.
					if(pdOut >= condition.param1) continue;
					break;

				//	戦闘開始時のプレイヤーのカードの枚数（指定値以上）.

				case SkillConditionType.BattleCardMore:
					int curMore = 0;
					// Example: param1 2 and param2 3 keep the skill when the player holds at least
					// three Scissors in the deck and hand combined.
					if(cardTypeCounts.TryGetValue(condition.param1, out curMore) && curMore >= condition.param2) continue;
					break;

				//	戦闘開始時のプレイヤーのカードの枚数（指定値以下）.

				case SkillConditionType.BattleCardLess:
					int curLess = 0;
					if(cardTypeCounts.TryGetValue(condition.param1, out curLess) && curLess <= condition.param2) continue;
					break;

				//	戦闘開始時の派遣している珠の数.

				case SkillConditionType.DispatchMatsuNum:
					int numVal = 0;
					// The count is of dispatched matsu whose type equals param1; it must be at
					// least param2.
					if(matsuTTypeMatsuCounts.TryGetValue(condition.param1, out numVal) && numVal >= condition.param2) continue;
					break;
			}

			// 条件を満たさない場合.
			ignoreSkillParams.Add(param);
		}

		// Removal happens after the loop because the list cannot be changed while it is
		// enumerated.
		if(ignoreSkillParams.Count > 0)
		{
			foreach(var param in ignoreSkillParams)
			{
				// 発動対象外スキルを発動待機リストから除外する.
				dispatchSkillParams.Remove(param);
			}
		}

		return dispatchSkillParams;
	}

	/// <summary>
	/// 松スキルの発動チェック
	/// </summary>
	public void CheckMatsuSkill()
	{
		// The skill list is rebuilt on every call, so the conditions are checked against the
		// current positions and card counts each time.
		var skillParams = GetDispatchMatsuSkillParams();

		foreach(var skillParam in skillParams)
		{
			var skill = skillParam.skill;

			switch((SkillType)skill.type)
			{
				// スキル1: BattleEscapeDown （戦闘中のユーザーの逃げ率減少）.

				case SkillType.BattleEscapeDown:
					// Escape rate and draw rates are changed on the Soltazo side. Each call adds
					// again, so calling this more than once per battle stacks the change.
					playerSoltazo.CalcEscapeRateAdd(-skill.param1);
					// Unlisted skill types are ignored.
					break;

				// スキル5:	BattleForceCard （戦闘開始時の山札の上から二枚を指定したカードにする）.

				case SkillType.BattleForceCard:

					if(m_IsFirstSkillCheck)
					{
						// The cast happens before the subtraction, so the enum value is one less
						// than param1. Index 0 puts the card on top of the Soltazo deck, ahead of
						// every other card.
						var type = (BattleCardManager.CardType)skill.param1 - 1;
						playerSoltazo.InsertCard(type, 0);
					}

					break;

				// スキル7:	BattleDrawCardUp （戦闘中のプレイヤーの引き確率増加）.

				case SkillType.BattleDrawCardUp:
					// param1 picks the type and param2 the amount. Example: param1 2 and param2 10
					// pass (0, 10, 0). Like the escape change, each call adds again.
					var rock = (skill.param1 == 1)	? (float)skill.param2 : 0f;
					var chok = (skill.param1 == 2)	? (float)skill.param2 : 0f;
					var paper = (skill.param1 == 3)	? (float)skill.param2 : 0f;

					playerSoltazo.CalcBattleRateAdd(rock, chok, paper);
					break;
			}
		}

		// Cleared after every check, whether or not any BattleForceCard skill was found.
		m_IsFirstSkillCheck = false;
	}

	/// <summary>
	/// デバッグ用テキスト
	/// </summary>
	public string GetDebugText()
	{
		// Builds a text panel from the Soltazo side's capture and escape rates and its three draw
		// rates, each over the maximum draw rate.
		var capture = "capture rate:" + m_PlayerSoltazo.GetCaptureRate(true) + "%";
		var escape = "escape rate:" + m_PlayerSoltazo.GetEscapeRate(true) + "%";

		var battleG = "g:" + m_PlayerSoltazo.rockRate + " / " + m_PlayerSoltazo.maxBattleRate;
		var battleC = "c:" + m_PlayerSoltazo.scissorsRate + " / " + m_PlayerSoltazo.maxBattleRate;
		var battleP = "p:" + m_PlayerSoltazo.paperRate + " / " + m_PlayerSoltazo.maxBattleRate;

		string str = string.Format("{0}  {1}\n{2}\n{3}\n{4}", capture, escape, battleG, battleC, battleP);
		return str;
	}
}
