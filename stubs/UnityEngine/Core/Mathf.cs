// Stands in for Unity's UnityEngine.Mathf: float maths helpers.
using System;

namespace UnityEngine
{
	/// <summary>Float maths.</summary>
	public static class Mathf
	{
		/// <summary>Pi.</summary>
		public const float PI = (float)Math.PI;
		/// <summary>Degrees to radians factor.</summary>
		public const float Deg2Rad = PI / 180f;
		/// <summary>Radians to degrees factor.</summary>
		public const float Rad2Deg = 180f / PI;

		/// <summary>Absolute value.</summary>
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		/// <summary>Sine.</summary>
		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		/// <summary>Cosine.</summary>
		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}

		/// <summary>Angle of (x, y) in radians.</summary>
		public static float Atan2(float y, float x)
		{
			return (float)Math.Atan2(y, x);
		}

		/// <summary>f raised to the power p.</summary>
		public static float Pow(float f, float p)
		{
			return (float)Math.Pow(f, p);
		}

		/// <summary>Base-10 logarithm.</summary>
		public static float Log10(float f)
		{
			return (float)Math.Log10(f);
		}

		/// <summary>Smallest integer value not below f.</summary>
		public static float Ceil(float f)
		{
			return (float)Math.Ceiling(f);
		}

		/// <summary>Largest integer value not above f.</summary>
		public static float Floor(float f)
		{
			return (float)Math.Floor(f);
		}

		/// <summary>Ceil as int.</summary>
		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}

		/// <summary>Floor as int.</summary>
		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}

		/// <summary>Nearest int (halves to even).</summary>
		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}

		/// <summary>1 for zero or positive, -1 for negative.</summary>
		public static float Sign(float f)
		{
			return f >= 0f ? 1f : -1f;
		}

		/// <summary>Larger value.</summary>
		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		/// <summary>Larger value.</summary>
		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		/// <summary>Smaller value.</summary>
		public static float Min(float a, float b)
		{
			return a < b ? a : b;
		}

		/// <summary>Value clamped to [min, max].</summary>
		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		/// <summary>Value clamped to [min, max].</summary>
		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		internal static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		/// <summary>Linear interpolation, t clamped to [0, 1].</summary>
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		/// <summary>Shortest difference between two angles in degrees, in [-180, 180].</summary>
		public static float DeltaAngle(float current, float target)
		{
			float delta = (target - current) % 360f;
			if (delta < 0f)
			{
				delta += 360f;
			}
			return delta > 180f ? delta - 360f : delta;
		}

		/// <summary>Lerp between angles in degrees along the shortest way.</summary>
		public static float LerpAngle(float a, float b, float t)
		{
			return a + DeltaAngle(a, b) * Clamp01(t);
		}
	}
}
