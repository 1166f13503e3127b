/*
 * Runs a map box that stays hidden for a delay, then drops at a random point within capture range
 * of the player and shows or hides itself as the player moves in and out of that range. OnGenerate
 * resets state and starts CoWaitGenerate; until that coroutine sets m_IsGenerate, UpdateEveryFrame
 * and OnLocationChanged do nothing. An in-range tap turns off touch and camera, plays the Tap
 * animation, then runs CheckTutorial, CheckGetMbox and, for the ad type, a reward video before
 * RequestGetMbox asks the server. Dialogs finish through OnDialogOk, which removes the object, and
 * OnDialogClosed, which turns input back on. Once m_IsHold is set, the box is not expired or
 * hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 松ボックスオブジェクト
/// </summary>
public class MatsuBoxObject : MapObject
{
	/// <summary>
	/// The visible part; OnGenerate hides it, OnLocationChanged toggles it, IsAppear reads
	/// activeSelf, and SetMaterial takes its Renderer.
	/// </summary>
	[SerializeField]
	[Tooltip("松ボックスを表示しているオブジェクト")]
	GameObject m_DispObject;

	/// <summary>
	/// May be null; SetMaterialPtc then does nothing.
	/// </summary>
	[SerializeField]
	[Tooltip("パーティクルのレンダラ")]
	Renderer m_PtcRenderer;

    /// <summary>
    /// アニメーションId
    /// </summary>
    public enum AnimId {
		/// <summary>
		/// Passed as int to the trigger controller; s_TriggerInfo pairs each value with the
		/// Animator hash of the trigger of the same name, so a new id needs an entry there too.
		/// </summary>
		In, Tap, CaptureSign, Idle
	};

    /// <summary>
    /// アニメーショントリガー情報
    /// </summary>
    static readonly AnimTriggerController.TriggerInfo[] s_TriggerInfo = {
		new AnimTriggerController.TriggerInfo((int)AnimId.In, Animator.StringToHash("In")),
		new AnimTriggerController.TriggerInfo((int)AnimId.Tap, Animator.StringToHash("Tap")),
		new AnimTriggerController.TriggerInfo((int)AnimId.CaptureSign, Animator.StringToHash("CaptureSign")),
		new AnimTriggerController.TriggerInfo((int)AnimId.Idle, Animator.StringToHash("Idle"))
	};

    public override MapObject.Type mapObjectType { get { return Type.MatsuBox; } }

	/// <summary>
	/// Set only at the end of CoWaitGenerate, after the object is placed.
	/// </summary>
	bool	m_IsGenerate = false;	//!< 生成済みか？
	bool	m_IsAppear	 = false;	//!< 出現しているか？
	/// <summary>
	/// Lets the In animation and sound play only on the first appearance.
	/// </summary>
	bool	m_IsAppeared = false;	//!< 出現したことがあるか？
	/// <summary>
	/// Read only by debugText.
	/// </summary>
	bool	m_IsNewGenerate;		//!< 新規出現か？
	public bool isGenerate
	{
		get { return m_IsGenerate; }
	}
	/// <summary>
	/// For example id 5 with 3.7 s left and is_new gives "id:5 time:3 new"; the cast truncates the
	/// time.
	/// </summary>
	public string debugText
	{
		get {
			return 
				"id:" + m_MatsuBoxData.id
				+ " time:" + (int)m_RestAppearTime
				+ (m_IsNewGenerate ? " new" : string.Empty);
		}
	}

	MboxData	m_MatsuBoxData;
	AnimTriggerController	m_AnimCntl;
	bool m_IsHold = false;			//!< このオブジェクトに対する処理を保留しているか？

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		// The default GetComponentsInChildren call skips inactive children, so renderers under an
		// inactive object keep their layer.
		foreach( Renderer renderer in GetComponentsInChildren<Renderer>() )
		{
			renderer.sortingLayerName = SORTING_LAYER_NAME;
		}

		// AnimTriggerControllerのセットアップ
		m_AnimCntl = gameObject.AddComponent<AnimTriggerController>();
		m_AnimCntl.Setup( gameObject.GetComponent<Animator>(), s_TriggerInfo  );

		// 基底クラスの初期化
		base.Initialize();
	}

	/// <summary>
	/// 毎フレーム更新
	/// </summary>
	public override void UpdateEveryFrame()
	{
		
		// 生成完了前は何もしない
		if( !m_IsGenerate )
		{
			// m_CurrentTime does not advance here, so life_time is counted from placement, not
			// from OnGenerate.
			return;
		}

		// 期限切れの処理
		if( this.isEnableTimeLimit )
		{
			// 時間経過
			m_CurrentTime += Time.deltaTime;

			// 生存時間を超えた
			if( m_CurrentTime >= m_SurvivalTime && !m_IsHold )
			{
				// 設定された生存時間を越えて破棄
				this.m_IsRequestDestroy = true;
			}
		}

		// ビルボード
		Billboard();
	}

	/// <summary>
	/// 生成したときのメソッド
	/// </summary>
	public override void OnGenerate()
	{}

	/// <summary>
	/// 生成したときのメソッド
	/// </summary>
	/// <param name="i_data">松ボックスデータ.</param>
	/// <param name="i_targetData">出現対象データ.</param>
	public void OnGenerate( MboxData i_data, OpsTargetMboxData i_targetData )
	{
		// 初期化
		Initialize();

		// 松ボックスデータ保管
		m_MatsuBoxData = i_data;

		// 設定
		m_ObjectId = i_targetData.id;
		m_CurrentTime = 0.0f;
		m_SurvivalTime = i_targetData.life_time;
		m_RestAppearTime = i_targetData.appear_time;
		m_IsAppear = false;
		m_IsAppeared = false;
		m_IsNewGenerate = i_targetData.is_new;
		m_IsRequestDestroy = false;
		// Hidden until CoWaitGenerate places the box and OnLocationChanged finds the player in
		// range.
		m_DispObject.SetActive( false );

		// 出現までのコルーチンを開始
		StartCoroutine( CoWaitGenerate() );

		// 基底クラスの生成処理
		base.OnGenerate();
	}

	/// <summary>
	/// 削除関数
	/// </summary>
	public override void OnRemove()
	{
		// 基底クラスの削除関数
		base.OnRemove();
	}

	/// <summary>
	/// タッチされたときのイベント
	/// </summary>
	public override void OnTouch()
	{
		// 触れる条件を満たしているか？
		Vector3 i_targetPosition = OpsManager.instance.playerPosition;
		// Uses the same cfgCaptureRangeOps as IsAppear and IsLoss; a tap out of range only reaches
		// base.OnTouch.
		float distance = GetDistanceXZ( i_targetPosition );
		if( distance <= MasterDataManager.instance.cfgCaptureRangeOps )
		{
			// タッチ無効
			TouchManager.instance.isEnabledTouch = false;
			// Both are turned back on in OnDialogClosed, at the end of the claim paths.
			OpsManager.instance.isEnabledOperateCamera = false;

			// 取得アニメーション
			m_AnimCntl.Play( (int)AnimId.Tap, () => 
			{
				// チュートリアル中か検証
				CheckTutorial();
			});

			// SE
			if ( m_MatsuBoxData.type == (int)MboxType.Dtx ) { MapObjectManager.instance.PlaySe( SeId.OPS_TAP_MBOX_FOR_DTX ); }
			else { MapObjectManager.instance.PlaySe( SeId.OPS_TAP_MBOX ); }
		}

		// 基底クラス
		base.OnTouch();
	}

	/// <summary>
	/// チュートリアルの存在チェック
	/// </summary>
	private void CheckTutorial()
	{
		// 種類に応じてズーム条件を設定
		TutorialType tutType = TutorialType.None;
		// Any type other than Dtx, including AdMovie, uses the MatsuBox tutorial.
		if ( m_MatsuBoxData.type == (int)MboxType.Dtx ) { tutType = TutorialType.DTX; }
		else { tutType = TutorialType.MatsuBox; }

		// 実施の有無確認
		TutorialData tutData = GameDataManager.instance.GetTutorialData( (int)tutType );

		// 既に実施済み
		if ( tutData != null )
		{
			// 所持アイテム取得の実施
			CheckGetMbox();
		}
		// 未実施
		else
		{
			// タップ操作の保留
			m_IsHold = true;

			// チュートリアルの生成
			Tutorial tutObj = CommonObject.instance.CreateTutorial();
			tutObj.Init( true );

			// チュートリアルを開く
			tutObj.Open( tutType, 1, () =>
			{
				// 所持アイテム取得の実施
				CheckGetMbox();
			} );

		}
	}

	/// <summary>
	/// 松ボックスの取得チェック
	/// </summary>
	private void CheckGetMbox()
	{
		// 所持状況取得
		int haveNum = 0;
		int maxNum = 0;

		// 松の所持率
		if ( m_MatsuBoxData.type == (int)MboxType.Dtx ) 
		{
			// Dtx boxes count against owned boxes, the other types against held items; for example
			// 20 held with a cap of 20 fails the check below.
			haveNum = GameDataManager.instance.GetOwnMboxList().Count;
			maxNum = MasterDataManager.instance.cfgMaxOwnMboxNum;
		}
		// 一般アイテムの所持率
		else 
		{
			haveNum = GameDataManager.instance.GetHaveItemNum();
			maxNum = GameDataManager.instance.maxOwnItemNum;
		}

		// 所持数が最大値以上
		if( haveNum >= maxNum )
		{
			// 取得中断
			OpenFailedGetMboxDialog("アイテム所持上限を超えているため\n取得できませんでした");
			// The failure dialog's OK removes the box, and closing it restores input.
			return;
		}

		// 松宝て箱の場合は別処理
		if ( m_MatsuBoxData.type == (int)MboxType.AdMovie )
		{
			// 動画広告が再生可能でない
			if(!AdfurikunManager.instance.isPreparedMovieReward)
			{
				OpenFailedGetMboxDialog("再生できる広告動画がありませんでした");
				return;
			}
			else
			{
				// タップ操作の保留
				m_IsHold = true;

				// Ok/Canceleダイアログの作成
				SystemDialogOkCancel dialog = CommonObject.instance.CreateSystemDialogOkCancel();
				// onClosed is assigned inside each button handler, so what runs on close depends
				// on the button pressed.
				dialog.SetText("広告動画を再生しますか？");

				// 再生ボタン
				dialog.onOk = () => 
				{
					// BGM停止
					AudioManager.instance.StopBgm(0.0f);

					// 動画広告再生
					dialog.onClosed = () => {
						// The video starts only after the dialog has closed and the BGM has
						// stopped; OnPlayMovieReward resumes the BGM.
						AdfurikunManager.instance.PlayMovieReward(OnPlayMovieReward);
					};
				};

				// キャンセルボタン
				dialog.onCancel = () =>
				{
					// 当たり判定削除
					OnDialogOk();
					// Cancel removes the box as well as restoring input.
					dialog.onClosed = OnDialogClosed;
				};

				dialog.Open();
			}	
		}
		else {
			// 通信リクエスト
			RequestGetMbox();
		}
	}

	/// <summary>
	/// 動画広告再生結果通知
	/// </summary>
	/// <param name="result"></param>
	void OnPlayMovieReward(AdfurikunManager.MovieRewardResult result)
	{
		// BGM再開
		AudioManager.instance.PlayBgm(BgmId.OPS, 1.0f);

		// 終了結果に応じて処理送信
		switch (result)
		{
		// 完了
		case AdfurikunManager.MovieRewardResult.Completion:
			// サーバーリクエスト
			RequestGetMbox();
			// Only a completed video goes on to the server request.
			break;
		// キャンセル
		case AdfurikunManager.MovieRewardResult.Cancel:
			OpenFailedGetMboxDialog("広告動画の再生が中断されました");
			break;
		// エラーなど
		default:
			OpenFailedGetMboxDialog("広告動画の再生に失敗しました");
			break;
		}

	}

	/// <summary>
	/// 取得失敗ダイアログ表示
	/// </summary>
	void OpenFailedGetMboxDialog( string msg )
	{
		// 失敗ダイアログ
		SystemDialogOk dialog = CommonObject.instance.CreateSystemDialogOk();
		dialog.SetText( msg );
		dialog.onOk = OnDialogOk;
		dialog.onClosed = OnDialogClosed;
		dialog.Open();	
	}

	/// <summary>
	/// 取得リクエスト
	/// </summary>
	void RequestGetMbox()
	{		
		// ネットワークインジケータ表示
		NetworkIndicator.instance.Disp();
		
		//-----------------------------------
		// アイテムを獲得、もしくは移動中止として送信

		double latitude = OpsManager.instance.playerLatitude;
		// The player's current coordinates select the skill effect whose rise rate goes with the
		// request.
		double longitude = OpsManager.instance.playerLongitude;
		SkillEffectData skillEffect = GameDataManager.instance.CalcSkillEffect(latitude, longitude);

		// リクエスト作成
		ReqOpsGetMbox req = new ReqOpsGetMbox();
		req.target_mbox_id = m_ObjectId;
		req.rise_rate = skillEffect.mboxItemNumRiseRate;

		// Branches in order: items received, then a new box, else nothing to show.
		NetworkManager.instance.Request<ResOpsGetMbox>(
			"ops/get_mbox",
			req,
			(result, error, res) =>
			{
				//----------------
				// 結果受信
				
				// アイテム獲得演出開始
				if( res.own_items != null && res.own_items.Count > 0 )
				{
					// インジケータを終了してから演出を始める
					NetworkIndicator.instance.Undisp( () => 
					{
						// 付加数が最初のアイテムしか詰められていない
						List<OwnItemGetData> items = new List<OwnItemGetData>();
						// Item ids that appear once pass unchanged; for a repeated id, each entry
						// with num > 0 and sub_num 0 becomes a new entry whose last argument is
						// the sum of add_num over every entry with that id, and the other
						// duplicates are dropped.
						foreach( OwnItemGetData ownItemGet in res.own_items )
						{
							// 同一アイテムデータ数チェック
							List<OwnItemGetData> findItemGets = res.own_items.FindAll( x => x.item_id == ownItemGet.item_id ); 

							// 1つだけなら問題ない
							if( findItemGets.Count == 1 )
							{
								items.Add( ownItemGet );
							}
							// 複数かつ数がある
							else if( ownItemGet.num > 0 && ownItemGet.sub_num == 0 )
							{
								// 付加数を計算
								int sub = 0;
								foreach( OwnItemGetData findItemGet in findItemGets )
								{
									sub += findItemGet.add_num;
								}

								// 取得処理
								OwnItemGetData addItem = new OwnItemGetData( 0, ownItemGet.item_id, ownItemGet.num, sub );
								items.Add( addItem );
							}
						}

						// 獲得ウィンドウ表示
						ItemGetWindow dialog = CommonObject.instance.CreateSystemDialogItemGet();
						dialog.SetItems( items );
						dialog.SetText( "アイテムを入手しました！" );
						// OK removes the box; the onClosed below decides whether a present window
						// follows.
						dialog.onOk = OnDialogOk;

						// プレゼントの有無で挙動を分ける
						dialog.onClosed = 
							() => 
							{
								// プレゼント演出
								if(res.own_presents.Count > 0)
								{
									// The present window's own close calls OnDialogClosed, so
									// input is restored only after it.
									OnGetPresent(res.own_presents);
								}
								// それ以外
								else
								{
									OnDialogClosed();
								}
							};

						// ダイアログ外からタッチによる終了を許可
						dialog.closableByTapFrame = true;

						// 表示開始
						dialog.Open();

						// 獲得アイテムを反映
						GameDataManager.instance.SetOwnItemDataList( res.own_items, false );
					});
				}
				// 新しいボックス出現
				else if( res.own_mbox != null && res.own_mbox.id != 0 )
				{
					// インジケータを終了してから演出を始める
					NetworkIndicator.instance.Undisp( () => 
					{
						// 獲得ウィンドウ表示
						ItemGetWindow dialog = CommonObject.instance.CreateSystemDialogItemGet();
						// A new box received is shown alone, and any present is handled on close.
						dialog.SetMbox( res.own_mbox );
						dialog.SetText( "松ボックスを入手した" );
						dialog.onOk = OnDialogOk;

						// プレゼントの有無で挙動を分ける
						dialog.onClosed = 
							() => 
							{
								// プレゼント演出
								if(res.own_presents.Count > 0)
								{
									OnGetPresent(res.own_presents);
								}
								// それ以外
								else
								{
									OnDialogClosed();
								}
							};
						
						// ダイアログ外からタッチによる終了を許可
						dialog.closableByTapFrame = true;

						// 表示開始
						dialog.Open();

						// 松ボックスを反映
						GameDataManager.instance.SetOwnMboxData( res.own_mbox );
					});
				}
				// 取れるもの無し
				else
				{
					// インジケータ終了
					NetworkIndicator.instance.Undisp( OnDialogClosed );
				}
			});
	}

	/// <summary>
	/// 位置変更通知
	/// </summary>
	public override void OnLocationChanged()
	{
		// 未生成ならば以降の処理はスルー
		if ( !m_IsGenerate ){ return; }

		// 離れたときに消す
		Vector3 trgtPos = OpsManager.instance.playerPosition;
		float distance = GetDistanceXZ( trgtPos );

		// IsAppear is true only while hidden and in range, so this branch runs on the change from
		// hidden to shown.
		if( IsAppear( distance ) )
		{
			// マップから距離が遠すぎる場合
			if( !MapObjectManager.instance.IsEnablePosition( transform.position ) )
			{
				// リクエスト破棄の設定
				m_IsRequestDestroy = true;
				// Returns before base.OnLocationChanged.
				return;
			}
			// 表示
			else 
			{
				// オブジェクトを有効化
				m_DispObject.SetActive( true );

				// 初めて見えたならば出現アニメーション
				if( !m_IsAppeared )
				{
					// After leaving and returning to range, the box shows again without In.
					m_AnimCntl.Play( (int)AnimId.In );
					MapObjectManager.instance.PlaySe( SeId.OPS_APPEAR_MBOX );
				}

				// 表示済みフラグを設定
				m_IsAppear = true;
				m_IsAppeared = true;
			}
		}
		// 消す（チュートリアル一時停止中は消さない）
		if( IsLoss( distance ) && !m_IsHold )
		{
			// Example with range 50: 50 keeps it shown, 50.1 hides it.
			m_DispObject.SetActive( false );
			m_IsAppear = false;
		}

		base.OnLocationChanged();
	}

	/// <summary>
	/// リクエスト対象にの場合に呼び出される
	/// </summary>
	/// <param name="i_data">取得対象</param>
	public void OnRequestGetTargetsSameObjectId( OpsTargetMboxData i_data )
	{
		// 既存のデータはそのままに、問題ないデータだけ書き換える
		m_SurvivalTime = i_data.life_time;
		// m_CurrentTime is kept, so 30 s elapsed with a new life_time of 60 leaves 30 s. A new
		// appear_time restarts the countdown only if CoWaitGenerate is still looping.
		m_RestAppearTime = i_data.appear_time;
		m_IsNewGenerate = i_data.is_new;
	}

	///----------------------------
	// 演出に関する関数を纏めておく

	void OnDialogOk()
	{
		// 当たり判定削除
		MapObjectManager.instance.Remove( this );
	}

	/// <summary>
	/// Also refreshes the card counts shown in the UI.
	/// </summary>
	void OnDialogClosed()
	{
		// OK・キャンセルどちらのケースからも呼び出される
		TouchManager.instance.isEnabledTouch = true;
		OpsManager.instance.isEnabledOperateCamera = true;

		// カードのステータスダウンチェック
		OpsUIManager.instance.SetCardNum(
			GameDataManager.instance.cardNumG, 
			GameDataManager.instance.cardNumC, 
			GameDataManager.instance.cardNumP );

	}

	/// <summary>
	/// プレゼント演出
	/// </summary>
	void OnGetPresent( List<OwnPresentData> presents )
	{		
		// 送られたアイテムを獲得アイテムへ変換
		ItemGetWindow dialog = CommonObject.instance.CreateSystemDialogItemGet();
		List<OwnItemGetData> items = new List<OwnItemGetData>();
		foreach( OwnPresentData present in presents )
		{
			// A present's num is passed as both the count and the last argument.
			OwnItemGetData addItem = new OwnItemGetData( 0, present.item_id, present.num, present.num );
			items.Add( addItem );
		}

		// テキストを作成
		string text1 = "イベントアイテムを収集し";
		string text2 = "次のアイテムを入手しました！";
		string text3 = "プレゼントに送られます！";

		// 獲得アイテムウィンドウの初期化
		dialog.openSeId = SeId.GACHA_RESULT;	// 松ガチャのSEを流す
		// Set before Open so the window plays the gacha result sound.
		dialog.SetItems( items );
		dialog.SetText( text1 + "\n" + text2 + "\n" + text3 );
		dialog.onClosed = OnDialogClosed;
		dialog.closableByTapFrame = true;	// ダイアログ外のタッチによる終了を許可

		// ウィンドウ表示開始
		dialog.Open();

		// プレゼントのお知らせ表示情報を更新
		GameDataManager.instance.isNoticePresent = true;
		// Marks the present notice on the data and the UI, then refreshes the menu icon.
		OpsUIManager.instance.isDispNoticeIcon = true;
		OpsUIManager.instance.SetNoticeIconMenuWindow();
	}

	/// <summary>
	/// 表示条件を満たしているか？
	/// </summary>
	/// <returns></returns>
	bool IsAppear( float i_distanceToPlayer )
	{
		// 表示済み、表示中
		if( m_IsAppear || m_DispObject.activeSelf )
		{
			// Blocks a second In play while the box is already shown.
			return false;
		}

		// プレイヤーの位置からマップ上の距離でチェック
		if( i_distanceToPlayer > MasterDataManager.instance.cfgCaptureRangeOps )
		{
			return false;
		}

		// チュートリアル中でカメラ操作不可ならNG
		if( ( OpsManager.instance.isTutorialFirst || OpsManager.instance.isTutorialSecond ) && !OpsManager.instance.isEnabledOperateCamera )
		{
			// In the first or second tutorial, a locked camera stops the box from appearing.
			return false;
		}

		return true;
	}

	/// <summary>
	/// 非表示条件を満たしているか？
	/// </summary>
	/// <returns></returns>
	bool IsLoss( float i_distanceToPlayer )
	{
		// Only a shown box can be hidden.
		if( !m_IsAppear )
		{
			return false;
		}

		// プレイヤーの位置からマップ上の距離でチェック
		if( i_distanceToPlayer <= MasterDataManager.instance.cfgCaptureRangeOps )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// マテリアル設定
	/// </summary>
	public void SetMaterial( Material i_materialOrigin )
	{
		// Each box gets its own material copy; if m_DispObject itself has no Renderer, nothing is
		// set.
		Renderer rnd = m_DispObject.GetComponent<Renderer>();
		if( rnd != null )
		{
			rnd.material = GameObject.Instantiate( i_materialOrigin );
		}
	}

	/// <summary>
	/// パーティクルのマテリアル設定
	/// </summary>
	public void SetMaterialPtc( Material i_materialOrigin )
	{
		if( m_PtcRenderer != null )
		{
			// Same copy-per-box rule for the particle renderer.
			m_PtcRenderer.material = GameObject.Instantiate( i_materialOrigin );
		}
	}
	

	private IEnumerator CoWaitGenerate()
	{
		// With appear_time 0 or less the loop is skipped, and since a coroutine runs up to its
		// first yield at once, placement happens inside OnGenerate, before base.OnGenerate.
		while( m_RestAppearTime > 0.0f )
		{
			m_RestAppearTime -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		// 今の場所から設定した位置範囲に出現する
		Vector2 offset = (float)( MasterDataManager.instance.cfgCaptureRangeOps ) * Random.insideUnitCircle;
		float newPosX = ( OpsManager.instance.playerPosition.x + ( offset.x ) );
		float newPosZ = ( OpsManager.instance.playerPosition.z + ( offset.y ) );
		
		// 座標を設定
		transform.position = new Vector3( newPosX, 0, newPosZ );
		
		// Must be set before OnLocationChanged, which returns early while it is false.
		m_IsGenerate = true;
		
		// Runs the show check at once instead of waiting for the next location change.
		OnLocationChanged();
	}
}
