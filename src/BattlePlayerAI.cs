/*
 * Acts as the computer opponent in a rock-scissors-paper battle. When its hand is empty, it draws
 * its card at random, weighted by three rates; each rate is a base value plus a per-turn addition.
 * It also keeps escape and capture chances as percentages on a 0–100 scale, and each is tested
 * through IsLottery. OnStartTurn clears every per-turn addition and the capture multiplier, so
 * modifiers only last if they are applied after the turn starts. Escape can be blocked for a
 * number of turns, which OnEndTurn counts down, and tutorial mode forces rates on set turns and
 * builds a fixed deck.
 */
using System;
using UnityEngine;
using calvonor;

public class BattlePlayerAI : BattlePlayer
{
	/// <summary>
	/// The setters clamp escape and capture chances to at most 90, but a forced capture setting
	/// skips this limit.
	/// </summary>
	static readonly float ESCAPE_RATE_UPPER_LIMIT = 90.0f;
	static readonly float CAPTURE_RATE_UPPER_LIMIT = 90.0f;
	public static readonly float MIN_RATE = 0.0f;
	public static readonly float MAX_RATE = 100.0f;
	//全属性の確率値の合計を取得する
	public float maxBattleRate { get { return (rockRate + scissorsRate + paperRate); } }
	//ガー（岩）の確率値を取得する
	public float rockRate { get { return (m_RockRateBase + m_RockRateAdd); } }
	//チョキ（はさみ）の確率値を取得する
	public float scissorsRate { get { return (m_ScissorsRateBase + m_ScissorsRateAdd); } }
	//パー（紙）の確率値を取得する
	public float paperRate { get { return (m_PaperRateBase + m_PaperRateAdd); } }
	//逃走が可能かどうか
	public bool isEnableEscape { get { return ((m_InvalidEscapeTurn == 0) ? true : false); } }
	//逃走が不可能になるまでの残りターン
	public int invalidEscapeTurn {
		get { return (m_InvalidEscapeTurn); }
		set {
			// A negative count is stored as 0, which makes escape possible again at once.
			if (value < 0) { value = 0; }
			m_InvalidEscapeTurn = value;
		}
	}

	/// <summary>
	/// This addition can push the total below zero; GetEscapeRate(true) raises such a total back to
	/// 0.
	/// </summary>
	private float m_EscapeRateAdd;          //逃走確率加算値
	private float m_EscapeRate = 30.0f;      //逃走確率値
	private float m_EscapeRateRise = 5.0f;   //逃走確率上昇値
	private float m_RockRateBase;           //ガー（岩）確率値（基礎
	private float m_ScissorsRateBase;       //チョキ（はさみ）確率値（基礎
	private float m_PaperRateBase;          //パー（紙）確率値（基礎
	private float m_RockRateAdd;            //ガー（岩）確率値（加算
	private float m_ScissorsRateAdd;        //チョキ（はさみ）確率値（加算
	private float m_PaperRateAdd;           //パー（紙）確率値（加算
	private float m_CaptureRate = 30.0f;     //捕獲確率値
	private float m_CaptureMultiplyNumber = 1.0f;       //捕獲確率の乗数値
	private float m_CaptureRateRise = 5.0f;  //捕獲確率上昇値
	private int m_InvalidEscapeTurn;        //逃走が不可能になるまでの残りターン

	//コンストラクタ
	public BattlePlayerAI () 
	{
    }
	//初期化
	public override void Initialize ()
	{
		base.Initialize ();
	}

	//ターン開始時処理
	public override void OnStartTurn()
	{
		//パラメータ初期化
		m_CaptureMultiplyNumber = 1.0f;
		// These resets run before the tutorial overrides and the base turn start, so no modifier
		// from the previous turn carries over.
		m_EscapeRateAdd = 0.0f;
		m_RockRateAdd = 0.0f;
		m_ScissorsRateAdd = 0.0f;
		m_PaperRateAdd = 0.0f;

		//チュートリアル制御
		if (BattleManager.instance.isTutorial == true)
		{
			// Only turns 1 to 4 change anything. Turn 4 forces capture to 100, above the usual 90
			// limit. The base escape and capture rates are not reset each turn, so a rate set here
			// stays in effect afterwards.
			int turn = BattleManager.instance.battleInfo.turnNum;
			switch (turn)
			{
				case 1: SetCaptureRate(MIN_RATE); break;
				case 2: break;
				case 3: SetEscapeRate(MIN_RATE); break;
				case 4: SetCaptureRate(MAX_RATE, true); break;
			}
		}

		//ベース処理
		base.OnStartTurn ();
	}

	//ターン終了時処理
	public override void OnEndTurn()
	{
		//逃走が不可能になるまでの残りターンデクリメント
		if (isEnableEscape == false)
		{
			// The count only goes down while it is non-zero, so it stops at 0, where escape
			// becomes possible again.
			m_InvalidEscapeTurn--;
		}

		//ベース処理
		base.OnEndTurn ();
	}

	//最初に出すカードを取得する
	public override BattleCardManager.CardType GetFirstCardType()
	{
		//カードを持っている場合はほかクラスの処理へ投げる
		if (m_CardList.Count > 0)
		{
			return base.GetFirstCardType ();
		}

		float mini = MIN_RATE;                      //最小確率
		float max = this.maxBattleRate;             //最大確率
		// Example: with rates 50, 30 and 20 the total is 100. A roll of 65 fails the rock test; 65
		// − 50 = 15 passes the scissors test, so the result is Scissors. If every rate is 0, the
		// roll is 0 and the result is Rock.
		float ran = UnityEngine.Random.Range(mini, max);    //確率値
		//ガー（岩）抽選
		if (ran <= this.rockRate)                   
		{
			return BattleCardManager.CardType.Rock;
		}
		// Subtracting the rock share means the scissors test checks only the next band of the
		// range.
		ran -= this.rockRate;
		//チョキ（はさみ）抽選
		if (ran <= this.scissorsRate)               
		{
			return BattleCardManager.CardType.Scissors;
		}
		//パー（紙）抽選
		return BattleCardManager.CardType.Paper;
	}

	//使用するカードを手札から削除する
	public override void RemoveFirstCardType()
	{
		//カードを持っている場合はほかクラスの処理へ投げる
		if (m_CardList.Count > 0)
		{
			// With no cards in hand there is nothing to remove, because the card came from the
			// random draw.
			base.RemoveFirstCardType ();
		}
	}

	//バトル確率を設定する
	//i_rock : rock rate
	//i_scissors : scissors rate
	//i_paper : paper rate
	public void SetBattleRate(float i_rock, float i_scissors, float i_paper)
	{
		m_RockRateBase = i_rock;
		m_ScissorsRateBase = i_scissors;
		m_PaperRateBase = i_paper;
	}

	//バトル確率（各属性）を加算する
	//i_rock : rock rate
	//i_scissors : scissors rate
	//i_paper : paper rate
	public void CalcBattleRateAdd(float i_rock, float i_scissors, float i_paper)
	{
		// These additions build up until the next OnStartTurn clears them.
		m_RockRateAdd += i_rock;
		m_ScissorsRateAdd += i_scissors;
		m_PaperRateAdd += i_paper;
	}

	//逃げ確率を設定する
	//i_rate : value
	public void SetEscapeRate(float i_rate)
	{
		//設定範囲チェック
		if (i_rate < MIN_RATE) { i_rate = MIN_RATE; }
		if (i_rate > ESCAPE_RATE_UPPER_LIMIT) { i_rate = ESCAPE_RATE_UPPER_LIMIT; }
		m_EscapeRate = i_rate;
	}

	//逃げ確率の加算値を加算する
	//i_add : add value
	public void CalcEscapeRateAdd(float i_add)
	{
		m_EscapeRateAdd += i_add;
	}

	//逃げ確率を加算する
	//i_rate : value
	public void CalcEscapeRate(float i_rate)
	{
		// This changes the base rate through the 0–90 clamp, so the change lasts across turns,
		// unlike m_EscapeRateAdd.
		this.SetEscapeRate(m_EscapeRate + i_rate);
	}

	//逃げ確率上昇値を設定する
	//i_rate : value
	public void SetEscapeRateRise(float i_rate)
	{
		m_EscapeRateRise = i_rate;
	}

	//逃げ確率を上昇させる
	public void RiseEscapeRate()
	{
		this.CalcEscapeRate(m_EscapeRateRise);
	}

	//逃げ確率を取得する
	//i_isAdd : 加算値を含めるか
	//return : value
	public float GetEscapeRate(bool i_isAdd)
	{
		if (i_isAdd)
		{
			float val = m_EscapeRate + m_EscapeRateAdd;
			// Only the lower bound is enforced here. For example, a base of 90 plus an addition of
			// 20 gives 110, which IsLottery always accepts.
			return (val < MIN_RATE) ? MIN_RATE : val;
		}
		return m_EscapeRate;
	}

	//逃走抽選
	//return : 抽選結果（true:逃走　false:逃走しない）
	public bool IsEscape()
	{
		if (this.isEnableEscape == true)
		{
			float ran = UnityEngine.Random.Range(MIN_RATE, MAX_RATE);	//確率値
			if (this.IsLottery(this.GetEscapeRate(true)) == true)
			{
				return true;
			}
		}
		return false;
	}

	//捕獲確率を設定する
	//i_rate : value
	//i_isForced : 制限を無視して確率を設定するかどうかのフラグ
	public void SetCaptureRate(float i_rate, bool i_isForced = false)
	{
		// A forced rate is stored as given, even if it is negative or above 100.
		if (i_isForced == false)
		{
			//設定範囲チェック
			if (i_rate < MIN_RATE) { i_rate = MIN_RATE; }
			if (i_rate > CAPTURE_RATE_UPPER_LIMIT) { i_rate = CAPTURE_RATE_UPPER_LIMIT; }
		}
		m_CaptureRate = i_rate;
	}

	//捕獲確率上昇値を設定する
	//i_rate : value
	public void SetCaptureRateRise(float i_rate)
	{
		m_CaptureRateRise = i_rate;
	}

	//捕獲確率の乗数値を設定する
	//i_num : value
	public void SetCaptureMultiplyNumber(float i_num)
	{
		m_CaptureMultiplyNumber = i_num;
	}

	//捕獲確率を上昇させる
	public void RiseCaptureRate()
	{
		this.SetCaptureRate(m_CaptureRate + m_CaptureRateRise);
	}

	//捕獲確率を取得する
	//i_isMultiply : 乗数を含めるかどうかのフラグ
	//return : value
	public float GetCaptureRate(bool i_isMultiply)
	{
		if (i_isMultiply)
		{
			// For example, a rate of 40 with a multiplier of 1.5 gives 60, and a negative product
			// becomes 0.
			float val = m_CaptureRate * m_CaptureMultiplyNumber;
			return (val < MIN_RATE) ? MIN_RATE : val;
		}
		return m_CaptureRate;
	}

	//捕獲抽選
	//return : 抽選結果（true:捕獲　false:捕獲しない）
	public bool IsCapture()
	{
		float ran = UnityEngine.Random.Range(MIN_RATE, MAX_RATE);	//確率値
		if (this.IsLottery(this.GetCaptureRate(true)) == true)
		{
			return true;
		}
		return false;
	}

	//チュートリアル用デッキ作成（現在ターンに応じて未来のカードを追加する
	//i_currTurn : 現在のターン
	public override void CreateTutorialDeck(int i_currTurn)
	{
		//カードリストを初期化
		ClearCards();

		BattleCardManager.CardType[] TUTORIA_DECK = new BattleCardManager.CardType[]
		{
			BattleCardManager.CardType.Rock,
			BattleCardManager.CardType.Rock,
			BattleCardManager.CardType.Paper,
			BattleCardManager.CardType.Scissors,
			BattleCardManager.CardType.Rock
		};

		//i_currTurnが1未満の場合は1にする
		if (i_currTurn < 1) { i_currTurn = 1; }
		//i_currTurnが最大値を超える場合は抑制する
		if (i_currTurn >= TUTORIA_DECK.Length) { i_currTurn = TUTORIA_DECK.Length - 1; }

		//i_currTurn以降のデッキを作成
		for (int loop = (i_currTurn - 1); loop < TUTORIA_DECK.Length; loop++)
		{
			// For example, turn 3 adds Paper, Scissors and Rock, while turn 5 or later adds
			// Scissors and Rock.
			this.AddCard(TUTORIA_DECK[loop], 1);
		}
	}

	//抽選処理（抽選結果と成功率を比較する
	//i_rate : 成功率
	//return : 抽選結果（true:成功　false:失敗）
	private bool IsLottery(float i_rate)
	{
		//成功率が 1% 未満の場合は確実に失敗
		if (i_rate < MIN_RATE + 1.0f)
		{
			// Any rate below 1, such as 0.5, always fails without a roll.
			return false;
		}

		float ran = UnityEngine.Random.Range(MIN_RATE, MAX_RATE);	     //確率値
		// UnityEngine.Random.Range with float arguments can return both ends of the range, so a
		// rate of 100 or more always succeeds.
		return (ran <= i_rate) ? true : false;
	}
}
