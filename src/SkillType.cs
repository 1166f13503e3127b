/// <summary>技種別/ 技ID先頭部分</summary>
public enum SkillType {
	/// <summary>
	/// The ten-thousands digit gives the category and the thousands digit the variant; for example,
	/// 21000 is the MBOX item count.
	/// </summary>
	SpeedUpSelf		= 10000,	//!< 速度アップ-自分自身
	SpeedUpMatsu	= 11000,	//!< 速度アップ-おそ松さん指定
	SpeedUpAll		= 12000,	//!< 速度アップ-味方全員
	SpeedUpMain		= 13000,	//!< 速度アップ-メインキャラ指定
	MboxDropUp		= 20000,	//!< MBOX ドロップ率上
	MboxItemUp		= 21000,	//!< MBOX アイテム数
	BattleEscapeDown = 30000,	//!< 逃走率ダウン
	BattleForceCard	= 31000,	//!< カード発生率アップ
	BattleDrawCardUp = 32000,	//!< あいこ時の引き分けカード付与
	MatsuMobOccurUp	= 40000,
	FavoritePointUp = 50000,
	DTXCountUp		= 60000,
	PickUpItemUp	= 70000,
}
