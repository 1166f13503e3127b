// Stands in for Unity's UnityEngine.LocationService: reports the position from env UNITY_GPS_LAT/UNITY_GPS_LNG or SetPosition,
// and tells a listening plug-in service of each new fix.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>The device location service.</summary>
	public class LocationService
	{
		private float m_Latitude = Env("UNITY_GPS_LAT", 35.681236f);
		private float m_Longitude = Env("UNITY_GPS_LNG", 139.767125f);
		private double m_Timestamp = Now();

		/// <summary>Whether the user allows location (settable here).</summary>
		public bool isEnabledByUser { get; set; } = true;

		/// <summary>Running after Start when the user allows it.</summary>
		public LocationServiceStatus status { get; private set; }

		/// <summary>The last reading (zeros unless running).</summary>
		public LocationInfo lastData
		{
			get
			{
				if (status != LocationServiceStatus.Running)
				{
					return new LocationInfo();
				}
				return new LocationInfo
				{
					latitude = m_Latitude,
					longitude = m_Longitude,
					horizontalAccuracy = 10f,
					verticalAccuracy = 10f,
					timestamp = m_Timestamp
				};
			}
		}

		/// <summary>Raised with each reading that SetPosition gives (a plug-in's service listening for fixes).</summary>
		public event Action<LocationInfo> fixReported;

		/// <summary>Moves the device (for tests and the start).</summary>
		public void SetPosition(float latitude, float longitude)
		{
			SetPosition(latitude, longitude, Now());
		}

		/// <summary>Moves the device, the reading taken at the given time (seconds since 1970): a walk replayed.</summary>
		public void SetPosition(float latitude, float longitude, double timestamp)
		{
			m_Latitude = latitude;
			m_Longitude = longitude;
			m_Timestamp = timestamp;
			if (fixReported != null)
			{
				fixReported(lastData);
			}
		}

		/// <summary>Starts the service.</summary>
		public void Start(float desiredAccuracyInMeters = 10f, float updateDistanceInMeters = 10f)
		{
			status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
			m_Timestamp = Now();
		}

		/// <summary>Stops the service.</summary>
		public void Stop()
		{
			status = LocationServiceStatus.Stopped;
		}

		private static double Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
		}

		private static float Env(string name, float fallback)
		{
			float v;
			string s = Environment.GetEnvironmentVariable(name);
			return s != null && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : fallback;
		}
	}
}
