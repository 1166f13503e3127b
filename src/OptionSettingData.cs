using System;

/// <summary>
/// オプション設定, saved on the device.
/// </summary>
[Serializable]
public class OptionSettingData
{
	/// <summary>BGM音量 (0 to 1)</summary>
	public float BgmVolume;
	/// <summary>SE音量 (0 to 1)</summary>
	public float SeVolume;
	/// <summary>バイブレーション</summary>
	public bool Vibration;
	/// <summary>カメラ反転</summary>
	public bool CameraReverse;
}
