using System;

/// <summary>
/// ops/get_target_mboxs: one magic box on the map.
/// </summary>
[Serializable]
public class OpsTargetMboxData
{
	/// <summary>ターゲットID</summary>
	public int id;
	/// <summary>マジックボックスID</summary>
	public int mbox_id;
	/// <summary>出現までの秒数</summary>
	public int appear_time;
	/// <summary>生存秒数</summary>
	public int life_time;
	/// <summary>新規</summary>
	public bool is_new;
}
