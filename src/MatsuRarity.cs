public enum MatsuRarity
{
	/// <summary>
	/// Numbered 1 to 4; zero is not a defined rarity here.
	/// </summary>
	Mob			= 1,	//!< モブ
	SuperMob	= 2,	//!< スーパーモブ
	Star		= 3,	//!< スター
	Limited		= 4,	//!< イベント限定
}
