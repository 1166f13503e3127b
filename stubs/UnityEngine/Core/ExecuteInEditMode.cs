// Stands in for Unity's UnityEngine.ExecuteInEditMode.
using System;

namespace UnityEngine
{
	/// <summary>Runs a script in the editor; no effect here.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
