// Stands in for Unity's UnityEngine.AddComponentMenu.
using System;

namespace UnityEngine
{
	/// <summary>An editor menu entry; no effect here.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		/// <summary>Records the menu path.</summary>
		public AddComponentMenu(string menuName)
		{
		}
	}
}
