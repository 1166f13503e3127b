// Stands in for Unity's UnityEngine.RenderSettings.
namespace UnityEngine
{
	/// <summary>Scene render settings.</summary>
	public static class RenderSettings
	{
		/// <summary>Fog colour.</summary>
		public static Color fogColor { get; set; }
	}
}
