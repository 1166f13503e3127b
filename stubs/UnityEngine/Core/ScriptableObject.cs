// Stands in for Unity's UnityEngine.ScriptableObject: a data asset class.
using System;

namespace UnityEngine
{
	/// <summary>Base of data assets.</summary>
	public class ScriptableObject : Object
	{
		/// <summary>Makes an instance of the type.</summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}
	}
}
