using System;

/// <summary>
/// 引き継ぎ情報, saved on the device until the migration is done.
/// </summary>
[Serializable]
public class MigrationData
{
	/// <summary>UUID</summary>
	public string Uuid;
	/// <summary>プレイヤーID</summary>
	public int PlayerID;
	/// <summary>引き継ぎコード</summary>
	public string Password;
	/// <summary>プレイヤー名</summary>
	public string Name;
}
