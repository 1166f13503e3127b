using System;

/// <summary>
/// The skill effect on one dispatched matsu; rates in percent.
/// </summary>
[Serializable]
public class DispatchMatsuSkillEffectData
{
	/// <summary>派遣データ</summary>
	public DispatchMatsuData data;
	/// <summary>マツ</summary>
	public MatsuData matsu;
	/// <summary>スキル</summary>
	public SkillData skill;
	/// <summary>スキル条件</summary>
	public SkillConditionData skillCondition;
	/// <summary>基本スピード</summary>
	public int baseSpeedRate;
	/// <summary>スピードアップ</summary>
	public int riseSpeedRate;
}
