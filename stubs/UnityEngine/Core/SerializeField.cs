// Stands in for Unity's UnityEngine.SerializeField.
using System;

namespace UnityEngine
{
	/// <summary>Marks a private field as serialized (JsonUtility, placeholders).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
