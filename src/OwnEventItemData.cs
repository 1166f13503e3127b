using System;

/// <summary>
/// 所持イベントアイテム: one owned event item.
/// </summary>
[Serializable]
public class OwnEventItemData
{
	/// <summary>所持ID</summary>
	public int id;
	/// <summary>アイテムID</summary>
	public int item_id;
	/// <summary>所持数</summary>
	public int num;
}
