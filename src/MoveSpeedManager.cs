/*
 * Watches the device's GPS fixes on two repeating coroutines. One of them turns the latest pair of
 * fixes into a speed. It feeds that speed into a rate that rises and falls, which shows or hides
 * the speed-warning filter only once it reaches the top or bottom of its range. The other
 * coroutine accepts a fix only when it passes accuracy, time, distance and speed limits, and adds
 * up the distance between accepted fixes. When the total reaches the update distance it sends a
 * location update request with skill-adjusted distances. While paused, a background service
 * records fixes to a log file, which is parsed on resume and fed into the same running total.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gps管理
/// </summary>
public class MoveSpeedManager : calvonor.SingletonMono<MoveSpeedManager> {
  /// <summary>
  /// スピード警告のフィルタプレハブ
  /// </summary>
  [SerializeField, Tooltip("スピード警告フィルタプレハブ")]
  MoveSpeedWarningFilter m_FilterPrefab;

  /// <summary>
  /// GPSマネージャ.
  /// </summary>
  GpsManager m_GpsManager;

  /// <summary>
  /// スピード判定に使用する一つ前のGPS情報.
  /// </summary>
  GpsData m_LastGpsDataForSpeed = null;

  /// <summary>
  /// 移動判定に使用する一つ前のGPS情報.
  /// </summary>
  GpsData m_LastGpsDataForMove = null;

  /// <summary>
  /// GPS情報更新時の判定に使われる移動距離.
  /// </summary>
  double m_MoveDistance = 0;

  /// <summary>
  /// Gps速度オーバー表示フラグ (ディレイ適用)
  /// </summary>
  bool m_IsSpeedOverDisp;

  /// <summary>
  /// スピードオーバー判定率.
  /// </summary>
  float m_SpeedOverRate;

  /// <summary>
  /// 前回のGPSから計算した移動速度.
  /// </summary>
  double m_Speed;

  /// <summary>
  /// スピード警告のフィルタ
  /// </summary>
  MoveSpeedWarningFilter m_Filter;

  /// <summary>
  /// バックグラウンドGPSを開始したか
  /// </summary>
  bool bgGpsStarted;

  /// <summary>
  /// バックグラウンドから復帰したか
  /// </summary>
  bool bgResumed;

  /// <summary>
  /// 情報取得オンオフ
  /// </summary>
  bool m_ActiveGpsinfoUpdate;
  /// <summary>
  /// Setting this to false also sets the reset flag. The next active pass of UpdateMove then takes
  /// a fresh base fix and sends a zero-distance update, instead of measuring from a fix taken
  /// before the pause.
  /// </summary>
  public bool activeGpsinfoUpdate {
    get { return m_ActiveGpsinfoUpdate; }
    set {
      m_ActiveGpsinfoUpdate = value;
      if (!m_ActiveGpsinfoUpdate) {
        m_IsResetGpsUpdateInfo = true;
      }
    }
  }

  /// <summary>
  /// Gps速度オーバーか?
  /// </summary>
  public bool isSpeedOver{ get { return m_Speed > MasterDataManager.instance.cfgGpsLimitSpeed; } }

  /// <summary>
  /// スピードオーバー判定率.
  /// </summary>
  public float speedOverRate { get { return MasterDataManager.instance.cfgGpsSpeedOverLimitRate > 0 ? m_SpeedOverRate / MasterDataManager.instance.cfgGpsSpeedOverLimitRate : 0; } }

  /// <summary>
  /// Gps速度オーバー表示フラグ (ディレイ適用)
  /// </summary>
  public bool isSpeedOverDisp { get { return m_IsSpeedOverDisp; } }

  /// <summary>
  /// 回ごとのGPS情報取得の必要があったか.
  /// </summary>
  bool m_IsResetGpsUpdateInfo = true;

  //-------------------------------------------------------------------------------------------
  /// <summary>
  /// 前回のGPSから計算した移動速度.
  /// </summary>
  public double speed { get { return m_Speed; } }

  /// <summary>
  /// 最後に計算を行ったスピード用のGPSから計算した経過時間.
  /// </summary>
  public double lastSpeedInterval { get; private set; }

  /// <summary>
  /// 最後に計算を行ったスピード用のGPSから計算した隔たり.
  /// </summary>
  public double lastSpeedDistance { get; private set; }

  /// <summary>
  /// 最後に計算を行った移動用のGPS情報のタイムスタンプ.
  /// </summary>
  public double lastMoveTimestamp { get; private set; }

  /// <summary>
  /// 最後に計算を行った移動用のGPSから計算した経過時間.
  /// </summary>
  public double lastMoveInterval { get; private set; }

  /// <summary>
  /// 最後に計算を行った移動用のGPSから計算した隔たり.
  /// </summary>
  public double lastMoveDistance { get; private set; }

  /// <summary>
  /// 終了時点までの前台GPSでの移動距離.
  /// </summary>
  public double moveFgDistance { get; private set; }

  /// <summary>
  /// 終了時点までの背景GPSでの移動距離.
  /// </summary>
  public double moveBgDistance { get; private set; }

  /// <summary>
  /// 最後に処理した背景Gpsのログテキスト.
  /// </summary>
  public string moveBgLogText { get; private set; }

  /// <summary>
  /// GPSチェック間隔
  /// </summary>
  public float checkInterval { get { return MasterDataManager.instance.isInitialized ? MasterDataManager.instance.cfgGpsCheckInterval : 1.0f; } }

  /// <summary>
  /// GPSログファイルパス
  /// </summary>
  public string gpsLogFilePath { get { return Path.Combine(StorageManager.GetStoragePathForPersistentData(), "glog.dat"); } }

  //-------------------------------------------------------------------------------------------
  /// <summary>
  /// 初期化
  /// </summary>
  protected override void InitializeSingleton() {
    // The manager and its filter child persist across scene loads, so both coroutines below keep
    // running for the whole session.
    DontDestroyOnLoad(gameObject);

    // Both coroutines read this GPS source on every tick, so it must be set before they start.
    m_GpsManager = GpsManager.instance;

    // 速度オーバーフィルター
    m_Filter = Instantiate(m_FilterPrefab, transform, false);
    // The display flag is still false here, so the filter starts hidden.
    m_Filter.SetVisisble(isSpeedOverDisp);

    // Both loops run forever at checkInterval, independently of each other, and each keeps its own
    // previous fix.
    StartCoroutine(UpdateSpeed());
    StartCoroutine(UpdateMove());
  }

  /// <summary>
  /// スピードを更新
  /// </summary>
  /// <returns></returns>
  IEnumerator UpdateSpeed() {
    // Each pass stores the current fix before it computes anything. So the first pass after start
    // only seeds the previous fix, and any pass with a zero or negative time gap just moves the
    // base forward.
    while (true) {
      yield return new WaitForSeconds(checkInterval);

      // GPS動いてない時はスルー
      if (!m_GpsManager.isRunning || !m_ActiveGpsinfoUpdate) { continue; }

      // 速度計算
      // 一つ前のGPSデータを使って計算
      var prevData = m_LastGpsDataForSpeed;
      // This field is also the player position used by the instance overload of
      // DistanceBetweenPlayerToDispatchMatsu.
      m_LastGpsDataForSpeed = m_GpsManager.GetLastData();
      // 一つ前のGPSがなかったらスルー
      if (prevData == null) { continue; }

      var lastData = m_LastGpsDataForSpeed;
      // 経過時間を計算
      var interval = lastData.timestamp - prevData.timestamp;
      // Timestamps that are equal or go backwards would give an infinite or negative speed, so the
      // pair is skipped.
      if (interval <= 0) { continue; }
      // 移動距離を計算 Ref:OnlineMaps
      var ptPrev = new Vector2((float)prevData.longitude, (float)prevData.latitude);
      // Longitude goes in x and latitude in y. The result is multiplied by 1000 to get meters, and
      // a NaN result counts as no movement.
      var ptLast = new Vector2((float)lastData.longitude, (float)lastData.latitude);
      var dist = OnlineMapsUtils.DistanceBetweenPointsD(ptPrev, ptLast);
      dist = !double.IsNaN(dist) ? dist * 1000 : 0;
      // 現在値更新
      lastSpeedInterval = interval;
      lastSpeedDistance = dist;
      // The speed is in meters per second. For example, 50 m over 5 s gives 10, which is then
      // compared with cfgGpsLimitSpeed.
      m_Speed = lastSpeedDistance / lastSpeedInterval;
      // 最終値更新
      if (m_Speed > MasterDataManager.instance.cfgGpsLimitSpeed) {
        // Each pass only nudges the over-speed rate. The warning itself changes state in
        // SetSpeedOver.
        SetSpeedOver(true);
      }
      else {
        SetSpeedOver(false);
      }
    }
  }

  /// <summary>
  /// 移動による情報更新リクエスト
  /// </summary>
  /// <returns></returns>
  IEnumerator UpdateMove() {
    // Each pass either reseeds the base fix, rebases it, skips it, or accepts the distance from
    // the base and adds it to the running total.
    while (true) {
      yield return new WaitForSeconds(checkInterval);

      // GPS動いてない時はスルー
      if (!m_GpsManager.isRunning || !m_ActiveGpsinfoUpdate) { continue; }

      var lastData = m_GpsManager.GetLastData();

      // This branch runs on the first pass and on the first active pass after updates were turned
      // off. It reports the position with distance 0.
      if (m_LastGpsDataForMove == null || m_IsResetGpsUpdateInfo) {
        m_IsResetGpsUpdateInfo = false;
        // 一つ前のGPSがなかったら情報更新
        m_LastGpsDataForMove = lastData;
        RequestGpsinfoUpdate(m_LastGpsDataForMove.latitude, m_LastGpsDataForMove.longitude, 0);
        // This adds a second wait, so the next check comes about two intervals after a reseed.
        yield return new WaitForSeconds(MasterDataManager.instance.cfgGpsCheckInterval);
      }
      else if (lastData.horizontalAccuracy > MasterDataManager.instance.cfgGpsCheckFgMoveAccuracy) {
        // 情報更新の判定に使う座標も更新だけする
        m_LastGpsDataForMove = lastData;
      }
      else {
        // 一つ前のGPSデータを使って計算
        var prevData = m_LastGpsDataForMove;
        // 経過時間を計算
        var interval = lastData.timestamp - prevData.timestamp;
        // If too little time has passed, the base is kept, so the gap keeps growing until a later
        // fix passes this minimum.
        if (interval <= MasterDataManager.instance.cfgGpsCheckFgMoveTimeMin) { continue; }
        if (interval > MasterDataManager.instance.cfgGpsCheckFgMoveTimeMax) {
          // If the gap is too long, the old base is dropped and no distance is counted for it.
          m_LastGpsDataForMove = lastData;
          continue;
        }

        // 移動距離を計算 Ref:OnlineMaps
        var ptPrev = new Vector2((float)prevData.longitude, (float)prevData.latitude);
        var ptLast = new Vector2((float)lastData.longitude, (float)lastData.latitude);
        var dist = OnlineMapsUtils.DistanceBetweenPointsD(ptPrev, ptLast);
        dist = !double.IsNaN(dist) ? dist * 1000 : 0;
        // Moves shorter than the minimum are skipped and the base stays put. Small jitter
        // therefore adds up against the same base until it passes the minimum.
        if (dist < MasterDataManager.instance.cfgGpsCheckFgMoveDistMin) { continue; }
        if (dist > MasterDataManager.instance.cfgGpsCheckFgMoveDistMax) {
          // A jump longer than the maximum resets the base without counting the distance.
          m_LastGpsDataForMove = lastData;
          continue;
        }

        // 情報更新の判定に使う座標も更新
        m_LastGpsDataForMove = lastData;

        // 速度が速い場合は不正移動として弾く
        var speed = dist / interval;
        // The base has already moved to this fix, so a move that is too fast is thrown away
        // instead of being carried into the next measurement.
        if (speed > MasterDataManager.instance.cfgGpsLimitSpeed) {
          continue;
        }

        // Debug用ログに
        lastMoveTimestamp = m_LastGpsDataForMove.timestamp;
        lastMoveInterval = interval;
        lastMoveDistance = dist;

        // GPS情報更新時の判定に使う移動距離
        m_MoveDistance += dist;
        // The update request resets m_MoveDistance, but moveFgDistance keeps growing as a running
        // foreground total.
        moveFgDistance += dist;

        // With cfgGpsUpdateDistance 100 and accepted steps of 40, 40 and 30 m, the third step
        // sends 110, truncated to an int, and the total goes back to 0.
        if (m_MoveDistance < MasterDataManager.instance.cfgGpsUpdateDistance) { continue; }

        // The request uses the fix just accepted as the current position.
        RequestGpsinfoUpdate(m_LastGpsDataForMove.latitude, m_LastGpsDataForMove.longitude, (int)m_MoveDistance);

        m_MoveDistance = 0;
      }
    }
  }

  /// <summary>
  /// スピードオーバー状態を設定
  /// </summary>
  /// <param name="flag">スピードオーバーか</param>
  /// <param name="force">判定率を使わず即座に反映するか</param>
  void SetSpeedOver(bool flag, bool force = false) {
    // The forced path skips the gradual build-up. It sets the rate straight to an end of its
    // range, so later normal calls start from a settled state.
    if (force) {
      m_IsSpeedOverDisp = flag;
      m_Filter.SetVisisble(flag);
      m_SpeedOverRate = flag ? MasterDataManager.instance.cfgGpsSpeedOverLimitRate : 0;
      return;
    }

    if (flag) {
      m_SpeedOverRate += MasterDataManager.instance.cfgGpsSpeedOverIncRate;
    }
    else {
      m_SpeedOverRate -= MasterDataManager.instance.cfgGpsSpeedOverDecRate;
    }
    // The rate stays between 0 and cfgGpsSpeedOverLimitRate. speedOverRate divides by this limit,
    // so callers see a value from 0 to 1.
    m_SpeedOverRate = Mathf.Clamp(m_SpeedOverRate, 0, MasterDataManager.instance.cfgGpsSpeedOverLimitRate);

    // This works as hysteresis. With limit 3, increase 1 and decrease 1, three over-speed passes
    // in a row show the warning, and it stays visible until three slower passes bring the rate
    // back to 0.
    if (m_IsSpeedOverDisp) {
      if (m_SpeedOverRate <= 0) {
        m_IsSpeedOverDisp = false;
        m_Filter.SetVisisble(false);
      }
    }
    else if (m_SpeedOverRate >= MasterDataManager.instance.cfgGpsSpeedOverLimitRate) {
      m_IsSpeedOverDisp = true;
      m_Filter.SetVisisble(true);
    }
  }

  /// <summary>
  /// スピードオーバー状態をリセット
  /// </summary>
  public void ResetSpeedOver() {
    // Clears the warning and the rate at once, with no decay.
    SetSpeedOver(false, true);
  }

  /// <summary>
  /// GPS情報更新リクエスト
  /// </summary>
  /// <param name="lat">緯度</param>
  /// <param name="lng">経度</param>
  /// <param name="dist">移動距離</param>
  void RequestGpsinfoUpdate(double lat, double lng, int dist) {
    // The skill effects are looked up for the reported position.
    var skillEffect = GameDataManager.instance.CalcSkillEffect(lat, lng);
    var matsuDists = new List<DispatchMatsuDistData>();
    foreach (var effect in skillEffect.dispatchMatsuSkillEffectTable.Values) {
      // Entries with no character are left out of the request.
      if (effect.matsu == null) { continue; }

      // Both rates are percentages. With a base of 80 and a rise of 25, rate = 0.8 × 1.25 = 1.0,
      // so a dist of 200 gives 200 for that character.
      var baseRate = effect.baseSpeedRate / 100f;
      var riseRate = (100f + effect.riseSpeedRate) / 100f;
      var rate = baseRate * riseRate;
      var matsuDist = new DispatchMatsuDistData();
      matsuDist.id = effect.data.id;
      matsuDist.dist = Mathf.RoundToInt(dist * rate);
      matsuDists.Add(matsuDist);
    }

    var req = new ReqGpsinfoUpdate();
    req.lat = lat;
    req.lng = lng;
    req.dist = dist;
    // The player's own distance gets a percentage bonus on top. For example, dist 200 with a rise
    // rate of 10 gives 200 + 20 = 220.
    req.own_dtx_dist = dist + Mathf.RoundToInt(dist * (skillEffect.ownDtxDistRiseRate / 100f));
    req.dispatch_matsu_dists = matsuDists;
    // The result is handled asynchronously by ResponseGpsinfoUpdate.
    NetworkManager.instance.Request<ResGpsinfoUpdate>("gpsinfo/update", req, ResponseGpsinfoUpdate, false);
  }

  /// <summary>
  /// プレイヤーと派遣中のキャラとの距離を計算
  /// </summary>
  public static int DistanceBetweenPlayerToDispatchMatsu(double playerLat, double playerLng, DispatchMatsuData data) {
    // The character's current position is found by linear interpolation in latitude and longitude,
    // using progress cur_pos / dist clamped to 0–1. For example, dist 1000 and cur_pos 250 puts it
    // a quarter of the way from start to target.
    float dist = data.dist;
    float curPos = data.cur_pos;
    double lat = data.start_lat;
    double lng = data.start_lng;
    // If dist is zero or negative, the start coordinates are used as they are.
    if (dist > 0) {
      double rate = Mathf.Clamp(curPos / dist, 0f, 1f);
      if (rate <= 0) {
        lat = data.start_lat;
        lng = data.start_lng;
      }
      else if (rate >= 1) {
        lat = data.target_lat;
        lng = data.target_lng;
      }
      else {
        lat = data.start_lat + (data.target_lat - data.start_lat) * rate;
        lng = data.start_lng + (data.target_lng - data.start_lng) * rate;
      }
    }

    var ptPlayer = new Vector2((float)playerLng, (float)playerLat);
    var ptMatsu = new Vector2((float)lng, (float)lat);
    var distance = OnlineMapsUtils.DistanceBetweenPointsD(ptPlayer, ptMatsu);
    // The result is in meters, truncated to an int.
    return (int)(distance * 1000);
  }

  /// <summary>
  /// 現在地と派遣中のキャラとの距離を計算
  /// </summary>
  public int DistanceBetweenPlayerToDispatchMatsu(DispatchMatsuData data) {
    // Returns 0 when not on a mobile platform or before the speed loop has stored any fix.
    if (!Application.isMobilePlatform || m_LastGpsDataForSpeed == null) {
      return 0;
    }
    return DistanceBetweenPlayerToDispatchMatsu(m_LastGpsDataForSpeed.latitude, m_LastGpsDataForSpeed.longitude, data);
  }

  /// <summary>
  /// GPS情報更新レスポンス
  /// </summary>
  void ResponseGpsinfoUpdate(NetworkClient.Result result, string error, ResGpsinfoUpdate res) {
    // A failure changes no state and only logs when an error message was given.
    if (result != NetworkClient.Result.Success || res.err_no != 0) {
      if (!string.IsNullOrEmpty(error)) {
        Debug.LogWarning("Gpsinfo Update Failed!! : " + error);
      }
      return;
    }
    // On success the server's list of dispatched characters replaces the local data.
    GameDataManager.instance.SetDispatchMatsuList(res.dispatch_matsus, false);
  }

  /// <summary>
  /// アプリ中断時にバックグラウンドGPSを開始
  /// </summary>
  public void BgGpsOnPause() {
    // The background service is only started if foreground updates were active. Updates are turned
    // off in either case, and that also sets the reset flag.
    if (m_ActiveGpsinfoUpdate) {
      bgGpsStarted = true;
      var bgGps = new AndroidJavaClass("com.osomatsusanpo.bggpsplugin.BgGps");
      // The service is given the persistent data folder, which is where gpsLogFilePath expects the
      // log file.
      bgGps.CallStatic("StartService", StorageManager.GetStoragePathForPersistentData(), 30000L, 50f);
    }
    activeGpsinfoUpdate = false;
  }

  /// <summary>
  /// アプリ復帰時にバックグラウンドGPSを停止
  /// </summary>
  public void BgGpsOnResume() {
    if (bgGpsStarted) {
      var bgGps = new AndroidJavaClass("com.osomatsusanpo.bggpsplugin.BgGps");
      bgGps.CallStatic("StopService");
    }
    // If no log file exists, there is nothing to process and updates restart at once. Otherwise
    // bgResumed hands the file to the next Update on a mobile platform.
    if (bgGpsStarted) {
      var path = gpsLogFilePath;
      if (!File.Exists(path)) {
        activeGpsinfoUpdate = true;
        bgGpsStarted = false;
      }
      else {
        bgResumed = true;
      }
    }
  }

  /// <summary>
  /// 更新
  /// </summary>
  void Update() {
    // Log processing is limited to mobile platforms. Elsewhere bgResumed stays set.
    if (!Application.isMobilePlatform) { return; }

    GpsLogFileCheck();
  }

  /// <summary>
  /// 復帰後のGPSログファイルを処理
  /// </summary>
  void GpsLogFileCheck() {
    // Runs only once per resume. It then turns foreground tracking back on, which reseeds the base
    // fix through the reset flag.
    if (!bgResumed) { return; }

    GpsLogFileAnalyze();
    activeGpsinfoUpdate = true;
    bgGpsStarted = false;
    bgResumed = false;
  }

  /// <summary>
  /// GPSログファイルを解析して移動距離を反映
  /// </summary>
  public void GpsLogFileAnalyze() {
    var path = gpsLogFilePath;
    try {
      // Read, parse and distance errors all land in the catch below. The file is deleted
      // afterwards either way.
      if (!File.Exists(path)) { return; }

      var logs = new List<GpsLogData>();
      byte[] bytes;
      using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read)) {
        bytes = new byte[stream.Length];
        stream.Read(bytes, 0, bytes.Length);
      }

      // 復号
      byte key = 8;
      // Each byte is XORed with a rolling key. The key goes up by one at every index that is a
      // multiple of 16, and goes back to 1 when it reaches 127.
      for (var i = 0; i < bytes.Length; i++) {
        bytes[i] = (byte)(bytes[i] ^ key);
        if (i % 16 == 0) {
          key++;
          if (key >= 127) { key = 1; }
        }
      }

      var text = Encoding.UTF8.GetString(bytes);
      foreach (var line in text.Split('\n')) {
        var columns = line.Split(',');
        // Only rows with exactly four columns are kept. The first three are latitude, longitude
        // and a timestamp in milliseconds, and the fourth is not read.
        if (columns.Length == 4) {
          var log = new GpsLogData();
          log.lat = double.Parse(columns[0]);
          log.lng = double.Parse(columns[1]);
          log.timeStamp = long.Parse(columns[2]);
          logs.Add(log);
        }
      }

      double total = 0;
      GpsLogData baseLog = null;
      var sb = new StringBuilder();
      // Each log is compared with the one before it only for the debug text. Distance counts only
      // against baseLog, using the background thresholds.
      for (var i = 0; i < logs.Count; i++) {
        if (baseLog == null) {
          baseLog = logs[i];
          sb.AppendFormat("{0:000}: ", i);
          sb.AppendFormat("lat={0:f5}, lng={1:f5}", baseLog.lat, baseLog.lng);
          continue;
        }

        var before = logs[i - 1];
        var after = logs[i];
        var interval = GetLogInterval(after, before);
        var distance = GetLogDistance(after, before);
        after.dist = distance;
        var speed = interval > 0 ? distance / interval : 0;
        after.speed = speed;
        Debug.LogFormat("{0}: {1}, {2}, {3}, {4}, {5}, {6}", i, after.lat, after.lng, after.dist, after.speed, interval, after.timeStamp);
        sb.AppendLine();
        sb.AppendFormat("{0:000}: ", i);
        sb.AppendFormat("lat={0:f5}, lng={1:f5}, p={2:f6} / {3:f6} ({4:f6})", after.lat, after.lng, distance, interval, speed);

        var moveInterval = GetLogInterval(after, baseLog);
        // The two-letter markers in the debug text record the result for each log: time under or
        // over, distance under or over, ok, or ng.
        if (moveInterval <= MasterDataManager.instance.cfgGpsCheckBgMoveTimeMin) {
          sb.Append(" tu!");
        }
        else if (moveInterval > MasterDataManager.instance.cfgGpsCheckBgMoveTimeMax) {
          sb.Append(" to!");
          baseLog = after;
        }
        else {
          var moveDistance = GetLogDistance(after, baseLog);
          if (moveDistance < MasterDataManager.instance.cfgGpsCheckBgMoveDistMin) {
            sb.Append(" mu!");
          }
          else if (moveDistance > MasterDataManager.instance.cfgGpsCheckBgMoveDistMax) {
            sb.Append(" mo!");
            // Both an accepted step and a step that is too fast (ng!) move the base. Steps below
            // the minimums keep it, so those small moves add up.
            baseLog = after;
          }
          else {
            var moveSpeed = moveDistance / moveInterval;
            if (moveSpeed <= MasterDataManager.instance.cfgGpsLimitSpeed) {
              sb.Append(" ok!");
              sb.AppendLine();
              sb.AppendFormat("+= {0:f6} / {1:f6} ({2:f6})", moveDistance, moveInterval, moveSpeed);
              total += moveDistance;
            }
            else {
              sb.Append(" ng!");
            }
            baseLog = after;
          }
        }
      }
      Debug.Log("-----TOTAL " + total + " ud " + MasterDataManager.instance.cfgGpsUpdateDistance);

      // The sum is truncated to whole meters, both for the background total and for the shared
      // pending distance.
      var totalDistance = (int)total;
      moveBgDistance += totalDistance;
      if (logs.Count > 0) {
        sb.AppendLine();
        sb.AppendFormat("c:{0}, ", logs.Count);
        sb.AppendFormat("t:{0}", total);
        moveBgLogText = sb.ToString();
      }
      else {
        moveBgLogText = string.Empty;
      }

      // Background distance is added to the same pending total as foreground distance, so the two
      // together count toward one update.
      m_MoveDistance += totalDistance;
      if (m_MoveDistance >= MasterDataManager.instance.cfgGpsUpdateDistance) {
        // The position sent is the last base log, which is the last fix accepted or rebased. It is
        // not necessarily the final row of the file.
        RequestGpsinfoUpdate(baseLog.lat, baseLog.lng, (int)m_MoveDistance);
        m_MoveDistance = 0;
      }
    }
    catch (System.Exception e) {
      Debug.LogWarning("Gps log parse error : " + e.Message);
    }
    File.Delete(path);
  }

  /// <summary>
  /// ログ間の経過時間(秒)
  /// </summary>
  public double GetLogInterval(GpsLogData after, GpsLogData before) {
    // Timestamps are in milliseconds, so a difference of 1500 gives 1.5 seconds.
    return (after.timeStamp - before.timeStamp) / 1000d;
  }

  /// <summary>
  /// ログ間の距離(m)
  /// </summary>
  public double GetLogDistance(GpsLogData after, GpsLogData before) {
    var dist = OnlineMapsUtils.DistanceBetweenPointsD(new Vector2((float)after.lng, (float)after.lat), new Vector2((float)before.lng, (float)before.lat));
    // A NaN distance becomes 0 meters, which the callers then treat as too short a move.
    dist = !double.IsNaN(dist) ? dist * 1000 : 0;
    return dist;
  }

  /// <summary>
  /// GPSログファイルを削除
  /// </summary>
  public void GpsLogFileClear() {
    // Deletes the file only while a resume is waiting to be processed, so that pending log is
    // thrown away before GpsLogFileCheck reads it.
    if (!bgResumed) { return; }

    var path = gpsLogFilePath;
    if (File.Exists(path)) {
      File.Delete(path);
    }
  }
}
