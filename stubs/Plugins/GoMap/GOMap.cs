// Stands in for GO Map's GOMap (the vector map): tiles are not drawn; it holds the layers in the
// order MapTextureController sets their materials (buildings, park with 2 kinds of feature, water,
// ground, roads with 5 kinds).
using UnityEngine;

namespace GoMap
{
	/// <summary>
	/// The map and its layers.
	/// </summary>
	public class GOMap : MonoBehaviour
	{
		/// <summary>
		/// The map layers.
		/// </summary>
		public Layer[] layers = new Layer[]
		{
			new Layer(),
			new Layer { renderingOptions = NewOptions(2) },
			new Layer(),
			new Layer(),
			new Layer { renderingOptions = NewOptions(5) },
		};

		private static RenderingOptions[] NewOptions(int count)
		{
			var options = new RenderingOptions[count];
			for (int i = 0; i < count; i++)
			{
				options[i] = new RenderingOptions();
			}
			return options;
		}
	}
}
