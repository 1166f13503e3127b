// Stands in for Online Maps' OnlineMapsUtils: the distance between two points, in kilometres.
using System;
using UnityEngine;

/// <summary>
/// Map arithmetic.
/// </summary>
public static class OnlineMapsUtils
{
	private const double EARTH_RADIUS_KM = 6371.0;

	/// <summary>
	/// The great-circle distance in kilometres between two points given as (longitude, latitude).
	/// </summary>
	public static double DistanceBetweenPointsD(Vector2 point1, Vector2 point2)
	{
		double lat1 = point1.y * Math.PI / 180.0;
		double lat2 = point2.y * Math.PI / 180.0;
		double dLat = lat2 - lat1;
		double dLng = (point2.x - point1.x) * Math.PI / 180.0;
		double a = Math.Sin(dLat / 2.0) * Math.Sin(dLat / 2.0) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLng / 2.0) * Math.Sin(dLng / 2.0);
		return 2.0 * EARTH_RADIUS_KM * Math.Asin(Math.Sqrt(a));
	}
}
