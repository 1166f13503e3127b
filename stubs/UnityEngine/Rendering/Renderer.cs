// Stands in for Unity's UnityEngine.Renderer: keeps materials and sorting; draws nothing.
namespace UnityEngine
{
	/// <summary>Base of the renderers.</summary>
	public class Renderer : Component
	{
		[SerializeField]
		private Material[] m_Materials;

		/// <summary>Whether it draws.</summary>
		public bool enabled { get; set; } = true;

		/// <summary>Sorting layer name.</summary>
		public string sortingLayerName { get; set; } = "Default";

		/// <summary>Order in the sorting layer.</summary>
		public int sortingOrder { get; set; }

		/// <summary>The materials (none for a blank renderer).</summary>
		public Material[] materials
		{
			get { return m_Materials ?? (m_Materials = new Material[0]); }
			set { m_Materials = value; }
		}

		/// <summary>The first material; a blank one is made when there is none.</summary>
		public Material material
		{
			get
			{
				if (materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				if (m_Materials[0] == null)
				{
					m_Materials[0] = new Material();
				}
				return m_Materials[0];
			}
			set { materials = new Material[] { value }; }
		}
	}
}
