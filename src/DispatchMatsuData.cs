using System;

/// <summary>
/// 派遣マツ: one dispatch slot and the walk of the matsu in it.
/// </summary>
[Serializable]
public class DispatchMatsuData
{
	/// <summary>派遣ID</summary>
	public int id;
	/// <summary>並び順</summary>
	public int seq;
	/// <summary>状態 (0 = locked, 1 = walking, 2 = done)</summary>
	public int status;
	/// <summary>所持マツID (0 = none)</summary>
	public int own_matsu_id;
	/// <summary>全距離[m]</summary>
	public int dist;
	/// <summary>進んだ距離[m]</summary>
	public int cur_pos;
	/// <summary>クールタイム[s]</summary>
	public int cool_time;
	/// <summary>出発緯度</summary>
	public double start_lat;
	/// <summary>出発経度</summary>
	public double start_lng;
	/// <summary>目的緯度</summary>
	public double target_lat;
	/// <summary>目的経度</summary>
	public double target_lng;
}
