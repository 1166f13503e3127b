// Stands in for Unity's UnityEngine.AndroidJavaClass: no Java here; a static call goes to the C# class of the
// Java class's simple name in the namespace AndroidPlugins (a native plug-in's stand-in, stubs/Plugins/Android),
// and any other class does nothing.
using System;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>A Java class: its plug-in stand-in, or absent.</summary>
	public class AndroidJavaClass
	{
		private Type m_Type;

		/// <summary>Names a Java class.</summary>
		public AndroidJavaClass(string className)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				m_Type = m_Type ?? assembly.GetType("AndroidPlugins." + className.Substring(className.LastIndexOf('.') + 1));
			}
		}

		/// <summary>Calls a static method of the stand-in; nothing happens when there is none.</summary>
		public void CallStatic(string methodName, params object[] args)
		{
			CallStatic<object>(methodName, args);
		}

		/// <summary>Calls a static method of the stand-in; returns the default value when there is none.</summary>
		public T CallStatic<T>(string methodName, params object[] args)
		{
			MethodInfo method = m_Type == null ? null : m_Type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
			return method == null ? default(T) : (T)method.Invoke(null, args);
		}
	}
}
