// Stands in for Unity's UnityEngine.AudioSource: keeps clip, volume and loop; a non-looping clip stops after its length (0: the next frame).
namespace UnityEngine
{
	/// <summary>Plays a clip (silently).</summary>
	public class AudioSource : Behaviour
	{
		private bool m_Playing;
		private float m_StartTime;
		private int m_StartFrame;

		/// <summary>The clip.</summary>
		public AudioClip clip { get; set; }

		/// <summary>Volume (0..1).</summary>
		public float volume { get; set; } = 1f;

		/// <summary>Whether the clip loops.</summary>
		public bool loop { get; set; }

		/// <summary>Whether the clip is playing.</summary>
		public bool isPlaying
		{
			get
			{
				if (!m_Playing || clip == null)
				{
					return false;
				}
				return loop || Time.frameCount == m_StartFrame || Time.time - m_StartTime < clip.length;
			}
		}

		/// <summary>Starts the clip.</summary>
		public void Play()
		{
			m_Playing = true;
			m_StartTime = Time.time;
			m_StartFrame = Time.frameCount;
		}

		/// <summary>Stops.</summary>
		public void Stop()
		{
			m_Playing = false;
		}
	}
}
