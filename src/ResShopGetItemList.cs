/*
 * Shop item list response that carries a list of ShopData.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResShopGetItemList : ResBase
{
	public List<ShopData> list;
}
