// Stands in for Unity's UnityEngine.MeshRenderer.
namespace UnityEngine
{
	/// <summary>Draws a mesh.</summary>
	public class MeshRenderer : Renderer
	{
	}
}
