// Stands in for Unity's UnityEngine.UI.Slider: value is clamped and raises onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>A slider between minValue and maxValue.</summary>
	public class Slider : Selectable
	{
		/// <summary>The value-changed event.</summary>
		[System.Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private float m_MinValue;

		[SerializeField]
		private float m_MaxValue = 1f;

		[SerializeField]
		private float m_Value;

		[SerializeField]
		private SliderEvent m_OnValueChanged = new SliderEvent();

		/// <summary>Listeners called when the value changes.</summary>
		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		/// <summary>Lowest value.</summary>
		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; Set(m_Value); }
		}

		/// <summary>Highest value.</summary>
		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; Set(m_Value); }
		}

		/// <summary>The value, clamped; a new value calls onValueChanged.</summary>
		public float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		private void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == v)
			{
				return;
			}
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}
	}
}
