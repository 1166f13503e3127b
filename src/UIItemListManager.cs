/*
 * Prepares the item list screen. Init picks the Ops or Hellowalk footer and the matching header
 * from the next scene, then requests the player's owned DTX list from the server. The response
 * handler stores that list, starts the fade-in once the network indicator is hidden, and sets up
 * the item, Jiisiki and box lists. Only the list matching startItemListType is passed true. The
 * other public methods forward button actions to those lists.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using soltazo;

public class UIItemListManager : MonoBehaviour
{
  [SerializeField, Tooltip("OPS用のヘッダー枠")]
  GameObject          m_HeaderFrameOps;

  [SerializeField, Tooltip("ハローウォーク用のヘッダー枠")]
  GameObject          m_HeaderFrameHelloWork;

  [SerializeField, Tooltip("戻るボタン")]
  Button              m_BackBtn;

  [SerializeField, Tooltip("アイテムアイコン管理")]
  ItemListManager     m_ItemListMng;

  [SerializeField, Tooltip("じいしきアイコン管理")]
  JiisikiListManager  m_JiisikiListMng;
  
  [SerializeField, Tooltip("松ボックスアイコン管理")]
  MatsuBoxListManager m_MBoxListMng;

  private ResourceLoadOperation m_LoadOperation;

  public void Init () 
  {
    // 飛ぶシーンによって色を変える
    var nextScene = GameDataManager.instance.nextSceneIdItemList;
    
    // OPS
    FooterManager.Type footerType = ( nextScene == SceneId.Ops ) ? ( FooterManager.Type.Ops ) : 
                                                                   ( FooterManager.Type.Hellowalk );
    FooterManager.instance.SetType ( footerType );
    SetHeaderBg ( footerType );
    
    // DTX獲得情報取得
    var req = new ReqPlayerGetOwnDtxs();
    // The list managers are set up only in this response, so they stay empty until it arrives.
    NetworkManager.instance.Request<ResPlayerGetOwnDtxs> ( "player/get_own_dtxs", req, ResponcePlayerGetOwnDtxs, false );
  }

  // DTX獲得情報受信
  void ResponcePlayerGetOwnDtxs ( NetworkClient.Result result, string error, ResPlayerGetOwnDtxs res )
  {
    // ネットワークインジケータ非表示＆フェードイン開始
    NetworkIndicator.instance.Undisp ( ()=>
    {
      FadeManager.instance.Play ( FadeManager.Type.IN );
    });

    // DTX獲得情報セット
    GameDataManager.instance.SetOwnDtxDataList(res.own_dtxs, false );


    // リストタイプごとに初期化
    var type = GameDataManager.instance.startItemListType;
    
    //  DTX
    m_ItemListMng.Setup ( m_LoadOperation, type == ItemListType.Item );
    
    //  ミライ研究所
    m_JiisikiListMng.Setup( m_LoadOperation, type == ItemListType.Jiisiki );
    
    //  松ボックス
    m_MBoxListMng.Setup ( type == ItemListType.MBox );   
  }

  // 戻るボタンのアクションセット
  public void SetBtnAction ( UnityAction action )
  {
    // Each call adds a listener; earlier ones remain.
    m_BackBtn.onClick.AddListener ( action );
  }
  
  // 使用ボタンのイベントセット
  public void SetUseItemAction ( UnityAction action )
  {
    m_ItemListMng.SetUseItemAction ( action );
  }
  
  // じいしきボタンのイベントセット
  public void SetUseJiisikiAction ( UnityAction<int> action )
  {
    m_JiisikiListMng.SetUseJiisikiAction ( action );
  }

  // じいしきボタンのイベントセット
  public void SetNotAgreeAction ( UnityAction action )
  {
    m_JiisikiListMng.SetNotAgreeAction ( action );
  }

  // 松ボックスボタンのイベントセット
  public void SetOpenLockMBoxAction ( UnityAction action )
  {
    m_MBoxListMng.SetOpenLockAction ( action );
  }
  
  // 画面ヘッダーのBGOnOff
  void SetHeaderBg ( FooterManager.Type type )
  {
    // Exactly one header frame is visible for either footer type Init can pass.
    m_HeaderFrameOps.SetActive       ( type == FooterManager.Type.Ops       );
    m_HeaderFrameHelloWork.SetActive ( type == FooterManager.Type.Hellowalk );
  }
  
  public void OnChangeScene ( )
  {
    // Only the item and Jiisiki lists are told about the scene change.
    m_ItemListMng.OnChangeScene  ( );
    m_JiisikiListMng.OnChangeScene  ( );
  }
}
