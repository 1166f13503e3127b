/*
 * Battle-finish request with the battle id, the lists of used items and cards, and the win, lose
 * and draw counts plus result.
 */
using System.Collections.Generic;

[System.Serializable]
public class ReqJbattleFinish : ReqBase
{
	public int battle_id;
	public List<int> used_own_item_ids;
	public List<int> used_card_nums;
	public int win_num;
	public int lose_num;
	public int draw_num;
	public int result;
}
