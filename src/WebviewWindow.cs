using UnityEngine;

public class WebviewWindow : ConfirmWindowBase {

    [Tooltip("ビューサイズ")]
    [SerializeField]
    private RectTransform   m_ViewSize = null;

    /// <summary>
    /// ビューのスクリーンマージンを取得
    /// </summary>
    /// <param name="l"></param>
    /// <param name="t"></param>
    /// <param name="r"></param>
    /// <param name="b"></param>
    public void GetViewScreenMargins(out int l, out int t, out int r, out int b)
    {

        // コーナー取得
        Vector3[] corners = new Vector3[4];
        // World corners are taken as screen pixels, which holds only for a Screen Space Overlay
        // canvas.
        m_ViewSize.GetWorldCorners(corners);

        Vector3 leftBottom = corners[0]; 
        Vector3 rightTop = corners[2]; 

        // マージン取得
        l = (int)leftBottom.x;
        b = (int)leftBottom.y;
        r = Screen.width -  (int)rightTop.x;
        t = Screen.height - (int)rightTop.y;
    }

    /// <summary>
    /// Okを押下した
    /// </summary>
    public override void OnOk()
    {
        // 基底の処理
        base.OnOk();

        // 閉じる
        Close();
    }
}
