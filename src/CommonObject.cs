/*
 * Acts as the app's persistent root object. On singleton initialization it survives scene loads,
 * fixes the frame rate and caches the plain singleton managers. It then gives the network manager
 * its base URL, a response checker and per-API attributes, creates the manager prefabs and
 * registers audio. Every frame it drives the network, asset bundle and resource managers. Each
 * network response passes through CheckNetworkResponse: it either goes through, is marked
 * unrecoverable, or cancels all requests and opens an error dialog whose OK fades back to the
 * title scene. It also builds dialogs and photo objects from prefabs and maps MatsuType values to
 * inspector-set colors.
 */
using UnityEngine;
using calvonor;
using soltazo;


/// <summary>
/// 唯一のシングルトンオブジェクト
/// </summary>
public class CommonObject : SingletonMono<CommonObject>
{
// Editor Parametrs

	[SerializeField]
	[Tooltip("OKのみシステムダイアログプレハブ")]
	private SystemDialogOk m_SystemDialogOkPrefab = null;

	/// <summary>
	/// Each Create* method below gives back a fresh Instantiate clone of one of these prefabs. The
	/// caller owns that instance and must open and destroy it; nothing here keeps a reference.
	/// </summary>
	[SerializeField]
    [Tooltip("OKとCancelのシステムダイアログプレハブ")]
    private SystemDialogOkCancel m_SystemDialogOkCancelPrefab = null;

	[SerializeField]
    [Tooltip("エラーシステムダイアログプレハブ")]
    private SystemDialogError m_SystemDialogErrorPrefab = null;

	[SerializeField]
    [Tooltip("アイテム取得ダイアログプレハブ")]
    private ItemGetWindow m_SystemDialogItemGetPrefab = null;

	[SerializeField]
    [Tooltip("店舗情報ダイアログプレハブ")]
    private UIStoreInfoWindow m_StoreInfoDialogPrefab = null;
	
	[SerializeField]
    [Tooltip("写真撮影のプレハブ")]
    private  PhotoShoot m_PhotoShootPrefab = null;

	[SerializeField]
    [Tooltip("写真撮影終了確認ダイアログプレハブ")]
    private  PhotoShootDialogEnd m_PhotoShootDialogEndPrefab = null;

	[SerializeField]
    [Tooltip("写真保存確認ダイアログプレハブ")]
    private  PhotoShootDialogSave m_PhotoShootDialogSavePrefab = null;
		
	/// <summary>
	/// The six colors below are read only by GetMatsuBaseColor, one per MatsuType case.
	/// </summary>
	[SerializeField]
    [Tooltip("おそ松基本カラー")]
    private Color m_BaseColorOso;
	
	[SerializeField]
    [Tooltip("カラ松基本カラー")]
    private Color m_BaseColorKar;

	[SerializeField]
    [Tooltip("チョロ松基本カラー")]
    private Color m_BaseColorCho;

	[SerializeField]
    [Tooltip("一松基本カラー")]
    private Color m_BaseColorIch;

	[SerializeField]
    [Tooltip("十四松基本カラー")]
    private Color m_BaseColorJyu;
    
	[SerializeField]
    [Tooltip("トド松基本カラー")]
    private Color m_BaseColorTod;

	[SerializeField]
    [Tooltip("チュートリアルのプレハブ")]
    private Tutorial m_TutorialPrefab = null;

	[SerializeField]
	[Tooltip("シーンマネージャプレハブ")]
	private SceneManager m_SceneManagerPrefab = null;

	[SerializeField]
	[Tooltip("オーディオマネージャプレハブ")]
	private AudioManager m_AudioManagerPrefab = null;

	[SerializeField]
	[Tooltip("フェードマネージャプレハブ")]
	private FadeManager m_FadeManagerPrefab = null;

	[SerializeField]
	[Tooltip("フッターマネージャプレハブ")]
	private FooterManager m_FooterManagerPrefab = null;

	[SerializeField]
	[Tooltip("ウェブビューマネージャプレハブ")]
	private WebviewManager m_WebviewManagerPrefab = null;

	[SerializeField]
	[Tooltip("移動速度マネージャプレハブ")]
	private MoveSpeedManager m_MoveSpeedManagerPrefab = null;

	[SerializeField]
	[Tooltip("アドフリくんマネージャプレハブ")]
	private AdfurikunManager m_AdfurikunManagerPrefab = null;

	[SerializeField]
	[Tooltip("プッシュ通知マネージャプレハブ")]
	private PushNotificationManager m_PushNotificationManagerPrefab = null;

	[SerializeField]
	[Tooltip("ネットワークインジケータプレハブ")]
	private NetworkIndicator m_NetworkIndicatorPrefab = null;

	[SerializeField]
	[Tooltip("デバッグパラメタ表示")]
	private DebugParamView m_DebugParamViewPrefab = null;

	/// <summary>
	/// Read once in InitializeSingleton, so changing it at runtime after startup has no effect.
	/// </summary>
	[SerializeField]
	[Tooltip("デバッグパラメタ表示を作成するかどうか")]
	private bool m_IsCreateDebugParamView = false;



    /// <summary>
    /// These stay null until InitializeSingleton assigns them, so Update and InitApiAttribute
    /// depend on that initialization having run first.
    /// </summary>
    private NetworkManager         m_NetworkManager        = null;
    private AssetBundles.AssetBundleManager     m_AssetBundleManager    = null;
    private ResourceManager        m_ResourceManager       = null;
    private PurchaseManager     m_PurchaseManager	= null;
	private GpsManager			m_GpsManager		= null;

    private bool isResume1st = true;

// Public Interfaces

    public SystemDialogOk CreateSystemDialogOk()
    {
        return GameObject.Instantiate( m_SystemDialogOkPrefab );
    }

    public SystemDialogOkCancel CreateSystemDialogOkCancel()
    {
        return GameObject.Instantiate( m_SystemDialogOkCancelPrefab );
    }

	public SystemDialogError CreateSystemDialogError()
	{
		return GameObject.Instantiate( m_SystemDialogErrorPrefab );
	}

    public ItemGetWindow CreateSystemDialogItemGet()
    {
		return GameObject.Instantiate( m_SystemDialogItemGetPrefab );
    }

	public UIStoreInfoWindow CreateStoreInfoDialog()
	{
		return GameObject.Instantiate( m_StoreInfoDialogPrefab );
	}

    /// <summary>
    /// APIの属性を設定
    /// </summary>
    private void InitApiAttribute()
    {
	// Boot and user registration endpoints are marked with the SSL attribute. Each call tags one
	// API path string with one NetworkManager attribute constant.
	m_NetworkManager.SetApiAttribute("boot/select_server",      NetworkManager.ATTR_SSL);
	m_NetworkManager.SetApiAttribute("boot/get_version",      	NetworkManager.ATTR_SSL);
	m_NetworkManager.SetApiAttribute("user/register_new_user",  NetworkManager.ATTR_SSL);
	m_NetworkManager.SetApiAttribute("user/get_player_id",      NetworkManager.ATTR_SSL);

	// C2S制御を実施するRequestを記述する.
	m_NetworkManager.SetApiAttribute("jbattle/finish",			NetworkManager.ATTR_PROTECT_C2S);
	m_NetworkManager.SetApiAttribute("monetize/buy_product",	NetworkManager.ATTR_POST);

	// S2C制御を実施するRequestを記述する.
	m_NetworkManager.SetApiAttribute("player/get_status",		NetworkManager.ATTR_PROTECT_S2C);
	m_NetworkManager.SetApiAttribute("master/data/master_info", NetworkManager.ATTR_PROTECT_S2C);
	// Gives every master table its own S2C-protected endpoint. A table named X in
	// MASTER_TABLE_NAME_LIST yields the path "master/data/X", so a new table needs only a list
	// entry.
	foreach(var table in MasterDataManager.MASTER_TABLE_NAME_LIST) 
	{
		m_NetworkManager.SetApiAttribute("master/data/"+table, NetworkManager.ATTR_PROTECT_S2C);
	}
    }

    /// <summary>
    /// APIの動作確認
    /// </summary>
    private NetworkOperationCheckResponseResult CheckNetworkResponse( NetworkClient.Result result, int httpStatusCode, string error, ResBase res )
    {
		// A Dispose result is reported as unrecoverable without building any dialog or message.
		if( result == NetworkClient.Result.Dispose )
		{
			return NetworkOperationCheckResponseResult.Unrecoverable;
		}

		// A null dialog means there is nothing to show: either there is no error or the server
		// code is in RECOVERIABLE_API_CODE. Both cases go back to the caller as Ok, so the caller
		// must inspect err_no itself.
		var dialog = CreateNetworkErrorDialog( result, httpStatusCode, error, res );
		if( dialog == null )
		{
			return NetworkOperationCheckResponseResult.Ok;
		}

		// All pending requests are dropped and the indicator is hidden before the dialog opens, so
		// no other request keeps running behind the error screen.
		m_NetworkManager.DisposeAll();
		NetworkIndicator.instance.Undisp( null );
		dialog.Open();

		return NetworkOperationCheckResponseResult.Unrecoverable;
    }

    /// <summary>
    /// 通信エラーダイアログを作る
    /// </summary>
    private SystemDialogError CreateNetworkErrorDialog( NetworkClient.Result result, int httpStatusCode, string error, ResBase res )
    {
		// The version check runs only when the transport succeeded and a body exists. It takes
		// priority over the message mapping and returns its own store-update dialog.
		if( result == NetworkClient.Result.Success && res != null )
		{
			if( res.err_no == NetworkCode.API_CODE_VERSION )
			{
				return CreateVersionErrorDialog();
			}
		}

		string message = GetNetworkErrorMessage( result, httpStatusCode, error, res );
		if( message == null )
		{
			return null;
		}

		var dialog = CreateSystemDialogError();

		dialog.SetText( message );
		// OK on any generic network error dialog leads to ReturnToTitle.
		dialog.onOk = ReturnToTitle;

		return dialog;
	}

	string GetNetworkErrorMessage( NetworkClient.Result result, int httpStatusCode, string error, ResBase res )
	{
		// Returning null here is the sole signal for no error. It is what makes
		// CheckNetworkResponse return Ok.
		if( result == NetworkClient.Result.Success && res != null && res.err_no == 0 )
		{
			// エラーなし
			return null;
		}

		string mainMessage = "通信エラーが発生しました\n";
		string subMessage = string.Empty;

		// A transport failure while the device reports no reachability gets a short message with
		// no error code. Otherwise the HTTP status becomes the sub message. For example, status
		// 500 ends as "通信エラーが発生しました\n", then "エラーコード : 500\n", then "タイトルに戻ります", with a debug line
		// before the code in debug builds.
		if( result == NetworkClient.Result.Failure )
		{
			if( Application.internetReachability == NetworkReachability.NotReachable ) 
			{
				mainMessage = "通信環境の良い所でプレイしてください\n\nタイトルに戻ります";
				return mainMessage;
			}

			subMessage = "エラーコード : " + httpStatusCode;
		}
		else if( result == NetworkClient.Result.Timeout )
		{
			// Timeouts return a fixed message early, so they are neither logged nor given an error
			// code.
			mainMessage = "通信がタイムアウトしました\n通信環境の良い所でプレイしてください\n\nタイトルに戻ります";
			return mainMessage;
		}
		else if( res == null )
		{
			// Reached when the result is not Failure or Timeout but no response body was parsed.
			mainMessage = "データが正しく取得できませんでした\n通信環境の良い所でプレイしてください\n\nタイトルに戻ります";
			return mainMessage;
		}
		else if( res.err_no == NetworkCode.API_CODE_MAINTENANCE )
		{
			// The maintenance text is taken from the server's err_msg rather than a local string.
			mainMessage = res.err_msg + "\n\nタイトルに戻ります";
			return mainMessage;
		}
		else if( CheckRecoveriableApiCode( res.err_no ) )
		{
			// Recoverable server codes produce no message, which lets the response pass to the
			// caller as if successful.
			return null;
		}
		else 
		{
			// Any other nonzero err_no is shown as its number. For example, err_no 1234 shows
			// "エラーコード : 1234".
			subMessage = "エラーコード : " + res.err_no;
		}

		// Only the two paths that fall through, transport failure while reachable and unknown
		// server codes, are logged. In debug builds the raw error text is also put into the
		// dialog.
		Debug.LogWarning( "Network Error : " + error );
		if( Debug.isDebugBuild )
		{
			mainMessage += "[DEBUG] : " + error + "\n";
		}
		mainMessage += subMessage + "\n";
		mainMessage += "タイトルに戻ります";

		return mainMessage;
	}

	/// <summary>
	/// Server error codes the caller is expected to handle itself. A code added here stops the app
	/// from showing the return-to-title dialog for it.
	/// </summary>
	private static readonly int[] RECOVERIABLE_API_CODE = new []
	{
		NetworkCode.API_CODE_PRESENT_NOT_FOUND_EXPIRED,
		NetworkCode.API_CODE_NOT_ENOUGH_COIN,
		NetworkCode.API_CODE_NOT_ENOUGH_GACHA_TICKET,
		NetworkCode.API_CODE_SKILL_ALREADY_ACTIVATED,
		NetworkCode.API_CODE_NOT_FOUND_BATTLE_ID,
		NetworkCode.API_CODE_JIISIKI_ALREADY_EXISTS,
		NetworkCode.API_CODE_INCLUDE_NG_WORD,
		NetworkCode.API_CODE_TOO_MANY_JIISIKI,
		NetworkCode.API_CODE_WRONG_OS,
		NetworkCode.API_CODE_WRONG_ID,
		NetworkCode.API_CODE_HIKITSUGI_NOT_FOUND,
		NetworkCode.API_CODE_USER_NOT_FOUND,
		NetworkCode.API_CODE_OLD_PLAYER_NOT_FOUND,
		NetworkCode.API_CODE_USER_NOT_FOUND_UUID,
		NetworkCode.API_CODE_RECEIPT_ALREADY_USED,
	};

	/// <summary>
	/// Linear scan that returns true on the first match. An empty array or an unlisted code gives
	/// false, and duplicate entries are harmless.
	/// </summary>
	public bool CheckRecoveriableApiCode( int code )
	{
		foreach( var apiCode in RECOVERIABLE_API_CODE )
		{
			if( apiCode == code )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Versionエラーダイアログを作る
	/// </summary>
	/// <returns>The version error dialog.</returns>
	public SystemDialogError CreateVersionErrorDialog()
	{
		// This dialog differs from the generic network error dialog. It sets isNotAutoClose, and
		// its OK handler opens the platform store instead of leaving. The fade back to the title
		// scene is attached to onClosed.
		SystemDialogError dialog = CreateSystemDialogError();

		dialog.SetText( "新しいバージョンがあります\n\nストアから更新を行ってください" );
		dialog.isNotAutoClose = true;
		dialog.onOk = OpenPlatformStore;
		dialog.onClosed = () =>
		{
			FadeManager.instance.Play( FadeManager.Type.BLACK_IN_OUT_FAST, () =>
			{
				SceneManager.instance.LoadScene( SceneId.Title, true );
			});
		};

		return dialog;
	}

	/// <summary>
	/// 写真の生成
	/// </summary>
	public PhotoShoot CreatePhotoShoot()
	{
		PhotoShoot photoShoot = GameObject.Instantiate( m_PhotoShootPrefab );
		// Renaming drops the "(Clone)" suffix Unity adds, so the object can be found under the
		// fixed name "PhotoShoot".
		photoShoot.name = "PhotoShoot";
		return photoShoot;
	}

	/// <summary>
	/// 写真撮影終了ダイアログを生成する
	/// </summary>
	public PhotoShootDialogEnd CreatePhotoShootDialogEnd()
	{
		return GameObject.Instantiate( m_PhotoShootDialogEndPrefab );
	}

    /// <summary>
    /// 写真保存ダイアログ生成
    /// </summary>
    public PhotoShootDialogSave CreatePhotoShootDialogSave()
    {
		return GameObject.Instantiate( m_PhotoShootDialogSavePrefab );
    }
	/// <summary>
	/// 松の基本色を取得する
	/// </summary>
	public Color GetMatsuBaseColor(MatsuType matsuType)
	{
		// Any MatsuType value without a case here falls back to white instead of throwing.
		switch (matsuType)
		{
			case MatsuType.Oso: return m_BaseColorOso;
			case MatsuType.Kar: return m_BaseColorKar;
			case MatsuType.Cho: return m_BaseColorCho;
			case MatsuType.Ich: return m_BaseColorIch;
			case MatsuType.Jyu: return m_BaseColorJyu;
			case MatsuType.Tod: return m_BaseColorTod;
			default:			return Color.white;
		}
	}

	/// <summary>
	/// チュートリアルを作成する
	/// </summary>
	public Tutorial CreateTutorial()
	{
		return Instantiate( m_TutorialPrefab );
	}

//------------------------------------------------------------------
//	共通処理
//------------------------------------------------------------------

    protected override void InitializeSingleton()
    {
        // Keeps this object and its children alive across scene loads, so the cached managers and
        // Update pumping persist for the whole session.
        GameObject.DontDestroyOnLoad( gameObject );

        // targetFrameRate is only honored when vSync is off, which is why vSyncCount is forced to
        // 0 right after.
        Application.targetFrameRate = CommonDefaines.FPS;
        QualitySettings.vSyncCount  = 0;

		CloneObject.initialize();

        // The plain, non-MonoBehaviour singletons are fetched first, because the network
        // configuration just below and Update both use these cached references.
        m_NetworkManager        = Singleton<NetworkManager>.instance;
        m_AssetBundleManager    = Singleton<AssetBundles.AssetBundleManager>.instance;
        m_ResourceManager       = Singleton<ResourceManager>.instance;
        m_PurchaseManager       = Singleton<PurchaseManager>.instance;
        m_GpsManager            = Singleton<GpsManager>.instance;

        m_NetworkManager.SetBaseUrl( CommonDefaines.API_BASE_URL );	
        // Every response handled by the network manager is checked through CheckNetworkResponse
        // from here on.
        m_NetworkManager.SetCheckResponseDelegate( CheckNetworkResponse );
        InitApiAttribute();

        // Restored purchase receipts are forwarded to GameDataManager through OnRestorePurchase.
        m_PurchaseManager.onRestorePurchases = OnRestorePurchase;

		var sceneManager = GameObject.Instantiate( m_SceneManagerPrefab );
		sceneManager.name = "SceneManager";
		// The AudioManager must exist before InitializeAudio, which looks it up through
		// SingletonMono<AudioManager>.instance.
		var audioManager = GameObject.Instantiate( m_AudioManagerPrefab );
		audioManager.name = "AudioManager";
		// Bgmの登録
		InitializeAudio();

		var adfurikunManager = GameObject.Instantiate( m_AdfurikunManagerPrefab );
		adfurikunManager.name = "AdfurikunManager";
		var pushNotificationManager = GameObject.Instantiate( m_PushNotificationManagerPrefab );
		pushNotificationManager.name = "PushNotificationManager";
		var fadeManager = GameObject.Instantiate( m_FadeManagerPrefab );
		fadeManager.name = "FadeManager";
		var footerManager = GameObject.Instantiate( m_FooterManagerPrefab );
		footerManager.name = "FooterManager";
		var webviewManager = GameObject.Instantiate( m_WebviewManagerPrefab );
		webviewManager.name = "WebviewManager";
		var networkIndicator = GameObject.Instantiate( m_NetworkIndicatorPrefab );
		networkIndicator.name = "NetworkIndicator";
		var moveSpeedManager = GameObject.Instantiate( m_MoveSpeedManagerPrefab );
		moveSpeedManager.name = "MoveSpeedManager";

		// The debug parameter view is created only when the inspector flag is set; otherwise its
		// prefab is never instantiated.
		if( m_IsCreateDebugParamView )
		{
			var debugParamView = GameObject.Instantiate( m_DebugParamViewPrefab );
			debugParamView.name = "DebugParamView";
		}

		// Creates the map cache directory once at startup, after all managers exist.
		FileHandler.CreateGoMapCacheDirectory();

    }

    /// <summary>
    /// Pumps the non-MonoBehaviour managers in a fixed order each frame: network, then asset
    /// bundles, then resources.
    /// </summary>
    private void Update()
    {
        m_NetworkManager.Update();
        m_AssetBundleManager.Update();
        m_ResourceManager.Update();
    }

	private void InitializeAudio()
	{
		// All BGM entries share the same resource path and pass no callback.
		var audio = SingletonMono<AudioManager>.instance;
	    audio.AddAudioInfoBgm( BgmId.OPS,			AudioDefines.BGM_RESOURCE_PATH, null );
	    audio.AddAudioInfoBgm( BgmId.BATTLE,		AudioDefines.BGM_RESOURCE_PATH, null );
	    audio.AddAudioInfoBgm( BgmId.RESULT,		AudioDefines.BGM_RESOURCE_PATH, null );
	    audio.AddAudioInfoBgm( BgmId.SHOP,			AudioDefines.BGM_RESOURCE_PATH, null );
	    audio.AddAudioInfoBgm( BgmId.INVENTORY,		AudioDefines.BGM_RESOURCE_PATH, null );
	    audio.AddAudioInfoBgm( BgmId.HELLO_WALK,	AudioDefines.BGM_RESOURCE_PATH, null );
		
		audio.AddAudioInfoSe( BgmId.TITLE, 			AudioDefines.BGM_RESOURCE_PATH, null );


		// The system sound effects are registered and then loaded right away with LoadAudioClip.
		// The sound effects registered through RegisterSe below are only registered here.
		audio.AddAudioInfoSe( SeId.SYS_GAME_START,	AudioDefines.SE_RESOURCE_PATH, null );
		audio.AddAudioInfoSe( SeId.SYS_DECIDE,		AudioDefines.SE_RESOURCE_PATH, null );
		audio.AddAudioInfoSe( SeId.SYS_CANCEL,		AudioDefines.SE_RESOURCE_PATH, null );
		audio.AddAudioInfoSe( SeId.SYS_DISABLE,		AudioDefines.SE_RESOURCE_PATH, null );
		audio.AddAudioInfoSe( SeId.SYS_WND_OPEN,	AudioDefines.SE_RESOURCE_PATH, null );
		audio.AddAudioInfoSe( SeId.SYS_WND_CLOSE,	AudioDefines.SE_RESOURCE_PATH, null );
		audio.LoadAudioClip(  SeId.SYS_GAME_START );
		audio.LoadAudioClip(  SeId.SYS_DECIDE );
		audio.LoadAudioClip(  SeId.SYS_CANCEL );
		audio.LoadAudioClip(  SeId.SYS_DISABLE );
		audio.LoadAudioClip(  SeId.SYS_WND_OPEN );
		audio.LoadAudioClip(  SeId.SYS_WND_CLOSE );

		// Each of these effects gets its own asset bundle name through RegisterSe, unlike the
		// resource-path entries above.
		RegisterSe( SeId.SOLTAZO_SEIG_01 );
		RegisterSe( SeId.SOLTAZO_SEIG_02 );
		RegisterSe( SeId.SOLTAZO_SEIG_03 );
		RegisterSe( SeId.SOLTAZO_SEIG_04 );
		RegisterSe( SeId.SOLTAZO_SEIG_05 );
		RegisterSe( SeId.SOLTAZO_SEIG_07 );
		RegisterSe( SeId.SOLTAZO_SEIG_08 );
		RegisterSe( SeId.SOLTAZO_SEIG_09 );
		RegisterSe( SeId.SOLTAZO_SEIG_10 );
		RegisterSe( SeId.SOLTAZO_SEIG_11 );
		RegisterSe( SeId.SOLTAZO_SEIG_12 );
		RegisterSe( SeId.SOLTAZO_SEIG_13 );
		RegisterSe( SeId.SOLTAZO_SEIG_14 );
		RegisterSe( SeId.SOLTAZO_SEIG_15 );
		RegisterSe( SeId.SOLTAZO_SEIG_16 );
		RegisterSe( SeId.SOLTAZO_SEIG_17 );
		RegisterSe( SeId.SOLTAZO_SEIG_18 );
		RegisterSe( SeId.SOLTAZO_SEIG_19 );
		RegisterSe( SeId.SOLTAZO_SEIG_20 );
		RegisterSe( SeId.SOLTAZO_SEIG_21 );
		RegisterSe( SeId.SOLTAZO_SEIG_22 );
		RegisterSe( SeId.SOLTAZO_SEIG_24 );
		RegisterSe( SeId.SOLTAZO_SEIG_25 );
		RegisterSe( SeId.SOLTAZO_SEIG_26 );
		RegisterSe( SeId.SOLTAZO_SEIG_27 );
		RegisterSe( SeId.SOLTAZO_SEIG_28 );
		RegisterSe( SeId.SOLTAZO_SEIG_29 );
		RegisterSe( SeId.SOLTAZO_SEIG_30 );
		RegisterSe( SeId.SOLTAZO_SEIG_31 );
		RegisterSe( SeId.SOLTAZO_SEIG_32 );
		RegisterSe( SeId.SOLTAZO_SEIG_33 );
		RegisterSe( SeId.SOLTAZO_SEIG_34 );
		RegisterSe( SeId.SOLTAZO_SEIG_35 );
		RegisterSe( SeId.SOLTAZO_SEIG_36 );
		RegisterSe( SeId.SOLTAZO_SEIG_37 );
		RegisterSe( SeId.SOLTAZO_SEIG_38 );
		RegisterSe( SeId.SOLTAZO_SEIG_39 );
		RegisterSe( SeId.SOLTAZO_SEIG_40 );
		RegisterSe( SeId.SOLTAZO_SEIG_41 );
		RegisterSe( SeId.SOLTAZO_SEIG_42 );
		RegisterSe( SeId.SOLTAZO_SEIG_43 );
		RegisterSe( SeId.SOLTAZO_SEIG_44 );
		RegisterSe( SeId.SOLTAZO_SEIG_45 );
		RegisterSe( SeId.SOLTAZO_SEIG_46 );
		RegisterSe( SeId.SOLTAZO_SEIG_47 );
		RegisterSe( SeId.SOLTAZO_SEIG_48 );
		RegisterSe( SeId.SOLTAZO_SEIG_49 );
		RegisterSe( SeId.SOLTAZO_SEIG_50 );
		RegisterSe( SeId.SOLTAZO_SEIG_51 );
		RegisterSe( SeId.SOLTAZO_SEIG_52 );
		RegisterSe( SeId.SOLTAZO_SEIG_53 );
		RegisterSe( SeId.SOLTAZO_SEIG_54 );

		RegisterSe( SeId.SOLTAZO_SEOG_01 );
		RegisterSe( SeId.SOLTAZO_SEOG_02 );
		RegisterSe( SeId.SOLTAZO_SEOG_03 );
		RegisterSe( SeId.SOLTAZO_SEOG_05 );
		RegisterSe( SeId.SOLTAZO_SEOG_06 );
		RegisterSe( SeId.SOLTAZO_SEOG_07 );
		RegisterSe( SeId.SOLTAZO_SEOG_08 );
		RegisterSe( SeId.SOLTAZO_SEOG_09 );
		RegisterSe( SeId.SOLTAZO_SEOG_10 );
		RegisterSe( SeId.SOLTAZO_SEOG_11 );
		RegisterSe( SeId.SOLTAZO_SEOG_12 );
		RegisterSe( SeId.SOLTAZO_SEOG_13 );
	}

	private void RegisterSe( string seId )
	{
		// The bundle name is derived from the effect id itself by SeId.GetSeAssetBundelName.
		SingletonMono<AudioManager>.instance.AddAudioInfoSe( seId,  SeId.GetSeAssetBundelName(seId), null );
	}


    void OnRestorePurchase( ReceiptData data )
    {
        // Receipts are only handed on to GameDataManager here; how they are stored or used is up
        // to it.
        Singleton<GameDataManager>.instance.AddRestoreReceipt( data );
    }

    private void ReturnToTitle()
    {
        // Fades the screen out and back in fast, loading the title scene within the fade. The
        // version dialog's onClosed handler uses the same sequence.
        FadeManager.instance.Play( FadeManager.Type.BLACK_IN_OUT_FAST, () =>
        {
            SceneManager.instance.LoadScene( SceneId.Title, true );
        });
    }

    /// <summary>
    /// ストアを開く
    /// </summary>
    public static void OpenPlatformStore()
    {
        Application.OpenURL(string.Format("market://details?id={0}", Application.bundleIdentifier));
    }

    // アプリケーション停止をフック
    void OnApplicationPause( bool pauseStatus )
    {
        // Unity passes true when the app goes to the background and false when it returns.
        // Background GPS handling in MoveSpeedManager is paused and resumed to match.
        if( pauseStatus )
        {
            MoveSpeedManager.instance.BgGpsOnPause();
        }
        else
        {
            MoveSpeedManager.instance.BgGpsOnResume();
        }
    }
}
