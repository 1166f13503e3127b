/*
 * Shows the explosion part of the box opening. Init picks the DTX model variant and hides the
 * window. StartAnim shows the window and waits twice on the same animator: it runs the caller's
 * action after the first wait, then hides the window and invokes the stored end action after the
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;




public class UIMatsuboxExplpsion : MonoBehaviour
{
  [SerializeField, Tooltip("爆発演出")]
  GameObject        m_ExplpsionWin;
  
  [SerializeField, Tooltip("非量産型のDTX")]
  GameObject        m_DtxOriginal;

  [SerializeField, Tooltip ("量産型DTX")]
  GameObject        m_DtxMassProduction;

  [SerializeField, Tooltip("開錠ボタン")]
  Animator          m_ExplpsionAnim;

  UnityEngine.Events.UnityAction    m_AnimEndAction;
  
  public void Init ()
  {
    DtxType dtxType = GameDataManager.instance.openLockDtxType;

    // Only the variant matching openLockDtxType is shown; any other type hides both.
    m_DtxOriginal.SetActive(      dtxType == DtxType.Original );
    m_DtxMassProduction.SetActive(dtxType == DtxType.MassProduction );

    m_ExplpsionWin.SetActive ( false );
  }

  // 閉じる
  public void Close ()
  {
    m_ExplpsionWin.SetActive ( false );
  }

  // 処理終了イベントセット
  public void SetAnimEndEvent ( UnityEngine.Events.UnityAction action )
  {
    m_AnimEndAction = action;
  }
  
  // 演出開始
  public void StartAnim ( UnityEngine.Events.UnityAction action )
  {    
    m_ExplpsionWin.SetActive ( true );
    
    // The end event must be set before the second wait finishes, since it is invoked without a
    // null check.
    StartCoroutine ( CoWaitAnim ( ()=>
    {
      action.Invoke();
      StartExplpsionAnim();
    }));
  }
  
  // 爆発演出開始
  void StartExplpsionAnim ( )
  {
    // 終了処理
    StartCoroutine ( CoWaitAnim ( () =>
    {
      m_ExplpsionWin.SetActive ( false );
      m_AnimEndAction.Invoke();
    } ) );
  }
  
  // 演出終了待機
  IEnumerator CoWaitAnim ( UnityEngine.Events.UnityAction action = null  )
  {
    yield return null;
    yield return new WaitForAnimation ( m_ExplpsionAnim, 0 );
    
    // 処理が入っていれば実行
    if ( action != null ) action.Invoke();
  }


  // アニメーションイベントから呼び出し
  public void PlaySe ( string seId )
  {
    Debug.Log ( "----- UiMBoxAnim PlaySe : " + seId );
    AudioManager.instance.PlaySe ( seId, false );
  }
}
