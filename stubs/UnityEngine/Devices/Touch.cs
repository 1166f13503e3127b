// Stands in for Unity's UnityEngine.Touch and TouchPhase.
namespace UnityEngine
{
	/// <summary>Phase of a touch.</summary>
	public enum TouchPhase
	{
		/// <summary>Finger down.</summary>
		Began = 0,
		/// <summary>Finger moved.</summary>
		Moved = 1,
		/// <summary>Finger still.</summary>
		Stationary = 2,
		/// <summary>Finger up.</summary>
		Ended = 3,
		/// <summary>Touch cancelled.</summary>
		Canceled = 4
	}

	/// <summary>One finger on the screen.</summary>
	public struct Touch
	{
		/// <summary>Finger id.</summary>
		public int fingerId { get; set; }

		/// <summary>Screen position.</summary>
		public Vector2 position { get; set; }

		/// <summary>Move since the last frame.</summary>
		public Vector2 deltaPosition { get; set; }

		/// <summary>Phase.</summary>
		public TouchPhase phase { get; set; }
	}
}
