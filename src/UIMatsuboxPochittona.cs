/*
 * Runs the unlock button animation. A press stops the animator and sets a flag. The next Update
 * restarts the animator, resets the Normal trigger and waits for it to finish before calling the
 * end action, which plays a tap SE and then the action given to SetAnimEndEvent. StartAnim skips
 * the press and waits on the animator directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;




public class UIMatsuboxPochittona : MonoBehaviour
{
  [SerializeField, Tooltip("開錠ボタン演出")]
  GameObject        m_OpenLockBtnWin;
  
  [SerializeField, Tooltip("ボタンアニメ")]
  Animator          m_PushOpenLockBtnAnim;
  
  [SerializeField, Tooltip("開錠ボタン")]
  Button            m_OpenLockBtn;
  
  
  UnityEngine.Events.UnityAction    m_AnimEndAction;
  bool              m_AnimFinish;
  bool              m_PlayingAnimCheck;
  
  
  void Update()
  {
    // アニメーションはボタンが押されて実行される
    if ( m_PlayingAnimCheck )
    {
      m_PlayingAnimCheck = false;
      
      m_PushOpenLockBtnAnim.ResetTrigger ( "Normal" );
      m_PushOpenLockBtnAnim.speed        = 1;
      // The coroutine gets the end action current at this moment; later SetAnimEndEvent calls do
      // not affect it.
      StartCoroutine ( CoWaitAnim(m_AnimEndAction) );
    }
  }
  
  public void Init ()
  {
    m_PlayingAnimCheck = false;
    m_OpenLockBtn.onClick.AddListener ( OnBtnPush );
  }

  // 閉じる
  public void Close ()
  {
    m_OpenLockBtnWin.SetActive ( false );
  }
    
  // 処理終了イベントセット
  public void SetAnimEndEvent ( UnityEngine.Events.UnityAction action )
  {
    m_AnimEndAction = () => 
    {
      AudioManager.instance.PlaySe ( SeId.ITEM_LIST_TAP_DTX, false );
      action.Invoke();
    };
  }
  
  // アニメーション開始
  public void StartAnim ( )
  {
    // ボタン禁止
    m_OpenLockBtn.enabled = false;

    // Together with the wrapped end action, this path plays the tap SE twice.
    AudioManager.instance.PlaySe ( SeId.ITEM_LIST_TAP_DTX, false );

    // 終了処理
    StartCoroutine ( CoWaitAnim(m_AnimEndAction) );
  }
  
  // 演出終了待機
  IEnumerator CoWaitAnim ( UnityEngine.Events.UnityAction action = null  )
  {
    yield return null;
    yield return new WaitForAnimation ( m_PushOpenLockBtnAnim, 0 );
    
    // 処理が入っていれば実行
    if ( action != null ) action.Invoke();
  }
  
  // ボタンが押された時
  void OnBtnPush ( )
  {
    // アニメーション再生フラグオン
    m_PlayingAnimCheck = true;
    
    // ボタン禁止
    m_OpenLockBtn.enabled = false;
    
    // アニメーションを止める
    m_PushOpenLockBtnAnim.speed = 0;    
  }
}
