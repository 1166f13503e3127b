using System;

/// <summary>
/// mst_config: one named setting, its value as text.
/// </summary>
[Serializable]
public class ConfigData
{
	/// <summary>設定名</summary>
	public string name;
	/// <summary>値</summary>
	public string value;
}
