// Stands in for Unity's UnityEngine.UI.Toggle: isOn raises onValueChanged; turned on, it turns the others of its group off.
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

		/// <summary>The group that it is one of (none: it stands alone).</summary>
		public ToggleGroup group { get; set; }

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
				if (value && group != null)
				{
					group.NotifyToggleOn(this);
				}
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
