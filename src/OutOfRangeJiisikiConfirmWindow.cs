/// <summary>
/// 範囲外での自意識使用時の確認ウインドウ
/// </summary>
public class OutOfRangeJiisikiConfirmWindow : ConfirmWindowBase {

    public override void OnOk()
    {
        // 基底の処理
        base.OnOk();

        // 閉じる
        Close();
    }

    public override void OnCancel()
    {
        // 基底の処理
        base.OnCancel();

        // 閉じる
        Close();
    }
}
