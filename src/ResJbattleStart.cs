/*
 * Battle-start response with battle and matsu ids, life points, rescue price and rescue items.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResJbattleStart : ResBase
{
	public int battle_id;
	public int matsu_id;
	public int max_life_pt;
	public int life_pt;
	public int rescue_price;
	public List<RescueItem> rescue_items;
}
