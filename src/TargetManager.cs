using System.Collections.Generic;
using UnityEngine;
using calvonor;

// ターゲット管理用クラス.
public class TargetManager
{
	public class TargetInfo
	{
		public int id;				// サーバー送信IDと同じ
		public int target_id;		// target id.
		public int target_type;	//	target type.
		public int matsu_id;
		public double lat;		//	target位置_latitude　緯度　南北の位置
		public double lng;		//	target位置_longitude　経度　東西の位置

		public float life_time;	// 生存時間.
		public int soltazoMarkerId = -1;	// OSM管理用マーカー.
		public bool active;	// 有効.
	}

	/* ターゲット管理用情報 */
	List<TargetInfo> infoList = new List<TargetInfo>();
	private int idCounter = 0;

	public bool valid;	// DB更新要求終了後に有効.
	public float expireTime = 0;	// DB(target)更新期限.

	// ID検索.
	public TargetInfo GetInfo(int id)
	{
		return infoList.Find(x => x.id == id);
	}

	/// <summary>
	/// ターゲットIDと存在種別検索
	/// </summary>
	/// <param name="targetId">ターゲットID</param>
	/// <param name="targetType">存在種別</param>
	/// <returns>検索結果</returns>
	public TargetInfo GetInfo(int targetId, int targetType)
	{
		return infoList.Find(x => x.target_id == targetId && x.target_type == targetType);
	}

	/// <summary>
	/// A target with the same server id and type returns the existing entry, so its local id and
	/// remaining life stay unchanged.
	/// </summary>
	public TargetInfo SetInfo(HwTargetData data)
	{
		//既にあったらそのまま.
		var info = GetInfo(data.id, data.type);
		if (info != null)
		{
			return info;
		}

		//無い時は追加
		info = new TargetInfo();
        // Local ids start at 1 and grow without reuse.
        info.id = ++idCounter;
        info.target_id = data.id;
        info.target_type = data.type;
        info.matsu_id = data.matsu_id;
        info.lat = data.lat;
		info.lng = data.lng;
		info.life_time = data.life_time;
		infoList.Add(info);
		return info;
	}


	/// <summary>
	/// Call once per frame; counts down the refresh timer and each target's lifetime.
	/// </summary>
	public void UpdataTarget()
	{
		//アップデート不要
		if (valid == false)
		{
			return;
		}

		// 期限来たら要求.
		expireTime -= Time.deltaTime;
		// On expiry both lists are requested and updating stops until valid is set again.
		if (expireTime < 0.0f)
		{
			valid = false;

			// ターゲット情報取得要求.
			SingletonMono<HelloWalkManager>.instance.ReqeustGetHwTargets();
			// ダイスパッチリスト取得.
			SingletonMono<HelloWalkManager>.instance.RequestGetDispatchMatsus();
			return;
		}

		for( int idx=0; idx<infoList.Count; idx++ )
		{
			var inf = infoList[idx];
			if( inf.active == false )
			{
				continue;
			}
			// Entries whose life has already run out are skipped.
			if (inf.life_time <= 0)
			{
				continue;
			}

			// 無効になるなら表示も無くす.
			inf.life_time -= Time.deltaTime;
			// Expired entries stay in the list and are only disabled, so stored SOLTAZO marker ids
			// keep resolving.
			if (inf.life_time <= 0)
			{
				// MEMO: 終わったものはリストから削除でなく無効にしないとOSMマーカーの参照が外れちゃう
				inf.life_time = 0;
                SoltazoMarker soltazoMarker = SingletonMono<HelloWalkManager>.instance.searchSoltazoMarker(inf.soltazoMarkerId);
                soltazoMarker.GetMarker().enabled = false;
				inf.active = false;
				continue;
			}
		}
    }
}
