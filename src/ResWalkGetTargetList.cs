/*
 * Walk target-list response with nested Target entries, each holding an id, kind values and a
 * lat/lng position. Unlike the other target responses, expire_time here is a string.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResWalkGetTargetList : ResBase
{
	[System.Serializable]
	public class Target
	{
		/// <summary>ターゲットID</summary>
		public int target_id;

		public int target_kind_cd;

		public int target_kind_id;

		public double lat;

		public double lng;
	}

	/// <summary>有効切れ時間</summary>
	public string expire_time;

	/// <summary>ターゲットリスト</summary>
	public List<Target> targets;
}
