// Stands in for Unity's UnityEngine.Random.
namespace UnityEngine
{
	/// <summary>Random numbers.</summary>
	public static class Random
	{
		static readonly System.Random s_Random = new System.Random();

		/// <summary>An int in [min, max) (min when max &lt;= min).</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_Random.Next(min, max);
		}

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max)
		{
			return min + (float)s_Random.NextDouble() * (max - min);
		}

		/// <summary>A random point inside the unit circle.</summary>
		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = s_Random.NextDouble() * 2.0 * System.Math.PI;
				double radius = System.Math.Sqrt(s_Random.NextDouble());
				return new Vector2((float)(radius * System.Math.Cos(angle)), (float)(radius * System.Math.Sin(angle)));
			}
		}
	}
}
