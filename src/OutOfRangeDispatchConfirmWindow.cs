/// <summary>
/// 範囲外での待機/派遣時の確認ウインドウ
/// </summary>
public class OutOfRangeDispatchConfirmWindow : ConfirmWindowBase {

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
