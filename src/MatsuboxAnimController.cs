/*
 * Drives the box-opening result scene through a queued state machine: Load, FadeIn, MboxAnim,
 * FadeInResult, ResultAnim, CharaStatus. Callbacks from loading, fades and the box animation only
 * write m_NextState. Update promotes that value at the start of the next frame and raises
 * m_IsStateEdge for that one frame, so each state's entry work runs once. The back button returns
 * to the item list, showing any items received first, and the camera button opens a photo view of
 * the same matsu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using soltazo;


public class MatsuboxAnimController : MonoBehaviour
{
  public enum State
  {
    None  = 0,
    Load,
    FadeIn,
    MboxAnim,
    FadeInResult,
    ResultAnim,
    CharaStatus,    
  }


  [SerializeField, Tooltip("演出")]
  MatsuboxAnimManager m_AnimMng = null;

  State   m_CurrState;
  State   m_NextState;
  bool    m_IsStateEdge;

  bool    m_IsPlayStartSe;

  bool    m_IsWaitSeEnd;

  int     m_PlaySeChannel;

  OwnMatsuData  m_OwnMatsuData;
  
  
  void Start()
  {
    FooterManager.instance.SetType ( FooterManager.Type.Undisp );

    BattleResultUIManager.instance.Initialize();   
    m_AnimMng.Init();

    // 住所取得
    m_OwnMatsuData  = GameDataManager.instance.GetOwnMatsuData( GameDataManager.instance.openLockGetOwnMatusId );

    // Without owned data, the Load state, the name and NEW labels, and the back and camera button
    // actions are all skipped, and the scene starts at FadeIn.
    if ( m_OwnMatsuData != null )
    {
      // 住所設定
      BattleResultUIManager.instance.SetNameBase( m_OwnMatsuData );

      // NEW!表示
      BattleResultUIManager.instance.SetActiveNew( (m_OwnMatsuData.rank == 0) ? true : false );

      // 戻る
      BattleResultUIManager.instance.SetBackButtonAction( OnButtonClickBack );

      // カメラ
      BattleResultUIManager.instance.SetCameraButtonAction( OnButtonClickCamera );

      m_NextState = State.Load;
    }
    else
    {
      m_NextState = State.FadeIn;
    }

    // あたりシーン前にメンテで弾かれた時用
    AudioManager.instance.LoadAudioClip ( SeId.BATTLE_RESULT_GET );
  }
  
  void Update()
  {
    // Cleared every frame so the edge flag lasts a single frame.
    m_IsStateEdge = false;
    
    if ( m_NextState != State.None )
    {
      m_CurrState   = m_NextState;
      m_NextState   = State.None;
      m_IsStateEdge = true;
    }
    
    switch ( m_CurrState )
    {
      case State.Load:
        if ( m_IsStateEdge == true )
        {
          // Starts both loads on entry; only the LoadSoltazo callback advances to FadeIn.
          BattleResultUIManager.instance.LoadBackGround ( m_OwnMatsuData.matsu_id );

          // 読み込んだオブジェ取得
          // 背景作成
          BattleResultUIManager.instance.LoadSoltazo( m_OwnMatsuData.matsu_id, () => 
          {
            m_NextState = State.FadeIn;
          } );
        }
        
        break;

      case State.FadeIn:
        if ( m_IsStateEdge == true )
        {
          // BGMフェードアウト
          AudioManager.instance.StopBgm ( 0 );
          
          FadeManager.instance.Play ( FadeManager.Type.IN, () =>
          {
            m_NextState = State.MboxAnim;
          } );
        }

        break;

      // 松ボックス演出
      case State.MboxAnim:
        if ( m_IsStateEdge == true )
        {
          // The result UI stays hidden during the box animation, which starts from the button
          // window's own tap, and is shown again in the end callback.
          BattleResultUIManager.instance.SetActiveObj(false);

          m_AnimMng.SetAnimEndAction ( () =>
          {
            m_NextState     = State.FadeInResult;

            // Footer follows the scene the item list will lead to: Ops for SceneId.Ops and
            // Hellowalk for anything else, the same rule UIItemListManager uses.
            FooterManager.Type footerType = (GameDataManager.instance.nextSceneIdItemList == SceneId.Ops)?
                                            (FooterManager.Type.Ops):(FooterManager.Type.Hellowalk);  
            FooterManager.instance.SetType ( footerType );

            BattleResultUIManager.instance.SetActiveObj(true);
            FadeManager.instance.On();
          } );
        }

        break;

      // フェードイン( リザルト画面 )
      case State.FadeInResult:
        if ( m_IsStateEdge == true )
        {
          FadeManager.instance.Play ( FadeManager.Type.IN, () =>
          {
            m_NextState = State.ResultAnim;
          });
        }
        
        break;
      
      // リザルト演出
      case State.ResultAnim:
        if ( m_IsStateEdge == true )
        {
          m_PlaySeChannel = AudioManager.instance.PlaySe ( SeId.BATTLE_RESULT_GET, false );

          // BGM制御      
          StartCoroutine ( CoBgmPlayWait( 1f ) );
        }

        // Checked on every frame of ResultAnim, including its entry frame; because the state
        // changes on the next frame, a held button triggers this only once.
        if ( Input.GetMouseButton ( 0 ) == true )
        {
          // タップ音
          AudioManager.instance.PlaySe ( SeId.SYS_DECIDE, false );
          BattleResultUIManager.instance.PlayResultAnim();
          m_NextState = State.CharaStatus;
        }

        break;
      
        case State.CharaStatus:
        if ( m_IsStateEdge == true )
        {
          BattleResultUIManager.instance.SetupCharaStatus(true);
        }

        break;
    }
  }

  // 画面戻る
  void ChangeScene ( )
  {
    // Makes the item list open with the box list as its starting list.
    GameDataManager.instance.startItemListType = ItemListType.MBox;

    // フェードしてアイテムリストに戻る
    FadeManager.instance.Play ( FadeManager.Type.OUT, () =>
    {
      SceneManager.instance.LoadScene ( SceneId.ItemList, false );
    } );
  }

  // 「戻る」ボタン押下
  void OnButtonClickBack ( )
  {
    // 獲得アイテム
    List<OwnItemGetData> items  = GameDataManager.instance.openLockGetOwnItems;

    // 表示するものが存在すればデータを設定
    if ( items != null && items.Count > 0 )
    {
      // アイテム獲得ダイアログ表示
      var dlg = CommonObject.instance.CreateSystemDialogItemGet();

      dlg.SetItems( items );
      dlg.SetText( "以下のプレゼントを受け取りました" );
      
      // The scene change waits until the dialog closes.
      dlg.onClosed = ChangeScene;
      dlg.Open();
    }
    // 閉じたら画面遷移
    else
    {
      ChangeScene();
    }
  }
  
  // カメラボタン
  void OnButtonClickCamera ( )
  {
    var obj = CommonObject.instance.CreatePhotoShoot();

    obj.Setup( m_OwnMatsuData.matsu_id );
    obj.Open( PhotoShoot.Type.PhotoShoot );
  }

  // BGM再生待機制御
  IEnumerator CoBgmPlayWait ( float waitTime = 1f )
  {
    // Delays the result BGM by waitTime seconds, 1 by default, after the result SE starts.
    yield return new WaitForSeconds ( waitTime );
    
    AudioManager.instance.PlayBgm ( BgmId.RESULT, 0.3f );
  }
}
