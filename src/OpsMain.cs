/*
 * Runs the operation map screen. Awake checks the stored tutorial data and may request tutorial
 * targets early. Start sets up the OpsManager, OpsUIManager and MapObjectManager singletons, then
 * either queues a tutorial or starts the event-list and notification requests. Each frame, Update
 * runs the manager update, then the tutorial state machine, then touch input, and LateUpdate
 * updates map objects. The tutorial's end callback unlocks input; after the post-battle tutorial
 * it also releases OpsManager's first GetTargets and starts the event-list request. Sound effects
 * are loaded in Start and unloaded in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using calvonor;
using System;
using System.Collections;

/// <summary>
/// オペレーション画面
/// </summary>
public class OpsMain : MonoBehaviour {

	/// <summary>
	/// チュートリアル状態
	/// </summary>
	public enum TutorialState
	{
		None = 0,
		Tutorial,
	}
	
	/// <summary>
	/// m_NextTutorialState holds a pending request. UpdateTutorial moves it into
	/// m_CurrTutorialState on the next frame and raises m_IsTutorialStateEdge for that frame only,
	/// so the entry work runs once.
	/// </summary>
	private TutorialState m_CurrTutorialState = TutorialState.None;
	private TutorialState m_NextTutorialState = TutorialState.None;
	private bool m_IsTutorialStateEdge = false;

	void Awake()
	{
		// 初回プレイチュートリアルが終わっているか
		TutorialData i_tutorialData = GameDataManager.instance.GetTutorialData(TutorialId.Ops_First);
		// A missing record means the first-play tutorial was never finished. Targets are requested
		// here, in Awake, before Start initializes the managers.
		if(i_tutorialData == null)
		{
			// オペレーション画面チュートリアルを見ていなければチュートリアル用状態
			OpsManager.instance.isTutorialFirst = true;
			// 初回プレイの場合は、チュートリアル用の理由でターゲットを取得する
			MapObjectManager.instance.ReqGetTargets(MapObjectRequester.ReqReason.Tutorial1, MapObjectRequester.ReqReason.Tutorial1);
		}
    }
    
    // Use this for initialization
    void Start () {
		// 接続中表示を切る
		NetworkIndicator.instance.Undisp(
			() => {
				// フッターをオペレーション画面用にしてフェードイン
				FooterManager.instance.SetType(FooterManager.Type.Ops);
				// This lambda runs as the indicator's hide callback, so the footer switch and
				// fade-in come after the indicator is gone.
				FadeManager.instance.Play(FadeManager.Type.IN);
			}
		);
		
		// オペレーション画面管理
		OpsManager.instance.Initialize();
		
		// UI
		OpsUIManager.instance.Initialize();
		// マップオブジェクト管理
		MapObjectManager.instance.Initialize();

		// カード数
		OpsUIManager.instance.SetCardNum(
			GameDataManager.instance.cardNumG,
			GameDataManager.instance.cardNumC,
			GameDataManager.instance.cardNumP
		);

		// ボタン
		OpsUIManager.instance.SetButtonAction(OpsUIManager.ButtonId.Menu, OnButtonClickMenu);

		// アクティブスキル
		OpsUIManager.instance.SetupActiveSkill();

		// メニューが開いた状態の場合
		if (GameDataManager.instance.prevSceneId == SceneId.CharaList ||
			GameDataManager.instance.prevSceneId == SceneId.Shop ||
			GameDataManager.instance.prevSceneId == SceneId.Gacha ||
			GameDataManager.instance.prevSceneId == SceneId.Profile ||
			GameDataManager.instance.prevSceneId == SceneId.HelloWalk ||
			(GameDataManager.instance.prevSceneId == SceneId.ItemList && !GameDataManager.instance.isUseItem))  {
			// Returning from any of these scenes reopens the menu. From the item list this happens
			// only when no item was used.
			OpsUIManager.instance.OpenMenuWindow();
		}

		TutorialData i_tutorialData = GameDataManager.instance.GetTutorialData(TutorialId.Ops_First);
		if(i_tutorialData == null)
		{
			// This only queues the state; the tutorial opens on the next UpdateTutorial.
			m_NextTutorialState = TutorialState.Tutorial;
			// カード4枚を追加表示(チュートリアル用)
			OpsUIManager.instance.SetCardNum(
				GameDataManager.instance.cardNumG,
				GameDataManager.instance.cardNumC,
				GameDataManager.instance.cardNumP + 4
			);

			// Targets were already requested in Awake, so OpsManager may make its own first
			// GetTargets on the next location change.
			OpsManager.instance.isWaitFirstRequestApi = false;
		}
		else
		{
			// The post-battle tutorial is checked only when the first-play tutorial is already
			// recorded.
			i_tutorialData = GameDataManager.instance.GetTutorialData(TutorialId.Ops_BattleEnd);
			if(i_tutorialData == null)
			{
				// バトル後チュートリアル
				OpsManager.instance.isTutorialSecond = true;
				// With the wait flag true, OpsManager withholds its first GetTargets until the
				// tutorial end callback clears the flag.
				m_NextTutorialState = TutorialState.Tutorial;

				// チュートリアルを終えてからGetTargetsをリクエスト
				OpsManager.instance.isWaitFirstRequestApi = true;
			}
		}

		// チュートリアルでなければ通知を取得
		if(m_NextTutorialState != TutorialState.Tutorial)
		{
			// Outside a tutorial nothing is withheld, and the event list is requested at once.
			OpsManager.instance.isWaitFirstRequestApi = false;

			// 通知の前にイベントリストの取得を行う
			RequestEventList();
		}

		// BGMの再生を開始
		StartCoroutine(CoPlayBgm());

		// SE読み込み
		LoadAudioClipSe();
    }

	void RequestEventList()
	{
		// 通信開始
		NetworkIndicator.instance.Disp();

		// イベントリストを問い合わせる
		ReqEventGetEventList i_req = new ReqEventGetEventList();

		// Only the first event in the list gets a banner; for ids [7, 9] the banner shows 7. The
		// notification request is chained inside this callback, so the indicator shown above stays
		// up until notifications return.
		NetworkManager.instance.Request<ResEventGetEventList>("event/get_event_list", i_req, (NetworkClient.Result ret, string error, ResEventGetEventList res)=> {

			if (res.list != null && res.list.Count > 0) {
				int i_eventId = res.list[0].id;
				OpsUIManager.instance.SetupEventBanner(i_eventId, OnClickEventBanner);
			}

			RequestNotification();
		},false);
		
	}

	void RequestNotification()
	{
		// 通知が存在するかを問い合わせる
		ReqPlayerGetNotification i_req = new ReqPlayerGetNotification();
		
		NetworkManager.instance.Request<ResPlayerGetNotification>("player/get_notification", i_req,
			(NetworkClient.Result ret, string error, ResPlayerGetNotification res) => {
				
			// All three flags are stored for the menu window to read.
			GameDataManager.instance.isNoticePresent = res.present;
			GameDataManager.instance.isNoticeDtx = res.dtx;
			GameDataManager.instance.isNoticeDispatch = res.dispatch_matsu;
				
			// どれかひとつでもtrueだったら通知を表示
			bool isDispNoticeIcon = res.present || res.dtx || res.dispatch_matsu;
			// The icon shows if any flag is true; present=false, dtx=true gives true.
			OpsUIManager.instance.isDispNoticeIcon = isDispNoticeIcon;
				
			OpsUIManager.instance.SetNoticeIconMenuWindow();
			// 通信終了
			NetworkIndicator.instance.Undisp(null);
		},false);
	}
	
	/// <summary>
	/// 毎フレームの更新
	/// </summary>
	void Update()
	{
		// The manager update runs first so the tutorial and input steps see this frame's camera
		// and location state.
		UpdateManager();
		UpdateTutorial();
		UpdateInput();
	}

	/// <summary>
	/// Running in LateUpdate lets map objects update after every Update of this frame.
	/// </summary>
	void LateUpdate()
	{
		// マップ更新
		UpdateMap();
	}

	void OnDestroy()
	{
		UnLoadAudioClipSe();
	}

	/// <summary>
	/// マネージャー群の更新
	/// </summary>
	void UpdateManager()
	{
		// オペレーション画面管理
		OpsManager.instance.UpdateEveryFrame();
	}

	/// <summary>
	/// チュートリアルの更新
	/// </summary>
	void UpdateTutorial()
	{
		// The edge is cleared each frame so it stays true for exactly one frame after a state
		// change.
		m_IsTutorialStateEdge = false;
		if(m_NextTutorialState != TutorialState.None)
		{
			m_CurrTutorialState = m_NextTutorialState;
			m_NextTutorialState = TutorialState.None;
			m_IsTutorialStateEdge = true;
		}
		
		switch(m_CurrTutorialState)
		{
		case TutorialState.Tutorial:
			if(m_IsTutorialStateEdge)
			{
				// Camera, touch and the menu button are locked while the tutorial is open.
				OpsManager.instance.isEnabledOperateCamera = false;
				TouchManager.instance.isEnabledTouch = false;
				OpsUIManager.instance.SetButtonInteractable(OpsUIManager.ButtonId.Menu, false);

				UnityEngine.Events.UnityAction i_tutorialEndCallback = () => {
					
					OpsManager.instance.isEnabledOperateCamera = true;
					TouchManager.instance.isEnabledTouch = true;
					// Clearing the state stops the switch from doing further tutorial work.
					m_CurrTutorialState = TutorialState.None;

					// 初回プレイの場合は位置変更時の更新を行う
					if (OpsManager.instance.isTutorialFirst) {
						// In the first-play tutorial, map objects are refreshed for the current
						// location once it closes.
						MapObjectManager.instance.UpdateLocationChanged();
					}
					// バトル後チュートリアルの場合は位置変更を強制的に発行する
					if(OpsManager.instance.isTutorialSecond)
					{
						// The wait is cleared before forcing a location change, so
						// OpsManager.UpdateEveryFrame issues the first GetTargets on that change.
						OpsManager.instance.isWaitFirstRequestApi = false;						
						OpsManager.instance.ForcedLocationChanged();
						OpsUIManager.instance.SetButtonInteractable(OpsUIManager.ButtonId.Menu, true);

						// チュートリアル終了後にイベントリストを取得
						RequestEventList();
					}
				};
				// m_TutorialCount holds a single value, so at most one of these two branches opens
				// a tutorial.
				if(OpsManager.instance.isTutorialFirst)
				{
					Tutorial i_tutorial = CommonObject.instance.CreateTutorial();

					i_tutorial.Init(false);
					i_tutorial.Open(TutorialType.Ops, 1, i_tutorialEndCallback);
				}
				if(OpsManager.instance.isTutorialSecond)
				{
					Tutorial i_tutorial = CommonObject.instance.CreateTutorial();						
					i_tutorial.Init(true);
					i_tutorial.Open(TutorialType.Ops_BattleEnd, 1, i_tutorialEndCallback);
				}
			}
			break;
		}
	}

	/// <summary>
	/// 入力の更新
	/// </summary>
	void UpdateInput()
	{
		// TouchManagerの入力を更新		
		TouchManager.instance.UpdateInput();
		
		// タッチ状態チェック
		if(TouchManager.instance.isTouch)
		{
			// マップオブジェクト
			MapObject i_mapObject = TouchManager.instance.touchMapObject;
			// Unity's object test is false both for null and for a destroyed object.
			if(i_mapObject)
			{
				// タッチ処理
				i_mapObject.OnTouch();
			}
		}
	}

	/// <summary>
	/// マップ更新
	/// </summary>
	void UpdateMap()
	{
		// マップオブジェクト
		MapObjectManager.instance.UpdateEveryFrame();
	}

	/// <summary>
	/// オペレーション画面メニューボタンタップ
	/// </summary>
	public void OnButtonClickMenu()
	{
		// メニューを開く
		OpsUIManager.instance.OpenMenuWindow();

		//  ゲームスタートSE再生
		AudioManager.instance.PlaySe(SeId.SYS_GAME_START, false);
	}

	private void LoadAudioClipSe()
	{
		// This list must match the one in UnLoadAudioClipSe, or clips stay loaded.
		string[] i_seIds = new string[] { 
			SeId.COMMON_BATTLE_IN, 
			SeId.COMMON_CAPTURE_SIGNE, 
			SeId.OPS_TAP_MBOX, 
			SeId.OPS_TAP_MBOX_FOR_DTX, 
			SeId.OPS_TAP_SPOT_LANTERN, 
			SeId.OPS_TAP_SPOT_ADBALLOON, 
			SeId.OPS_APPEAR_MATSU,
			SeId.OPS_APPEAR_MBOX
		};
		foreach (var i_id in i_seIds)
		{
			AudioManager.instance.LoadAudioClip(i_id);
		}
	}

	private void UnLoadAudioClipSe()
	{
		// During scene teardown the AudioManager singleton may already be gone.
		if (AudioManager.instance == null) {
			return;
		}
		
		string[] i_seIds = new string[] { 
			SeId.COMMON_BATTLE_IN, 
			SeId.COMMON_CAPTURE_SIGNE, 
			SeId.OPS_TAP_MBOX, 
			SeId.OPS_TAP_MBOX_FOR_DTX, 
			SeId.OPS_TAP_SPOT_LANTERN, 
			SeId.OPS_TAP_SPOT_ADBALLOON, 
			SeId.OPS_APPEAR_MATSU,
			SeId.OPS_APPEAR_MBOX
		};
		foreach (var i_id in i_seIds)
		{
			AudioManager.instance.UnloadAudioClip(i_id);
		}
	}

	private void OnClickEventBanner(int eventId)
	{
		OpsUIManager.instance.OpenEventWindow(eventId);
	}

	private IEnumerator CoPlayBgm()
	{
		// SE再生待ち
		yield return new WaitWhile(() => {
			// The coroutine waits while IsPlayingSe(0) reports true, then starts the BGM with a
			// 1.0 fade value.
			return AudioManager.instance.IsPlayingSe(0);
		});

		// BGM再生 フェードインでスタート
		AudioManager.instance.PlayBgm(BgmId.OPS, 1.0f);
	}
}
