// Stands in for Unity's UnityEngine.EventSystems.EventTrigger.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	/// <summary>Calls the entries registered for an event type; a test or driver calls Send.</summary>
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		/// <summary>The event holding an entry's listeners.</summary>
		[System.Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		/// <summary>One event type and its callback.</summary>
		[System.Serializable]
		public class Entry
		{
			/// <summary>Event type.</summary>
			public EventTriggerType eventID = EventTriggerType.PointerClick;

			/// <summary>Listeners.</summary>
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField]
		private List<Entry> m_Delegates;

		/// <summary>The entries.</summary>
		public List<Entry> triggers
		{
			get
			{
				if (m_Delegates == null)
				{
					m_Delegates = new List<Entry>();
				}
				return m_Delegates;
			}
			set { m_Delegates = value; }
		}

		/// <summary>Invokes every entry of the given type.</summary>
		public void Send(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers.ToArray())
			{
				if (entry.eventID == id && entry.callback != null)
				{
					entry.callback.Invoke(eventData);
				}
			}
		}

		/// <summary>Pointer entered.</summary>
		public virtual void OnPointerEnter(PointerEventData eventData) { Send(EventTriggerType.PointerEnter, eventData); }

		/// <summary>Pointer left.</summary>
		public virtual void OnPointerExit(PointerEventData eventData) { Send(EventTriggerType.PointerExit, eventData); }

		/// <summary>Pointer down.</summary>
		public virtual void OnPointerDown(PointerEventData eventData) { Send(EventTriggerType.PointerDown, eventData); }

		/// <summary>Pointer up.</summary>
		public virtual void OnPointerUp(PointerEventData eventData) { Send(EventTriggerType.PointerUp, eventData); }

		/// <summary>Click.</summary>
		public virtual void OnPointerClick(PointerEventData eventData) { Send(EventTriggerType.PointerClick, eventData); }

		/// <summary>Drag began.</summary>
		public virtual void OnBeginDrag(PointerEventData eventData) { Send(EventTriggerType.BeginDrag, eventData); }

		/// <summary>Drag.</summary>
		public virtual void OnDrag(PointerEventData eventData) { Send(EventTriggerType.Drag, eventData); }

		/// <summary>Drag ended.</summary>
		public virtual void OnEndDrag(PointerEventData eventData) { Send(EventTriggerType.EndDrag, eventData); }
	}
}
