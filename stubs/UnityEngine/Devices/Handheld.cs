// Stands in for Unity's UnityEngine.Handheld: counts vibrations.
namespace UnityEngine
{
	/// <summary>Handheld device features.</summary>
	public static class Handheld
	{
		/// <summary>How many times Vibrate was called (for tests).</summary>
		public static int vibrateCount { get; set; }

		/// <summary>Vibrates the device.</summary>
		public static void Vibrate()
		{
			vibrateCount++;
		}
	}
}
