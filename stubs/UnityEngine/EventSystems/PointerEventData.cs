// Stands in for Unity's UnityEngine.EventSystems.PointerEventData.
namespace UnityEngine.EventSystems
{
	/// <summary>Data of a pointer (touch or mouse) event.</summary>
	public class PointerEventData : BaseEventData
	{
		/// <summary>Makes pointer data for the given event system (may be null).</summary>
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		/// <summary>Screen position of the pointer.</summary>
		public Vector2 position { get; set; }

		/// <summary>Move since the last event.</summary>
		public Vector2 delta { get; set; }

		/// <summary>Touch id.</summary>
		public int pointerId { get; set; }

		/// <summary>Camera of the canvas pressed (null for an overlay canvas).</summary>
		public Camera pressEventCamera { get; set; }
	}
}
