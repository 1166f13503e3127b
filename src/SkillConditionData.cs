using System;

/// <summary>
/// mst_skill_condition: one skill condition.
/// </summary>
[Serializable]
public class SkillConditionData
{
	/// <summary>条件ID</summary>
	public int id;
	/// <summary>条件種別</summary>
	public int type;
	/// <summary>パラメータ1</summary>
	public int param1;
	/// <summary>パラメータ2</summary>
	public int param2;
}
