using System;
using System.Collections.Generic;

/// <summary>
/// 実況移動データ: where the map placed its matsus, saved on the device.
/// </summary>
[Serializable]
public class OpsPositionData
{
	/// <summary>マツの位置</summary>
	public List<OpsTargetPositionData> matsuPositions;
}
