using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// OK/キャンセルのシステムダイアログ
/// </summary>
public class SystemDialogOkCancel : ConfirmWindowBase {

    [SerializeField]
    [Tooltip("テキスト")]
    private Text m_Text;

    [NonSerialized]
    public String closeOkSeId = SeId.SYS_WND_CLOSE;
    [NonSerialized]
    public String closeCancelSeId = SeId.SYS_WND_CLOSE;

    /// <summary>
    /// テキストを設定する
    /// </summary>
    /// <param name="text"></param>
    public virtual void SetText(string text)
    {
        m_Text.text = text;
    }

    /// <summary>
    /// Okを押下した
    /// </summary>
    public override void OnOk()
    {
        // The close sound is chosen before Close so that Close plays the sound for the button
        // pressed.
        closeSeId = closeOkSeId;

        // 基底の処理
        base.OnOk();

        // 閉じる
        Close();
    }

    /// <summary>
    /// Cancelを押下した
    /// </summary>
    public override void OnCancel()
    {
        // The close sound is chosen before Close so that Close plays the cancel sound.
        closeSeId = closeCancelSeId;

        // 基底の処理
        base.OnCancel();

        // 閉じる
        Close();
    }
}
