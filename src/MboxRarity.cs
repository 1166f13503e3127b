public enum MboxRarity {
	/// <summary>
	/// Numbered 1 to 3; zero is not a defined rarity here.
	/// </summary>
	Common		= 1,	//!< コモン
	Rare		= 2,	//!< レア
	SuperRare	= 3,	//!< 超激レア
}
