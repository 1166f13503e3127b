// Stands in for GO Map's RenderingOptions: the materials of one kind of feature in a layer (tiles
// are not drawn, so they are only kept).
using System;
using UnityEngine;

namespace GoMap
{
	/// <summary>
	/// Materials for one kind of feature.
	/// </summary>
	[Serializable]
	public class RenderingOptions
	{
		/// <summary>
		/// The fill material.
		/// </summary>
		public Material material;

		/// <summary>
		/// The outline material.
		/// </summary>
		public Material outlineMaterial;
	}
}
