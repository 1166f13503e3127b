// Stands in for Unity's UnityEngine.LocationInfo and LocationServiceStatus.
namespace UnityEngine
{
	/// <summary>State of the location service.</summary>
	public enum LocationServiceStatus
	{
		/// <summary>Stopped.</summary>
		Stopped = 0,
		/// <summary>Starting.</summary>
		Initializing = 1,
		/// <summary>Giving positions.</summary>
		Running = 2,
		/// <summary>Failed.</summary>
		Failed = 3
	}

	/// <summary>A position reading.</summary>
	public struct LocationInfo
	{
		/// <summary>Latitude in degrees.</summary>
		public float latitude { get; internal set; }

		/// <summary>Longitude in degrees.</summary>
		public float longitude { get; internal set; }

		/// <summary>Altitude in metres.</summary>
		public float altitude { get; internal set; }

		/// <summary>Horizontal accuracy in metres.</summary>
		public float horizontalAccuracy { get; internal set; }

		/// <summary>Vertical accuracy in metres.</summary>
		public float verticalAccuracy { get; internal set; }

		/// <summary>Seconds since 1970 of the reading.</summary>
		public double timestamp { get; internal set; }
	}
}
