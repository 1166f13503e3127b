/*
 * Name input dialog. Every edit removes half-width and full-width spaces from the field, and the
 * Next button is enabled only while the text is non-empty. The trimmed name is captured when
 * editing ends and exposed through inputName for the caller to read after closing.
 */
using System;
using UnityEngine;

public class UiRegistrationInputName : ConfirmWindowBase {
  #region Serializable
  [SerializeField, Tooltip("閉じるボタンのオブジェ")] private GameObject m_CloseBtnObj;
  /// <summary>次へボタン</summary>
  [SerializeField, Tooltip("次へボタン")] private UnityEngine.UI.Button m_NextBtn;

  /// <summary>閉じるボタン</summary>
  [SerializeField, Tooltip("閉じるボタン")] private UnityEngine.UI.Button m_CloseBtn;

  /// <summary>名前入力場所</summary>
  [SerializeField, Tooltip("名前入力場所")] private UnityEngine.UI.InputField m_NameInputField;

  /// <summary>無効なボタン</summary>
  [SerializeField, Tooltip("無効なボタン")] private GameObject m_DisabledBtn;

  /// <summary>キャレットのアンカーの補正値</summary>
  [SerializeField, Tooltip("キャレットのアンカーの補正値")] private int m_CaretAnchorPos;
  #endregion Serializable

  /// <summary>入力された名前を受け取る用のfield</summary>
  private string m_InputName;

  /// <summary>
  /// Removed from every edit, so a name can never contain these spaces anywhere, including in the
  /// middle.
  /// </summary>
  private readonly string[] ERASE_TEXT_LIST = {" ", "　"};

  public string inputName {
    get {
      return m_InputName;
    }
  }

	public void Init() {
    // Next raises OnOk and then closes, so a caller can set onClosed from inside its onOk handler
    // and still have it run.
    m_NextBtn.onClick.AddListener(() => {
      OnOk();
      Close();
    });
    m_CloseBtn.onClick.AddListener(() => {
      OnCancel();
      Close();
    });
    
    this.m_NameInputField.onEndEdit.AddListener(EndInputName);
    m_NameInputField.onValueChanged.AddListener(OnValueChange);
    // Sets the initial button state to match whatever text the field holds at creation, with the
    // grey overlay shown whenever Next is disabled.
    m_NextBtn.interactable = (this.m_NameInputField.text.Length > 0);
    m_DisabledBtn.SetActive(!m_NextBtn.interactable);
  }

  /// <summary>
  /// 閉じるボタンの表示切り替え
  /// </summary>
  /// <param name="isDisp">表示するならtrue 非表示なら:false</param>
  public void SetDispCloseBtn(bool isDisp) {
    m_CloseBtn.gameObject.SetActive(isDisp);
  }

  /// <summary>
  /// 入力内容が変わったら発生
  /// </summary>
  /// <param name="name">入力された文字列</param>
  private void OnValueChange(string name) {
    // For example, "ab c" becomes "abc" with Next enabled, and input made only of spaces becomes
    // "" with Next disabled.
    var str = name;
    for (int i = 0; i < ERASE_TEXT_LIST.Length; i++) {
      str = str.Replace(ERASE_TEXT_LIST[i], string.Empty);
    }
    m_NameInputField.text = str;

    m_NextBtn.interactable = (m_NameInputField.text.Length > 0);
    m_DisabledBtn.SetActive(!m_NextBtn.interactable);
  }

  /// <summary>
  /// 入力した名前を確保
  /// </summary>
  /// <param name="name">入力された名前</param>
  private void EndInputName(string name) {
    // Trim removes any whitespace other than the erased spaces from the ends of the captured name.
    this.m_InputName = name.Trim();
  }
}
