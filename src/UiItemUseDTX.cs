/*
 * Builds a selectable icon for each owned DTX and reports the choice. Each icon's button calls
 * PushItemNode with its id, which stores it in SelectDtxID before invoking the action given to
 * Init, so that action reads the choice from SelectDtxID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiItemUseDTX : WindowBase
{
  [SerializeField, Tooltip("DTXアイコン")]
  GameObject        m_DTXIconNode   = null;

  [SerializeField, Tooltip("DTXアイコンルート")]
  GameObject        m_DTXIconNodeRoot   = null;

  [SerializeField, Tooltip("閉じるボタン")]
  Button            m_CloseBtn;
  
  int         m_SelectDtxID;

  public int SelectDtxID{ get{ return m_SelectDtxID; } }

  UnityEngine.Events.UnityAction  m_SelectIconAction;

  List<ItemListNode>    m_ItemDataList = new List<ItemListNode>();
  ResourceLoadOperation m_LoadIconOperation;

  public void Init ( UnityEngine.Events.UnityAction action )
  {
    m_CloseBtn.onClick.AddListener ( Close );

    m_SelectIconAction = action;

    IconNodeCreate();
  }
  
  // DTXアイコン作成
  public void IconNodeCreate ( )
  {
    GameObject obj;
    // A DTX is skipped only when its count is set, it belongs to a box and one use would leave
    // zero: count 1 with a box is skipped, while count 2, or count -1, is shown.
    foreach ( var dtx in GameDataManager.instance.GetOwnDtxList() )
    {
      // 非表示条件を満たすものは除外
      // 設定済み＆残数－１が０以下はやめる
      if ( dtx.count != -1 && dtx.own_mbox_id != -1 && ( dtx.count - 1 ) <= 0 ) continue;
      
      // リストノード生成
      obj = Instantiate ( m_DTXIconNode );
      var itemNode = obj.GetComponent<DTXUseListNode>();

      obj.transform.SetParent ( m_DTXIconNodeRoot.transform, false );

      itemNode.Setup ( dtx  );
      itemNode.SetBtnAction ( PushItemNode );
    }
  }

  // DTXアイコンを押したとき
  public void PushItemNode ( int dtxID )
  {
    m_SelectDtxID = dtxID;
    m_SelectIconAction.Invoke();
  }
}
