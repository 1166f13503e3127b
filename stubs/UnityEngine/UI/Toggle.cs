// Stands in for Unity's UnityEngine.UI.Toggle: isOn raises onValueChanged.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>An on/off switch.</summary>
	public class Toggle : Selectable, IPointerClickHandler
	{
		/// <summary>The value-changed event.</summary>
		[System.Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		[SerializeField]
		private bool m_IsOn;

		/// <summary>Listeners called when isOn changes.</summary>
		public ToggleEvent onValueChanged = new ToggleEvent();

		/// <summary>The state; setting a new value calls onValueChanged.</summary>
		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value)
				{
					return;
				}
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		/// <summary>A click: flips isOn when active and interactable.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsInteractable())
			{
				isOn = !isOn;
			}
		}
	}
}
