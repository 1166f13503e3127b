// Stands in for the game's native Android background GPS plug-in (the Java class BgGps of its plug-in package,
// called through AndroidJavaClass): while its service runs, each fix that Input.location reports is appended
// to the log glog.dat in the folder given, in the form MoveSpeedManager.GpsLogFileAnalyze reads (lines
// "lat,lng,time ms,accuracy", each byte XORed with a key that starts at 8 and steps at every 16th byte).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace AndroidPlugins
{
	/// <summary>
	/// The background location service.
	/// </summary>
	public static class BgGps
	{
		private static string s_Path;
		private static LocationService s_Location;

		/// <summary>
		/// Starts recording fixes into the log in the folder; every fix is kept (the interval and distance are not applied).
		/// </summary>
		public static void StartService(string path, long intervalMs, float distance)
		{
			StopService();
			s_Path = Path.Combine(path, "glog.dat");
			s_Location = Input.location;
			s_Location.fixReported += Record;
			Record(s_Location.lastData);
		}

		/// <summary>
		/// Stops recording.
		/// </summary>
		public static void StopService()
		{
			if (s_Location != null)
			{
				s_Location.fixReported -= Record;
			}
			s_Location = null;
		}

		static void Record(LocationInfo fix)
		{
			string line = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}\n", fix.latitude, fix.longitude, (long)(fix.timestamp * 1000), fix.horizontalAccuracy);
			long at = File.Exists(s_Path) ? new FileInfo(s_Path).Length : 0;
			byte[] bytes = Encoding.UTF8.GetBytes(line);
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] ^= Key(at + i);
			}
			using (FileStream stream = new FileStream(s_Path, FileMode.Append, FileAccess.Write))
			{
				stream.Write(bytes, 0, bytes.Length);
			}
		}

		// The key for the byte at this position of the file: 8 at 0, one more after every 16th byte, 127 wraps to 1.
		static byte Key(long position)
		{
			return (byte)(1 + (7 + (position + 15) / 16) % 126);
		}
	}
}
