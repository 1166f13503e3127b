using System;

/// <summary>
/// The position of one map target, saved on the device.
/// </summary>
[Serializable]
public class OpsTargetPositionData
{
	/// <summary>ターゲットID</summary>
	public int targetId;
	/// <summary>ターゲット種別</summary>
	public int targetType;
	/// <summary>緯度</summary>
	public float lat;
	/// <summary>経度</summary>
	public float lon;
}
