/// <summary>
/// 自意識アイテム使用不可時の確認用Window
/// </summary>
public class JiisikiUnusableWindow : ConfirmWindowBase {

    /// <summary>
    /// Closes only after base plays the sound and runs onOk.
    /// </summary>
    public override void OnOk(){
        base.OnOk();
        Close();
    }
}
