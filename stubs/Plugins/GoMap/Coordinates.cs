// Stands in for GO Map's Coordinates: a latitude and longitude, turned into a world position with
// plain Web Mercator arithmetic (metres on the X/Z plane) measured from the world origin that
// LocationManager sets at its first fix.
using System;
using UnityEngine;

/// <summary>
/// A latitude and longitude in degrees.
/// </summary>
public class Coordinates
{
	private const double EARTH_RADIUS = 6378137.0;

	/// <summary>
	/// The world origin: the place at world position zero (null until the first fix).
	/// </summary>
	internal static Coordinates s_Origin;

	/// <summary>
	/// Latitude in degrees.
	/// </summary>
	public double latitude;

	/// <summary>
	/// Longitude in degrees.
	/// </summary>
	public double longitude;

	/// <summary>
	/// Makes coordinates from degrees.
	/// </summary>
	public Coordinates(double latitude, double longitude)
	{
		this.latitude = latitude;
		this.longitude = longitude;
	}

	/// <summary>
	/// The world position: Web Mercator metres east (x) and north (z) of the world origin.
	/// </summary>
	public Vector3 convertCoordinateToVector()
	{
		double x = MercatorX(longitude);
		double z = MercatorZ(latitude);
		if (s_Origin != null)
		{
			x -= MercatorX(s_Origin.longitude);
			z -= MercatorZ(s_Origin.latitude);
		}
		return new Vector3((float)x, 0f, (float)z);
	}

	/// <summary>
	/// The coordinates of a world position (the inverse of convertCoordinateToVector).
	/// </summary>
	internal static Coordinates FromVector(Vector3 position)
	{
		double x = position.x;
		double z = position.z;
		if (s_Origin != null)
		{
			x += MercatorX(s_Origin.longitude);
			z += MercatorZ(s_Origin.latitude);
		}
		double lat = (2.0 * Math.Atan(Math.Exp(z / EARTH_RADIUS)) - Math.PI / 2.0) * 180.0 / Math.PI;
		double lon = x / EARTH_RADIUS * 180.0 / Math.PI;
		return new Coordinates(lat, lon);
	}

	private static double MercatorX(double lon)
	{
		return EARTH_RADIUS * lon * Math.PI / 180.0;
	}

	private static double MercatorZ(double lat)
	{
		return EARTH_RADIUS * Math.Log(Math.Tan(Math.PI / 4.0 + lat * Math.PI / 360.0));
	}
}
