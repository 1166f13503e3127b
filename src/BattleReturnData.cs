using System;
using System.Collections.Generic;

/// <summary>
/// 散策帰還データ: a battle in progress, saved on the device.
/// </summary>
[Serializable]
public class BattleReturnData
{
	/// <summary>形式のバージョン (CommonDefaines.BATTLE_RETURN_DATA_VERSION)</summary>
	public int version;
	/// <summary>jbattle/start を受け取った</summary>
	public bool isReceiveStart;
	/// <summary>チュートリアル</summary>
	public bool isTutorial;
	/// <summary>バトルID</summary>
	public int battleId;
	/// <summary>マツID</summary>
	public int matsuId;
	/// <summary>勝利数</summary>
	public int winNum;
	/// <summary>敗北数</summary>
	public int loseNum;
	/// <summary>引き分け数</summary>
	public int drawNum;
	/// <summary>ターン数</summary>
	public int turnNum;
	/// <summary>最大体力</summary>
	public int maxLifePt;
	/// <summary>残り体力</summary>
	public int resLifePt;
	/// <summary>救済の値段</summary>
	public int rescuePrice;
	/// <summary>救済アイテム</summary>
	public List<RescueItem> rescueItems;
	/// <summary>使用したアイテムID</summary>
	public List<int> useItemIds;
	/// <summary>使用したグー</summary>
	public int useCardGu;
	/// <summary>使用したチョキ</summary>
	public int useCardChoki;
	/// <summary>使用したパー</summary>
	public int useCardPa;
}
