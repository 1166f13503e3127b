/*
 * Full player status snapshot. It holds the profile values, the currency and ticket counts, two
 * cool_time values and max_own_item_num. It also holds lists of owned items, matsus, mboxs, dtxs,
 * event items, tutorials, active skills and dispatch matsus, plus the is_clear_battle flag.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResPlayerGetStatus : ResBase
{
	public string name;
	public int favorite_matsu_type;
	public int favorite_pt;
	public int coin;
	public int gacha_ticket_num;
	public int change_name_cool_time;
	public int change_favorite_matsu_cool_time;
	public int max_own_item_num;
	public List<OwnItemData> own_items;
	public List<OwnMatsuData> own_matsus;
	public List<OwnMboxData> own_mboxs;
	public List<OwnDtxData> own_dtxs;
	public List<OwnEventItemData> own_event_items;
	public List<TutorialData> tutorials;
	public List<ActiveSkillData> active_skills;
	public List<DispatchMatsuData> dispatch_matsus;
	public bool is_clear_battle;
}
