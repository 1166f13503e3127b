using UnityEngine;
using calvonor;

/// <summary>
/// GPS管理
/// Starts the device's location service and hands out its latest reading as GpsData.
/// </summary>
public class GpsManager : Singleton<GpsManager>
{

	/// <summary>Singletonからのみ生成</summary>
	private GpsManager()
	{
	}

	/// <summary>位置情報取得中か</summary>
	public bool isRunning
	{
		get { return Input.location.status == LocationServiceStatus.Running; }
	}

	/// <summary>位置情報取得開始</summary>
	public void StartGps()
	{
		Input.location.Start();
	}

	/// <summary>最後に取得した位置情報 ※取得の度に新しいデータを返す</summary>
	public GpsData GetLastData()
	{
		LocationInfo info = Input.location.lastData;

		GpsData data = new GpsData();
		data.horizontalAccuracy = info.horizontalAccuracy;
		data.verticalAccuracy = info.verticalAccuracy;
		data.latitude = info.latitude;
		data.longitude = info.longitude;
		data.altitude = info.altitude;
		data.timestamp = info.timestamp;
		return data;
	}
}
