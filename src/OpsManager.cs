/*
 * A singleton that tracks the player's map position from GoMap LocationManager events and gates
 * camera control and API requests on location validity and speed. The event handlers only record
 * positions and set m_IsChangingLocation; UpdateEveryFrame, called by the screen each frame, acts
 * on that flag, issues the single first GetTargets and times the GPS-loss alert. Static fields
 * carry camera distance and angle and the debug-battle settings across scene loads. They are
 * written before leaving for battle and read back in Initialize and SetCameraPosition. GotoBattle
 * slides the avatar and camera toward a target and fades into the battle scene.
 */
using UnityEngine;
using calvonor;
using System;
using System.Collections;

/// <summary>
/// オペレーション画面管理
/// </summary>
public class OpsManager : SingletonMono<OpsManager> {
	
	/// <summary>
	/// The previous position starts as Vector3.one, which SetLocation reads as "no fix yet".
	/// </summary>
	private Vector3 m_PlayerPosition = Vector3.zero;			// プレイヤー位置
	private Vector3 m_PlayerPositionPrev = Vector3.one;			// プレイヤー位置(直前)

	/// <summary>
	/// The public getter ANDs this with isEnableOps, so setting it true does not allow requests
	/// while ops are disabled.
	/// </summary>
	private bool m_IsEnabledRequestApi = true;					// API Requestを処理するかどうか
	private bool m_IsEnabledOperateCamera = true;				// カメラ操作可能 標準 有効

	/// <summary>
	/// FirstRequestGetTargets sets this back to true each time it runs.
	/// </summary>
	private bool m_IsFirstRequestApi = true;					// 初回リクエスト
	/// <summary>
	/// It starts true, so no first GetTargets is sent until OpsMain decides whether a tutorial
	/// applies.
	/// </summary>
	private bool m_IsWaitFirstRequestApi = true;				// 初回リクエストを待つかどうか

	[SerializeField, Tooltip("GoMapのLocationManager")]
	private GoMap.LocationManager m_LocationManager;			// GoMapを使用したGPS管理
	[SerializeField, Tooltip("GoMapのMoveAvatar")]
	private MoveAvatar m_MoveAvatar;							// プレイヤーのアバター

	/// <summary>
	/// The count is 0 for no tutorial, 1 for first play and 2 for post-battle. The two properties
	/// below map onto it.
	/// </summary>
	private int m_TutorialCount = 0;							// チュートリアルの種類
	private double m_Latitude = 0.0f;							// API requestのためにLocationManagerから控えておく
	private double m_Longitude = 0.0f;							// API requestのためにLocationManagerから控えておく
	/// <summary>
	/// OnLocationChanged sets this and UpdateEveryFrame clears it, so several events in one frame
	/// lead to one update.
	/// </summary>
	private bool m_IsChangingLocation = false;					// 位置が更新されているかどうか
	/// <summary>
	/// This keeps FirstRequestGetTargets to at most one call for this instance.
	/// </summary>
	private bool m_IsOnceFirstRequestApi = false;

	/// <summary>
	/// Seconds accumulated while the location is invalid; it returns to 0 on any valid frame.
	/// </summary>
	private float m_InvalidLocationTime = 0;

	/// <summary>
	/// The component is looked up lazily from Camera.main, because the camera may not exist yet
	/// when this object starts.
	/// </summary>
	private TwoXOrbitGesture m_TwoXOrbitGesture;				// カメラ操作

	/// <summary>
	/// GetTargetsのRequest時の情報
	/// </summary>
	public float requestMatsuRestTime { get; set; }				// 松発見のためのタイマーを減算してからGetTargetsをリクエストしたときのタイマーの残り時間
	public float requestMBoxRestTime { get; set; }				// Mパンちゃん発見のためのタイマーを減算してからGetTargetsをリクエストしたときのタイマーの残り時間
	public DateTime requestMatsuRealTime { get; set; }			// 松発見から次のリクエストまでの時間を示すフィールドの内部的リアルタイム
	public DateTime requestMBoxRealTime { get; set; }			// Mパンちゃん発見から次のリクエストまでの時間を示すフィールドの内部的リアルタイム
	public float moveMatsuDistance { get; set; }				// 松のある地点を通過したときの移動量
	public float moveMBoxDistance { get; set; }					// Mボックスのある地点を通過したときの移動量
	public float moveSposDistance { get; set; }					// SPOT(ランタン)のある地点を通過したときの移動量

	/// <summary>
	/// プレイヤー位置を返す
	/// </summary>
	public Vector3 playerPosition { get { return m_PlayerPosition; } }
	/// <summary>
	/// プレイヤー位置(直前)を返す
	/// </summary>
	public Vector3 playerPositionPrev { get { return m_PlayerPositionPrev; } }
	/// <summary>
	/// プレイヤーの緯度を返す
	/// </summary>
	public double playerLatitude { get { return m_Latitude; } }
	/// <summary>
	/// プレイヤーの経度を返す
	/// </summary>
	public double playerLongitude { get { return m_Longitude; } }

	public MoveAvatar moveAvatar { get { return m_MoveAvatar; } }

	/// <summary>
	/// OPS有効
	/// </summary>
	public bool isEnableOps {
		get {
			// The limit uses isSpeedOver here, while isEnableOperateOps uses isSpeedOverDisp. The
			// two can disagree, for example while the over-speed display is pending.
			return (!MoveSpeedManager.instance.isSpeedOver && isValidLocation);	// 移動速度超過と、位置情報取得を考慮
		}
	}
	/// <summary>
	/// OPS操作有効
	/// </summary>
	public bool isEnableOperateOps {
		get {
			return (!MoveSpeedManager.instance.isSpeedOverDisp && isValidLocation);	// 移動速度超過表示"後"と、位置情報取得を考慮
		}
	}

	/// <summary>
	/// API Requestを処理するかどうかの指定
	/// </summary>
	public bool isEnabledRequestApi {
		get {
			return (m_IsEnabledRequestApi && isEnableOps);
		}
		set {
			m_IsEnabledRequestApi = value;
		}
	}

	/// <summary>
	/// 初回かのフラグ
	/// </summary>
	public bool isFirstRequestApi {
		get {
			return m_IsFirstRequestApi;	
		}
		set { 
			m_IsFirstRequestApi = value;
		}
	}

	/// <summary>
	/// 初回のリクエストを待っているかどうか
	/// </summary>
	public bool isWaitFirstRequestApi {
		get{
			return m_IsWaitFirstRequestApi;
		}
		set{
			m_IsWaitFirstRequestApi = value;
		}
	}

	/// <summary>
	/// 初回プレイ時のチュートリアルか
	/// </summary>
	public bool isTutorialFirst {
		get {
			return m_TutorialCount == 1;
		}
		set {
			// Assigning false is ignored, so the count never returns to 0 through these setters;
			// setting isTutorialSecond true replaces 1 with 2.
			if(value) {
				m_TutorialCount = 1;
			}
		}
	}

	/// <summary>
	/// 初回プレイが終わってからのチュートリアルか
	/// </summary>
	public bool isTutorialSecond {
		get {
			return m_TutorialCount == 2;
		}
		set {
			if(value) {
				m_TutorialCount = 2;
			}
		}
	}

	/// <summary>
	/// オペレーション画面でのプレイヤーカメラ距離
	/// </summary>
	public float distancePlayerToCamera {
		get
		{
			// Without the gesture component the distance reads 0 and writes are dropped.
			if(m_TwoXOrbitGesture != null) {
				return m_TwoXOrbitGesture.distance;
			} else {
				return 0f;
			}
		} set
		{ 
			if(m_TwoXOrbitGesture != null) {
				m_TwoXOrbitGesture.distance = value;
			}
		}
	}
	/// <summary>
	/// 操作可能かどうか
	/// </summary>
	public bool isEnabledOperateCamera {
		get {
			// The getter reports the component's actual state, not the stored request. It can read
			// false just after true is assigned if isEnableOperateOps is false.
			return (m_TwoXOrbitGesture != null && m_TwoXOrbitGesture.enabled);
		}
		set {
			m_IsEnabledOperateCamera = value;
			UpdateOperateCameraState();
		}
	}

	/// <summary>
	/// GPSを使用するかどうか
	/// </summary>
	public bool isEnableLocationServices {
		get {
			return m_LocationManager.useLocationServices;
		}
		set {
			m_LocationManager.useLocationServices = value;
		}
	}

	/// <summary>
	/// 位置情報が取得できているかどうか
	/// </summary>
	/// <value><c>true</c> if is valid location; otherwise, <c>false</c>.</value>
	public bool isValidLocation {
		get {
			// In the editor the location always counts as valid, so the screen works without GPS.
			return (Application.isEditor || (m_LocationManager.isValidLocation));
		}
	}

	/// <summary>
	/// シングルトンインスタンスの初期化
	/// </summary>
	protected override void InitializeSingleton()
	{
		// Both handlers only record state; the reaction happens later in UpdateEveryFrame.
		m_LocationManager.onOriginSet += OnOriginSet;
		m_LocationManager.onLocationChanged += OnLocationChanged;
	}

	public void Initialize()
	{
		// The debug settings are restored from the statics that CoGotoBattle saves, so inspector
		// changes survive a round trip to battle.
		m_IsDebugBattle = s_isDebugBattle;
		m_DebugMatsuId = s_debugMatsuId;
		m_DebugMaxCaptureNum = s_debugMaxCaptureNum;
		m_DebugRestCaptureNum = s_debugRestCaptureNum;
	}

	/// <summary>
	/// フレーム間隔ごとに更新する
	/// </summary>
	public void UpdateEveryFrame()
	{
		UpdateOperateCameraState();

		if(isValidLocation) {
			m_InvalidLocationTime = 0;
			OpsUIManager.instance.CloseGpsNoSignalAlert();
		} else {
			m_InvalidLocationTime += Time.deltaTime;
			// The alert opens once the invalid time passes the configured threshold. With a
			// threshold of 5 at 60 fps, that is after about 300 invalid frames, and any valid
			// frame closes it.
			if(m_InvalidLocationTime > MasterDataManager.instance.cfgGpsWeakAlertTime) {
				OpsUIManager.instance.OpenGpsNoSignalAlert();
			}
		}
		
		if(m_IsChangingLocation)
		{
			// The flag is cleared before acting, so a later event sets it again for the next
			// frame.
			m_IsChangingLocation = false;
			// 初回にGetTargetsをリクエスト
			if(!m_IsWaitFirstRequestApi && !m_IsOnceFirstRequestApi)
			{
				FirstRequestGetTargets();
				m_IsOnceFirstRequestApi = true;
			}
			// マップオブジェクト管理
			MapObjectManager.instance.UpdateLocationChanged();
		}
	}

	/// <summary>
	/// 操作カメラの状態を更新します
	/// </summary>
	private void UpdateOperateCameraState()
	{
		// If the main camera has no gesture component, the method returns and tries the lookup
		// again on the next call.
		if(m_TwoXOrbitGesture == null && Camera.main != null)
		{
			m_TwoXOrbitGesture = Camera.main.GetComponent<TwoXOrbitGesture>();
			if(m_TwoXOrbitGesture == null)
			{
				return ;
			}
		}
		if(m_TwoXOrbitGesture == null) { return ; }
		// The camera is enabled only when it is both requested and allowed, and the component is
		// written only when its state changes.
		bool i_nextEnableOperateCamera = (m_IsEnabledOperateCamera && isEnableOperateOps);
		if(m_TwoXOrbitGesture.enabled != i_nextEnableOperateCamera)
		{
			m_TwoXOrbitGesture.enabled = i_nextEnableOperateCamera;
		}
	}

	/// <summary>
	/// 座標設定
	/// </summary>
	/// <param name="currentLocation">GoMap位置情報</param>
	private void SetLocation(Coordinates currentLocation)
	{
		// 今回座標を、前回座標に保存
		Vector3 i_currentPosition = currentLocation.convertCoordinateToVector();

		// 初回なので同期
		if(m_PlayerPositionPrev == Vector3.one)
		{
			// On the first fix the previous position equals the current one, so the first movement
			// delta is zero.
			m_PlayerPositionPrev = i_currentPosition;
		}
		else
		{
			m_PlayerPositionPrev = m_PlayerPosition;
		}

		m_PlayerPosition = i_currentPosition;
		m_Latitude = currentLocation.latitude;
		m_Longitude = currentLocation.longitude;
	}

	/// <summary>
	/// GoMapのOrigin更新
	/// </summary>
	/// <param name="currentLocation">GoMap位置情報</param>
	private void OnOriginSet(Coordinates currentLocation)
	{
		SetLocation(currentLocation);
	}

	/// <summary>
	/// GoMapの座標変更を判定する
	/// </summary>
	/// <param name="currentLocation">GoMap位置情報</param>
	private void OnLocationChanged(Coordinates currentLocation)
	{
		SetLocation(currentLocation);
		// The handler only marks the change; the next UpdateEveryFrame handles it.
		m_IsChangingLocation = true;
	}

	/// <summary>
	/// 強制的にLocationChangedイベントを発行する
	/// （OnLocationChangedは移動しないと呼ばれないため）
	/// </summary>
	public void ForcedLocationChanged()
	{
		StartCoroutine(CoForcedLocationChanged());
	}

	/// <summary>
	/// 強制的にLocationChangedイベントを発行する（コルーチン）
	/// </summary>
	/// <returns>The forced location changed.</returns>
	private IEnumerator CoForcedLocationChanged()
	{
		// 現在位置が取得できるまで待つ
		yield return new WaitWhile(() => {
			// The coroutine waits frame by frame until GoMap has a current location, because the
			// handler needs real coordinates.
			return m_LocationManager.currentLocation == null;
		});

		OnLocationChanged(m_LocationManager.currentLocation);
	}

	/// <summary>
	/// オペレーション画面のシーン遷移時の設定
	/// </summary>
	public void SetSceneChangeSetting()
	{
		// Camera values go into statics so SetCameraPosition can restore them when the screen
		// loads again.
		s_distancePlayerToCamera = distancePlayerToCamera;
		s_cameraEulerAngle = Camera.main.transform.eulerAngles;
		isEnabledOperateCamera = false;

		// GPS and touch are switched off before the scene changes.
		isEnableLocationServices = false;
		TouchManager.instance.isEnabledTouch = false;

		// 現在の残り時間と実時間を保存する
		MapObjectManager.instance.SaveOpsRequestTimeData();
	}

	private static bool s_isSetCameraValue = false;
	private static float s_distancePlayerToCamera = 0f;
	private static Vector3 s_cameraEulerAngle = Vector3.zero;

	public void SetCameraPosition()
	{
		// 多重サスペンド後復帰対策として、置いておく
		if(m_TwoXOrbitGesture == null && Camera.main != null)
		{
			m_TwoXOrbitGesture = Camera.main.GetComponent<TwoXOrbitGesture>();
		}
		
		// The first call ever stores the current camera as the default; every call then applies
		// the stored values.
		if(!s_isSetCameraValue)
		{
			s_distancePlayerToCamera = distancePlayerToCamera;
			s_cameraEulerAngle = Camera.main.transform.eulerAngles;
			s_isSetCameraValue = true;
		}
		distancePlayerToCamera = s_distancePlayerToCamera;
		Camera.main.transform.eulerAngles = s_cameraEulerAngle;
	}

	public void GotoBattle(Transform i_target)
	{
		StartCoroutine(CoGotoBattle(i_target));	
	}

	private IEnumerator CoGotoBattle(Transform i_target)
	{
		if(m_IsDebugBattle)
        {
			// A debug battle overwrites the selection and capture values with the inspector
			// fields, and the target id is stored negated.
			calvonor.Singleton<GameDataManager>.instance.selectMatsuTargetId = -m_DebugMatsuId;
            calvonor.Singleton<GameDataManager>.instance.captureOwnMatsuId = m_DebugMaxCaptureNum;
            calvonor.Singleton<GameDataManager>.instance.favoritPtAdd = m_DebugRestCaptureNum;
        }
		// The values are copied to statics so Initialize can restore them after the scene reloads.
		s_isDebugBattle = m_IsDebugBattle;
		s_debugMatsuId = m_DebugMatsuId;
		s_debugMaxCaptureNum = m_DebugMaxCaptureNum;
		s_debugRestCaptureNum = m_DebugRestCaptureNum;

		SetSceneChangeSetting();

		// シーン遷移前用SE 鳴動
		calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.COMMON_BATTLE_IN, false);

		// BGM停止
		AudioManager.instance.StopBgm(0.5f);
		
		// プレイヤーアイコンと捕獲可能範囲を停止
		CopyTransform i_copyPlayerIcon = OpsUIManager.instance.GetPlayerIcon().GetComponent<CopyTransform>();
		// Stopping the copy leaves the icon and capture range in place while the avatar slides.
		i_copyPlayerIcon.isCopyPosition = false;
		CopyTransform i_copyCaptureRange = OpsUIManager.instance.GetCaptureRange().GetComponent<CopyTransform>();
		i_copyCaptureRange.isCopyPosition = false;

		// アバター移動
		MoveAvatar i_avatar = moveAvatar;
		var currPosAva = i_avatar.transform.position;
		// The avatar moves in x and z only and keeps its height.
		var targetPosAva = new Vector3(i_target.position.x, currPosAva.y, i_target.position.z);
		// カメラ移動
		Camera i_camera = Camera.main;
		var currPosCam = i_camera.transform.position;
		// The expression reduces to the target position raised by 30.5 on y.
		var targetPosCam = currPosCam - (currPosCam - (i_target.position + new Vector3(0, 30.5f, 0)));

		float elapsedTime = 0f;	//経過時間
		float moveTime = 0.625f;	//移動にかかる時間
		float fadeWaitTime = 0.42f; // フェード処理を呼ぶまでの時間
		// The fade lasts 0.625 - 0.42 = 0.205 seconds, so it ends as the move time runs out.
		float fadeTime = moveTime - fadeWaitTime; // フェード処理の時間
		var isPlayFade = false;

		while(elapsedTime < moveTime)
		{
			// The interpolation factor is elapsed/moveTime; at 0.3125 seconds both objects are
			// halfway.
			i_avatar.transform.position = Vector3.Lerp(currPosAva, targetPosAva, elapsedTime / moveTime);
			i_camera.transform.position = Vector3.Lerp(currPosCam, targetPosCam, elapsedTime / moveTime);
			elapsedTime += Time.deltaTime;

			// The fade starts once, on the first frame where elapsed time reaches 0.42. Battle is
			// loaded from the fade callback, and Ops is recorded as the scene that follows battle.
			if(!isPlayFade && elapsedTime >= fadeWaitTime)
			{
				GameDataManager.instance.nextSceneIdBattle = SceneId.Ops;
				FadeManager.instance.Play(FadeManager.Type.OUT, fadeTime, () => {
					soltazo.SceneManager.instance.LoadScene(SceneId.Battle, false);
				});
				isPlayFade = true;
			}

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// 最初のGetTargetsのリクエスト
	/// </summary>
	private void FirstRequestGetTargets()
	{
		// 初回リクエストフラグ
		m_IsFirstRequestApi = true;

		// Both reason getters may consume a used item id and save the data, so each call can
		// change the stored state.
		MapObjectManager.instance.ReqGetTargets( GetReqReasonMatsu(), GetReqReasonMatsuBox() );
		MapObjectManager.instance.RegistGetTargetsCoroutine();
		GameDataManager.instance.isUseJiisiki = false;
	}


	// ケバブを使用済みの場合は、サーバーからの場所データ取得理由をNewにする。
	// バージョンが異なる場合もNewで取ってくる
	public MapObjectRequester.ReqReason GetReqReasonMatsu()
	{
		// New is returned if the stored version differs from Application.version, or if the kebab
		// id is in the used list. The id is then removed and saved, so the next call returns
		// NewTime. For example, useItemIds [kebab] gives New and then NewTime.
		OpsRequestTimeData i_opsRequestTimeData = calvonor.Singleton<GameDataManager>.instance.opsRequestTimeData;
		if (i_opsRequestTimeData.version == Application.version) {
			if (i_opsRequestTimeData.useItemIds != null && i_opsRequestTimeData.useItemIds.Contains(CommonDefaines.ITEM_ID_KEBAB)) {
				i_opsRequestTimeData.useItemIds.Remove(CommonDefaines.ITEM_ID_KEBAB);
				calvonor.Singleton<GameDataManager>.instance.SaveOpsReqestTimeData(i_opsRequestTimeData);
				return MapObjectRequester.ReqReason.New;
			} else {
				return MapObjectRequester.ReqReason.NewTime;
			}
		} else {
			return MapObjectRequester.ReqReason.New;
		}
	}

	// ハンバーガーを使用済みの場合は、サーバーからの場所データ取得理由をNewにする。
	// バージョンが異なる場合もNewで取ってくる
	public MapObjectRequester.ReqReason GetReqReasonMatsuBox()
	{
		// The same rule as GetReqReasonMatsu applies, with the hamburger id.
		OpsRequestTimeData i_opsRequestTimeData = calvonor.Singleton<GameDataManager>.instance.opsRequestTimeData;
		if (i_opsRequestTimeData.version == Application.version) {
			if (i_opsRequestTimeData.useItemIds != null && i_opsRequestTimeData.useItemIds.Contains(CommonDefaines.ITEM_ID_HAMBURGER)) {
				i_opsRequestTimeData.useItemIds.Remove(CommonDefaines.ITEM_ID_HAMBURGER);
				calvonor.Singleton<GameDataManager>.instance.SaveOpsReqestTimeData(i_opsRequestTimeData);
				return MapObjectRequester.ReqReason.New;
			} else {
				return MapObjectRequester.ReqReason.NewTime;
			}
		} else {
			return MapObjectRequester.ReqReason.New;
		}
	}

	/// <summary>
	/// These are public inspector fields; the statics below keep their values across scene loads.
	/// </summary>
	public bool m_IsDebugBattle = false;
	public int m_DebugMatsuId = 0;
	public int m_DebugMaxCaptureNum = 5;
	public int m_DebugRestCaptureNum = 5;
	private static bool s_isDebugBattle = false;
	private static int s_debugMatsuId = 0;
	private static int s_debugMaxCaptureNum = 5;
	private static int s_debugRestCaptureNum = 5;
}
