// Stands in for Unity's UnityEngine.CanvasGroup: keeps its values.
namespace UnityEngine
{
	/// <summary>Alpha and input flags for a UI subtree.</summary>
	public class CanvasGroup : Behaviour
	{
		/// <summary>Alpha.</summary>
		public float alpha { get; set; } = 1f;

		/// <summary>Whether the subtree takes input.</summary>
		public bool interactable { get; set; } = true;
	}
}
