// Stands in for Unity's UnityEngine.PropertyAttribute.
using System;

namespace UnityEngine
{
	/// <summary>Base of the inspector field attributes.</summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}
}
