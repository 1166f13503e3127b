using System;

/// <summary>
/// mst_matsu: one matsu.
/// </summary>
[Serializable]
public class MatsuData
{
	/// <summary>マツID (type * 10000 + number)</summary>
	public int id;
	/// <summary>マツ種別 (MatsuType)</summary>
	public int type;
	/// <summary>レアリティ (1 and up)</summary>
	public int rarity;
	/// <summary>名前</summary>
	public string name;
	/// <summary>二つ名</summary>
	public string nickname;
	/// <summary>説明</summary>
	public string explanation;
	/// <summary>スピードID (mst_matsu_speed)</summary>
	public int matsu_speed_id;
	/// <summary>ピックアップID (mst_matsu_pickup)</summary>
	public int matsu_pickup_id;
	/// <summary>セリフ位置 (0 = top)</summary>
	public int phrase_pos;
	/// <summary>出現距離[m]</summary>
	public int appear_range;
	/// <summary>有効 (1 = valid)</summary>
	public int is_valid;

	/// <summary>二つ名と名前.</summary>
	public string GetName()
	{
		return nickname + name;
	}

	/// <summary>名前.</summary>
	public string GetMainName()
	{
		return name;
	}

	/// <summary>二つ名.</summary>
	public string GetNickname()
	{
		return nickname;
	}
}
