using System;

/// <summary>
/// gpsinfo/update: the distance a dispatched matsu walked.
/// </summary>
[Serializable]
public class DispatchMatsuDistData
{
	/// <summary>派遣ID</summary>
	public int id;
	/// <summary>距離[m]</summary>
	public int dist;
}
