// Stands in for Unity's UnityEngine.Color32: an RGBA colour with byte components.
using System;

namespace UnityEngine
{
	/// <summary>An RGBA colour with byte components.</summary>
	[Serializable]
	public struct Color32
	{
		/// <summary>Red.</summary>
		public byte r;
		/// <summary>Green.</summary>
		public byte g;
		/// <summary>Blue.</summary>
		public byte b;
		/// <summary>Alpha.</summary>
		public byte a;

		/// <summary>Makes a colour.</summary>
		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		/// <summary>Float colour from this one.</summary>
		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}
}
