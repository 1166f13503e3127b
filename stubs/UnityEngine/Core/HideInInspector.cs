// Stands in for Unity's UnityEngine.HideInInspector.
using System;

namespace UnityEngine
{
	/// <summary>Hides a field in the inspector; no effect here.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
