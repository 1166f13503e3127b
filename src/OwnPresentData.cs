using System;

/// <summary>
/// プレゼント: one present in the present box.
/// </summary>
[Serializable]
public class OwnPresentData
{
	/// <summary>プレゼントID</summary>
	public int id;
	/// <summary>アイテムID</summary>
	public int item_id;
	/// <summary>個数</summary>
	public int num;
	/// <summary>メッセージID, read when message is empty</summary>
	public int message_id;
	/// <summary>メッセージ</summary>
	public string message;
}
