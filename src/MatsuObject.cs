/*
 * Drives one collectible map object through its life. OnGenerate resets state, hides and tints the
 * object, and starts two coroutines: one loads its texture, the other counts down the appear delay
 * and then places it. Whichever coroutine finishes last runs the first OnLocationChanged. From
 * then on, that method decides appearing, losing and entering or leaving capture range from the
 * player's ground distance. Once both are done, UpdateEveryFrame counts the lifetime, shows or
 * hides the object by camera distance and calls Billboard. Tapping it inside capture range either
 * offers the shop when no cards are left, or plays the tap animation and starts a battle.
 */
using UnityEngine;
using UnityEngine.Events;
using calvonor;
using soltazo;
using System.Collections;
using System.Collections.Generic;

public class MatsuObject : MapObject {

    // プレイヤーとのロストする距離
    public static readonly float PLAYER_LOSS_RANGE = 300.0f;

    // 色
    public static readonly Color DEFAULT_COLOR = new Color(1.0f, 1.0f, 1.0f);
    /// <summary>
    /// Silhouette strength used outside capture range; a discovered object inside range uses 0.
    /// </summary>
    public static readonly float SILHOUETTE_RATE = 0.9f;

    // アニメID
    public enum AnimId {
        InNormal,       // 出現
        InJiisiki,      // じいしき出現
        Tap,            // タップ
        CaptureSign,    // キャプチャ
        Idle,           // アイドル
    }
    // トリガー情報
    private static readonly AnimTriggerController.TriggerInfo[] s_TriggerInfo = new AnimTriggerController.TriggerInfo[] {
        new AnimTriggerController.TriggerInfo((int)AnimId.InNormal, Animator.StringToHash("In")),
        new AnimTriggerController.TriggerInfo((int)AnimId.InJiisiki, Animator.StringToHash("InJiisiki")),
        new AnimTriggerController.TriggerInfo((int)AnimId.Tap, Animator.StringToHash("Tap")),
        new AnimTriggerController.TriggerInfo((int)AnimId.CaptureSign, Animator.StringToHash("CaptureSign")),
        new AnimTriggerController.TriggerInfo((int)AnimId.Idle, Animator.StringToHash("Idle")),
    };

    // 松を表示しているオブジェクト
    [SerializeField]
    [Tooltip("松を表示しているオブジェクト")]
    private GameObject m_DispObject;
    // 出現するときのオブジェクト
    [Tooltip("出現するときのオブジェクト")]
    [SerializeField]
    private GameObject m_InObject;
    // エフェクトを表示しているオブジェクト
    [Tooltip("エフェクトを表示しているオブジェクト")]
    [SerializeField]
    private GameObject m_EffectObject;

    // 松の種類
    private MatsuType m_MatsuType = MatsuType.Oso;

    // 生成済みか
    private bool m_IsGenerate;  
    // テクスチャを読み込み済みか
    private bool m_IsLoadedTexture;
    // キャプチャ範囲内か
    private bool m_IsCapture;
    // 出現中か
    private bool m_IsAppear;
    // 出現したか
    private bool m_IsAppeared;
    // 発見しているか
    private bool m_IsDiscovery;
    // あたらしく出現したか
    private bool m_IsNewGenerate;
    // 松データ
    private MatsuData m_MatsuData;
    // アニメコントローラ
    private AnimTriggerController m_AnimCntl;
    // 各オブジェクトの Renderer
    private Renderer m_DispObjectRenderer;
    private Renderer m_InObjectRenderer;
    // ターゲットを管理するためのタイプ
    private int m_TargetType;
    // プレイヤーとの距離（Debug 用）
    public float m_DistanceToPlayer;
    // カメラとの距離（Debug）
    public float m_DistanceToCamera;

    // オブジェクト種別
    public override Type mapObjectType {
        get { return MapObject.Type.Matsu; }
    }

    //
    // マスターデータの「asset_types」タイプ × 100 が入ります
    //
    public override int targetType {
        // Compared with 1 and 3 below. It is also stored with the selection and position data, so
        // records with the same id but a different type stay apart.
        get { return m_TargetType; }
    }

    // 生成済みか
    public bool isGenerate { get { return m_IsGenerate; } }
    // じいしきかカメラ範囲内か
    public bool isGenerateJiisiki { get { return m_TargetType == 3; } }
    // OPS範囲内か
    public bool isGenerateOps { get { return m_TargetType == 1; } }


    // キャプチャ可能か
    public bool isWithinCaptureRange { get { return m_IsGenerate && m_IsCapture; } }

    // 低レアリティか
    public bool isLowRarity {
        get {
            // With no data yet, both rarity checks give false, so the object counts as neither low
            // nor high.
            if ( m_MatsuData == null ) return false;
            return (m_MatsuData.rarity == (int)MatsuRarity.Mob) || (m_MatsuData.rarity == (int)MatsuRarity.SuperMob);
        }
    }

    // 高レアリティか
    public bool isHighwRarity {
        get {
            if ( m_MatsuData == null ) return false;
            return (m_MatsuData.rarity == (int)MatsuRarity.Star) || (m_MatsuData.rarity == (int)MatsuRarity.Limited);
        }
    }

    // デバッグテキスト
    public string debugText {
        get {
            // The remaining appear time is truncated, so 4.7 shows as 4.
            return "id:" + m_MatsuData.id + " time:" + (int)m_RestAppearTime 
                + ( m_IsNewGenerate ? " new" : string.Empty );
        }
    }



    //------------------------------------------------------.
    //  基底.
    //------------------------------------------------------.

    //
    // 初期化.
    //
    //
    public override void Initialize() {
        
        // マップのソーティングレイヤ名に合わせる
        foreach (var r in GetComponentsInChildren<Renderer>()) {
            r.sortingLayerName = MapObject.SORTING_LAYER_NAME;
        }

        // Adds a new AnimTriggerController on each call, bound to this object's Animator with the
        // five trigger hashes.
        m_AnimCntl = gameObject.AddComponent<AnimTriggerController>();
        m_AnimCntl.Setup(gameObject.GetComponent<Animator>(), s_TriggerInfo);

        m_DispObjectRenderer = m_DispObject.GetComponentInChildren<Renderer>();
        // Stays hidden until CoLoadTexture assigns the texture and turns it back on.
        m_DispObjectRenderer.enabled = false;
        m_InObjectRenderer = m_InObject.GetComponentInChildren<Renderer>();

        base.Initialize();
    }


    //
    // 更新処理.
    //
    //
    public override void UpdateEveryFrame() {
        // 生成中は処理しない
        if ( !m_IsGenerate ) { return; }

        // テクスチャを読み込んでない
        if ( !m_IsLoadedTexture ) { return; }

        // プレイヤーからの距離取得
        m_DistanceToPlayer = GetDistanceXZ( SingletonMono<OpsManager>.instance.playerPosition );
        // The camera distance uses all three axes, while the player distance ignores height.
        m_DistanceToCamera = GetDistanceXYZ( Camera.main.transform.position );

        // 寿命がある
        if ( isEnableTimeLimit ) {
            // Because of the early returns above, lifetime counts only frames after generation and
            // texture load. Reaching m_SurvivalTime flags removal instead of destroying the object
            // here.
            m_CurrentTime += Time.deltaTime;
            if ( m_CurrentTime >= m_SurvivalTime ) {
                m_IsRequestDestroy = true;
            }
        }

        // カメラ距離で出現
        if ( SingletonMono<OpsManager>.instance.isEnableLocationServices ) {
            // Camera-based showing and hiding applies only while location services are on, and
            // only after the object has appeared.
            Vector3 cameraPos = Camera.main.transform.position;
            float distance = GetDistanceXYZ( cameraPos );
            // Shows when the camera is at least cameraDistanceDisp away and hides when it is at
            // most cameraDistanceHide away. Bringing the camera close hides the object, and moving
            // it back out shows it again.
            if ( IsDispCameraDistance( distance ) ) {
                Disp();
            }
            if ( IsHideCameraDistance( distance ) ) {
                Hide();
            }
        }

        // ビルボード
        Billboard();
    }


    //
    // 生成時.
    //
    //
    public override void OnGenerate() {
    }

    //
    // 生成時.
    //
    //
    public void OnGenerate( MatsuData i_data, OpsTargetMatsuData i_targetData ) {

        // Initialize must come first because Hide and the color setters below use the renderers it
        // looks up.
        Initialize();

        m_MatsuData = i_data;
        m_ObjectId = i_targetData.id;
        m_MatsuType = (MatsuType)i_data.type;
        m_CurrentTime = 0.0f;
        m_SurvivalTime = i_targetData.life_time;

        // 初期化
        m_IsGenerate = false;
        m_IsLoadedTexture = false;
        m_IsCapture = false;
        m_IsAppear = false;
        m_IsAppeared = false;
        m_IsNewGenerate = i_targetData.is_new;
        m_IsRequestDestroy = false;

        // ターゲットによってタイプが違うので保持しておく
        m_TargetType = i_targetData.type;

        // 最初の1体で出現時間が15秒を超える場合は0-15秒に短縮する
        bool isRandomizeAppearTime = SingletonMono<MapObjectManager>.instance.GetCount( MapObject.Type.Matsu ) == 0
                && i_targetData.appear_time > 15;
        // Only the first object of this type with a delay over 15 is shortened. Random.Range with
        // int arguments excludes the maximum, so the delay becomes a whole number from 0 to 14.
        // For example, a first object with delay 40 might wait 9, while a second one waits the
        // full 40.
        if ( isRandomizeAppearTime ) {
            m_RestAppearTime = Random.Range( 0, 15 );
        } else {
            m_RestAppearTime = i_targetData.appear_time;
        }

        // 発見状態
        OwnMatsuData ownmatsu = Singleton<GameDataManager>.instance.GetOwnMatsuDataFromMatsuId( i_data.id );
        // Counts as discovered only when an owned record exists with rank above 0.
        m_IsDiscovery = ownmatsu != null && ownmatsu.rank > 0 ? true : false;

        // 非表示
        Hide();

        // 色
        Color color = SingletonMono<CommonObject>.instance.GetMatsuBaseColor( (MatsuType)m_MatsuData.type );
        // Starts as a tinted silhouette at rate 0.9; the appearing object gets the plain tint.
        SetColorDispObject( color, SILHOUETTE_RATE );
        SetColorInObject( color );

        // 松のテクスチャ
        StartCoroutine( CoLoadTexture( i_data.id ) );

        // 生成終了待ち
        StartCoroutine( CoWaitGenerate() );

        // When the appear delay is 0 or below, CoWaitGenerate never yields. In that case the
        // position is already set and m_IsGenerate already true by this line.
        base.OnGenerate();
    }



    //
    // 破棄時.
    //
    //
    protected override void OnDestroy() {

        // Unloads only when the load finished, which keeps loads and unloads paired per id.
        if ( m_IsLoadedTexture ) {
            ResourceUtility.UnloadMatsuTextureM( m_MatsuData.id );
        }

        base.OnDestroy();
    }


    //
    // 削除時.
    //
    //
    public override void OnRemove() {
        base.OnRemove();
    }


    //
    // タッチされた時.
    //
    //
    public override void OnTouch() {

        // キャプチャ可能か
        if ( m_IsCapture ) {

            // True only when all three card counts are zero.
            bool isCardNothing = ( Singleton<GameDataManager>.instance.cardNumG == 0 
            && Singleton<GameDataManager>.instance.cardNumC == 0 && Singleton<GameDataManager>.instance.cardNumP == 0 );

            if( isCardNothing ) {
                SystemDialogOkCancel dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOkCancel();
                dialog.SetText( "じゃんけんカードがありません。\n\n" + "ショップへ移動しますか？" );
                // OK stores Ops in nextSceneIdShop, fades to black and loads the shop scene in the
                // fade callback.
                dialog.onOk = () => {
                    SingletonMono<OpsManager>.instance.SetSceneChangeSetting();
                    Singleton<GameDataManager>.instance.nextSceneIdShop = SceneId.Ops;
                    SingletonMono<FadeManager>.instance.Play(FadeManager.Type.BLACK_OUT, () => {
			            SingletonMono<SceneManager>.instance.LoadScene(SceneId.Shop, false );
                    } );
                };
                // Closing the dialog turns back on the touch and camera control that are turned
                // off below.
                dialog.onClosed = () => {
                    SingletonMono<TouchManager>.instance.isEnabledTouch = true;
                    SingletonMono<OpsManager>.instance.isEnabledOperateCamera = true;               
                };
            }
            else {
                // The target id and type are stored only when the tap animation's callback runs,
                // and the battle starts from this object's transform. Touch and camera stay off on
                // this path.
                m_AnimCntl.Play( (int)AnimId.Tap, () => {
                    Singleton<GameDataManager>.instance.selectMatsuTargetId = m_ObjectId;
                    Singleton<GameDataManager>.instance.selectMatsuTargetType = m_TargetType;
                    SingletonMono<OpsManager>.instance.GotoBattle( transform );
                } );
            }

            // Runs right after either branch starts, so input is off before the dialog closes or
            // the animation ends.
            SingletonMono<TouchManager>.instance.isEnabledTouch = false;
            SingletonMono<OpsManager>.instance.isEnabledOperateCamera = false;
        }

        base.OnTouch();
    }



    //
    // 位置情報更新時.
    //
    public override void OnLocationChanged() {
        // Location updates are ignored before generation and texture load; the coroutines call
        // this again once both are done.
        if ( !m_IsGenerate ) return;
        // テクスチャを読み込んでない
        if ( !m_IsLoadedTexture ) { return; }

        Vector3 playerPos = SingletonMono<OpsManager>.instance.playerPosition;

        // プレイヤーへの距離更新
        float distanceToPlayer = GetDistanceXZ( playerPos );

        // 出現処理
        if ( IsAppear( distanceToPlayer ) ) {
            // 出現できない位置なら破棄
            if ( !SingletonMono<MapObjectManager>.instance.IsEnablePosition( transform.position ) ) {
                // A position the manager rejects is flagged for removal, and the loss and capture
                // checks are skipped.
                m_IsRequestDestroy = true;
                return;
            }

            Disp();
            // The entry animation and sound play only on the first appearance; reappearing after a
            // loss only shows the objects again.
            if ( !m_IsAppeared ) {
                var id = isGenerateJiisiki ? AnimId.InJiisiki : AnimId.InNormal;
                m_AnimCntl.Play( (int)id );
 
                // 発見のSE
                SingletonMono<MapObjectManager>.instance.PlaySe( SeId.OPS_APPEAR_MATSU );
            }

            m_IsAppear = true;
            m_IsAppeared = true;
        }

        // ロスト処理
        if ( IsLoss( distanceToPlayer ) ) {
            // Clears m_IsAppear but leaves m_IsAppeared set, so the next appearance is silent.
            Hide();
            m_IsAppear = false;
        }

        // 表示中
        if ( m_DispObject.activeSelf ) {
            // OPSのキャプチャ範囲内
            if ( !m_IsCapture && distanceToPlayer <= Singleton<MasterDataManager>.instance.cfgCaptureRangeOps ) {
                // 振動
                if ( m_IsNewGenerate && SingletonMono<OpsManager>.instance.isEnableOps
                    && Singleton<GameDataManager>.instance.GetOptionSettingData().Vibration ) {
                    // Vibrates only for objects marked new, with the feature enabled and the
                    // user's vibration option on.
                    Handheld.Vibrate();
                }

                // キャプチャにて発見状態を上書きする
                if ( m_IsDiscovery ) {
                    // The default parameter gives silhouette rate 0, so a discovered object shows
                    // plainly while undiscovered ones keep the silhouette.
                    SetColorDispObject( DEFAULT_COLOR );
                }

                // キャプチャ関連
                m_AnimCntl.PlayAdd( (int)AnimId.CaptureSign, null, () => m_IsCapture );
                // The delegate reads m_IsCapture when invoked, not now, so it sees the true value
                // set on the next line.
                SingletonMono<MapObjectManager>.instance.PlaySe( SeId.COMMON_CAPTURE_SIGNE );
                m_IsCapture = true;
            }

            // キャプチャ範囲外
            if ( m_IsCapture && distanceToPlayer > Singleton<MasterDataManager>.instance.cfgCaptureRangeOps ) { 
                // Leaving range restores the base tint at silhouette rate 0.9 and the idle
                // animation, whether the object is discovered or not.
                SetColorDispObject( SingletonMono<CommonObject>.instance.GetMatsuBaseColor( (MatsuType)m_MatsuData.type ), SILHOUETTE_RATE );
                m_AnimCntl.Play( (int)AnimId.Idle );
                m_IsCapture = false;
            }
        }

        base.OnLocationChanged();
    }


    public void OnRequestGetTargetsSameObjectId( OpsTargetMatsuData i_data ) {
        // Refreshes timing and type from a newer record with the same id, leaving m_CurrentTime
        // and the stored position as they are. A new appear time has effect only while
        // CoWaitGenerate is still counting down.
        m_SurvivalTime = i_data.life_time;
        m_RestAppearTime = i_data.appear_time;
        m_IsNewGenerate = i_data.is_new;
        m_TargetType = i_data.type;
    }



    //
    // 出現すべきか.
    //
    // <retval> true  : 出現させる
    // <retval> false : 出現させない
    //
    private bool IsAppear( float i_distanceToPlayer ) {

        // Objects that have already appeared or are visible never trigger appearance again.
        if ( m_IsAppear || m_DispObject.activeSelf ) return false;

        // 出現範囲外
        if ( isLowRarity
            && i_distanceToPlayer > m_MatsuData.appear_range ) {
            // Only low rarities have a distance limit. For example, with appear_range 50 a
            // low-rarity object 60 away waits, while any other rarity appears at any distance.
            return false;
        }

        // Outside both tutorial phases it appears; during either phase it appears only while
        // camera control is enabled.
        return ( !SingletonMono<OpsManager>.instance.isTutorialFirst && !SingletonMono<OpsManager>.instance.isTutorialSecond )
            || SingletonMono<OpsManager>.instance.isEnabledOperateCamera;
    }


    //
    // プレイヤーへの距離によってロストする処理.
    //
    private bool IsLoss( float i_distanceToPlayer ) {

        if ( !m_IsAppear || !m_DispObject.activeSelf ) return false;

        // 300m
        if ( isLowRarity ) {
            float lossRange = PLAYER_LOSS_RANGE;
            // A low-rarity object under 300 away stays; at 300 or more it goes on to the checks
            // below.
            if ( i_distanceToPlayer < lossRange ) return false;
        }

        // 高レアリティはロストしない
        if ( isHighwRarity ) return false;

        // Reached by low rarities at 300 or more and by any rarity that is neither low nor high.
        // Those are lost on every check once visible.
        return true;
    }



    //
    // カメラの距離によって表示.
    //
    private bool IsDispCameraDistance( float i_distanceToCamera ) {
        
        // Only an object that has appeared and is currently hidden can be shown.
        if ( !m_IsAppear || m_DispObject.activeSelf ) return false;

        return i_distanceToCamera >= SingletonMono<MapObjectManager>.instance.cameraDistanceDisp;
    }


    //
    // カメラの距離によって非表示.
    //
    private bool IsHideCameraDistance( float i_distanceToCamera ) {

        // Only an object that has appeared and is visible can be hidden.
        if ( !m_IsAppear || !m_DispObject.activeSelf ) return false;

        return i_distanceToCamera <= SingletonMono<MapObjectManager>.instance.cameraDistanceHide;
    }



    //
    // ディスプレイオブジェクトに色を設定する.
    //
    private void SetColorDispObject( Color i_color, float silhouetteRate = 0.0f ) {
        // Renderer.material gives this renderer its own material copy, so the tint and
        // _SilhouetteRate change only this object.
        m_DispObjectRenderer.material.color = i_color;
        m_DispObjectRenderer.material.SetFloat( "_SilhouetteRate", silhouetteRate );
    }


    //
    // インオブジェクトに色を設定する.
    //
    private void SetColorInObject( Color i_color ) { 
        m_InObjectRenderer.material.color = i_color;
    }



    //
    // 表示.
    //
    private void Disp() {
        // The appearing object is never toggled here; only the display and effect objects are.
        m_DispObject.SetActive( true );
        m_EffectObject.SetActive( true );
    }


    //
    // 非表示.
    //
    private void Hide() {
        m_DispObject.SetActive( false );
        m_EffectObject.SetActive( false );
    }



    //------------------------------------------------------.
    //  テクスチャ管理.
    //------------------------------------------------------.

    //
    // テクスチャを非同期で読み込む.
    //
    private IEnumerator CoLoadTexture( int i_matsuId ) {

        var operation = ResourceUtility.LoadMatsuTextureM( i_matsuId );
        // Waits for the load operation to finish before reading the texture.
        yield return operation;

        Texture loadedTexture = operation.GetAsset<Texture>();
        m_DispObjectRenderer.material.mainTexture = loadedTexture;
        m_DispObjectRenderer.enabled = true;
        // The flag is set only after the texture is in place, which keeps UpdateEveryFrame and
        // OnLocationChanged from running against an empty display.
        m_IsLoadedTexture = true;

        // 生成済みなら位置情報更新処理を行う
        if ( m_IsGenerate ) {
            // If generation already finished, this load was the last step, so the first location
            // update runs here.
            OnLocationChanged();
        }
    }



    //------------------------------------------------------.
    //  生成コントロール.
    //------------------------------------------------------.

    //
    // 生成できるまで待つ.
    //
    private IEnumerator CoWaitGenerate() {
        // 生成待ち
        while ( m_RestAppearTime > 0.0f ) {
            // Counts down by frame time, yielding at the end of each frame.
            // OnRequestGetTargetsSameObjectId can replace m_RestAppearTime while this loops.
            m_RestAppearTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // 生成位置を決定する
        SetGeneratePosition();
        // The position is chosen before m_IsGenerate is set, so the first location update measures
        // from the final spot.
        SaveGeneratePosition();

        // 生成する
        m_IsGenerate = true;

        // テクスチャ読み込み済みなら位置情報更新処理を行う
        if ( m_IsLoadedTexture ) {
            // Mirrors CoLoadTexture: whichever finishes second triggers the first location update.
            OnLocationChanged();
        }
    }


    //
    // 保存されている生成位置データを取得する.
    //
    protected override OpsTargetPositionData GetOpsTargetPositionData() {
        List<OpsTargetPositionData> opsPosiList = GetOpsTargetPositionDataList();
        if ( opsPosiList != null ) {
            // Matches on both id and type; Find returns null when nothing matches, with no
            // fallback to the base lookup.
            return opsPosiList.Find( p => p.targetId == m_ObjectId && p.targetType == m_TargetType );
        }
        // Only a null list falls back to the base implementation.
        return base.GetOpsTargetPositionData();
    }


    //
    // 生成位置を決める.
    //
    protected override void SetGeneratePosition() {

        // OPS範囲の低レアリティ
        if ( isLowRarity && isGenerateOps ) {
            // Only low-rarity objects of target type 1 are placed here. Every other case leaves
            // the position to the base implementation, which is called in all cases.
            float lat, lon;
            if ( IsLoadPosition( out lat, out lon ) ) {
                // 保存されている位置
                transform.position = GPSEncoder.GPSToUCS( lat, lon );
            } else {
                // プレイヤーの周囲にランダム
                float range = SingletonMono<OpsManager>.instance.isTutorialFirst ? MapObjectRequester.REQUEST_DISTANCE_TUTORIAL : m_MatsuData.appear_range;
                // insideUnitCircle returns a point within radius 1. With range 100, a sample of
                // (0.3, -0.5) places the object 30 along x and 50 back along z from the player, at
                // height 0.
                Vector2 offset = range * Random.insideUnitCircle;
                Vector3 playerPos = SingletonMono<OpsManager>.instance.playerPosition;
                float x = playerPos.x + offset.x;
                float z = SingletonMono<OpsManager>.instance.playerPosition.z + offset.y;
                transform.position = new Vector3( x, 0.0f, z );
            }
        }

        base.SetGeneratePosition();
    }


    //
    // 生成位置を保存す.
    //
    protected override void SaveGeneratePosition() {

        List<OpsTargetPositionData> opsPosiList = GetOpsTargetPositionDataList();
        if ( opsPosiList != null ) {
            OpsTargetPositionData data = GetOpsTargetPositionData();
            // Saves only when no record exists, so a stored position is never overwritten.
            if ( data == null ) {
                // Converts the world position back to latitude and longitude so the position can
                // be loaded again later.
                Vector2 latlon = GPSEncoder.USCToGPS( transform.position );

                data = new OpsTargetPositionData();
                data.targetId = m_ObjectId;
                data.targetType = m_TargetType;
                data.lat = latlon.x;
                data.lon = latlon.y;

                opsPosiList.Add( data );
                SetOpsTargetPositionDataList( opsPosiList );

                // Writes the whole position data set each time a record is added.
                Singleton<GameDataManager>.instance.SaveOpsPositionData( Singleton<GameDataManager>.instance.opsPositionData );
            }
        }
    }


    //
    // 生成位置を消す.
    //
    protected override void DeleteGeneratePosition() {

        List<OpsTargetPositionData> opsPosiList = GetOpsTargetPositionDataList();
        if ( opsPosiList != null ) {
            OpsTargetPositionData data = GetOpsTargetPositionData();
            // Removes and saves only when a matching record exists; a missing record leaves
            // storage untouched.
            if ( data != null ) {
                opsPosiList.Remove( data );
                SetOpsTargetPositionDataList( opsPosiList );

                Singleton<GameDataManager>.instance.SaveOpsPositionData( Singleton<GameDataManager>.instance.opsPositionData );
            }
        }
    }

}
