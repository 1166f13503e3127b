// Stands in for GO Map's Layer: one map layer's materials (tiles are not drawn, so they are only
// kept).
using System;
using UnityEngine;

namespace GoMap
{
	/// <summary>
	/// A map layer and its materials.
	/// </summary>
	[Serializable]
	public class Layer
	{
		/// <summary>
		/// The layer's material.
		/// </summary>
		public Material defaultMaterial;

		/// <summary>
		/// The layer's outline material.
		/// </summary>
		public Material defaultOutline;

		/// <summary>
		/// Materials by kind of feature.
		/// </summary>
		public RenderingOptions[] renderingOptions;
	}
}
