/// <summary>アイテム種別</summary>
public enum ItemType
{
	/// <summary>
	/// Starts at 1; zero is not a member, so default is undefined.
	/// </summary>
	Coin		= 1,	//!< コイン
	GachaTicket	= 2,	//!< ガチャチケット
	Janken		= 3,	//!< じゃんけん拡張アイテム
	Jiisiki  	= 4,	//!< 骸篭
	Skill    	= 5,	//!< 技
	Extension	= 6,	//!< 拡張アイテム
	Event		= 7,	//!< イベントアイテム
}
