using System.Collections; // IE:
using System.Collections.Generic; // List:
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using calvonor;

/**
 * @brief バトルシーン上のUIを管理する
 */
public class BattleUIManager : SingletonMono<BattleUIManager>
{

	/// <summary>
	/// Each value selects one button of the UI place in GetButton; the three Bet values pair with
	/// the rock, scissors and paper card types in SetButtonBetInteractable.
	/// </summary>
	public enum ButtonId
	{
		Item,
		Change,
		Camera,
		Escape,
		BetGu,
		BetChoki,
		BetPa,
	}

	public enum ToggleId
	{
		AR,
	}

	/// <summary>
	/// Chooses which of the two background objects SetBackGround leaves active; the other one is
	/// hidden.
	/// </summary>
	public enum BackGroundType
	{
		Normal,			//! AR以外
		AR,				//! AR
	}

	/// <summary>
	/// Values are used as indices into m_Telops, so the inspector array must keep the same order
	/// and hold at least as many entries as this enum.
	/// </summary>
	public enum TelopId
	{
		Janken,         //! ジャンケン
		Pon,            //! ポン
		Win,            //! 勝ち
		Lose,           //! 負け
		Draw,           //! あいこ
		Aikode,         //! あいこで
		Sho,            //! しょ
		TotokoWin,		//! 勝ち（トト子）
	}

	/// <summary>
	/// Values are the integer ids registered with the UiBattle trigger controller in Initialize;
	/// callers play a trigger by passing one of these, cast to int, to that controller.
	/// </summary>
	public enum AnimIdUiBattle
	{
		NormalPreinitiation,	//! 通常前口上
		RarePreinitiationWait,	//! レア前口上待機
		RarePreinitiation,		//! レア前口上
		RarePreinitiationOut,	//! レア前口上終了演出
		BattleStart,			//! 前口上中ステータスシールor救済アイテムボタン表示
		BattleContinue,			//! コンティニュー開始時にキャラが再び画面に表れる
		Idle,					//! アイドル状態
		CardChange,				//! カード交換
		UseOden,				//! 榎本おでんちゃんを使う
		SoltazoEscape,				//! おそ松逃げる
		SoltazoEscapeFailed,		//! おそ松逃げるが失敗する
		SoltazoEscapeFailedOden,	//! おそ松逃げるが失敗する（おでんあり）
		SoltazoCaptureStart,		//! カードが回転して出現
		SoltazoCaptureShake1,		//! 捕獲シェイク1（100%）
		SoltazoCaptureShake2,		//! 捕獲シェイク2（75%）
		SoltazoCaptureShake3,		//! 捕獲シェイク3（50%）
		SoltazoCaptureFailed,		//! 捕獲失敗する
		SoltazoCaptureFailedEvent1,	//! 捕獲失敗する（おでんちゃんあり）
		SoltazoCaptureSuccess,		//! 捕獲成功
	}

	/// <summary>
	/// Shared ids for the In and Out triggers of both the display controller and the battle area
	/// controller; SetActiveBattleArea plays them on the latter.
	/// </summary>
	public enum AnimIdInOut
	{
		In,
		Out,
	}

	/// <summary>
	/// Sole trigger id registered with the change button controller.
	/// </summary>
	public enum AnimIdChangeButton
	{
		Change,
	}

	[SerializeField, Tooltip("UiBattleのUI")]
	UIPlaceUiBattle m_UiPlaceUiBattle = null;

	/// <summary>
	/// Exposes the serialized UI place so other code can reach its texts, buttons, parents and
	/// popup templates.
	/// </summary>
	public UIPlaceUiBattle uiPlaceUiBattle { get { return m_UiPlaceUiBattle; } }

	/// <summary>
	/// These properties stay null until Initialize has created the controllers, or until the start
	/// effect and the Totoko card have been made.
	/// </summary>
	public AnimTriggerController animCntlUiBattle { get { return m_AnimCntlUiBattle; } }
	public AnimTriggerController animCntlDisplay { get { return m_AnimCntlDisplay; } }
	public AnimTriggerController animCntlChangeButton { get { return m_AnimCntlChangeButton; } }
	public AnimTriggerController animCntlChangeCount { get { return m_AnimCntlChangeCount; } }
	public MatsuStartingEffect matsuStartingEffect { get { return m_MatsuStartingEffect; } }
	public GameObject totokoCardObject { get { return m_TotokoCardObject; } }
	public UITotokoCard totokoCard { get { return m_TotokoCard; } }

	/// <summary>
	/// Scene object reused for every item list and item use request; it is set up again before each
	/// use rather than instantiated.
	/// </summary>
	[SerializeField, Tooltip("アイテムリストウィンドウ")]
	private UIBattleItemUseWindow m_ItemListWindow;
	/// <summary>
	/// Template only; OpenUsedUpCardWindow instantiates a copy and keeps it in
	/// m_DispUsedUpCardWindow.
	/// </summary>
	[SerializeField, Tooltip("救済アイテム購入ウィンドウ")]
	private UIBattleUsedUpCardWindow m_UsedUpCardWindow;

	/// <summary>
	/// Instance currently held, or null before the first open; while it is non-null, later open
	/// calls do nothing.
	/// </summary>
	private UIBattleUsedUpCardWindow m_DispUsedUpCardWindow;

	/// <summary>
	/// Template copied by OpenTicketContinueWindow; the copy is stored in
	/// m_DispContinueWindowTicket.
	/// </summary>
	[SerializeField, Tooltip("バトルコンティニュー_チケット")]
	private UiBattleContinueWindowT m_ContinueWindowTicket;

	private UiBattleContinueWindowT m_DispContinueWindowTicket;

	/// <summary>
	/// Template copied by OpenCoinContinueWindow; the copy is stored in m_DispContinueWindowCoin.
	/// </summary>
	[SerializeField, Tooltip("バトルコンティニュー_チケット")]
	private UiBattleContinueWindowC m_ContinueWindowCoin;

	private UiBattleContinueWindowC m_DispContinueWindowCoin;

	/// <summary>
	/// SetBackGround keeps exactly one of this image and the AR raw image active.
	/// </summary>
	[SerializeField, Tooltip("ARを使用していない場合の背景")]
	private Image m_NormalBackGround;
	/// <summary>
	/// Its material receives the camera texture in StartAR, and its RectTransform is resized by
	/// CoAdjustImageSize.
	/// </summary>
	[SerializeField, Tooltip("ARを使用している場合の背景")]
	private RawImage m_ARBackGround;

	[SerializeField, Tooltip("トト子カードのプレハブ")]
	GameObject m_TotokoCardPrefab = null;

	/// <summary>
	/// Templates kept in the scene; PlayTelop clones the entry at the TelopId index and parents the
	/// clone beside it.
	/// </summary>
	[SerializeField, Tooltip("各テロップ")]
	GameObject[] m_Telops = null;

	/// <summary>
	/// Indexed by the Matsu type value minus one in PlayInEffect.
	/// </summary>
	[SerializeField, Tooltip("松入場エフェクトスター")]
	GameObject[] m_InEffectsStar = null;

	/// <summary>
	/// Instantiated by LoadCaptureGauge; its root must carry a UICaptureGauge component.
	/// </summary>
	[SerializeField, Tooltip("捕獲ゲージプレハブ")]
	GameObject m_CaptureGaugePrefab = null;

	// おそ松オブジェクト
	GameObject m_MatsuObject = null;
	// おそ松入場エフェクトオブジェクト
	GameObject m_InEffectObject = null;
	// テロップオブジェクト
	GameObject m_TelopObject = null;
	// カードオブジェクト
	GameObject m_TotokoCardObject = null;
	// 捕獲ゲージオブジェクト
	GameObject m_CaptureGaugeObject = null;

	[SerializeField, Tooltip("IOS用マテリアル")]
	private Material m_PhotoMaterialIOS;

	// おそ松ID
	int m_MatsuId = 0;
	// チケットを使用してコンティニューしていて、強制閉じる可能性があるならtrue
	bool m_IsTicketContinue;

	// ===========================================================================
	// アニメーション制御コンポーネント

	// UiBattle
	AnimTriggerController m_AnimCntlUiBattle = null;
	// SceneDisplay
	AnimTriggerController m_AnimCntlDisplay = null;
	// SceneBattleArea
	AnimTriggerController m_AnimCntlBattleArea = null;
	// ChangeButton
	AnimTriggerController m_AnimCntlChangeButton = null;
	// ChangeCount
	AnimTriggerController m_AnimCntlChangeCount = null;

	// おそ松スタート演出
	MatsuStartingEffect	m_MatsuStartingEffect = null;
	// トト子カード
	UITotokoCard m_TotokoCard = null;
	// WebCamera
	WebCamTexture m_ARWebCamTexture = null;
	// 画像サイズ調整
	Coroutine m_CoAdjustImageSize = null;

	//! 初期化が必要なスクリプトの初期化を行う
	public void Initialize()
	{
		// ==========
		// UiBattle

		// アニメーションパラメータIDを設定する
		m_AnimCntlUiBattle = m_UiPlaceUiBattle.animatorUiBattle.gameObject.AddComponent<AnimTriggerController>();
		// Registers each AnimIdUiBattle value with the hash of its animator trigger name, so later
		// Play calls take the enum id instead of a string. The controller is added at runtime, so
		// each call of Initialize adds another component to the same object.
		m_AnimCntlUiBattle.Setup
		(
			m_UiPlaceUiBattle.animatorUiBattle,
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.NormalPreinitiation,		Animator.StringToHash( "NomalPreinitiation" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.RarePreinitiationWait,	Animator.StringToHash( "RarePreinitiationWait" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.RarePreinitiation,		Animator.StringToHash( "RarePreinitiation" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.RarePreinitiationOut,	Animator.StringToHash( "ToRarePreinitiationOut" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.BattleStart,				Animator.StringToHash( "ToBattleStart" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.BattleContinue,			Animator.StringToHash( "ToContinue" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.Idle,					Animator.StringToHash( "ToIdle" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.CardChange,				Animator.StringToHash( "ToCardChange" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.UseOden,					Animator.StringToHash( "ToUseOden" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.SoltazoEscape,				Animator.StringToHash( "ToSoltazoEscape" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.SoltazoEscapeFailed,			Animator.StringToHash( "ToSoltazoEscapeFailed" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.SoltazoEscapeFailedOden,		Animator.StringToHash( "ToSoltazoEscapeFailedOden" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.SoltazoCaptureStart,			Animator.StringToHash( "ToSoltazoCaptureStart" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.SoltazoCaptureShake1,		Animator.StringToHash( "ToSoltazoCaptureNShake1" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.SoltazoCaptureShake2,		Animator.StringToHash( "ToSoltazoCaptureNShake2" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.SoltazoCaptureShake3,		Animator.StringToHash( "ToSoltazoCaptureNShake3" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.SoltazoCaptureFailed,		Animator.StringToHash( "ToSoltazoCaptureNOpen" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.SoltazoCaptureFailedEvent1,	Animator.StringToHash( "ToSoltazoCaptureNEventFailed0" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdUiBattle.SoltazoCaptureSuccess,		Animator.StringToHash( "ToSoltazoCaptureNSuccess" ) )
		);

		// ==========
		// SceneDisplay

		// アニメーションパラメータIDを設定する
		m_AnimCntlDisplay = m_UiPlaceUiBattle.animatorDisplay.gameObject.AddComponent<AnimTriggerController>();
		// Display and battle area register the same In and Out ids, but each controller drives its
		// own animator.
		m_AnimCntlDisplay.Setup
		(
			m_UiPlaceUiBattle.animatorDisplay,
			new AnimTriggerController.TriggerInfo( (int)AnimIdInOut.In,		Animator.StringToHash( "In" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdInOut.Out,	Animator.StringToHash( "Out" ) )
		);

		// ==========
		// SceneBattleArea

		// アニメーションパラメータIDを設定する
		m_AnimCntlBattleArea = m_UiPlaceUiBattle.animatorBattleArea.gameObject.AddComponent<AnimTriggerController>();
		m_AnimCntlBattleArea.Setup
		(
			m_UiPlaceUiBattle.animatorBattleArea,
			new AnimTriggerController.TriggerInfo( (int)AnimIdInOut.In,		Animator.StringToHash( "In" ) ),
			new AnimTriggerController.TriggerInfo( (int)AnimIdInOut.Out,	Animator.StringToHash( "Out" ) )
		);

		// ==========
		// ChangeButton

		// アニメーションパラメータIDを設定する
		m_AnimCntlChangeButton = m_UiPlaceUiBattle.animatorChangeButton.gameObject.AddComponent<AnimTriggerController>();
		m_AnimCntlChangeButton.Setup
		(
			m_UiPlaceUiBattle.animatorChangeButton,
			new AnimTriggerController.TriggerInfo( (int)AnimIdChangeButton.Change, Animator.StringToHash( "CardChange" ) )
		);

		// ==========
		// ChangeCount

		// アニメーションパラメータIDを設定する
		m_AnimCntlChangeCount = m_UiPlaceUiBattle.animatorChangeCount.gameObject.AddComponent<AnimTriggerController>();
		// Registered with the literal id 0 rather than an enum value, so callers play this
		// controller with 0.
		m_AnimCntlChangeCount.Setup
		(
			m_UiPlaceUiBattle.animatorChangeCount,
			new AnimTriggerController.TriggerInfo( 0, Animator.StringToHash( "CardChange" ) )
		);

		// バトル背景を通常の画像にしておく
		SetBackGround( BackGroundType.Normal );

		// 所持中のアイテムリストを初期化
		m_ItemListWindow.Init();

	}

	/// <summary>
	/// Stops the camera texture before unloading resources, so capturing ends even when the scene
	/// is torn down while AR is on.
	/// </summary>
	void OnDestroy()
	{
		// カメラを終了
		if ( m_ARWebCamTexture != null )
		{
			m_ARWebCamTexture.Stop();
			m_ARWebCamTexture = null;
		}
		RemoveResources();
	}

	//! 指定したカードの枚数を描画する
	public void SetCardNum( BattleCardManager.CardType i_type, int i_num )
	{
		// A type outside the three card types returns before any label is touched. The label shows
		// the count after an x, so 3 becomes x3.
		Text text = null;
		switch ( i_type )
		{
			case BattleCardManager.CardType.Rock: text = m_UiPlaceUiBattle.cardGuText; break;
			case BattleCardManager.CardType.Scissors: text = m_UiPlaceUiBattle.cardChokiText; break;
			case BattleCardManager.CardType.Paper: text = m_UiPlaceUiBattle.cardPaText; break;
			default: return;
		}
		text.text = "x" + i_num.ToString();
	}

	//! カードの番号を一気に描画する
	public void SetCardNum( int i_rock, int i_scissors, int i_paper )
	{
		SetCardNum( BattleCardManager.CardType.Rock, i_rock );
		SetCardNum( BattleCardManager.CardType.Scissors, i_scissors );
		SetCardNum( BattleCardManager.CardType.Paper, i_paper );
	}

	//! カードの表示枚数を実際の枚数-チップの枚数にして描画する
	public void SetCardNum( BattlePlayer i_player )
	{
		// Shows only cards not yet committed as bets: with 5 rock cards and 2 rock bets the rock
		// label reads x3.
		SetCardNum( i_player.GetCardCount( BattleCardManager.CardType.Rock ) - i_player.betGuCount,
			i_player.GetCardCount( BattleCardManager.CardType.Scissors ) - i_player.betChokiCount,
			i_player.GetCardCount( BattleCardManager.CardType.Paper ) - i_player.betPaCount );
	}

	//! カード交換可能回数を描画する
	public void SetChangeCount( int i_count )
	{
		// The count is written as a plain number, with no prefix.
		m_UiPlaceUiBattle.changeCountText.text = i_count.ToString();
	}

	//! レアキャラの名前を設定する
	public void SetRareCharaName( string i_top, string i_under )
	{
		// Both name lines are replaced together; pass an empty string to clear one of them.
		m_UiPlaceUiBattle.rareCharaNameTop.text = i_top;
		m_UiPlaceUiBattle.rareCharaNameUnder.text = i_under;
	}

	//! チップの賭け倍率を描画する
	public void SetBetRate( BattleCardManager.CardPos i_pos, float i_rate )
	{
		Text text = null;
		switch ( i_pos )
		{
			case BattleCardManager.CardPos.Left: text = m_UiPlaceUiBattle.betLeftText; break;
			case BattleCardManager.CardPos.Right: text = m_UiPlaceUiBattle.betRightText; break;
			default: return;
		}
		// The rate is written with default float formatting, so 1.5 reads 1.5 and 2 reads 2.
		text.text = i_rate.ToString();
	}

	/// <summary>
	/// Maps an id to its button in the UI place; an id outside the enum gives null, which
	/// SetButtonAction and SetButtonInteractable test before use.
	/// </summary>
	Button GetButton( ButtonId i_id )
	{
		switch ( i_id )
		{
			case ButtonId.Item: return m_UiPlaceUiBattle.itemButton;
			case ButtonId.Change: return m_UiPlaceUiBattle.changeButton;
			case ButtonId.Camera: return m_UiPlaceUiBattle.cameraButton;
			case ButtonId.Escape: return m_UiPlaceUiBattle.escapeButton;
			case ButtonId.BetGu: return m_UiPlaceUiBattle.betGuButton;
			case ButtonId.BetChoki: return m_UiPlaceUiBattle.betChokiButton;
			case ButtonId.BetPa: return m_UiPlaceUiBattle.betPaButton;
			default: return null;
		}
	}

	//! ボタンに動作を登録する
	public void SetButtonAction( ButtonId i_id, UnityAction i_onClick )
	{
		Button button = GetButton( i_id );
		if ( button )
		{
			// AddListener appends, so registering twice on the same button runs both actions on
			// each click.
			button.onClick.AddListener( i_onClick );
		}
	}

	//! ボタンの動作を実行できるか設定する
	public void SetButtonInteractable( ButtonId i_id, bool i_interactable )
	{
		Button button = GetButton( i_id );
		if ( button )
		{
			button.interactable = i_interactable;
		}
	}
	//! ボタンの状態を全て一気に変更する
	public void SetButtonAllInteractable( bool i_interactable )
	{
		// Lists every ButtonId so the whole button bar changes together.
		ButtonId[] ids =
		{
			ButtonId.Item,
			ButtonId.Change,
			ButtonId.Camera,
			ButtonId.Escape,
			ButtonId.BetGu,
			ButtonId.BetChoki,
			ButtonId.BetPa,
		};
		foreach ( ButtonId id in ids )
		{
			SetButtonInteractable( id, i_interactable );
		}
	}

	//! 賭けボタン以外一気に変更する
	public void SetButtonOtherThanBetInteractable( bool i_interactable )
	{
		// Leaves the three bet buttons in their current state.
		ButtonId[] ids =
		{
			ButtonId.Item,
			ButtonId.Change,
			ButtonId.Camera,
			ButtonId.Escape
		};
		foreach ( ButtonId id in ids )
		{
			SetButtonInteractable( id, i_interactable );
		}
	}

	//! 賭けボタンのみの状態を変更する
	public void SetButtonBetInteractable( BattleCardManager.CardType i_type, bool i_interactable )
	{
		Button button = null;
		switch ( i_type )
		{
			case BattleCardManager.CardType.Rock: button = GetButton( ButtonId.BetGu ); break;
			case BattleCardManager.CardType.Scissors: button = GetButton( ButtonId.BetChoki ); break;
			case BattleCardManager.CardType.Paper: button = GetButton( ButtonId.BetPa ); break;
			default: return;
		}
		button.interactable = i_interactable;
	}

	//!  賭けボタンのチェックをとる
	public void CheckButtonBet()
	{
		// Each bet button is enabled only when BattleManager reports that cards of that type can
		// be bet.
		bool isBet = BattleManager.instance.IsBetUseCard( BattleCardManager.CardType.Rock );
		SetButtonInteractable( ButtonId.BetGu, isBet );
		isBet = BattleManager.instance.IsBetUseCard( BattleCardManager.CardType.Scissors );
		SetButtonInteractable( ButtonId.BetChoki, isBet );
		isBet = BattleManager.instance.IsBetUseCard( BattleCardManager.CardType.Paper );
		SetButtonInteractable( ButtonId.BetPa, isBet );
	}

	//! アイテムボタンに動作を登録する
	public void SetUsingItems( List<int> usingItemList )
	{
		m_ItemListWindow.SetUsingItemList( usingItemList );
	}

	//! アイテムリストを開く
	public void OpenItemListWindow( UnityAction<int> action )
	{
		// Sets up with item id 0 and then opens; OpenUseItemWindow passes a chosen id and does not
		// call Open itself.
		m_ItemListWindow.Setup( action, 0 );
		m_ItemListWindow.Open();
	}

	//! 指定したアイテムの使用ウィンドウを設定する
	public void OpenUseItemWindow( UnityAction<int> action, int itemID )
	{
		m_ItemListWindow.Setup( action, itemID );
	}

	//! アイテムリストを閉じる
	public void CloseItemListWindow()
	{
		m_ItemListWindow.Close();
	}

	//!<バトル切り上げる

	//! バトル切り上げウィンドウを開く
	public void OpenUsedUpCardWindow( UnityAction cancel, UnityAction closed )
	{
		// Creates a window only when none is held; price and rescue items come from the current
		// battle info at creation time.
		if ( m_DispUsedUpCardWindow == null )
		{
			m_DispUsedUpCardWindow = GameObject.Instantiate( m_UsedUpCardWindow );
			m_DispUsedUpCardWindow.Init( BattleManager.instance.battleInfo.rescuePrice, BattleManager.instance.battleInfo.rescueItems );
			// Wrapped in lambdas, so cancel and closed are invoked only when the window fires its
			// events.
			m_DispUsedUpCardWindow.onCancel = () => { cancel.Invoke(); };
			m_DispUsedUpCardWindow.onClosed = () => { closed.Invoke(); };
			m_DispUsedUpCardWindow.Open();
		}
	}

	//! バトル切り上げウィンドウを閉じる
	public void CloseUsedUpCardWindow()
	{
		m_DispUsedUpCardWindow.Close();
	}

	//!</バトル切り上げる

	//!<コンティニュー

	//! 課金アイテム所持数を確認してコンティニューを設定する

	public void OpenTicketContinueWindow( int ticketNum, System.Action ok, System.Action cancel )
	{
		// Set before the null check, so the close methods route to the ticket window even when an
		// earlier copy is kept.
		m_IsTicketContinue = true;
		if ( m_DispContinueWindowTicket == null )
		{
			m_DispContinueWindowTicket = GameObject.Instantiate( m_ContinueWindowTicket );
			// Passes the tickets held together with the maximum continue count from master data.
			m_DispContinueWindowTicket.Init( ticketNum, MasterDataManager.instance.cfgMaxContinueNum );
			m_DispContinueWindowTicket.onOk = ok;
			m_DispContinueWindowTicket.onCancel = cancel;
			m_DispContinueWindowTicket.Open();
		}
	}

	public void OpenCoinContinueWindow( int coinNum, int continueCoin, System.Action ok, System.Action cancel )
	{
		// Cleared so SetContinueWindowCloseAction and CloseContinueWindow pick the coin window.
		m_IsTicketContinue = false;
		if ( m_DispContinueWindowCoin == null )
		{
			m_DispContinueWindowCoin = GameObject.Instantiate( m_ContinueWindowCoin );
			// Argument order differs from the method's: the continue cost goes first, then the
			// coins held.
			m_DispContinueWindowCoin.Init( continueCoin, coinNum );
			m_DispContinueWindowCoin.onOk = ok;
			m_DispContinueWindowCoin.onCancel = cancel;
			m_DispContinueWindowCoin.Open();
		}
	}

	/// <summary>
	/// Attaches a callback for when the chosen continue window finishes closing. With the ticket
	/// flag set but no ticket window, it falls through to the coin window if one exists; with
	/// neither, the action runs at once.
	/// </summary>
	public void SetContinueWindowCloseAction( System.Action action )
	{
		if(m_IsTicketContinue && m_DispContinueWindowTicket != null )
		{
			// ウィンドウ閉じ完了のアクションを設定する
			m_DispContinueWindowTicket.onClosed = action;
		}
		else if ( m_DispContinueWindowCoin != null )
		{
			// ウィンドウ閉じ完了のアクションを設定する
			m_DispContinueWindowCoin.onClosed = action;
		}
		else
		{
			action.Invoke();
		}
	}

	/// <summary>
	/// On ok the ticket window plays its ticket use animation instead of closing directly, on
	/// cancel it closes; the coin window always just closes. Which window is used follows the last
	/// open call.
	/// </summary>
	public void CloseContinueWindow( bool isOk )
	{
		if( m_IsTicketContinue)
		{
			if( isOk )
			{
				m_DispContinueWindowTicket.StartUseTicketAnim();
			}
			else
			{
				m_DispContinueWindowTicket.Close();
			}
		}
		else
		{
			m_DispContinueWindowCoin.Close();
		}
	}


	//!</コンティニュー

	// ===========================================================================
	// AR関連

	//! ARで画面描画を開始する
	public void StartAR()
	{
		// An existing camera texture is reused and restarted if stopped; device search, rotation
		// and resizing are skipped because they ran when it was first made.
		if ( m_ARWebCamTexture != null )
		{
			if ( !m_ARWebCamTexture.isPlaying )
			{
				m_ARWebCamTexture.Play();
			}
			return;
		}
		// Picks the first camera that does not face the user; with no such device the texture
		// stays null. 4096 by 4096 is only a requested size, the device delivers what it supports.
		foreach ( WebCamDevice device in WebCamTexture.devices )
		{
			if ( !device.isFrontFacing )
			{
				m_ARWebCamTexture = new WebCamTexture( device.name, 4096, 4096 );
				break;
			}
		}
		m_ARBackGround.material.mainTexture = m_ARWebCamTexture;
		// With no back camera the method returns before Play, and the AR image is left with a null
		// texture.
		if ( m_ARWebCamTexture == null )
		{
			return;
		}
		m_ARWebCamTexture.Play();
		// Counter-rotates by the angle the device reports, plus a half turn when the camera
		// reverse option is set: a reported 90 with the option on gives -90 + 180 = 90 degrees
		// around z.
		float angle = -m_ARWebCamTexture.videoRotationAngle + ( calvonor.Singleton<GameDataManager>.instance.optionSettingData.CameraReverse ? 180.0f : 0.0f );
		m_ARBackGround.transform.eulerAngles = new Vector3( 0.0f, 0.0f, angle );

		// Stops a resize still waiting from an earlier start, so only one coroutine writes the
		// image size.
		if( m_CoAdjustImageSize != null )
		{
			StopCoroutine( m_CoAdjustImageSize );
		}
		m_CoAdjustImageSize = StartCoroutine( CoAdjustImageSize( m_ARWebCamTexture) );
	}
	//! ARで画面描画を終了する
	public void StopAR()
	{
		// Only stops capture; the texture is kept so a later StartAR restarts it without a new
		// device search.
		if ( m_ARWebCamTexture != null )
		{
			m_ARWebCamTexture.Stop();
		}
	}

	/**
	 * @brief 画像サイズ調整
	 * @param[in] webCamTexture 取得したウエブカメラテクスチャ
	 * @note 指定されたテクスチャの縦横比、及びスクリーンの縦横比をもとに画像サイズを調整する。
	 */
	IEnumerator CoAdjustImageSize( WebCamTexture webCamTexture )
	{
		if ( webCamTexture == null )
		{
			yield break;
		}

		// 映像の幅などが取れるのを待つ
		while (true)
		{
			yield return new WaitForSeconds(0.2f);
			if (( webCamTexture.isPlaying == false)||( webCamTexture.didUpdateThisFrame==false))
			{
				continue;
			}
			if ( webCamTexture.width > 16 && webCamTexture.height > 16 )
			{
				break;
			}
		}

		// 画像サイズ調整
		float	texW = webCamTexture.width;
		float	texH = webCamTexture.height;
		float	resW = 1920.0f;
		float	resH = 1080.0f;

		// Compares height to width ratios against a fixed 1920 by 1080 reference. A taller source
		// keeps width 1920: 640 by 480 gives 0.75 against 0.5625, so the image is 1920 by 1440. A
		// wider source keeps height 1080: 2400 by 1000 gives width 2400 / 1000 * 1080 = 2592.
		// Either way the whole reference area is covered.
		float	texA = texH / texW;
		float	resA = resH / resW;
		float	imgW = 0.0f;
		float	imgH = 0.0f;

		if ( texA >= resA )
		{
			imgW = resW;
			imgH = texH / texW * resW;
		}
		else
		{
			imgH = resH;
			imgW = texW / texH * resH;
		}
	
		Vector2	imageSize = new Vector2( imgW, imgH );
		m_ARBackGround.GetComponent<RectTransform>().sizeDelta =imageSize;

		// Clears the handle so StartAR sees that no resize is pending.
		m_CoAdjustImageSize=null;
	}
	// ===========================================================================
	// トグルボタン関連

	Toggle GetToggle( ToggleId i_id )
	{
		// Only the AR id maps to a toggle; any other value gives null, which SetToggleAction
		// skips.
		switch ( i_id )
		{
			case ToggleId.AR: return m_UiPlaceUiBattle.arToggle;
		}
		return null;
	}

	//! トグルボタンに動作を登録する
	public void SetToggleAction( ToggleId i_id, UnityAction<bool> i_onValueChanged )
	{
		Toggle toggle = GetToggle( i_id );
		if ( toggle )
		{
			toggle.onValueChanged.AddListener( i_onValueChanged );
		}
	}
	// ===========================================================================
	// テロップ関連

	//! テロップを再生する
	public void PlayTelop( TelopId i_id, UnityAction i_onAnimFinished = null )
	{
		// The check ignores the id: while any telop clone exists, a new request is dropped and its
		// callback never runs.
		if ( !IsPlayTelop( i_id ) )
		{
			m_TelopObject = GameObject.Instantiate( m_Telops[ (int)i_id ] );
			m_TelopObject.transform.SetParent( m_Telops[ (int)i_id ].transform.parent, false );
			m_TelopObject.SetActive( false );
			// Deactivating and then activating makes the clone pass through an enable after it is
			// parented, whatever the template's own active state.
			m_TelopObject.SetActive( true );
			AutoDestroyAnimator animator = m_TelopObject.AddComponent<AutoDestroyAnimator>();
			animator.onAnimFinished = i_onAnimFinished;
			// アニメーション終了後に破棄された時は変数を初期化する
			animator.onDestroy = () => { if ( BattleUIManager.instance != null ) { m_TelopObject = null; } };
		}
	}

	//! テロップが再生中か
	public bool IsPlayTelop( TelopId i_id )
	{
		// True while any telop clone exists, regardless of which id started it.
		return ( m_TelopObject != null ) ? true : false;
	}

	// ===========================================================================
	// おそ松召喚演出関連

	//! おそ松入場演出をつける
	public void PlayInEffect( MatsuType i_matsuType )
	{
		// MatsuType values are taken as starting at 1, so a value of 1 uses the first star effect.
		int matsuIndex = (int)i_matsuType - 1;
		m_InEffectObject = GameObject.Instantiate( m_InEffectsStar[ matsuIndex ] );
		m_InEffectObject.transform.SetParent( m_UiPlaceUiBattle.starEffectParent, false );
		AutoDestroyParticleSystem auto = m_InEffectObject.AddComponent<AutoDestroyParticleSystem>();
		// 再生停止後に破棄された時は変数を初期化する
		auto.onDestroy = () => { if ( BattleUIManager.instance != null ) { m_InEffectObject = null; } };
	}

	//! おそ松入場演出中か
	public bool IsPlayInEffect()
	{
		return ( m_InEffectObject != null ) ? true : false;
	}

	// ===========================================================================
	// トト子カード演出

	//! トト子カード演出をする
	public void PlayTotokoCardAnim()
	{
		// Each call makes a new card object and overwrites both references; the previous object is
		// not destroyed here.
		m_TotokoCardObject = GameObject.Instantiate( m_TotokoCardPrefab );
		m_TotokoCard = m_TotokoCardObject.GetComponentInChildren<UITotokoCard>();
		m_TotokoCard.Initialize();
		m_TotokoCard.PlayTotokoCardAnim();
	}

	//! トト子カードがユーザー入力待ち状態か
	public bool IsPlayTotokoCardAnim()
	{
		// False before the first PlayTotokoCardAnim as well as after the card leaves its waiting
		// state.
		return ( m_TotokoCard != null && m_TotokoCard.isPlayTotokoCardAnim ) ? true : false;
	}

	// ===========================================================================
	// バトル背景関連

	//! バトル背景を描画する対象を変更する
	public void SetBackGround( BattleUIManager.BackGroundType i_type )
	{
		m_NormalBackGround.gameObject.SetActive( i_type == BackGroundType.Normal );
		m_ARBackGround.gameObject.SetActive( i_type == BackGroundType.AR );
	}

	//! バトル背景を使用や配牌、リザルトのための表示非表示切り替える
	public void SetActiveBattleArea( bool i_active, bool i_isPlayAnim = false )
	{
		// Without animation, a request for the current state returns early. With animation on an
		// active area, the In or Out trigger plays and the active flag is left to the animator; an
		// inactive area is simply activated or hidden, so animating in from hidden shows it
		// without the In animation.
		if ( m_AnimCntlBattleArea.gameObject.activeSelf == i_active && !i_isPlayAnim )
		{
			return;
		}

		if ( i_isPlayAnim && m_AnimCntlBattleArea.gameObject.activeSelf )
		{
			if ( i_active )
			{
				m_AnimCntlBattleArea.Play( (int)AnimIdInOut.In );
			}
			else
			{
				m_AnimCntlBattleArea.Play( (int)AnimIdInOut.Out );
			}
		}
		else
		{
			m_AnimCntlBattleArea.gameObject.SetActive( i_active );
		}
	}

	//! カード交換ボタンをちりばめる矢印を表示非表示切り替える
	public void SetActiveInductionArrow( bool i_active )
	{
		// Skips SetActive when the arrow is already in the requested state.
		if( m_UiPlaceUiBattle.animatorArrow.gameObject.activeSelf == i_active )
		{
			return;
		}

		m_UiPlaceUiBattle.animatorArrow.gameObject.SetActive( i_active );
	}

	//! カード交換可能回数とカード交換ボタンの表示非表示を設定する
	public void SetActiveChangeUI( bool i_active )
	{
		// Toggles the change button's parent, so every sibling under it shows or hides with the
		// button.
		Transform parent = m_UiPlaceUiBattle.changeButton.transform.parent;
		parent.gameObject.SetActive( i_active );
	}

	public void SetActiveOdenSign( bool i_active )
	{
		if ( m_UiPlaceUiBattle.odenSign.activeSelf == i_active )
		{
			return;
		}
		m_UiPlaceUiBattle.odenSign.SetActive( i_active );
	}
	// ===========================================================================
	// おそ松関連


	//おそ松の読み込みと表示
	public void LoadSoltazo(int i_matsuId, UnityAction i_loaded )
	{
		StartCoroutine(CoLoadSoltazo(i_matsuId, i_loaded));
	}

	IEnumerator CoLoadSoltazo(int i_matsuId,UnityAction i_loaded)
	{
		// The id is stored before loading so RemoveResources unloads the same prefab later.
		m_MatsuId = i_matsuId;
		ResourceLoadOperation operation = ResourceUtility.LoadMatsuPrefabL(m_MatsuId, true);
		// Waits for the asynchronous load; the instance is placed under matsuParent keeping its
		// local layout, and only then does the callback run.
		yield return operation;

		m_MatsuObject = GameObject.Instantiate(operation.GetAsset<GameObject>());
		m_MatsuObject.transform.SetParent(m_UiPlaceUiBattle.matsuParent, false);
		m_MatsuObject.SetActive(false);
		m_MatsuObject.SetActive(true);
		if ( i_loaded != null )
		{
			i_loaded.Invoke();
		}
	}

	//! バトルシーンで使用する全リソースを削除する
	public void RemoveResources()
	{
		// An id of 0 means no Matsu prefab was loaded. The start effect is unloaded whenever an
		// instance is held, including one found in the scene by SetupMatsuStartingEffect.
		if ( m_MatsuId != 0 )
		{
			ResourceUtility.UnloadMatsuPrefabL( m_MatsuId, true );
		}
		if ( m_MatsuStartingEffect )
		{
			ResourceUtility.UnloadMatsuStatingEffect();
		}
	}

	//おそ松スタート演出の読み込み
	public void LoadMatsuStartingEffect()
	{
		StartCoroutine(CoLoadMatsuStartingEffect());
	}

	IEnumerator CoLoadMatsuStartingEffect()
	{
		ResourceLoadOperation operation = ResourceUtility.LoadMatsuStatingEffect();
		yield return operation;
		GameObject obj=operation.GetAsset<GameObject>();
		// Until this assignment IsLoadedMatsuStartingEffect stays false, so callers poll it after
		// LoadMatsuStartingEffect.
		m_MatsuStartingEffect = GameObject.Instantiate(obj).GetComponent<MatsuStartingEffect>();
	}

	//おそ松スタート演出の読み込み完了しているか
	public bool IsLoadedMatsuStartingEffect()
	{
		return (m_MatsuStartingEffect != null) ? true : false;
	}

	//おそ松スタート演出データのセット
	public void SetupMatsuStartingEffect()
	{
		// With no held effect, it falls back to one already in the scene and takes the first child
		// of matsuParent as the Matsu object; matsuParent must then have a child.
		if (m_MatsuStartingEffect == null)
		{
			m_MatsuStartingEffect = GameObject.FindObjectOfType<MatsuStartingEffect>();
			m_MatsuObject = m_UiPlaceUiBattle.matsuParent.GetChild(0).gameObject;
		}
		RectTransform effectImageTransform=m_MatsuObject.GetComponent<RectTransform>();
		Image frontImage = m_UiPlaceUiBattle.matsuFrontImage;
		Image backImage = m_UiPlaceUiBattle.matsuBackImage;
		// The effect receives the Matsu RectTransform and the front and back images of the UI
		// place, so both the Matsu object and the effect must exist first.
		m_MatsuStartingEffect.Setup(effectImageTransform,frontImage,backImage);
	}

	//おそ松スタート演出の再生開始
	public void PlayMatsuStartingEffect(int i_effectId)
	{
		// With no held effect the call does nothing.
		if (m_MatsuStartingEffect != null)
		{
			m_MatsuStartingEffect.Play(i_effectId);
		}
	}

	//おそ松スタート演出の再生中か
	public bool IsPlayMatsuStartingEffect()
	{
		// False when no effect is held; otherwise the effect's own play flag.
		return (m_MatsuStartingEffect != null) && (m_MatsuStartingEffect.isPlay);
	}

	/// <summary>
	/// Clones the popup template for the card type beside the template and returns the clone;
	/// AutoDestroyAnimator removes it after its animation.
	/// </summary>
	public GameObject CreateBetPopup(BattleCardManager.CardType i_type, int i_num)
	{
		/* ポップアップ作成 */
		GameObject basePopupObjHandle = null;
		GameObject popupObjHandle = null;
		switch (i_type)
		{
			case BattleCardManager.CardType.Rock: basePopupObjHandle = uiPlaceUiBattle.betGuPopup; break;
			case BattleCardManager.CardType.Scissors: basePopupObjHandle = uiPlaceUiBattle.betChokiPopup; break;
			case BattleCardManager.CardType.Paper: basePopupObjHandle = uiPlaceUiBattle.betPaPopup; break;
		}
		popupObjHandle = GameObject.Instantiate(basePopupObjHandle);
		popupObjHandle.transform.SetParent(basePopupObjHandle.transform.parent, false);
		popupObjHandle.SetActive(false);
		popupObjHandle.SetActive(true);

		// For a positive count the animator jumps straight to the named state instead of its
		// default.
		if ( i_num > 0 )
		{
			Animator ani = popupObjHandle.GetComponent<Animator>();
			ani.Play( "UiBattle_BetButtonCountReset" );
		}

		popupObjHandle.AddComponent<AutoDestroyAnimator>();

		//賭け枚数を計算
		string sign = i_num <= 0 ? string.Empty : "+";
		string betText = sign + i_num.ToString();

		Text[] texts = popupObjHandle.GetComponentsInChildren<Text>();
		foreach(Text text in texts)
		{
			text.text = betText;
		}
		return popupObjHandle;
	}


	/* ポップアップ作成 */
	public void CreateBetPopupAll()
	{
		CreateBetPopup(true, true, true);
	}

	/// <summary>
	/// Makes popups only for types that are both requested and have at least one card bet by the
	/// user player; a zero count shows nothing.
	/// </summary>
	public void CreateBetPopup(bool i_isCreateGu, bool i_isCreateChoki, bool i_isCreatePa)
	{
		BattlePlayer player = BattleManager.instance.playerUser;

		/* ポップアップ作成 */
		if (i_isCreateGu)
		{
			if (player.betGuCount > 0)
			{
				CreateBetPopup(BattleCardManager.CardType.Rock, player.betGuCount);
			}
		}
		if (i_isCreateChoki)
		{
			if (player.betChokiCount > 0)
			{
				CreateBetPopup(BattleCardManager.CardType.Scissors, player.betChokiCount);

			}
		}
		if (i_isCreatePa)
		{
			if (player.betPaCount > 0)
			{
				CreateBetPopup(BattleCardManager.CardType.Paper, player.betPaCount);
			}
		}
	}
	// ===========================================================================
	// 捕獲ゲージ関連

	//! 捕獲率ゲージの読み込みを開始して表示する
	public void LoadCaptureGauge( int i_max, int i_curr )
	{
		// Loading is immediate: the gauge exists right after this call, so IsLoadedCaptureGauge
		// turns true at once.
		m_CaptureGaugeObject = GameObject.Instantiate( m_CaptureGaugePrefab );
		m_CaptureGaugeObject.SetActive( true );

		UICaptureGauge gauge = m_CaptureGaugeObject.GetComponent<UICaptureGauge>();
		gauge.Setup( i_max, i_curr );
	}

	//! 捕獲率ゲージの読み込みが完了しているか
	public bool IsLoadedCaptureGauge()
	{
		return ( m_CaptureGaugeObject != null ) ? true : false;
	}

	//! 捕獲率ゲージのアニメーションしているか
	public bool IsPlayCaptureGaugeAnim()
	{
		// False when no gauge exists; otherwise whatever the gauge reports.
		if ( m_CaptureGaugeObject != null )
		{
			UICaptureGauge gauge = m_CaptureGaugeObject.GetComponent<UICaptureGauge>();
			return gauge.isPlay;
		}
		return false;
	}

	//! 捕獲率ゲージのアニメーションを再生する
	public void PlayAnimCaptureGauge( UICaptureGauge.AnimId i_animId )
	{
		// Each AnimId maps to one gauge method; with no gauge, or an unlisted id, nothing happens.
		if ( m_CaptureGaugeObject != null )
		{
			UICaptureGauge gauge = m_CaptureGaugeObject.GetComponent<UICaptureGauge>();
			switch ( i_animId )
			{
				case UICaptureGauge.AnimId.In: gauge.Disp(); break;
				case UICaptureGauge.AnimId.Out: gauge.Hide(); break;
				case UICaptureGauge.AnimId.Break: gauge.Break(); break;
			}
		}
	}

	//! 捕獲率ゲージのアニメーションを再生する
	public void GaugeDownCaptureGauge( UnityAction i_finishAction)
	{
		// The finish action is handed to the gauge; with no gauge it never runs.
		if ( m_CaptureGaugeObject != null )
		{
			UICaptureGauge gauge = m_CaptureGaugeObject.GetComponent<UICaptureGauge>();
			gauge.GaugeDown( i_finishAction );
		}
	}
}
