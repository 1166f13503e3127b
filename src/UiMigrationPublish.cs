/*
 * Prompt for issuing a migration code: its OK and Cancel buttons each play a sound effect, then
 * call the inherited OnOk or OnCancel.
 */
using calvonor;
using UnityEngine;
using UnityEngine.UI;

// 引き継ぎコードをコードの発行の処理
public class UiMigrationPublish : ConfirmWindowBase
{
    [SerializeField,Tooltip("OKボタン")]
    Button m_OKBtn;

    [SerializeField,Tooltip("キャンセルボタン")]
    Button m_CancelBtn;

    public void Init()
    {
        m_OKBtn.onClick.AddListener     ( delegate { SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE); OnOk(); });
        m_CancelBtn.onClick.AddListener ( delegate { SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL); OnCancel(); });
    }
}
