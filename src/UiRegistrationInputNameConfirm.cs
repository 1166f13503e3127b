/*
 * Shows the name passed to Init and raises OK or Cancel from its buttons. It does not close
 * itself, so the caller's handlers call Close.
 */
using System;
using UnityEngine;

public class UiRegistrationInputNameConfirm : ConfirmWindowBase {
  #region Serializable
  /// <summary>OKボタン</summary>
  [SerializeField, Tooltip("OKボタン")] private UnityEngine.UI.Button m_OkBtn;

  /// <summary>Cancelボタン</summary>
  [SerializeField, Tooltip("Cancelボタン")] private UnityEngine.UI.Button m_CancelBtn;

  /// <summary>入力した名前</summary>
  [SerializeField, Tooltip("入力した名前")] private UnityEngine.UI.Text m_InputName;
  #endregion Serializable

	public void Init(string name) {
    // Unlike the input dialogs, these buttons do not call Close, so each onOk and onCancel handler
    // must close the dialog.
    m_OkBtn.onClick.AddListener(OnOk);
    m_CancelBtn.onClick.AddListener(OnCancel);
    m_InputName.text = name;
  }
}
