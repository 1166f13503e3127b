// Stands in for Unity's UnityEngine.EventSystems.EventTriggerType.
namespace UnityEngine.EventSystems
{
	/// <summary>The event an EventTrigger entry answers.</summary>
	public enum EventTriggerType
	{
		/// <summary>Pointer entered.</summary>
		PointerEnter = 0,
		/// <summary>Pointer left.</summary>
		PointerExit = 1,
		/// <summary>Pointer went down.</summary>
		PointerDown = 2,
		/// <summary>Pointer went up.</summary>
		PointerUp = 3,
		/// <summary>Click.</summary>
		PointerClick = 4,
		/// <summary>Drag.</summary>
		Drag = 5,
		/// <summary>Drop.</summary>
		Drop = 6,
		/// <summary>Drag began.</summary>
		BeginDrag = 13,
		/// <summary>Drag ended.</summary>
		EndDrag = 14
	}
}
