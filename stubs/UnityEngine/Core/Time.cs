// Stands in for Unity's UnityEngine.Time: frame times from the real clock, set by Host.Step.
using System.Diagnostics;

namespace UnityEngine
{
	/// <summary>Frame timing.</summary>
	public static class Time
	{
		const double MaximumDeltaTime = 1.0 / 3.0;
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static double s_LastFrame;
		static double s_Time;

		/// <summary>Scaled seconds since the start, at the beginning of this frame.</summary>
		public static float time
		{
			get { return (float)s_Time; }
		}

		/// <summary>Scaled seconds the last frame took (at most 1/3).</summary>
		public static float deltaTime { get; private set; }

		/// <summary>Real seconds the last frame took.</summary>
		public static float unscaledDeltaTime { get; private set; }

		/// <summary>Speed of scaled time.</summary>
		public static float timeScale { get; set; } = 1f;

		/// <summary>Frames stepped so far.</summary>
		public static int frameCount { get; private set; }

		/// <summary>Real seconds since the start.</summary>
		public static float realtimeSinceStartup
		{
			get { return (float)s_Clock.Elapsed.TotalSeconds; }
		}

		internal static void BeginFrame()
		{
			double now = s_Clock.Elapsed.TotalSeconds;
			double dt = now - s_LastFrame;
			s_LastFrame = now;
			unscaledDeltaTime = (float)dt;
			deltaTime = (float)(System.Math.Min(dt, MaximumDeltaTime) * timeScale);
			s_Time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			s_LastFrame = s_Clock.Elapsed.TotalSeconds;
			s_Time = 0;
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
