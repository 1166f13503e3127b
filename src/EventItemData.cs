using System;

/// <summary>
/// mst_event_item: an event item a matsu type drops.
/// </summary>
[Serializable]
public class EventItemData
{
	/// <summary>ID (item_type_id of the item)</summary>
	public int id;
	/// <summary>イベントID</summary>
	public int event_id;
	/// <summary>マツ種別</summary>
	public int matsu_type;
	/// <summary>必要数</summary>
	public int need_num;
}
