/*
 * Fades a full-screen Image by changing only its alpha, then can call a finish callback once. An
 * IN fade goes toward transparent and an OUT fade goes toward opaque. FadeStart sets the
 * direction, the duration and the callback, and resets the timer. Update then advances the timer
 * each frame and writes the alpha. SkipFade, On, Off and OnTap set the end alpha at once. These
 * methods share m_SetType, m_Time and m_CurrentTime, and the plate's RGB stays whatever Init or
 * SetColor last set.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// シーンフェード用フェードロゴ.
/// </summary>
public class LogoFade : MonoBehaviour
{
    /// <summary>
    /// フェードの方向のタイプ
    /// ・IN : 明るくする
    /// ・OUT : 暗くする
    /// </summary>
    public enum Type
    {
        /// <summary> 明るくする</summary>
        IN,

        /// <summary> 暗くする</summary>
        OUT
    }

    //------------------------------------------------------------------------------

    /// <summary> フェード用画像 </summary>
    [SerializeField]
    [Tooltip("フェード用画像")]
    private Image m_Plate = null;

    /// <summary> フェードイン時間 </summary>
    [SerializeField]
    [Tooltip("フェードイン時間")]
    private float m_FadeInTime = 0f;

    /// <summary> フェードアウト時間 </summary>
    [SerializeField]
    [Tooltip("フェードアウト時間")]
    private float m_FadeOutTime = 0f;

    //------------------------------------------------------------------------------

    /// <summary> フェードに掛かる時間 </summary>
    private float m_Time;

    /// <summary> フェードの現在の経過時間 </summary>
    private float m_CurrentTime;

    /// <summary> フェードの状態 </summary>
    private Type m_SetType;


    /// <summary> フェード終了時に呼ばれる関数 </summary>  
    private UnityAction m_FinishAction;

    //------------------------------------------------------------------------------

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        // A finished or never-started fade lands here, since both times start at 0. The callback
        // fires on the frame after the final alpha was written, and it is cleared so that later
        // frames skip it.
        if (m_CurrentTime >= m_Time)
        {
            // フェード終了
            if (m_FinishAction != null)
            {
                // フェード終了後の処理を呼ぶ
                m_FinishAction();
                m_FinishAction = null;
            }
            return;
        }

        m_CurrentTime += Time.deltaTime;

        // On the frame that crosses the end, the timer is clamped so that rate is exactly 1.
        // m_Time is reset to the configured duration for the direction, which replaces any custom
        // time that was passed to FadeStart.
        if (m_CurrentTime >= m_Time)
        {
            m_Time = m_SetType == Type.IN ? m_FadeInTime : m_FadeOutTime;
            m_CurrentTime = m_Time;
        }

        // 経過割合
        float rate = m_CurrentTime / m_Time;

        // Example: IN with m_Time 2 after 0.5 s gives rate 0.25 and alpha 0.75. OUT at the same
        // point gives alpha 0.25.
        Color col = m_Plate.color;

        if (m_SetType == Type.IN)
        {
            col.a = 1f - rate;
        }
        else if (m_SetType == Type.OUT)
        {
            col.a = rate;
        }

        m_Plate.color = col;
    }

    //------------------------------------------------------------------------------

    /// <summary> 初期化処理 </summary>
    public void Init()
    {
        // フェードに使用する画像を真っ黒に変更
        m_Plate.color = Color.black;
    }

    /// <summary> フェードの開始処理 </summary>
    public void FadeStart(Type type, float time = 0f, bool isDirectly = false, UnityAction finishAction = null)
    {
        m_SetType = type;

        // フェード終了後に呼ばれる関数
        m_FinishAction = finishAction;

        // A direct fade sets the end alpha now but leaves m_Time and m_CurrentTime untouched. The
        // callback therefore runs on the next Update only if the previous fade had already ended.
        if (isDirectly == true)
        {
            // 即時フェード
            this.SkipFade();
        }
        else
        {
            // A time of 0 means the inspector duration for the direction is used. For example, IN
            // with time 0 and m_FadeInTime 1.5 runs for 1.5 s.
            if (time == 0f)
            {
                m_Time = m_SetType == Type.IN ? m_FadeInTime : m_FadeOutTime;
            }
            else
            {
                m_Time = time;
            }

            m_CurrentTime = 0f;
        }
    }

    /// <summary> フェードの開始処理 </summary>
    public void FadeStart(Type type, UnityAction finishAction)
    {
        // This overload always passes the configured duration, so it behaves the same as
        // FadeStart(type, 0f, false, finishAction).
        float time = type == Type.IN ? m_FadeInTime : m_FadeOutTime;

        FadeStart(type, time, false, finishAction);
    }

    /// <summary> 画像の色を手動変更する </summary>
    public void SetColor(Color color)
    {
        m_Plate.color = color;
    }

    /// <summary> フェード時間を取得する </summary>
    public float GetFadeTime(Type type)
    {
        // Any type other than OUT yields the fade-in duration.
        float time = type == Type.OUT ? m_FadeOutTime : m_FadeInTime;

        return time;
    }

    /// <summary> アクティブ処理 </summary>
    public void SetActive(bool isActive)
    {
        this.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// 画面タップ時に呼ばれる処理
    /// </summary>
    public void OnTap()
    {
        // Putting the elapsed time at the end and dropping the callback makes Update take its
        // early return without calling anything. The plate becomes transparent and the state
        // becomes IN.
        m_CurrentTime = m_Time;
        m_FinishAction = null;

        // 透明にする
        this.Off();
    }

    //------------------------------------------------------------------------------


    /// <summary> フェードをスキップする</summary>
    private void SkipFade()
    {
        // Sets the end state of the requested direction at once: IN ends transparent and OUT ends
        // opaque.
        if (m_SetType == LogoFade.Type.IN)
        {
            this.Off();
        }
        else
        {
            this.On();
        }
    }

    /// <summary> フェード状態をOUTにする </summary>
    private void On()
    {
        Color col = m_Plate.color;
        col.a = 1.0f;
        // On and Off also rewrite m_SetType, so a later Update or SkipFade follows the state they
        // leave behind.
        m_SetType = Type.OUT;
        m_Plate.color = col;
    }

    /// <summary> フェード状態をINにする</summary>
    private void Off()
    {
        Color col = m_Plate.color;
        col.a = 0f;

        m_SetType = Type.IN;

        m_Plate.color = col;
    }
}
