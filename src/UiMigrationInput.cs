/*
 * Input window: OK starts disabled with a separate disabled-button object shown in its place, and
 * becomes usable once the field holds text. The entered text is exposed through InputValue, which
 * is set only when editing ends.
 */
using UnityEngine;
using UnityEngine.UI;

/// UI引き継ぎ入力
public class UiMigrationInput : ConfirmWindowBase
{
    /// 入力値
    public string InputValue { get { return m_InputValue; } }

    /// OKボタン
    [SerializeField, Tooltip("OKボタン")]
    private Button m_OkBtn;

    /// 閉じるボタン
    [SerializeField, Tooltip("閉じるボタン")]
    private Button m_CloseBtn;

    /// 入力領域
    [SerializeField, Tooltip("入力領域")]
    private InputField m_InputField;

    /// 無効なボタン
    [SerializeField, Tooltip("無効なボタン")]
    private GameObject m_DisabledBtn;

    /// キャレットのアンカーの補正値
    [SerializeField, Tooltip("キャレットのアンカーの補正値")]
    private int m_CaretAnchorPos;

    /// 入力値
    private string m_InputValue;

    /// 初期化処理
    public void Init()
	{
        // The disabled-button object is always shown exactly when OK is not interactable.
        m_OkBtn.interactable = false;
        m_DisabledBtn.SetActive(!m_OkBtn.interactable);
        m_OkBtn.onClick.AddListener(OnOk);
        m_CloseBtn.onClick.AddListener(OnCancel);

        m_InputField.onValueChanged.AddListener(OnChangeValue);
        m_InputField.onEndEdit.AddListener(OnEndEdit);
    }

    /// テキストボックスの値変更時処理
    private void OnChangeValue(string value)
    {
        // e.g. "" disables OK and "a" enables it.
        if (value == string.Empty)
        {
            m_OkBtn.interactable = false;
            m_DisabledBtn.SetActive(!m_OkBtn.interactable);
        }
        else
        {
            m_OkBtn.interactable = true;
            m_DisabledBtn.SetActive(!m_OkBtn.interactable);
        }
    }

    /// テキスト入力終了時処理
    private void OnEndEdit(string value)
    {
        // InputValue stays null until editing ends for the first time.
        m_InputValue = value;
    }
}
