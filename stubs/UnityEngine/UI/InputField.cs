// Stands in for Unity's UnityEngine.UI.InputField: text raises onValueChanged; EndEdit raises onEndEdit.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>A text entry field.</summary>
	public class InputField : Selectable
	{
		/// <summary>The end-edit event.</summary>
		[System.Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		/// <summary>The value-changed event.</summary>
		[System.Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		private string m_Text = "";

		[SerializeField]
		private SubmitEvent m_OnEndEdit = new SubmitEvent();

		[SerializeField]
		private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		/// <summary>Listeners called when editing ends.</summary>
		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		/// <summary>Listeners called when the text changes.</summary>
		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		/// <summary>The text; setting a new value calls onValueChanged.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_Text == value)
				{
					return;
				}
				m_Text = value;
				m_OnValueChanged.Invoke(value);
			}
		}

		/// <summary>Types a text as a user would: sets text, then ends the edit (onEndEdit).</summary>
		public void EndEdit(string value)
		{
			text = value;
			m_OnEndEdit.Invoke(m_Text);
		}
	}
}
