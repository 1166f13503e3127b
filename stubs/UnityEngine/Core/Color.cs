// Stands in for Unity's UnityEngine.Color: an RGBA colour with float components in [0, 1].
using System;

namespace UnityEngine
{
	/// <summary>An RGBA colour.</summary>
	[Serializable]
	public struct Color
	{
		/// <summary>Red.</summary>
		public float r;
		/// <summary>Green.</summary>
		public float g;
		/// <summary>Blue.</summary>
		public float b;
		/// <summary>Alpha.</summary>
		public float a;

		/// <summary>Makes a colour.</summary>
		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>Makes an opaque colour.</summary>
		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		/// <summary>Opaque white.</summary>
		public static Color white
		{
			get { return new Color(1f, 1f, 1f, 1f); }
		}

		/// <summary>Opaque black.</summary>
		public static Color black
		{
			get { return new Color(0f, 0f, 0f, 1f); }
		}

		/// <summary>Transparent black.</summary>
		public static Color clear
		{
			get { return new Color(0f, 0f, 0f, 0f); }
		}

		/// <summary>Linear interpolation, t clamped to [0, 1].</summary>
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		/// <summary>Byte colour from this one.</summary>
		public static implicit operator Color32(Color c)
		{
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}

		static byte ToByte(float f)
		{
			return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
		}

		/// <summary>Component-wise equality.</summary>
		public static bool operator ==(Color a, Color b)
		{
			return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
		}

		/// <summary>Not equal.</summary>
		public static bool operator !=(Color a, Color b)
		{
			return !(a == b);
		}

		/// <summary>Component-wise equality.</summary>
		public override bool Equals(object other)
		{
			return other is Color && this == (Color)other;
		}

		/// <summary>Hash of the components.</summary>
		public override int GetHashCode()
		{
			return HashCode.Combine(r, g, b, a);
		}

		/// <summary>"RGBA(r, g, b, a)".</summary>
		public override string ToString()
		{
			return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}
}
