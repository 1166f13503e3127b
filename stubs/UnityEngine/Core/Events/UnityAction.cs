// Stands in for Unity's UnityEngine.Events.UnityAction delegates.
namespace UnityEngine.Events
{
	/// <summary>A callback without arguments.</summary>
	public delegate void UnityAction();

	/// <summary>A callback with one argument.</summary>
	public delegate void UnityAction<T0>(T0 arg0);
}
