using System;

/// <summary>
/// mst_product: one store product.
/// </summary>
[Serializable]
public class ProductData
{
	/// <summary>商品ID</summary>
	public int id;
	/// <summary>ストアの商品ID</summary>
	public string common_id;
	/// <summary>名前</summary>
	public string name;
}
