// Stands in for Unity's UnityEngine.Caching: no asset bundle cache is kept.
namespace UnityEngine
{
	/// <summary>The asset bundle cache.</summary>
	public static class Caching
	{
		/// <summary>Clears the cache: it is always empty.</summary>
		public static bool CleanCache()
		{
			return true;
		}
	}
}
