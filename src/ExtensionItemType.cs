/// <summary>拡張アイテム種別</summary>
public enum ExtensionItemType {
	/// <summary>
	/// Numbering starts at 1, so the default value names no member.
	/// </summary>
	Dispatch	= 1,	//!< ディスパッチ
	ItemBox		= 2,	//!< アイテムボックス
	DTX			= 3,	//!< DTX
}
