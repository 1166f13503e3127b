using UnityEngine;

/// <summary>
/// Splash画面.
/// </summary>
public class UISplash : MonoBehaviour
{
    /// <summary>最大ロゴ数</summary>
    public const int MAX_LOGO_COUNT = 4;
    /// <summary>最後のロゴID</summary>
    public const LogoType LAST_LOGO_ID = LogoType.CoLogo3;    

    /// <summary>
    /// ロゴタイプ
    /// </summary>
    public enum LogoType:int
    {
        /// <summary> 通知 </summary>
        Notice = 0,
        /// <summary> ロゴ1 </summary>
        CoLogo1 = 1,
        /// <summary> ロゴ2 </summary>
        CoLogo2 = 2,
        /// <summary> ロゴ3 </summary>
        CoLogo3 = 3,

        /// <summary> ロゴ数 </summary>
        num,
    }
    /// <summary> 通知 </summary>
    [Tooltip("通知")]
    [SerializeField]
    private GameObject Notice = null;

    /// <summary> ロゴ1 </summary>
    [SerializeField]
    [Tooltip("ロゴ1")]
    private GameObject CoLogo1 = null;

    /// <summary> ロゴ2 </summary>
    [SerializeField]
    [Tooltip("ロゴ2")]
    private GameObject CoLogo2 = null;

    /// <summary> ロゴ3 </summary>
    [Tooltip("ロゴ3")]
    [SerializeField]
    private GameObject CoLogo3 = null;

    /// <summary> 現在のロゴタイプ </summary>
    private LogoType m_NowType;
    /// <summary>
    /// 現在表示しているロゴタイプ.
    /// </summary>
    public LogoType nowType{ get{ return m_NowType; } }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {
        // The splash always starts on the notice image.
        SetDispLogo(LogoType.Notice);
    }

    /// <summary>
    /// 表示するロゴを設定する
    /// </summary>
    /// <param name="type">ロゴタイプ</param>
    public void SetDispLogo(LogoType type)
    {
        // Exactly one object is active after this call. A value such as num matches none of them
        // and hides all four.
        this.Notice.SetActive(type == LogoType.Notice);
        this.CoLogo1.SetActive(type == LogoType.CoLogo1);
        this.CoLogo2.SetActive(type == LogoType.CoLogo2);
        this.CoLogo3.SetActive(type == LogoType.CoLogo3);

        // The current type is stored even when it matches no object.
        m_NowType = type;
    }

    /// <summary>
    /// アクティブの変更
    /// </summary>
    /// <param name="isActive">Is active.</param>
    public void SetActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }

}
