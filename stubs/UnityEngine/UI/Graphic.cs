// Stands in for Unity's UnityEngine.UI.Graphic: keeps colour, material and raycast flag; draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>Base of the drawn UI components.</summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		/// <summary>Material shared by graphics that set none.</summary>
		public static Material defaultGraphicMaterial { get; } = new Material();

		[SerializeField]
		protected Material m_Material;

		[SerializeField]
		private Color m_Color = Color.white;

		[SerializeField]
		private bool m_RaycastTarget = true;

		/// <summary>Colour.</summary>
		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		/// <summary>Material (the default one when none is set).</summary>
		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
			set { m_Material = value; }
		}

		/// <summary>Whether UI raycasts hit it.</summary>
		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		/// <summary>The RectTransform.</summary>
		public RectTransform rectTransform
		{
			get { return gameObject.EnsureRectTransform(); }
		}
	}
}
