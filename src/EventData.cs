using System;

/// <summary>
/// event/get_event_list: one event.
/// </summary>
[Serializable]
public class EventData
{
	/// <summary>イベントID</summary>
	public int id;
}
