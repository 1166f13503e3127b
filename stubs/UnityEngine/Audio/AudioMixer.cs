// Stands in for Unity's UnityEngine.Audio.AudioMixer: keeps its exposed float parameters.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	/// <summary>A mixer with exposed parameters.</summary>
	public class AudioMixer : Object
	{
		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		/// <summary>A blank mixer (a placeholder asset).</summary>
		internal AudioMixer()
		{
		}

		/// <summary>Sets an exposed parameter.</summary>
		public bool SetFloat(string name, float value)
		{
			m_Floats[name] = value;
			return true;
		}

		/// <summary>Reads an exposed parameter; false when never set.</summary>
		public bool GetFloat(string name, out float value)
		{
			return m_Floats.TryGetValue(name, out value);
		}
	}
}
