// Stands in for Unity's UnityEngine.AnimatorStateInfo.
namespace UnityEngine
{
	/// <summary>The state an Animator layer is in.</summary>
	public struct AnimatorStateInfo
	{
		internal string m_Name;

		/// <summary>Hash of "Base Layer." + the state name.</summary>
		public int fullPathHash { get; internal set; }

		/// <summary>Hash of the state name.</summary>
		public int shortNameHash { get; internal set; }

		/// <summary>Progress in loops: a played state counts as finished (1).</summary>
		public float normalizedTime { get; internal set; }

		/// <summary>Length in seconds (none: 0).</summary>
		public float length
		{
			get { return 0f; }
		}

		/// <summary>Whether the state has the name (short or full path).</summary>
		public bool IsName(string name)
		{
			return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
		}
	}
}
