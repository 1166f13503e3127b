/*
 * Base for confirm dialogs: OnOk and OnCancel play the decide or cancel sound effect, then invoke
 * the callback the caller assigned, if any. Neither one closes the window; subclasses that
 * override them call Close after calling base.
 */
using System;

/// <summary>
/// OK/NGを選択する確認ウインドウの基底
/// </summary>
public class ConfirmWindowBase : WindowBase {

    /// <summary>Okボタン押下時の処理</summary>
    public Action onOk { protected get; set; }

    /// <summary>Cancelボタン押下時の処理</summary>
    public Action onCancel { protected get; set; }

    /// <summary>
    /// Okボタンを押下した
    /// </summary>
    public virtual void OnOk(){

        calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);

        // コールバック通知
        if(onOk != null){
            onOk();
        }
    }

    /// <summary>
    /// Cancelボタンを押下した
    /// </summary>
    public virtual void OnCancel(){

        calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL);

        // コールバック通知
        if (onCancel != null) {
            onCancel();
        }
    }

}
