/*
 * Agreement dialog whose OK button can be pressed only while the confirmation checkbox is ticked.
 * ChangeCheckBox keeps the button, its disabled cover and the check mark in step and plays a
 * decide or cancel SE.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiJiishikiAlartWindow : ConfirmWindowBase
{
  [SerializeField, Tooltip("チェックマーク")]
  GameObject        m_CheckMark;
  
  [SerializeField, Tooltip("無効なボタン")]
  GameObject        m_DisabledBtn;
  
  [SerializeField, Tooltip("同意ボタン")]
  Button            m_OkBtn   = null;

  [SerializeField, Tooltip("同意しないボタン")]
  Button            m_CancelBtn   = null;
  
  [SerializeField, Tooltip("確認チェックボックス")]
  Toggle            m_CheckBox;
  
  // 初期化
  public void Init ( )
  {

    // Because the listener is added before isOn is reset below, a toggle that starts on fires
    // ChangeCheckBox(false), with its cancel SE, during Init.
    m_CheckBox.onValueChanged.AddListener ( ChangeCheckBox );    
    m_OkBtn.onClick.AddListener ( OnOk );
    m_CancelBtn.onClick.AddListener ( OnCancel );

    // ボタン無効
    m_OkBtn.interactable  = false;
    m_DisabledBtn.SetActive( ! m_OkBtn.interactable );

    // チェックオフ
    m_CheckBox.isOn       = false;
    m_CheckMark.SetActive ( false );
  }
  
  // チェックボックスの値を変えた時
  void ChangeCheckBox ( bool isOn )
  {
    // 音
    if ( isOn )
    {
      AudioManager.instance.PlaySe ( SeId.SYS_DECIDE, false );
    }
    else
    {
      AudioManager.instance.PlaySe ( SeId.SYS_CANCEL, false );
    }

    // ボタン状態変更
    m_OkBtn.interactable  = isOn;
    m_DisabledBtn.SetActive( ! m_OkBtn.interactable );

    // チェック状態
    m_CheckMark.SetActive ( isOn );
  }
}
