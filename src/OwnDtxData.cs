using System;

/// <summary>
/// 所持第四原子: one owned DTX as the server sends it.
/// </summary>
[Serializable]
public class OwnDtxData
{
	/// <summary>所持ID</summary>
	public int id;
	/// <summary>セットした所持マジックボックスID (-1 = none)</summary>
	public int own_mbox_id;
	/// <summary>残り回数 (-1 = no count)</summary>
	public int count;
	/// <summary>歩いた距離[m]</summary>
	public int distance;
}
