// Stands in for Unity's UnityEngine.QualitySettings.
namespace UnityEngine
{
	/// <summary>Quality settings.</summary>
	public static class QualitySettings
	{
		/// <summary>Frames per vertical blank (0: no vsync).</summary>
		public static int vSyncCount { get; set; } = 1;
	}
}
