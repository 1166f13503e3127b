// Stands in for Unity's UnityEngine.Canvas: keeps its settings; draws nothing.
namespace UnityEngine
{
	/// <summary>How a canvas is placed.</summary>
	public enum RenderMode
	{
		/// <summary>Over the screen.</summary>
		ScreenSpaceOverlay = 0,
		/// <summary>In front of a camera.</summary>
		ScreenSpaceCamera = 1,
		/// <summary>In the world.</summary>
		WorldSpace = 2
	}

	/// <summary>The root of a UI.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		/// <summary>Placement.</summary>
		public RenderMode renderMode { get; set; }

		/// <summary>Camera of a camera or world canvas.</summary>
		public Camera worldCamera { get; set; }

		/// <summary>Sorting layer name.</summary>
		public string sortingLayerName { get; set; } = "Default";

		/// <summary>Order in the sorting layer.</summary>
		public int sortingOrder { get; set; }
	}
}
