// Stands in for Unity's UnityEngine.Input: touch, mouse, axes, compass and location state that a test or the start sets.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Device input. Setters (touches, mousePosition, SetMouseButton, SetAxis) are for tests and the start.</summary>
	public static class Input
	{
		private static readonly bool[] s_Held = new bool[3];
		private static readonly int[] s_DownFrame = { -10, -10, -10 };
		private static readonly int[] s_UpFrame = { -10, -10, -10 };
		private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		private static Touch[] s_Touches = new Touch[0];

		/// <summary>The fingers on the screen (settable here). As in Unity, the mouse follows the first finger: button 0 is held while a finger is down.</summary>
		public static Touch[] touches
		{
			get { return s_Touches; }
			set
			{
				s_Touches = value;
				if (value.Length > 0)
				{
					mousePosition = value[0].position;
				}
				SetMouseButton(0, value.Length > 0);
			}
		}

		/// <summary>Number of fingers.</summary>
		public static int touchCount
		{
			get { return touches.Length; }
		}

		/// <summary>One finger.</summary>
		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		/// <summary>Mouse position in pixels (settable here).</summary>
		public static Vector3 mousePosition { get; set; }

		/// <summary>The compass.</summary>
		public static Compass compass { get; private set; } = new Compass();

		/// <summary>The location service.</summary>
		public static LocationService location { get; private set; } = new LocationService();

		// Back to no touch, no button, no axis, a fresh compass and location service.
		internal static void Reset()
		{
			s_Touches = new Touch[0];
			mousePosition = Vector3.zero;
			for (int i = 0; i < s_Held.Length; i++)
			{
				s_Held[i] = false;
				s_DownFrame[i] = -10;
				s_UpFrame[i] = -10;
			}
			s_Axes.Clear();
			compass = new Compass();
			location = new LocationService();
		}

		/// <summary>Presses or releases a mouse button; the Down/Up edge shows in the next frame.</summary>
		public static void SetMouseButton(int button, bool held)
		{
			if (s_Held[button] == held)
			{
				return;
			}
			s_Held[button] = held;
			if (held)
			{
				s_DownFrame[button] = Time.frameCount;
			}
			else
			{
				s_UpFrame[button] = Time.frameCount;
			}
		}

		/// <summary>Whether the button is held.</summary>
		public static bool GetMouseButton(int button)
		{
			return s_Held[button];
		}

		/// <summary>Whether the button went down this frame.</summary>
		public static bool GetMouseButtonDown(int button)
		{
			return s_Held[button] && Time.frameCount == s_DownFrame[button] + 1;
		}

		/// <summary>Whether the button went up this frame.</summary>
		public static bool GetMouseButtonUp(int button)
		{
			return !s_Held[button] && Time.frameCount == s_UpFrame[button] + 1;
		}

		/// <summary>Sets an axis value (e.g. "Mouse ScrollWheel").</summary>
		public static void SetAxis(string axisName, float value)
		{
			s_Axes[axisName] = value;
		}

		/// <summary>An axis value (0 unless set).</summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}
	}
}
