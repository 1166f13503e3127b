// Stands in for Unity's UnityEngine.TooltipAttribute.
using System;

namespace UnityEngine
{
	/// <summary>An inspector tooltip; no effect here.</summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class TooltipAttribute : PropertyAttribute
	{
		/// <summary>The tooltip text.</summary>
		public readonly string tooltip;

		/// <summary>Records the text.</summary>
		public TooltipAttribute(string tooltip)
		{
			this.tooltip = tooltip;
		}
	}
}
