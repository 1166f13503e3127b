/*
 * Confirmation window whose Init routes OK and cancel to the base window's OnOk and OnCancel.
 */
using UnityEngine;
using UnityEngine.UI;

/// UI引き継ぎ_引き継ぎ中止確認
public class UiMigrationInquiryCancel : ConfirmWindowBase
{
    /// OKボタン
    [SerializeField, Tooltip("OKボタン")]
    private Button m_OkBtn;

    /// キャンセルボタン
    [SerializeField, Tooltip("キャンセルボタン")]
    private Button m_CancelBtn;

    /// 初期化処理
    public void Init()
	{
        m_OkBtn.onClick.AddListener(OnOk);
        m_CancelBtn.onClick.AddListener(OnCancel);
    }
}
