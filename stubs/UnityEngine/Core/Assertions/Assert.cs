// Stands in for Unity's UnityEngine.Assertions namespace, which a script imports without calling into it.
namespace UnityEngine.Assertions
{
	/// <summary>Unity's assertions; none are called by the scripts.</summary>
	public static class Assert
	{
	}
}
