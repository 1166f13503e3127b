// Stands in for Unity's UnityEngine.UI.Button: onClick is a real UnityEvent.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>A push button.</summary>
	public class Button : Selectable, IPointerClickHandler
	{
		/// <summary>The click event.</summary>
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		/// <summary>Listeners called on a click.</summary>
		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		/// <summary>A click: calls onClick when the button is active and interactable.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsInteractable())
			{
				m_OnClick.Invoke();
			}
		}
	}
}
