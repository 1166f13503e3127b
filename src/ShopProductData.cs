using System;

/// <summary>
/// monetize/get_product_list: one item sold through the store.
/// </summary>
[Serializable]
public class ShopProductData
{
	/// <summary>商品ID</summary>
	public int id;
	/// <summary>ストアの商品ID</summary>
	public string common_id;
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
}
