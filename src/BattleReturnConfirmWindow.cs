/// <summary>
/// 戦闘復帰OK/NGウインドウ
/// </summary>
public class BattleReturnConfirmWindow : ConfirmWindowBase {
}
