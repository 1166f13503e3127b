/// <summary>ショップ画面遷移元の種別.</summary>
public enum ShopType {
	/// <summary>
	/// Values are implicit: Shop 0, Battle 1, HelloWalk 2.
	/// </summary>
	Shop,		//!< ショップ.
	Battle,		//!< バトル中.
	HelloWalk,	//!< Hello,walk.
}
