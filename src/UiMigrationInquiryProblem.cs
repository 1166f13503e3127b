/*
 * Notice window whose only button closes it.
 */
using UnityEngine;
using UnityEngine.UI;

/// UI引き継ぎ_問い合わせ.
public class UiMigrationInquiryProblem : WindowBase
{
    /// OKボタン
    [SerializeField, Tooltip("引き継ぎ_コード表示")]
    private Button m_OkBtn;

    /// 初期化処理
    public void Init()
    {
        m_OkBtn.onClick.AddListener(Close);
    }
}
