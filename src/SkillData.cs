using System;

/// <summary>
/// mst_skill: one skill.
/// </summary>
[Serializable]
public class SkillData
{
	/// <summary>スキルID</summary>
	public int id;
	/// <summary>効果種別</summary>
	public int type;
	/// <summary>名前</summary>
	public string name;
	/// <summary>説明</summary>
	public string explanation;
	/// <summary>発動条件ID (mst_skill_condition)</summary>
	public int condition_id;
	/// <summary>パラメータ1</summary>
	public int param1;
	/// <summary>パラメータ2</summary>
	public int param2;
}
