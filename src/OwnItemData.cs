using System;

/// <summary>
/// 所持アイテム: one owned item row as the server sends it.
/// </summary>
[Serializable]
public class OwnItemData
{
	/// <summary>所持ID (0 for counts kept outside the list, such as coins)</summary>
	public int id;
	/// <summary>アイテムID</summary>
	public int item_id;
	/// <summary>所持数</summary>
	public int num;

	/// <summary>Empty row, filled by the JSON reader.</summary>
	public OwnItemData()
	{
	}

	/// <summary>Row with the given ids and count.</summary>
	public OwnItemData(int id, int itemId, int num)
	{
		this.id = id;
		this.item_id = itemId;
		this.num = num;
	}

	/// <summary>The master row of item_id, or null when none.</summary>
	public ItemData itemData
	{
		get { return MasterDataManager.instance.GetItemData(item_id); }
	}
}
