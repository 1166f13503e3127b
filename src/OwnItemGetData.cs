using System;

/// <summary>
/// 取得アイテム: an owned item row with the count gained (add_num) and taken (sub_num).
/// </summary>
[Serializable]
public class OwnItemGetData : OwnItemData
{
	/// <summary>増加数</summary>
	public int add_num;
	/// <summary>減少数</summary>
	public int sub_num;

	/// <summary>Empty row, filled by the JSON reader.</summary>
	public OwnItemGetData()
	{
	}

	/// <summary>Row with the given ids, count and gained count.</summary>
	public OwnItemGetData(int id, int itemId, int num, int addNum) : base(id, itemId, num)
	{
		add_num = addNum;
	}
}
