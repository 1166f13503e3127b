using System;
using UnityEngine;

/// <summary>
/// 発動中スキル: one skill in effect. life_time comes from the server as seconds left and
/// is kept by GameDataManager as the end time on the realtimeSinceStartup clock.
/// </summary>
[Serializable]
public class ActiveSkillData
{
	/// <summary>ID</summary>
	public int id;
	/// <summary>スキルID</summary>
	public int skill_id;
	/// <summary>効果種別 (SkillType)</summary>
	public int type;
	/// <summary>残り秒数, then the end time</summary>
	public int life_time;

	/// <summary>Seconds left, negative once over.</summary>
	public int rest_time
	{
		get { return life_time - Mathf.FloorToInt(Time.realtimeSinceStartup); }
	}
}
