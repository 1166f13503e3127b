// Stands in for Unity's UnityEngine.UI.CanvasUpdate and ICanvasElement.
namespace UnityEngine.UI
{
	/// <summary>Stage of a canvas rebuild.</summary>
	public enum CanvasUpdate
	{
		/// <summary>Before layout.</summary>
		Prelayout = 0,
		/// <summary>Layout.</summary>
		Layout = 1,
		/// <summary>After layout.</summary>
		PostLayout = 2,
		/// <summary>Before rendering.</summary>
		PreRender = 3,
		/// <summary>Late before rendering.</summary>
		LatePreRender = 4,
		/// <summary>Count.</summary>
		MaxUpdateValue = 5
	}

	/// <summary>An element the canvas rebuilds.</summary>
	public interface ICanvasElement
	{
		/// <summary>Rebuilds for a stage.</summary>
		void Rebuild(CanvasUpdate executing);

		/// <summary>The element's transform.</summary>
		Transform transform { get; }

		/// <summary>Layout is done.</summary>
		void LayoutComplete();

		/// <summary>Graphic update is done.</summary>
		void GraphicUpdateComplete();

		/// <summary>Whether the element is destroyed.</summary>
		bool IsDestroyed();
	}
}
