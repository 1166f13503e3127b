using System;

/// <summary>
/// mst_skill_item: the skill of a skill item.
/// </summary>
[Serializable]
public class SkillItemData
{
	/// <summary>ID (item_type_id of the item)</summary>
	public int id;
	/// <summary>スキルID</summary>
	public int skill_id;
}
