using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// OKのみのシステムダイアログ
/// </summary>
public class SystemDialogOk : ConfirmWindowBase {
    [SerializeField]
    [Tooltip("テキスト")]
    private Text m_Text;

    public bool isNotAutoClose { get; set; }

    /// <summary>
    /// テキストを設定する
    /// </summary>
    /// <param name="text"></param>
    public virtual void SetText(string text){
        m_Text.text = text;
    }

    /// <summary>
    /// Okを押下した
    /// </summary>
    public override void OnOk()
    {
        // 基底の処理
        base.OnOk();

        // 自動で閉じる場合は閉じる
        if(!isNotAutoClose){
            Close();
        }
    }
}
