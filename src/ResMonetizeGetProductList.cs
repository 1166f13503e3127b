/*
 * Product-list response that carries a list of ShopProductData.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResMonetizeGetProductList : ResBase
{
	public List<ShopProductData> list;
}
