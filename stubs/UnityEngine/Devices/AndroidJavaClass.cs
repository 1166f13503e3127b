// Stands in for Unity's UnityEngine.AndroidJavaClass: no Java here; calls do nothing and return defaults.
namespace UnityEngine
{
	/// <summary>A Java class (absent).</summary>
	public class AndroidJavaClass
	{
		/// <summary>Names a Java class.</summary>
		public AndroidJavaClass(string className)
		{
		}

		/// <summary>Calls a static method: nothing happens.</summary>
		public void CallStatic(string methodName, params object[] args)
		{
		}

		/// <summary>Calls a static method: returns the default value.</summary>
		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}
	}
}
