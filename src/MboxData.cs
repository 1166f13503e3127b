using System;

/// <summary>
/// mst_mbox: one magic box.
/// </summary>
[Serializable]
public class MboxData
{
	/// <summary>マジックボックスID</summary>
	public int id;
	/// <summary>種別 (4 = DTX box)</summary>
	public int type;
	/// <summary>レアリティ (1 to 3)</summary>
	public int rarity;
	/// <summary>名前</summary>
	public string name;
	/// <summary>アイコンID</summary>
	public int icon_id;
}
