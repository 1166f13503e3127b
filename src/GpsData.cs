/// <summary>
/// Holds one location reading: latitude, longitude, altitude, horizontal and vertical accuracy, and
/// a timestamp.
/// </summary>
public class GpsData
{
	public float horizontalAccuracy;
	public float verticalAccuracy;
	public double latitude;
	public double longitude;
	public double altitude;
	public double timestamp;

	
}
