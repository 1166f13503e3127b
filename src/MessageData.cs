using System;

/// <summary>
/// mst_message: one message text.
/// </summary>
[Serializable]
public class MessageData
{
	/// <summary>メッセージID</summary>
	public int id;
	/// <summary>メッセージ</summary>
	public string message;
}
