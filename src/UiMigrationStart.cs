/*
 * Start window: OK and close go to the base window's OnOk and OnCancel, and the details button
 * opens a web page.
 */
using UnityEngine;
using UnityEngine.UI;

/// かんたん引き継ぎ画面.
public class UiMigrationStart : ConfirmWindowBase
{
    /// OKボタン
    [SerializeField, Tooltip("OKボタン")]
    private Button m_OkBtn;

    /// 閉じるボタン
    [SerializeField, Tooltip("閉じるボタン")]
    private Button m_CloseBtn;

    /// 詳細ボタン
    [SerializeField, Tooltip("詳細ボタン")]
    private Button m_AboutMigrationBtn;

    /// 初期化処理
    public void Init()
    {
        m_OkBtn.onClick.AddListener(OnOk);
        m_CloseBtn.onClick.AddListener(OnCancel);
        m_AboutMigrationBtn.onClick.AddListener(OpenAboutMigrationWindow);
    }

    /// 詳細説明のWebページを開く.
    private void OpenAboutMigrationWindow()
    {
        // Opens the page at CommonDefaines.MIGRATION_ABOUT_URL through WebviewManager.
        WebviewManager.instance.Open(CommonDefaines.MIGRATION_ABOUT_URL);
    }
}
