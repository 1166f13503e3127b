using System;

/// <summary>
/// mst_matsu_skill: the skill a matsu has from a rank on.
/// </summary>
[Serializable]
public class MatsuSkillData
{
	/// <summary>マツID</summary>
	public int matsu_id;
	/// <summary>ランク</summary>
	public int rank;
	/// <summary>スキルID</summary>
	public int skill_id;
}
