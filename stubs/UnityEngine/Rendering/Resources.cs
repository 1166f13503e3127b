// Stands in for Unity's UnityEngine.Resources: the game ships no art here, so an asset asked for is a blank placeholder of its type
// (missing art); a data asset that the game ships as Resources/<path>.json beside the program loads from that file into the
// ScriptableObject class its "m_Script" names.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>Loads packaged assets: data files that ship, else a blank placeholder of the type asked for.</summary>
	public static class Resources
	{
		/// <summary>The shipped data asset at the path, else a blank asset of the type, named after the path's last part.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file))
			{
				return Placeholder.Blank(systemTypeInstance, name);
			}
			string json = File.ReadAllText(file);
			string script = (string)JObject.Parse(json)["m_Script"];
			Type type = null;
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = type ?? a.GetType(script);
			}
			ScriptableObject asset = ScriptableObject.CreateInstance(type);
			JsonUtility.FromJsonOverwrite(json, asset);
			asset.name = name;
			return asset;
		}

		/// <summary>A loaded asset of the type.</summary>
		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>A finished request holding the loaded asset of the type.</summary>
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			return new ResourceRequest(Load(path, type));
		}
	}
}
