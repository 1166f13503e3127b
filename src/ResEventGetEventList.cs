/*
 * Event-list response holding a list of EventData.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResEventGetEventList : ResBase
{
	public List<EventData> list;
}
