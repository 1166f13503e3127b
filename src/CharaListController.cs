/*
 * Runs the character list scene. Start picks the footer from dispatch mode, shows the obtained
 * count, and restores or defaults the sort and filter settings. It then initialises the icon
 * manager and starts creating icons, with TapCharaIcon as the tap handler. The manager calls Setup
 * when loading ends, which hides the network indicator, fades in and may show the dispatch
 * tutorial. The sort menu is created on first use and reused, and every scene exit goes through
 * ChangeScane, which saves scroll, sort and filter state in GameDataManager before fading out.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using calvonor;

/// <summary>
/// キャラ図鑑シーンの制御.
/// </summary>
public class CharaListController : MonoBehaviour
{
	private const int ICONLOAD_WAITTIME_FRAME = 12;

	/// <summary>
	/// 処理状態.
	/// </summary>
	private enum State
	{
		State_Idle,		//!< なにもしていない
		State_Sort,		//!< ソート中
		State_Datile,	//!< 詳細を開いている
	}

	/// <summary>
	/// デバッグ設定.
	/// </summary>
	private enum DebugFunc
	{
		DebugFunc_AllGet,			///デバッグ: 全ての松を入手条件で出現
		DebugFunc_RandamGet,		///デバッグ: ランダムで出現
	}

	[TooltipAttribute("獲得率配置")]
	[SerializeField] private TextMeshProUGUI		m_ObtainRate;			//!< 獲得率配置
	[SerializeField, Tooltip("獲得率配置_影")]
	private TextMeshProUGUI		m_ObtainRateShadow;		//!< 獲得率配置_影

	[SerializeField, Tooltip("スクロール位置管理")]
	private RectTransform	m_ScrollPosMng	= null;		//!< スクロール位置管理
	[SerializeField, Tooltip("ソートメニュー")]
	private SortMenu			m_SortMenu		= null;		//!< ソートメニュ-
	[SerializeField, Tooltip("アイコン管理")]
	private IconManager			m_IconMng		= null;		//!< アイコン管理

	[SerializeField, Tooltip("６つ子を選択してください")]
	private TutorialGuideMessage	m_DispatchTutorialGuideMessagePrefab;

	private bool				m_isScrollStop = false;		//!< スクロール可能か
	private int					m_ScrollStopCount = 99;
	private float				m_prevScrollPosY = 0;		//!< 前回のスクロール位置
	
	private SortMenu.MenuData 	m_SortSetting;				//!< 現在のソート設定
	private SortMenu 			m_DispSortMenu;				//!< 現在表示中のソートメニュ-

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start( )
	{
		// Dispatch mode selects the dispatch footer and header background, otherwise the base
		// inventory ones.
		FooterManager.Type footerType = Singleton<GameDataManager>.instance.isDispatch ? FooterManager.Type.Inventory_Dispatch_Scene : FooterManager.Type.Inventory_Base_Scene;
		SingletonMono<FooterManager>.instance.SetType( footerType );
		m_IconMng.SetHeaderBg( footerType );

		SingletonMono<AudioManager>.instance.PlayBgm( BgmId.INVENTORY, 1.0f );

		//獲得率計算
		int maxMatsuNum = 0;
		// Compares valid master entries with owned valid entries of rank above 0, so 12 owned out
		// of 40 valid reads "12 / 40". Owned records with rank 0 are not counted.
		foreach(MatsuData data in Singleton<MasterDataManager>.instance.GetMatsuDataList()){
			if(data.is_valid == 1){
				maxMatsuNum++;
			}
		}
		int ownNum = 0;
		foreach(OwnMatsuData data in Singleton<GameDataManager>.instance.GetOwnMatsuList())
		{
			if(data.matsuData.is_valid == 1 && data.rank>0){
				ownNum++;
			}
		}
		string text = string.Format("{0} / {1}",ownNum,maxMatsuNum);
		m_ObtainRate.text = text;
		m_ObtainRateShadow.text = text;


		// ローディング終了時の処理を登録
		m_IconMng.SetLoadEndCellBack( Setup );

		// Saved settings exist only after ChangeScane has run once. A non-null filter array is
		// taken as the sign that the saved sort type is also valid.
		if( Singleton<GameDataManager>.instance.prevCharaLisFilterParam != null )
		{
			m_SortSetting.SortType		= (SortMenu.SortType)Singleton<GameDataManager>.instance.prevCharaLisSortParam;
			m_SortSetting.IsFilterOn	= Singleton<GameDataManager>.instance.prevCharaLisFilterParam;
		}
		else
		{
			// Defaults are sort by ID with every listed status filter on. Any other slot of the
			// Num-sized array stays false.
			m_SortSetting.IsFilterOn	= new bool[ (int)SortMenu.StatusType.Num ];
			m_SortSetting.SortType		= SortMenu.SortType.Sort_ID_Normal;
			m_SortSetting.IsFilterOn[ (int)SortMenu.StatusType.Speed ]	= true;
			m_SortSetting.IsFilterOn[ (int)SortMenu.StatusType.Dosu ]	= true;
			m_SortSetting.IsFilterOn[ (int)SortMenu.StatusType.Oba ]	= true;
			m_SortSetting.IsFilterOn[ (int)SortMenu.StatusType.Kuri ]	= true;
			m_SortSetting.IsFilterOn[ (int)SortMenu.StatusType.Pupu ]	= true;
			m_SortSetting.IsFilterOn[ (int)SortMenu.StatusType.Wan ]	= true;
			m_SortSetting.IsFilterOn[ (int)SortMenu.StatusType.Koro ]	= true;
			m_SortSetting.IsFilterOn[ (int)SortMenu.StatusType.Senpai ]	= true;
			m_SortSetting.IsFilterOn[ (int)SortMenu.StatusType.Nei ]	= true;
		}

		// アイコン管理初期化
		m_IconMng.Init( m_SortSetting.SortType, m_SortSetting.IsFilterOn );

		// アイコン生成開始
		m_IconMng.CreateStart( TapCharaIcon );

        //BGMをかける
        SingletonMono<AudioManager>.instance.PlayBgm(BgmId.INVENTORY, 1.0f);
	}

	/// <summary>
	/// ローディング終了時の処理
	/// </summary>
	private void Setup()
	{
		// Ordered through callbacks: the fade-in starts only after the indicator is hidden, and
		// the tutorial check runs only after the fade-in ends.
		SingletonMono<NetworkIndicator>.instance.Undisp( ( ) =>
		{
			SingletonMono<FadeManager>.instance.Play( FadeManager.Type.IN, ( ) =>
			{
				CheckDispatchTutorial();
			} );
		} );
	}

	/// <summary>
	/// 図鑑シーン開始時にキャラを選択してくださいのチュートリアル表示
	/// </summary>
	private void CheckDispatchTutorial()
	{
		if ( !Singleton<GameDataManager>.instance.isDispatch )
		{
			return;
		}

		List<DispatchMatsuData> list = Singleton<GameDataManager>.instance.GetDispatchMatsuList();

		foreach ( DispatchMatsuData data in list )
		{
			// Any dispatch slot already holding an owned matsu (id above 0) skips the tutorial. An
			// empty list, or one where all slots are empty, shows it.
			if ( data.own_matsu_id > 0 )
			{
				return;
			}
		}
		
		TutorialGuideMessage tutorial = Instantiate( m_DispatchTutorialGuideMessagePrefab );
		tutorial.Open();
	}

	/// <summary>
	/// 戻る
	/// </summary>
	public void PushBackBtn()
	{
		SingletonMono<AudioManager>.instance.PlaySe( SeId.SYS_CANCEL );

		// Back leads to HelloWalk in dispatch mode and to Ops otherwise.
		SceneId nextScane = Singleton<GameDataManager>.instance.isDispatch ? SceneId.HelloWalk : SceneId.Ops;
		ChangeScane( nextScane );
	}

	/// <summary>
	/// 詳細ウィンドウを戻る
	/// </summary>
	public void PushDitailBackBtn()
	{
	}

	/// <summary>
	/// キャラアイコンをタップしたとき
	/// </summary>
	/// <param name="matsuData">Matsu data.</param>
	public void TapCharaIcon( OwnMatsuData matsuData )
	{
		SingletonMono<AudioManager>.instance.PlaySe( SeId.SYS_DECIDE );

		// プレファブ用ボタンからインスタンス生成で稼働しているので指定IDを静的変数で伝達する
		Singleton<GameDataManager>.instance.dispDetaikMatsuID = matsuData.matsu_id;
		// Because the target is CharaDetail, ChangeScane also saves the current scroll position.
		ChangeScane( SceneId.CharaDetail );
	}

	/// <summary>
	/// メニューを開く.
	/// </summary>
	public void PushMenuBtn()
	{
		SingletonMono<AudioManager>.instance.PlaySe( SeId.SYS_DECIDE );

		///ソートメニューが出ていない場合は表示開始
		if( m_DispSortMenu == null )
		{
			// Created once and kept after closing, so later opens show the menu with whatever was
			// chosen last, and SortStart keeps reading from it.
			m_DispSortMenu = Instantiate( m_SortMenu );
			m_DispSortMenu.Init( m_SortSetting );
			m_DispSortMenu.SetCloseButtonAction( PushSortMenuBackBtn );
		}
		m_DispSortMenu.Open();
	}

	/// <summary>
	/// ソート画面を戻る.
	/// </summary>
	public void PushSortMenuBackBtn()
	{
		m_DispSortMenu.Close();
		SortStart();
	}

	/// <summary>
	/// ソート開始(ソートウィンドウが開いている場合は強制実行)
	/// </summary>
	void SortStart( bool isForcibly = false )
	{
		// ソート設定

		///ソートウィンドウが開いている場合はメニューデータから取得
		SortMenu.MenuData menu;
		// Once the menu exists its data is used even while it is closed.
		if(m_DispSortMenu != null)
		{
			menu = m_DispSortMenu.GetMenuData();
		}
		///ソートウィンドウが開いていない場合は保持データから取得
		else
		{
			menu = m_SortSetting;
		}

		// ソートタイプが変更された場合は順列も反映させる
		if(isForcibly==true || m_SortSetting.SortType != menu.SortType){
			// Resorting runs only when the type changed or isForcibly is set. Filtering is
			// reapplied every time, and the setting is stored last so the comparison sees the
			// previous type.
			m_IconMng.Sort( menu.SortType, true );
		}

		// フィルター設定
		m_IconMng.SetFilterList( menu.IsFilterOn );

		// フィルター実行
		m_IconMng.Filter( );

		m_SortSetting = menu;
	}

	/// <summary>
	/// シーンを変更する.
	/// </summary>
	/// <param name="ID">変更先のシーンID.</param>
	private void ChangeScane( SceneId ID )
	{
		// 詳細画面へ行く場合は現在のスクロール位置を取得
		if ( ID == SceneId.CharaDetail )
		{
			// The scroll position is kept only for the detail scene. Any other target clears the
			// detail id to -1 and the scroll to 0.
			Singleton<GameDataManager>.instance.prevCharaListScrollPosY = m_IconMng.GetScrollPosY( );
		}
		else
		{
			Singleton<GameDataManager>.instance.dispDetaikMatsuID = -1;
			Singleton<GameDataManager>.instance.prevCharaListScrollPosY = 0;
		}

		// ソートパラメタ保存
		Singleton<GameDataManager>.instance.prevCharaLisSortParam = (int)m_SortSetting.SortType;

		// フィルタパラメタ保存
		Singleton<GameDataManager>.instance.prevCharaLisFilterParam = m_SortSetting.IsFilterOn;

		// フェードアウト後にシーンを読み込む
		SingletonMono<FadeManager>.instance.Play( FadeManager.Type.OUT, ( ) =>
		{
			// The next scene loads only when the fade-out callback fires.
			SingletonMono<soltazo.SceneManager>.instance.LoadScene( ID );
		} );
	}
	
	#region デバッグ
	/// <summary>
	/// デバッグ処理
	/// </summary>
	private void DebugMode()
	{
		DebugFunc debugFunc = DebugFunc.DebugFunc_AllGet;			// 初期はAllGetデバッグ

		GameDataManager gameData = Singleton<GameDataManager>.instance;

		gameData.ClearOwnMatsuList();			//所持松情報クリア

		// デバッグでデータが作られていなければ（デバッグ用機能をすっ飛ばすために）
		if ( Singleton<GameDataManager>.instance.GetOwnMatsuList().Count == 0 )
		{
			gameData.ClearOwnMatsuList();			//所持松情報クリア

			//debug用なので適当に持たせておきます
			List<MatsuData> matsuDataList = Singleton<MasterDataManager>.instance.GetMatsuDataList();

			for( int i = 0; i < matsuDataList.Count; i++ )
			{
				OwnMatsuData ownMatsuData = new OwnMatsuData();
				ownMatsuData.id = i;
				ownMatsuData.matsu_id = matsuDataList[i].id;
				ownMatsuData.rank = Random.Range( 0, 99 );
				///デバッグ機能に分岐
				switch(debugFunc)
				{
					case DebugFunc.DebugFunc_AllGet:		//所持松情報全て追加
						gameData.SetOwnMatsuData( ownMatsuData );
						break;		
					case DebugFunc.DebugFunc_RandamGet:		//所持松情報ランダムで追加
						if ( Random.Range(0, 100) % 2 == 0 )
							gameData.SetOwnMatsuData( ownMatsuData );
						break;
				}
			}
		}
	}
	#endregion
}
