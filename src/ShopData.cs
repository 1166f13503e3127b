using System;

/// <summary>
/// shop/get_item_list: one item sold for coins.
/// </summary>
[Serializable]
public class ShopData
{
	/// <summary>商品ID</summary>
	public int id;
	/// <summary>種別</summary>
	public int type;
	/// <summary>アイテムID</summary>
	public int item_id;
	/// <summary>個数</summary>
	public int item_num;
	/// <summary>名前</summary>
	public string name;
	/// <summary>説明</summary>
	public string explanation;
	/// <summary>並び順</summary>
	public int order;
	/// <summary>コイン</summary>
	public int price;
}
