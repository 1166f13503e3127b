/*
 * Confirm prompt before issuing a migration code: OK plays the game-start sound and Cancel the
 * cancel sound, then each calls the inherited OnOk or OnCancel.
 */
using calvonor;
using UnityEngine;
using UnityEngine.UI;

// 引き継ぎコード発行確認の処理
public class UiMigrationPublishConfirm : ConfirmWindowBase
{
    [SerializeField,Tooltip("OKボタン")]
    Button m_OKBtn;

    [SerializeField,Tooltip("キャンセルボタン")]
    Button m_CancelBtn;

    public void Init()
    {
        m_OKBtn.onClick.AddListener     ( delegate { SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_GAME_START); OnOk(); });
        m_CancelBtn.onClick.AddListener ( delegate { SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL); OnCancel(); });
    }
}
