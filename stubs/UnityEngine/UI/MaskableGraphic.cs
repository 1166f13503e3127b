// Stands in for Unity's UnityEngine.UI.MaskableGraphic.
namespace UnityEngine.UI
{
	/// <summary>A graphic that masks may clip.</summary>
	public abstract class MaskableGraphic : Graphic
	{
	}
}
