using System;
using System.Collections.Generic;

/// <summary>
/// 実況リクエストタイム: when the map last asked for targets, saved on the device.
/// </summary>
[Serializable]
public class OpsRequestTimeData
{
	/// <summary>保存したアプリのバージョン</summary>
	public string version;
	/// <summary>マツ: 前回の有効秒数</summary>
	public int lastMatsuReqExpireTime;
	/// <summary>マジックボックス: 前回の有効秒数</summary>
	public int lastMBoxReqExpireTime;
	/// <summary>マツ: 前回の時刻</summary>
	public DateTime lastMatsuReqRealTime;
	/// <summary>マジックボックス: 前回の時刻</summary>
	public DateTime lastMBoxReqRealTime;
	/// <summary>マツ: 経過秒数</summary>
	public float currReqTimeMatsu;
	/// <summary>マジックボックス: 経過秒数</summary>
	public float currReqTimeMBox;
	/// <summary>マツ: 移動距離[m]</summary>
	public float moveDistanceMatsu;
	/// <summary>マジックボックス: 移動距離[m]</summary>
	public float moveDistanceMBox;
	/// <summary>スポット: 移動距離[m]</summary>
	public float moveDistanceSpot;
	/// <summary>使用中のアイテムID</summary>
	public List<int> useItemIds;
}
