// Stands in for Unity's UnityEngine.UI.GridLayoutGroup: sizes only; its preferred size is one row of the active children.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>A grid layout of the children.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class GridLayoutGroup : UIBehaviour
	{
		[SerializeField]
		private RectOffset m_Padding = new RectOffset();

		[SerializeField]
		private Vector2 m_CellSize = new Vector2(100f, 100f);

		[SerializeField]
		private Vector2 m_Spacing = Vector2.zero;

		/// <summary>Padding.</summary>
		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}

		/// <summary>Cell size.</summary>
		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}

		/// <summary>Space between cells.</summary>
		public Vector2 spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}

		/// <summary>Width of one row of the active children with padding.</summary>
		public float preferredWidth
		{
			get
			{
				int n = ActiveChildCount();
				return m_Padding.horizontal + n * m_CellSize.x + Mathf.Max(0, n - 1) * m_Spacing.x;
			}
		}

		/// <summary>Height of one row with padding.</summary>
		public float preferredHeight
		{
			get { return m_Padding.vertical + m_CellSize.y; }
		}

		private int ActiveChildCount()
		{
			int n = 0;
			for (int i = 0; i < transform.childCount; i++)
			{
				if (transform.GetChild(i).gameObject.activeSelf)
				{
					n++;
				}
			}
			return n;
		}
	}
}
