using System;

/// <summary>
/// mst_matsu_speed: the speed of a speed id at a rank.
/// </summary>
[Serializable]
public class MatsuSpeedData
{
	/// <summary>スピードID</summary>
	public int speed_id;
	/// <summary>ランク</summary>
	public int rank;
	/// <summary>スピード[%]</summary>
	public int speed;
}
