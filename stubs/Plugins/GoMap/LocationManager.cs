// Stands in for GO Map's LocationManager: follows Input.location; at this manager's first fix it
// makes that place the world origin and raises onOriginSet, and it raises onLocationChanged each
// time the reported position changes.
using System;
using UnityEngine;

namespace GoMap
{
	/// <summary>
	/// The player's location on the map.
	/// </summary>
	public class LocationManager : MonoBehaviour
	{
		/// <summary>
		/// Whether the device location is followed.
		/// </summary>
		public bool useLocationServices = true;

		/// <summary>
		/// The last location read, or null before the first fix.
		/// </summary>
		public Coordinates currentLocation;

		/// <summary>
		/// Raised with the location that became the world origin.
		/// </summary>
		public event Action<Coordinates> onOriginSet;

		/// <summary>
		/// Raised with the new location each time it changes.
		/// </summary>
		public event Action<Coordinates> onLocationChanged;

		/// <summary>
		/// Whether a location has been read and the location service is running.
		/// </summary>
		public bool isValidLocation
		{
			get { return currentLocation != null && Input.location.status == LocationServiceStatus.Running; }
		}

		private void Start()
		{
			if (useLocationServices)
			{
				Input.location.Start();
			}
		}

		private void Update()
		{
			if (!useLocationServices || Input.location.status != LocationServiceStatus.Running)
			{
				return;
			}
			LocationInfo info = Input.location.lastData;
			if (currentLocation != null && currentLocation.latitude == info.latitude && currentLocation.longitude == info.longitude)
			{
				return;
			}
			bool first = currentLocation == null;
			currentLocation = new Coordinates(info.latitude, info.longitude);
			if (first)
			{
				Coordinates.s_Origin = currentLocation;
				if (onOriginSet != null)
				{
					onOriginSet(currentLocation);
				}
			}
			if (onLocationChanged != null)
			{
				onLocationChanged(currentLocation);
			}
		}
	}
}
