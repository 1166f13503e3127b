using System;

/// <summary>
/// ops/get_target_matsus: one matsu on the map.
/// </summary>
[Serializable]
public class OpsTargetMatsuData
{
	/// <summary>ターゲットID</summary>
	public int id;
	/// <summary>ターゲット種別 (1 = ops, 3 = jiisiki)</summary>
	public int type;
	/// <summary>マツID</summary>
	public int matsu_id;
	/// <summary>緯度</summary>
	public double lat;
	/// <summary>経度</summary>
	public double lng;
	/// <summary>出現までの秒数</summary>
	public int appear_time;
	/// <summary>生存秒数</summary>
	public int life_time;
	/// <summary>新規</summary>
	public bool is_new;
}
