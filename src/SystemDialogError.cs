/// <summary>
/// システムエラーダイアログ
/// </summary>
public class SystemDialogError : SystemDialogOk {
}
