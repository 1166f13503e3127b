using System.Collections;
using UnityEngine;
using UnityEngine.Experimental.Director;

/// <summary>
/// スピード系警告のフィルタ
/// </summary>
public class MoveSpeedWarningFilter : MonoBehaviour {
  /// <summary>
  /// 状態
  /// </summary>
  public enum State {
    /// <summary>
    /// 閉じている
    /// </summary>
    Closed,

    /// <summary>
    /// 閉じている処理中
    /// </summary>
    Closing,

    /// <summary>
    /// 開ける処理中
    /// </summary>
    Opening,

    /// <summary>
    /// 開いている
    /// </summary>
    Opened,
  }

  /// <summary>
  /// イン遷移
  /// </summary>
  static readonly int ANIM_TRIGGER_IN = Animator.StringToHash("In");
  
  /// <summary>
  /// アウト遷移
  /// </summary>
  static readonly int ANIM_TRIGGER_OUT = Animator.StringToHash("Out");

  /// <summary>
  /// フィルタオブジェクト
  /// </summary>
  [Tooltip("フィルタオブジェクト"), SerializeField]
  GameObject m_FilterObj;

  /// <summary>
  /// アニメーター
  /// </summary>
  [Tooltip("アニメーター"), SerializeField]
  Animator m_Animator;
  
  /// <summary>
  /// 表示するかどうかのフラグ
  /// </summary>
  bool m_IsDisp;

  /// <summary>
  /// 状態
  /// </summary>
  State m_State;
  
  /// <summary>
  /// リクエスト処理
  /// </summary>
  Coroutine m_CoUpdate;

  /// <summary>
  /// 起動時
  /// </summary>
  public void Awake() {
    m_State = State.Closed;
    m_FilterObj.SetActive(false);
    m_CoUpdate = null;
  }

  /// <summary>
  /// 表示状態を設定する
  /// </summary>
  public void SetVisisble(bool flag) {
    // Repeated calls with the same value are ignored, so a running animation is not restarted.
    if (m_IsDisp == flag) { return; }

    m_IsDisp = flag;
    // Only one transition runs at a time. Flipping mid-animation cancels it and starts the
    // opposite one.
    if (m_CoUpdate != null) { StopCoroutine(m_CoUpdate); }
    if (m_IsDisp) {
      m_CoUpdate = StartCoroutine(CoPlayIn());
    }
    else {
      m_CoUpdate = StartCoroutine(CoPlayOut());
    }
  }

  /// <summary>
  /// イン再生処理
  /// </summary>
  IEnumerator CoPlayIn() {
    m_FilterObj.SetActive(true);
    // Old triggers are cleared and time is rewound, so a queued Out trigger cannot fire right
    // after the In.
    m_Animator.ResetTrigger(ANIM_TRIGGER_IN);
    m_Animator.ResetTrigger(ANIM_TRIGGER_OUT);
    m_Animator.SetTime(0);
    m_Animator.SetTrigger(ANIM_TRIGGER_IN);
    // Waiting one frame lets the Animator take the trigger before the wait checks its state.
    yield return null;

    // アニメーション終了まで待つ
    yield return new WaitForAnimation(m_Animator);

    m_CoUpdate = null;
  }

  /// <summary>
  /// アウト再生処理
  /// </summary>
  IEnumerator CoPlayOut() {
    m_Animator.SetTrigger(ANIM_TRIGGER_OUT);
    yield return null;

    // アニメーション終了まで待つ
    yield return new WaitForAnimation(m_Animator);

    // The object is hidden only after Out finishes, so the fade stays visible.
    m_FilterObj.SetActive(false);
    m_CoUpdate = null;
  }
}
