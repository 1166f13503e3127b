/*
 * Shop purchase response with the item, the dtxs, coin and sub_coin.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResShopGetShopItem : ResBase
{
	public OwnItemGetData own_item;
	public List<OwnDtxData> own_dtxs;
	public int coin;
	public int sub_coin;
}
