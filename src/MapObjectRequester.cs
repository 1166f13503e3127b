/*
 * Decides when to ask the server for three kinds of map objects (matsu, matsu boxes and spots) and
 * hands each reply to MapObjectManager. Each kind keeps its own ReqestInfo: UpdateLocationChanged
 * adds walked distance to it, and the three Co* coroutines check it every frame against a distance
 * threshold and, for matsu and boxes, an expiry timer. When a check passes, a Req* method sends
 * the request and sets isRequesting, and its callback clears the flag again. The callback also
 * marks the first reply and stores the new expiry. OnApplicationPause persists this state through
 * GameDataManager and restores it on resume.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapObjectRequester : MonoBehaviour
{
	/// <summary>
	/// Sent to the server cast to int: Update is 1, NewTime 2, New 3, Tutorial1 4, Tutorial2 5. The
	/// callbacks compare req.reason against these values to decide whether to store a new expiry.
	/// </summary>
	public enum ReqReason
	{
		Update = 1,
		NewTime,
		New,
		Tutorial1,
		Tutorial2,
	}

	/// <summary>
	/// Request state for one kind of map object. While isRequesting is true, that kind's coroutine
	/// sends nothing new, and moveDistance only grows once isFinishFirstReq is true.
	/// </summary>
	[Serializable]
	private class ReqestInfo
	{
		/// <summary>
		/// Expiry returned by the last timed or distance request, or -1 before any such reply.
		/// </summary>
		public int	lastReqExpireTime = -1;
		public float	currReqTime;
		public float	moveDistance;
		public bool	isFinishFirstReq;
		public bool	isRequesting;
	}

    // 取得要求終了.
    public bool		isFinishFirstReqAll	{ get { return m_MatsuInfo.isFinishFirstReq && m_MBoxInfo.isFinishFirstReq && m_SpotInfo.isFinishFirstReq; } }

	/// <summary>
	/// Walking distance in metres that triggers a new request outside the first tutorial;
	/// IsOverDistance compares against it.
	/// </summary>
	public static readonly float REQUEST_DISTANCE = 120f;					// 要求する距離(m).
	/// <summary>
	/// Lower threshold used instead while OpsManager reports the first tutorial.
	/// </summary>
	public static readonly float REQUEST_DISTANCE_TUTORIAL = 50f;			// 要求する距離(m).
	/// <summary>
	/// When this many matsu are within capture range, IsReqApiCaptureCount holds back timed and
	/// distance matsu requests.
	/// </summary>
	public static readonly int NOT_REQUEST_MATSU_COUNT = 8;					// 一定の距離であれば何番目であれば要求を行わないか.

	private ReqestInfo m_MatsuInfo = new ReqestInfo();
	private ReqestInfo m_MBoxInfo  = new ReqestInfo();
	private ReqestInfo m_SpotInfo  = new ReqestInfo();

	/// <summary>
	/// Timestamp of the last device move already added, so the same move is not counted twice on
	/// later calls.
	/// </summary>
	double m_Timestamp = 0;

	//----------------------------------------------

	/// <summary>
	/// アプリケーションが開いた/閉じた時に呼ばれます
	/// </summary>
	void	OnApplicationPause(bool pauseStatus)
	{
		// Pausing saves the state; resuming reloads it and may send refresh requests.
		if(pauseStatus == true)
        {
            SaveOpsRequestTimeData();
        }
        else
        {
            // Refreshes are only sent when the saved data matched this app version and neither the
            // first tutorial nor the wait for the first request is active.
            bool isLoaded = LoadOpsRequestTimeData();
			if(isLoaded == true && calvonor.SingletonMono<OpsManager>.instance.isTutorialFirst == false && calvonor.SingletonMono<OpsManager>.instance.isWaitFirstRequestApi == false)
            {
                // Sends an Update refresh only when neither the timer nor the distance has passed
                // its threshold. When one has, the coroutine sends NewTime or New instead. Spots
                // get no refresh here.
                if( IsOverReqTime(m_MatsuInfo.currReqTime, m_MatsuInfo.lastReqExpireTime) == false && IsOverDistance(m_MatsuInfo.moveDistance) == false )
                    ReqGetTargetMatsu(ReqReason.Update);

				if( IsOverReqTime(m_MBoxInfo.currReqTime, m_MBoxInfo.lastReqExpireTime) == false && IsOverDistance(m_MBoxInfo.moveDistance) == false )
					ReqGetTargetMatsuBox(ReqReason.Update);
            }
        }
	}

	//----------------------------------------------

	/// <summary>
    /// リクエスト情報をロード
    /// </summary>
    public bool LoadOpsRequestTimeData()
    {
        // Reads the saved data and applies it to this object and to OpsManager.
        OpsRequestTimeData dat = calvonor.Singleton<GameDataManager>.instance.opsRequestTimeData;

        // Saved data from another app version is ignored and false is returned, so
        // OnApplicationPause then sends no refresh.
        if ( dat.version == Application.version )
        {
			calvonor.SingletonMono<OpsManager>.instance.requestMatsuRealTime		= dat.lastMatsuReqRealTime;
			calvonor.SingletonMono<OpsManager>.instance.requestMBoxRealTime		= dat.lastMBoxReqRealTime;

			// The current time comes from GameDataManager's requestMatsuTime, not from the
			// currReqTimeMatsu field that SaveOpsRequestTimeData writes.
			m_MatsuInfo.currReqTime		= calvonor.Singleton<GameDataManager>.instance.requestMatsuTime;
			m_MatsuInfo.lastReqExpireTime= dat.lastMatsuReqExpireTime;
			m_MatsuInfo.moveDistance	= dat.moveDistanceMatsu;

			m_MBoxInfo.currReqTime		= calvonor.Singleton<GameDataManager>.instance.requestMBoxTime;
			m_MBoxInfo.lastReqExpireTime= dat.lastMBoxReqExpireTime;
			m_MBoxInfo.moveDistance		= dat.moveDistanceMBox;

			m_SpotInfo.moveDistance		= dat.moveDistanceSpot;

			// Mirrors the restored distances into OpsManager, as UpdateLocationChanged does after
			// each move.
			calvonor.SingletonMono<OpsManager>.instance.moveMatsuDistance = m_MatsuInfo.moveDistance;
			calvonor.SingletonMono<OpsManager>.instance.moveMBoxDistance  = m_MBoxInfo.moveDistance;
			calvonor.SingletonMono<OpsManager>.instance.moveSposDistance  = m_SpotInfo.moveDistance;

            return true;
        }

        return false;
    }

	/// <summary>
    /// リクエスト情報をセーブ
    /// </summary>
    public void SaveOpsRequestTimeData()
    {
        // Builds a new snapshot from the three ReqestInfo objects and OpsManager's last request
        // times, stamped with the app version that LoadOpsRequestTimeData checks.
        OpsRequestTimeData dat = new OpsRequestTimeData();

        dat.version					= Application.version;
		dat.lastMatsuReqRealTime	= calvonor.SingletonMono<OpsManager>.instance.requestMatsuRealTime;
		dat.lastMBoxReqRealTime		= calvonor.SingletonMono<OpsManager>.instance.requestMBoxRealTime;
		dat.currReqTimeMatsu		= m_MatsuInfo.currReqTime;
		dat.lastMatsuReqExpireTime	= m_MatsuInfo.lastReqExpireTime;
		dat.moveDistanceMatsu		= m_MatsuInfo.moveDistance;
		dat.currReqTimeMBox			= m_MBoxInfo.currReqTime;
		dat.lastMBoxReqExpireTime	= m_MBoxInfo.lastReqExpireTime;
		dat.moveDistanceMBox		= m_MBoxInfo.moveDistance;
		dat.moveDistanceSpot		= m_SpotInfo.moveDistance;

        calvonor.Singleton<GameDataManager>.instance.SaveOpsReqestTimeData(dat);
    }

    /// <summary>
    /// プレイヤー位置の変更を通知
    /// Updateを通してUIから呼ばれます
    /// </summary>
	public void	UpdateLocationChanged()
	{
		// While requests are disabled, movement is not counted at all.
		if(calvonor.SingletonMono<OpsManager>.instance.isEnabledRequestApi == false)
			return;

		// プレイヤーの移動距離を取得.
		float	sub = 0.0f;
		// In the editor, the distance is the gap between OpsManager's previous and current
		// positions; an unchanged position returns early.
		if(Application.isEditor == true)
		{
			Vector3	prev = calvonor.SingletonMono<OpsManager>.instance.playerPositionPrev;
			Vector3 curr = calvonor.SingletonMono<OpsManager>.instance.playerPosition;
			if(prev == curr)
				return;
            sub     = Vector3.Distance( prev, curr);
        }
        else
        {
            // On device, MoveSpeedManager's last move distance is taken only when its timestamp
            // has changed; otherwise sub stays 0.
            double sec = calvonor.SingletonMono<MoveSpeedManager>.instance.lastMoveTimestamp;
            if ( m_Timestamp != sec )
            {
                sub = (float)calvonor.SingletonMono<MoveSpeedManager>.instance.lastMoveDistance;
                m_Timestamp = sec;
            }
        }

        // Distance is counted per kind only after that kind's first reply has arrived.
        if ( m_MatsuInfo.isFinishFirstReq == true )
            m_MatsuInfo.moveDistance += sub;

		if ( m_MBoxInfo.isFinishFirstReq == true )
            m_MBoxInfo.moveDistance += sub;

		if ( m_SpotInfo.isFinishFirstReq == true )
            m_SpotInfo.moveDistance += sub;

		calvonor.SingletonMono<OpsManager>.instance.moveMatsuDistance = m_MatsuInfo.moveDistance;
		calvonor.SingletonMono<OpsManager>.instance.moveMBoxDistance  = m_MBoxInfo.moveDistance;
		calvonor.SingletonMono<OpsManager>.instance.moveSposDistance  = m_SpotInfo.moveDistance;

        // Saves when the player moved and the whole-metre matsu distance is a multiple of 10. For
        // example, 20.3 m saves (20 % 10 == 0) but 19.6 m does not. A distance under 1 m also
        // truncates to 0, so it saves on every move.
        if ( sub != 0.0f && (int)m_MatsuInfo.moveDistance % 10 == 0 )
            SaveOpsRequestTimeData();
	}

	//----------------------------------------------

	bool	IsOverReqTime(float i_curr, float i_next)
	{
		// During the first tutorial, the timer never counts as passed.
		if(calvonor.SingletonMono<OpsManager>.instance.isTutorialFirst == true)	// 初指定タイミングダミー.
			return false;
		// Callers pass lastReqExpireTime minus the stored request time as i_curr. So this is true
		// exactly when the stored time is zero or less: with expiry 300 and stored 300, 0 >= 300
		// is false; with stored 0, 300 >= 300 is true.
		return (i_curr >= i_next) ? true : false;
	}

	bool	IsOverDistance(float i_moveDistance)
	{
		// The first tutorial uses the 50 m threshold instead of 120 m.
		if(calvonor.SingletonMono<OpsManager>.instance.isTutorialFirst == true)	// 初エリアダミー.
			return (i_moveDistance >= REQUEST_DISTANCE_TUTORIAL) ? true : false;
		return (i_moveDistance >= REQUEST_DISTANCE) ? true : false;
	}

    //-------------------- 松GET ------------------

	/// <summary>
    /// リクエスト時間チェックのコルーチン.
    /// </summary>
	public IEnumerator	CoReqCheckGetTargetMatsu()
	{
		// Runs forever, one pass per frame, and skips all checks while a matsu request is in
		// flight.
		while(true)
        {
			if(m_MatsuInfo.isRequesting == false)
			{
				// 初回確認用.
				if(calvonor.SingletonMono<OpsManager>.instance.isTutorialFirst == true && calvonor.SingletonMono<MapObjectManager>.instance.GetCount(MapObject.Type.Matsu) == 0)
				{
					// In the first tutorial, an empty matsu list triggers a Tutorial1 request at
					// once, and the distance is reset.
					m_MatsuInfo.moveDistance = 0.0f;
					ReqGetTargetMatsu(ReqReason.Tutorial1);
				}

				m_MatsuInfo.currReqTime	= m_MatsuInfo.lastReqExpireTime - calvonor.Singleton<GameDataManager>.instance.requestMatsuTime;
				if(IsOverReqTime(m_MatsuInfo.currReqTime, m_MatsuInfo.lastReqExpireTime) == true)
				{
					// When too many matsu are capturable, no request is sent and nothing is reset,
					// so the same check passes again on the next frame.
					if(IsReqApiCaptureCount() == true)
                    {
						m_MatsuInfo.moveDistance = 0.0f;
						ReqGetTargetMatsu(ReqReason.NewTime);
					}
					// Waits a frame after the timer branch whether or not a request went out.
					yield return new WaitForEndOfFrame();
				}
				if(IsOverDistance(m_MatsuInfo.moveDistance) == true)
				{
					if(IsReqApiCaptureCount() == true)
                    {
						m_MatsuInfo.moveDistance = 0.0f;
						ReqGetTargetMatsu(ReqReason.New);
					}
					yield return new WaitForEndOfFrame();
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
    /// リクエストしない対象の松が出現しているかチェック.
    /// </summary>
	private bool	IsReqApiCaptureCount()
	{
		int		cnt = 0;
		// Counts the matsu that are within capture range.
		foreach(var it in calvonor.SingletonMono<MapObjectManager>.instance.matsuList)
		{
			MatsuObject	matsu = it;
			if(matsu.isWithinCaptureRange == true)
				cnt ++;
		}
		// For example, 8 capturable matsu returns false and blocks the request, while 7 allows it.
		return (cnt >= NOT_REQUEST_MATSU_COUNT) ? false : true;
	}

	/// <summary>
    /// ターゲットの取得松APIを一リクエストする.
    /// </summary>
	public void ReqGetTargetMatsu( ReqReason i_reason )
	{
		// The tutorial states override the caller's reason. Tutorial2 applies in the second
		// tutorial until the first matsu reply arrives, and it wins if both flags are set.
		if(calvonor.SingletonMono<OpsManager>.instance.isTutorialFirst == true)
			i_reason = ReqReason.Tutorial1;
		if(calvonor.SingletonMono<OpsManager>.instance.isTutorialSecond == true && m_MatsuInfo.isFinishFirstReq == false)	// 初回以降だが松が０だったらチュートリアルの二回目とする.
			i_reason = ReqReason.Tutorial2;
		Debug.Log( "matsu reason:" + i_reason );

		double	latitude	= calvonor.SingletonMono<OpsManager>.instance.playerLatitude;		// 更新時の位置情報を使います（最新はダメ）
		double	longitude	= calvonor.SingletonMono<OpsManager>.instance.playerLongitude;
		// The skill effect at this position supplies the appearance rise rate sent to the server.
		SkillEffectData	skillEffectData = calvonor.Singleton<GameDataManager>.instance.CalcSkillEffect(latitude, longitude);

		ReqOpsGetTargetMatsus req = new ReqOpsGetTargetMatsus();
		req.reason	  = (int)i_reason;
		req.lat		  = latitude;
		req.lng		  = longitude;
		req.rise_rate = skillEffectData.matsuAppearRiseRate;

		calvonor.Singleton<NetworkManager>.instance.Request<ResOpsGetTargetMatsus>("ops/get_target_matsus", req, (result, error, res) => {
			// On failure the callback returns before changing any state.
			if(result != NetworkClient.Result.Success)
				return;

			if(calvonor.SingletonMono<MapObjectManager>.instance == null || calvonor.SingletonMono<OpsManager>.instance == null)
			{
				Debug.Log("instance = null");
				return;
			}


			// Passes the returned matsu to GameDataManager before the map is updated.
			calvonor.Singleton<GameDataManager>.instance.CheckOpsPositionData(res.target_matsus);

			// MapObjectManager decides what to generate or remove; the real time is recorded only
			// when it reports that it did.
			if(calvonor.SingletonMono<OpsManager>.instance.isEnabledRequestApi == true)
			{
				bool	isRequested	= calvonor.SingletonMono<MapObjectManager>.instance.ReqGenerateOrRemove( res.target_matsus );
				if(isRequested == true)
					calvonor.SingletonMono<OpsManager>.instance.requestMatsuRealTime = DateTime.Now;
			}

			if(calvonor.SingletonMono<OpsManager>.instance.isTutorialFirst == false)
			{
				// Only NewTime, New and Tutorial2 replies store the new expiry; Update and
				// Tutorial1 replies leave the timer as it was.
				if(req.reason == (int)ReqReason.NewTime || req.reason == (int)ReqReason.New || req.reason == (int)ReqReason.Tutorial2)
				{
					calvonor.Singleton<GameDataManager>.instance.requestMatsuTime = res.expire_time;
					m_MatsuInfo.lastReqExpireTime = res.expire_time;
				}

				SaveOpsRequestTimeData();
			}


			if(m_MatsuInfo.isFinishFirstReq == false)
			{
				m_MatsuInfo.isFinishFirstReq = true;

				// Box and spot requests return early in the first tutorial and never finish there.
				// So during the first tutorial the matsu reply alone clears isFirstRequestApi.
				if(isFinishFirstReqAll == true || calvonor.SingletonMono<OpsManager>.instance.isTutorialFirst == true)
					calvonor.SingletonMono<OpsManager>.instance.isFirstRequestApi = false;
			}

			m_MatsuInfo.isRequesting = false;
		}, false);
		// Set after Request is called, so the coroutine skips this kind until the callback clears
		// it.
		m_MatsuInfo.isRequesting = true;
	}

    //-------------------- 松箱GET ------------------

    /// <summary>
    /// リクエスト時間チェックのコルーチン.
    /// </summary>
	public IEnumerator	CoReqCheckGetTargetMatsuBox()
	{
		while(true)
        {
			if(m_MBoxInfo.isRequesting == false)
			{
				// Same timer test as for matsu, using GameDataManager's requestMBoxTime.
				m_MBoxInfo.currReqTime = m_MBoxInfo.lastReqExpireTime - calvonor.Singleton<GameDataManager>.instance.requestMBoxTime;
				if(IsOverReqTime(m_MBoxInfo.currReqTime, m_MBoxInfo.lastReqExpireTime) == true)
				{
					// Unlike matsu, boxes are not limited by the capture count. The distance is
					// reset before the call, even when ReqGetTargetMatsuBox then returns early.
					m_MBoxInfo.moveDistance = 0.0f;
					ReqGetTargetMatsuBox( ReqReason.NewTime );
					yield return new WaitForEndOfFrame();
				}
				if(IsOverDistance(m_MBoxInfo.moveDistance) == true)
				{
					m_MBoxInfo.moveDistance = 0.0f;
					ReqGetTargetMatsuBox( ReqReason.New );
					yield return new WaitForEndOfFrame();
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
    /// ターゲットの取得松箱APIを一リクエストする.
    /// </summary>
	public void ReqGetTargetMatsuBox( ReqReason i_reason )
	{
		// No box request is sent during the first tutorial or while a reward movie is being
		// watched, and isRequesting stays unchanged.
		if( calvonor.SingletonMono<OpsManager>.instance.isTutorialFirst == true || calvonor.SingletonMono<AdfurikunManager>.instance.isWatchingMovieReward == true)
			return;

		Debug.Log( "matsuBox reason:" + i_reason );

		double	latitude	= calvonor.SingletonMono<OpsManager>.instance.playerLatitude;		// 更新時の位置情報を使います（最新はダメ）
		double	longitude	= calvonor.SingletonMono<OpsManager>.instance.playerLongitude;
		SkillEffectData	skillEffectData = calvonor.Singleton<GameDataManager>.instance.CalcSkillEffect(latitude, longitude);

		ReqOpsGetTargetMboxs	req				= new ReqOpsGetTargetMboxs();
		req.reason								= (int)i_reason;
		req.lat									= latitude;
		req.lng									= longitude;
		req.rise_rate							= skillEffectData.mboxAppearRiseRate;

		calvonor.Singleton<NetworkManager>.instance.Request<ResOpsGetTargetMboxs>("ops/get_target_mboxs", req, (result, error, res) => {
			if(result != NetworkClient.Result.Success)
				return;

			if(calvonor.SingletonMono<MapObjectManager>.instance == null || calvonor.SingletonMono<OpsManager>.instance == null)
			{
				Debug.Log("instance = null");
				return;
			}

			// As with matsu, the real time is recorded only when MapObjectManager reports a
			// change.
			if(calvonor.SingletonMono<OpsManager>.instance.isEnabledRequestApi == true)
			{
				bool	isRequested	= calvonor.SingletonMono<MapObjectManager>.instance.ReqGenerateOrRemove( res.target_mboxs );
				if(isRequested == true)
					calvonor.SingletonMono<OpsManager>.instance.requestMBoxRealTime = DateTime.Now;
			}

			// NewTime and New replies store the new expiry. Update refreshes from
			// OnApplicationPause do not.
			if(req.reason == (int)ReqReason.NewTime || req.reason == (int)ReqReason.New)
			{
				calvonor.Singleton<GameDataManager>.instance.requestMBoxTime = res.expire_time;
				m_MBoxInfo.lastReqExpireTime = res.expire_time;
			}

			// Saves after every successful box reply, with no tutorial condition, because boxes
			// are never requested in the first tutorial.
			SaveOpsRequestTimeData();

			if(m_MBoxInfo.isFinishFirstReq == false)
			{
				m_MBoxInfo.isFinishFirstReq = true;

				// Clears isFirstRequestApi only once matsu, boxes and spots have all received
				// their first reply.
				if(isFinishFirstReqAll == true)
					calvonor.SingletonMono<OpsManager>.instance.isFirstRequestApi = false;
			}

			m_MBoxInfo.isRequesting = false;
		}, false);
		m_MBoxInfo.isRequesting = true;
	}

    //-------------------- スポットGET ------------------

    /// <summary>
    /// 移動距離チェックのコルーチン.
    /// </summary>
	public IEnumerator	CoReqCheckGetTargetSpots()
	{
		while(true)
        {
			if(m_SpotInfo.isRequesting == false)
			{
				// Spots are requested on distance alone; they have no expiry timer.
				if(IsOverDistance(m_SpotInfo.moveDistance) == true)
				{
					m_SpotInfo.moveDistance = 0.0f;
					ReqGetTargetSpots();
				}
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
    /// ターゲットの取得スポットAPIを一リクエストする.
    /// </summary>
	public void ReqGetTargetSpots()
	{
        // No spot request is sent in the first tutorial, and isRequesting stays unchanged.
        if( calvonor.SingletonMono<OpsManager>.instance.isTutorialFirst == true )
            return;

		ReqOpsGetTargetSpots		req	= new ReqOpsGetTargetSpots();
		// Unlike matsu and boxes, spots send only the current position, with no reason or rise
		// rate.
		req.lat							= calvonor.SingletonMono<OpsManager>.instance.playerLatitude;
		req.lng							= calvonor.SingletonMono<OpsManager>.instance.playerLongitude;

		calvonor.Singleton<NetworkManager>.instance.Request<ResOpsGetTargetSpots>("ops/get_spots", req, (result, error, res) => {
			if(result != NetworkClient.Result.Success)
				return;

			if(calvonor.SingletonMono<MapObjectManager>.instance == null || calvonor.SingletonMono<OpsManager>.instance == null)
			{
				Debug.Log("instance = null");
				return;
			}

			// No real time is recorded for spots, and their state is not saved here.
			if(calvonor.SingletonMono<OpsManager>.instance.isEnabledRequestApi == true)
				calvonor.SingletonMono<MapObjectManager>.instance.ReqGenerateOrRemove( res.spots );

			if(m_SpotInfo.isFinishFirstReq == false)
			{
				m_SpotInfo.isFinishFirstReq = true;

				if(isFinishFirstReqAll == true)
					calvonor.SingletonMono<OpsManager>.instance.isFirstRequestApi = false;
			}

			m_SpotInfo.isRequesting = false;
		}, false);
		// Cleared again by the callback once a reply has been processed.
		m_SpotInfo.isRequesting = true;
	}
}
