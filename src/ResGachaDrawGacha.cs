/*
 * Gacha draw result with obtained items, bonus presents, and coin and ticket counts, each paired
 * with a sub_ value.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResGachaDrawGacha : ResBase
{
	public List<OwnItemGetData> own_items;
	public List<OwnPresentData> own_bonus_presents;
	public int coin;
	public int sub_coin;
	public int gacha_ticket_num;
	public int sub_gacha_ticket_num;
}
