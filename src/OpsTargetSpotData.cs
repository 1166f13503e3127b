using System;

/// <summary>
/// ops/get_spots: one spot on the map.
/// </summary>
[Serializable]
public class OpsTargetSpotData
{
	/// <summary>スポットID</summary>
	public int id;
	/// <summary>種別</summary>
	public int kind_cd;
	/// <summary>緯度</summary>
	public double lat;
	/// <summary>経度</summary>
	public double lng;
	/// <summary>名前</summary>
	public string name;
	/// <summary>説明</summary>
	public string text;
}
