// Stands in for Unity's UnityEngine.RectOffset.
namespace UnityEngine
{
	/// <summary>Padding on four sides.</summary>
	[System.Serializable]
	public class RectOffset
	{
		/// <summary>Left.</summary>
		public int left;
		/// <summary>Right.</summary>
		public int right;
		/// <summary>Top.</summary>
		public int top;
		/// <summary>Bottom.</summary>
		public int bottom;

		/// <summary>left + right.</summary>
		public int horizontal
		{
			get { return left + right; }
		}

		/// <summary>top + bottom.</summary>
		public int vertical
		{
			get { return top + bottom; }
		}
	}
}
