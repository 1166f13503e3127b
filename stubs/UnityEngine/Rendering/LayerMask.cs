// Stands in for Unity's UnityEngine.LayerMask with Unity's built-in layer names.
using System;

namespace UnityEngine
{
	/// <summary>A set of layers.</summary>
	public struct LayerMask
	{
		private static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		/// <summary>The layer number of a built-in layer name, or -1.</summary>
		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);
		}
	}
}
