/*
 * Chains the two box-opening windows. The end of the button window's animation starts the
 * explosion window, which closes the button window after its first wait and finally calls the
 * action given to SetAnimEndAction.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class MatsuboxAnimManager : MonoBehaviour
{
  [SerializeField, Tooltip("ボタン画面")]
  UIMatsuboxPochittona  m_BtnWin  = null;

  [SerializeField, Tooltip("爆発演出画面")]
  UIMatsuboxExplpsion   m_ExplpsionWin  = null;

  UnityAction     m_AnimEndAction;
  
  public void Init()
  {
    m_BtnWin.Init();
    m_BtnWin.SetAnimEndEvent ( () =>
    {
      StartMBoxFadeAnim();
    });
    
    m_ExplpsionWin.Init();
  }

  public void SetAnimEndAction( UnityAction action )
  {
    m_AnimEndAction = action;
    m_ExplpsionWin.SetAnimEndEvent( m_AnimEndAction );
  }

  // ボタン演出開始
  void StartBtnAnim()
  {
    m_BtnWin.StartAnim();  
  }
  
  // 爆発演出開始
  void StartMBoxFadeAnim()
  {
    m_ExplpsionWin.StartAnim( () => 
    {
      m_BtnWin.Close();
    } );
  }
}
