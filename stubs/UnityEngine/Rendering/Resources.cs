// Stands in for Unity's UnityEngine.Resources: the game ships no assets here, so an asset asked for is a blank placeholder of its type (missing art).
using System;

namespace UnityEngine
{
	/// <summary>Loads packaged assets: each is a blank placeholder of the type asked for.</summary>
	public static class Resources
	{
		/// <summary>A blank asset of the type, named after the path's last part.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			return Placeholder.Blank(systemTypeInstance, path.Substring(path.LastIndexOf('/') + 1));
		}

		/// <summary>A blank asset of the type.</summary>
		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>A finished request holding a blank asset of the type.</summary>
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			return new ResourceRequest(Load(path, type));
		}
	}
}
