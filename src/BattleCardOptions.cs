/*
 * Holds Inspector-tuned settings for battle card animation and betting, exposed as read-only
 * properties. Animation timings and the iTween ease type are returned unchanged. The bet helpers
 * take a bet count where zero means no bet and n means the nth level, and read the rate and
 * card-count arrays at index n-1. maxBetNum is the rate array's length, while the card-count
 * helpers are bounded by the count array's own length.
 */
using UnityEngine;

public class BattleCardOptions : MonoBehaviour {

	// カードを押したときの拡大率
	[Tooltip("カードを押したときのスケール")]
	[SerializeField] Vector3 m_PressScale = Vector3.one;
	[Tooltip("カードを押したときのスケールする時間")]
	[SerializeField] float m_PressScaleTime = 0.1f;
	
	[SerializeField]
	[Tooltip("カードがめくる時間")]
	float m_TurnOverTime = 0.5f;

	[Tooltip("カードの移動方法")]
	[SerializeField] iTween.EaseType m_EaseType = iTween.EaseType.easeInOutExpo;
	[SerializeField]
	[Tooltip("デッキから左に移動する時間")]
	float m_DeckToLeftTime = 0.2f;
	[SerializeField]
	[Tooltip("デッキから右に移動する時間")]
	float m_DeckToRightTime = 0.2f;
	[Tooltip("捨てる移動先のx")]
	[SerializeField] float m_DustCardPosX = -60.0f;
	[SerializeField]
	[Tooltip("捨てる移動時間")]
	float m_DustCardTime = 0.2f;

	[Tooltip("手札の中心から元の位置までの移動時間")]
	[SerializeField] float m_CenterToOriginTime = 0.2f;
	[Tooltip("元の位置から手札の中心までの移動時間")]
	[SerializeField] float m_OriginToCenterTime = 0.2f;

	[Tooltip("選択した手札からバトルカードまでの移動時間")]
	[SerializeField] float m_HandToBattleTime = 0.2f;

	[SerializeField]
	[Tooltip("ベット倍率")]
	float[] m_BetRate = { 1.5f, 2.0f };
	[Tooltip("ベットに必要な枚数")]
	[SerializeField] int[] m_BetNeedCount = { 20, 40 };
	[SerializeField]
	[Tooltip("ベット表示する回数")]
	int m_BetDispNum = 1;

	/// <summary>
	/// カードを押され際の拡大率を取得
	/// </summary>
	public Vector3 pressScale
	{
		get { return m_PressScale; }
	}

	/// <summary>
	/// カードを押されたときにスケール変更するまでの時間を取得
	/// </summary>
	public float pressScaleTime
	{
		get { return m_PressScaleTime; }
	}

	/// <summary>
	/// カードがめくる時間を取得
	/// </summary>
	public float turnOverTime { get { return m_TurnOverTime; } }

	/// <summary>
	/// カードの移動方法を取得
	/// </summary>
	public iTween.EaseType easeType
	{
		get { return m_EaseType; }
	}

	/// <summary>
	/// デッキから左に移動する時間を取得
	/// </summary>
	public float deckToLeftTime
	{
		get { return m_DeckToLeftTime; }
	}

	/// <summary>
	/// デッキから右に移動する時間を取得を取得
	/// </summary>
	public float deckToRightTime
	{
		get{ return m_DeckToRightTime; }
	}

	/// <summary>
	/// カードを捨てる移動先のxを取得
	/// </summary>
	public float dustCardPosX
	{
		get { return m_DustCardPosX; }
	}

	/// <summary>
	/// カードを捨てる移動時間を取得
	/// </summary>
	public float dustcardTime
	{
		get { return m_DustCardTime; }
	}

	/// <summary>
	/// 手札の中心から元の位置までの移動時間を取得
	/// </summary>
	public float centerToOriginTime { get { return m_CenterToOriginTime; } }

	/// <summary>
	/// 元の位置から手札の中心までの移動時間を取得
	/// </summary>
	public float originToCenterTime { get { return m_OriginToCenterTime; } }

	/// <summary>
	/// 選択した手札からバトルカードまでの移動時間を取得
	/// </summary>
	public float handToBattleTime { get { return m_HandToBattleTime; } }

	/// <summary>
	/// 最小ベット数
	/// </summary>
	public int minBetNum { get { return 0; } }

	/// <summary>
	/// 最大ベット数
	/// </summary>
	public int maxBetNum { get { return m_BetRate.Length; } }

	/// <summary>
	/// ベット表示する回数
	/// </summary>
	public int betDispNum { get { return m_BetDispNum; } }

	/// <summary>
	/// ベットレートを取得
	/// </summary>
	/// <param name="i_betNum"></param>
	/// <returns></returns>
	public float GetBetRate(int i_betNum)
	{
		// A bet count of zero or less means no bet, so the rate is a neutral 1.0.
		if (i_betNum <= 0) { return 1.0f; }
		// Counts past the end reuse the last rate: with {1.5, 2.0}, a count of 5 clamps to 2 and
		// returns 2.0.
		if (i_betNum > m_BetRate.Length){ i_betNum = m_BetRate.Length;}
		return m_BetRate[i_betNum - 1];
	}

	/// <summary>
	/// 指定したベット回数の必要枚数を取得
	/// </summary>
	/// <param name="i_betNum"></param>
	/// <returns></returns>
	public int GetBetNeedCount( int i_betNum )
	{
		if (i_betNum <= 0) { return 0; }
		// Past the end, the result is the negated total of every entry: with {20, 40}, a count of
		// 3 returns -60.
		if (i_betNum > m_BetNeedCount.Length) { return -GetBetNeedCountTotal(i_betNum); }
		return m_BetNeedCount[i_betNum - 1];
	}

	/// <summary>
	/// 指定したベット回数の必要枚数の合計を取得
	/// </summary>
	/// <returns></returns>
	public int GetBetNeedCountTotal( int i_betNum )
	{
		// Sums the first n entries after clamping n to the array length: with {20, 40}, a count of
		// 2 gives 20 + 40 = 60, and a count of 9 also gives 60.
		if (i_betNum < 1) { return 0; }
		if (i_betNum > m_BetNeedCount.Length){ i_betNum = m_BetNeedCount.Length; }
		int num = 0;
		for (int i = 0; i < i_betNum; i++) {
			num += m_BetNeedCount[i];
		}
		return num;
	}
}
