// Stands in for Unity's UnityEngine.AudioClip: a length only.
namespace UnityEngine
{
	/// <summary>A sound.</summary>
	public class AudioClip : Object
	{
		/// <summary>A blank clip (a placeholder asset: length 0).</summary>
		internal AudioClip()
		{
		}

		/// <summary>Length in seconds.</summary>
		public float length { get; internal set; }
	}
}
