using System;

/// <summary>
/// 所持マジックボックス: one owned box as the server sends it.
/// </summary>
[Serializable]
public class OwnMboxData
{
	/// <summary>所持ID</summary>
	public int id;
	/// <summary>マジックボックスID</summary>
	public int mbox_id;

	/// <summary>The master row of mbox_id, or null when none.</summary>
	public MboxData mboxData
	{
		get { return MasterDataManager.instance.GetMboxData(mbox_id); }
	}
}
