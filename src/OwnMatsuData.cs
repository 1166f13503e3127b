using System;

/// <summary>
/// 所持マツ: one owned matsu as the server sends it.
/// </summary>
[Serializable]
public class OwnMatsuData
{
	/// <summary>所持ID</summary>
	public int id;
	/// <summary>マツID</summary>
	public int matsu_id;
	/// <summary>ランク (0 = seen, not captured)</summary>
	public int rank;

	/// <summary>The master row of matsu_id, or null when none.</summary>
	public MatsuData matsuData
	{
		get { return MasterDataManager.instance.GetMatsuData(matsu_id); }
	}
}
