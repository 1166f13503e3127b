using System;

/// <summary>
/// jbattle/start: one item of the rescue set.
/// </summary>
[Serializable]
public class RescueItem
{
	/// <summary>アイテムID</summary>
	public int item_id;
	/// <summary>個数</summary>
	public int num;
}
