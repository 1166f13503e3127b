// Stands in for Unity's UnityEngine.Compass: a heading that a test or the start may set.
namespace UnityEngine
{
	/// <summary>The device compass.</summary>
	public class Compass
	{
		/// <summary>Whether the compass is on.</summary>
		public bool enabled { get; set; }

		/// <summary>Heading from true north in degrees (settable here).</summary>
		public float trueHeading { get; set; }

		/// <summary>Heading from magnetic north in degrees (settable here).</summary>
		public float magneticHeading { get; set; }
	}
}
