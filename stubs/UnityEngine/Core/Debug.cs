// Stands in for Unity's UnityEngine.Debug: log lines go to the console.
using System;

namespace UnityEngine
{
	/// <summary>Logging to the console.</summary>
	public static class Debug
	{
		/// <summary>False: this is a release player.</summary>
		public static bool isDebugBuild
		{
			get { return false; }
		}

		/// <summary>Logs a message.</summary>
		public static void Log(object message)
		{
			Console.Out.WriteLine(Text(message));
		}

		/// <summary>Logs a formatted message.</summary>
		public static void LogFormat(string format, params object[] args)
		{
			Console.Out.WriteLine(string.Format(format, args));
		}

		/// <summary>Logs a warning.</summary>
		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("Warning: " + Text(message));
		}

		/// <summary>Logs an error.</summary>
		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + Text(message));
		}

		/// <summary>Logs an exception.</summary>
		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
