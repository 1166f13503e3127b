// Stands in for Unity's UnityEngine.UI.Shadow: keeps its colour and offset.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>A drop shadow effect on a graphic.</summary>
	public class Shadow : UIBehaviour
	{
		[SerializeField]
		private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		[SerializeField]
		private Vector2 m_EffectDistance = new Vector2(1f, -1f);

		/// <summary>Shadow colour.</summary>
		public Color effectColor
		{
			get { return m_EffectColor; }
			set { m_EffectColor = value; }
		}

		/// <summary>Shadow offset.</summary>
		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set { m_EffectDistance = value; }
		}
	}
}
