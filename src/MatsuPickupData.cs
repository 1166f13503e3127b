using System;

/// <summary>
/// mst_matsu_pickup: the pickup count of a pickup id at a rank.
/// </summary>
[Serializable]
public class MatsuPickupData
{
	/// <summary>ピックアップID</summary>
	public int pickup_id;
	/// <summary>ランク</summary>
	public int rank;
	/// <summary>回収数</summary>
	public int num;
}
