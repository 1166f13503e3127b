/*
 * Confirmation window that shows a user ID and user name; Init routes its OK and cancel buttons to
 * the base window's OnOk and OnCancel.
 */
using UnityEngine;
using UnityEngine.UI;

/// UI引き継ぎ照合
public class UiMigrationCollation : ConfirmWindowBase
{
    /// OKボタン
    [SerializeField, Tooltip("OKボタン")]
    private Button m_OkBtn;

    /// キャンセルボタン
    [SerializeField, Tooltip("キャンセルボタン")]
    private Button m_CancelBtn;

    /// ユーザーID
    [SerializeField, Tooltip("ユーザーID")]
    private Text m_UserIDText;

    /// ユーザー名
    [SerializeField, Tooltip("ユーザー名")]
    private Text m_UserNameText;

    /// 初期化処理
    public void Init()
	{
        m_OkBtn.onClick.AddListener(OnOk);
        m_CancelBtn.onClick.AddListener(OnCancel);
    }

    /// ユーザーIDのセット
    public void SetUserID(int userID)
    {
        // The numeric ID is shown as plain digits.
        m_UserIDText.text = userID.ToString();
    }

    /// ユーザー名のセット
    public void SetUserName(string userName)
    {
        m_UserNameText.text = userName;
    }
}
