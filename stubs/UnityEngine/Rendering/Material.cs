// Stands in for Unity's UnityEngine.Material: keeps colour, texture and float properties.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A material.</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		/// <summary>A blank material (a placeholder asset).</summary>
		internal Material()
		{
		}

		/// <summary>A copy of a material.</summary>
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
		}

		/// <summary>Main colour.</summary>
		public Color color { get; set; } = Color.white;

		/// <summary>Main texture.</summary>
		public Texture mainTexture { get; set; }

		/// <summary>Sets a float property.</summary>
		public void SetFloat(string name, float value)
		{
			m_Floats[name] = value;
		}

		/// <summary>A float property (0 when unset).</summary>
		public float GetFloat(string name)
		{
			float v;
			return m_Floats.TryGetValue(name, out v) ? v : 0f;
		}
	}
}
