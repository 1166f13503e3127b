/*
 * Rescue purchase response with coin, sub_coin and the obtained items.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResJbattleBuyRescueItems : ResBase
{
	public int coin;
	public int sub_coin;
	public List<OwnItemGetData> own_items;
}
