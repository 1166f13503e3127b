/// <summary>じゃんけんイベントアイテム種別</summary>
public enum JankenItemType
{
	/// <summary>
	/// Values 1 to 3 are hand cards; 4 to 6 are special cards.
	/// </summary>
	CardGu				= 1,	//!< カード グー
	CardChoki			= 2,	//!< カード チョキ
	CardPa				= 3,	//!< カード パー
	ForceWin			= 4,	//!< あいこカットカード
	Change				= 5,	//!< 手札入れ替えカード
	GetawayInterfere	= 6,	//!< 逃げたマツ指定妨害カード
}
