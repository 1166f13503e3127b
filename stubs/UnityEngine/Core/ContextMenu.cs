// Stands in for Unity's UnityEngine.ContextMenu.
using System;

namespace UnityEngine
{
	/// <summary>An inspector menu item; no effect here.</summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		/// <summary>Records the item name.</summary>
		public ContextMenu(string itemName)
		{
		}
	}
}
