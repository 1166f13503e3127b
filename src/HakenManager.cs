/*
 * Holds the state of each dispatch slot, keyed by slot number. SetInfo creates or updates a slot
 * from server data, maps the status code, plays a sound when a dispatch finishes, and places the
 * character between start and goal by its progress. UpdateTimer counts down every slot's cool time
 * each frame, and CheckNear tests whether a point lies within the capture range of any slot.
 */
using System.Collections.Generic;
using UnityEngine;
using Sound;

public class HakenManager
{
    public bool Valid;
    private List<HakenInfo> infoList = new List<HakenInfo>();

    public class HakenInfo
    {
        public int no;
        public eStat status;
        public double latitude;
        public double longitude;
        public int matsuId;

        /// <summary>
        /// Marker ids start at -1 so other code can tell that no marker has been assigned.
        /// </summary>
        public int goalMarkerId = -1;
        public int guideMarkerId = -1;
        public int rangeMarkerId = -1;
        public int dispatchMarkerId = -1;

        public int dispatch_id;
        public double startLat;
        public double startLng;
        public double goalLat;
        public double goalLng;

        public bool firstSet;
        public float coolTime; // coolタイム

        /// <summary>
        /// dist and cur_pos come from the server; their ratio gives the progress used to place the
        /// character.
        /// </summary>
        public float dist;
        public float cur_pos;

        public bool sameStartAndGoal
        {
            get
            {
                // A route of zero length means the start and the goal are the same point.
                return (dist == 0);
            }
        }
    }

    public enum eStat
    {
        Lock,
        Wait, // 派遣完了
        Haken, // 派遣中
        None,
    }

    public HakenInfo GetInfo(int no)
    {
        // Returns null when no slot has that number.
        return infoList.Find((x) => x.no == no);
    }

    public HakenInfo SetInfo(DispatchMatsuData data)
    {
        var info = GetInfo(data.seq);
        if (info == null)
        {
            info = new HakenInfo();
            info.no = data.seq;
            infoList.Add(info);
        }

        var oldStatus = info.status;
		// Codes other than 0, 1 and 2 leave the status as it was; a new slot then keeps Lock, the
		// enum's default.
		switch (data.status)
		{
			case 0: info.status = eStat.Lock; break;
			case 1: info.status = eStat.Haken; break;
			case 2: info.status = eStat.Wait; break;
		}

        // 派遣中⇒派遣完了になる場合、効果音を鳴らす
        if (oldStatus == eStat.Haken && info.status == eStat.Wait) {
            calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.HELLOWALK_GOAL);
        }

        info.dispatch_id = data.id;
        info.startLat = data.start_lat;
        info.startLng = data.start_lng;
        info.goalLat = data.target_lat;
        info.goalLng = data.target_lng;
        info.dist = data.dist;
        info.cur_pos = data.cur_pos;


        // A zero distance places the character at the start and also avoids dividing by zero
        // below.
        if (data.dist != 0)
        {
            // Progress is clamped to 0 through 1; with dist 200 and cur_pos 50 it is 0.25, so the
            // character sits a quarter of the way from start to goal.
            var pos = Mathf.Clamp(info.cur_pos / info.dist, 0f, 1f);
            if (pos == 0f)
            {
                info.latitude = info.startLat;
                info.longitude = info.startLng;
            }
            else if (pos == 1)
            {
                info.latitude = info.goalLat;
                info.longitude = info.goalLng;
            }
            else
            {
                // The point between start and goal is found in world space and then turned back
                // into coordinates, rather than blending latitude and longitude directly.
                var sposW = calvonor.SingletonMono<HelloWalkManager>.instance.GetWorldPosition(new Vector2((float)info.startLng, (float)info.startLat));
                var gposW = calvonor.SingletonMono<HelloWalkManager>.instance.GetWorldPosition(new Vector2((float)info.goalLng, (float)info.goalLat));
                var nposW = Vector3.Lerp(sposW, gposW, pos);
                var npos = calvonor.SingletonMono<HelloWalkManager>.instance.GetCoordsByWorldPosition(nposW);
                info.latitude = npos.y;
                info.longitude = npos.x;
            }
        }
        else
        {
            info.latitude = info.startLat;
            info.longitude = info.startLng;
        }

        info.coolTime = data.cool_time;

        var own = calvonor.Singleton<GameDataManager>.instance.GetOwnMatsuData(data.own_matsu_id);
        if (own != null)
        {
            info.matsuId = own.matsu_id;
        }
        else
        {
            // An owned character id that is not found leaves matsuId 0, and a finished slot
            // becomes None.
            info.matsuId = 0;
            // 所持キャラが見つからない場合は未派遣扱いにする
            if (info.status == eStat.Wait)
            {
                info.status = eStat.None;
            }
        }

        return info;
    }
    public void UpdateTimer()
    {
        foreach(var info in infoList)
        {
            // Each frame lowers every slot's cool time by the frame's duration and stops it at
            // zero.
            info.coolTime -= UnityEngine.Time.deltaTime;
            if(info.coolTime < 0)
            {
                info.coolTime = 0;
            }
        }
    }

    public bool CheckNear(double lat,double lng)
    {
        Vector2 pos = new Vector2((float)lng, (float)lat);

        double range = calvonor.Singleton<MasterDataManager>.instance.cfgCaptureRangeHw;

        foreach (var info in infoList)
        {
            Vector2 pos2 = new Vector2((float)info.longitude, (float)info.latitude);

            // The map distance is multiplied by 1000 before it is compared with cfgCaptureRangeHw.
            double kyori = OnlineMapsUtils.DistanceBetweenPointsD(pos2, pos) * 1000;

            // NaN distances never match; the first slot within range returns true, and an empty
            // list returns false.
            if (!double.IsNaN(kyori) && kyori <= range)
            {
                return true;
            }
        }
        return false;
    }
}
