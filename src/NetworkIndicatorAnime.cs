/*
 * Runs a network-busy indicator. After an optional delay the mask fades in, then characters picked
 * at random by weight play one animation after another. On hide, the current character animation
 * finishes before the mask fades out from whatever alpha it had reached. The object is then turned
 * off and onUndisped is called. Disp and Undisp switch between the show and hide coroutines, and
 * the State field tells the running coroutine when to stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// 通信中インジケータアニメーション
/// </summary>
public class NetworkIndicatorAnime : MonoBehaviour {
  /// <summary>
  /// キャラ情報
  /// </summary>
  [System.Serializable]
  public class CharaInfo {
    /// <summary>
    /// This is set from the list position in Awake and used to avoid showing the same character
    /// twice in a row.
    /// </summary>
    [System.NonSerialized]
    public int index;

    /// <summary>
    /// スプライト
    /// </summary>
    public Sprite sprite;

    /// <summary>
    /// 表示比率
    /// </summary>
    public int rate;
  }

  /// <summary>
  /// 状態
  /// </summary>
  public enum State {
    None,
    In,
    Out,
  }

  /// <summary>
  /// 表示までのディレイ.
  /// </summary>
  [Tooltip("表示までのディレイ"), SerializeField]
  float m_DispDilay;

  /// <summary>
  /// マスクのフェードイン時間
  /// </summary>
  [Tooltip("マスクのフェードイン時間"), SerializeField]
  float m_MaskFadeInTime;

  /// <summary>
  /// マスクのフェードアウト時間
  /// </summary>
  [Tooltip("マスクのフェードアウト時間"), SerializeField]
  float m_MaskFadeOutTime;

  /// <summary>
  /// キャライメージ
  /// </summary>
  [Tooltip("キャライメージ"), SerializeField]
  Image m_CharaImage;

  /// <summary>
  /// マスク
  /// </summary>
  [Tooltip("マスク"), SerializeField]
  Image m_Mask;

  /// <summary>
  /// アニメーター
  /// </summary>
  [Tooltip("アニメーター"), SerializeField]
  Animator m_Animator;

  /// <summary>
  /// キャラリスト
  /// </summary>
  [Tooltip("キャラリスト"), SerializeField]
  List<CharaInfo> m_CharaList;

  /// <summary>
  /// マスクの色
  /// </summary>
  Color m_MaskColor;
  
  /// <summary>
  /// 前回のキャラ
  /// </summary>
  int m_PrevCharaIndex = -1;

  /// <summary>
  /// 状態
  /// </summary>
  State m_State;

  /// <summary>
  /// 表示のコルーチン
  /// </summary>
  Coroutine m_CoDisp;
  
  /// <summary>
  /// 非表示のコルーチン
  /// </summary>
  Coroutine m_CoUndisp;

  /// <summary>
  /// マスクの透明度の最高値
  /// </summary>
  float m_MaxMaskAlpha = 1f;
  
  /// <summary>
  /// 初期化
  /// </summary>
  void Awake() {
    // キャラインデックスを設定
    for (var i = 0; i < m_CharaList.Count; i++) {
      // Indexes are assigned again on every Awake, so reordering the list in the inspector is
      // safe.
      m_CharaList[i].index = i;
    }

    // マスクの透明度の最高値
    m_MaskColor = m_Mask.color;
    // The authored mask alpha is the fade-in target, so the mask color set in the prefab decides
    // how dark the overlay gets.
    m_MaxMaskAlpha = m_MaskColor.a;
  }

  /// <summary>
  /// 表示
  /// </summary>
  public void Disp() {
    // Calling this again while already shown does nothing, so the fade-in is not restarted.
    if (m_State == State.In) { return; }

    m_State = State.In;

    gameObject.SetActive(true);

    if (m_CoUndisp != null) {
      StopCoroutine(m_CoUndisp);
      m_CoUndisp = null;
    }
    if (m_CoDisp != null) {
      StopCoroutine(m_CoDisp);
      m_CoDisp = null;
    }
    m_CharaImage.gameObject.SetActive(false);
    m_Animator.SetTime(0);
    SetMaskAlpha(0);
    m_CoDisp = StartCoroutine(CoDisp());
  }

  /// <summary>
  /// 非表示
  /// </summary>
  public void Undisp() {
    if (m_State != State.In) {
      if (onUndisped != null) {
        onUndisped();
      }
      return;
    }

    m_State = State.Out;

    // If no character has appeared yet, the show coroutine is stopped so the fade-out can start at
    // once. Otherwise it keeps going until its current animation ends.
    if (!m_CharaImage.gameObject.activeSelf && m_CoDisp != null) {
      StopCoroutine(m_CoDisp);
      m_CoDisp = null;
    }
    m_CoUndisp = StartCoroutine(CoUndisp());
  }

  /// <summary>
  /// 非表示された時に呼ばれます
  /// </summary>
  public System.Action onUndisped;
  
  /// <summary>
  /// キャライメージを変更する
  /// </summary>
  void ChangeCharaImage() {
    var charas = new List<CharaInfo>();
    var sum = 0;
    for (var i = 0; i < m_CharaList.Count; i++) {
      var info = m_CharaList[i];
      // 前回表示したキャラは除外
      if (info.index == m_PrevCharaIndex) { continue; }
      // 非表示の設定が入っていたら除外
      if (info.rate <= 0) { continue; }

      charas.Add(info);
      sum += info.rate;
    }
    // Random.Range with ints excludes the upper bound, so rand runs from 0 to sum. With rates 2
    // and 3, a rand of 3 gives 1 after the first entry and −2 after the second, so the second
    // entry is picked. A rand of 0 picks the first entry. If no entry qualifies, the sprite is
    // left as it is.
    var rand = Random.Range(0, sum + 1);
    for (var i = 0; i < charas.Count; i++) {
      var info = charas[i];
      rand -= info.rate;
      if (rand <= 0) {
        m_CharaImage.sprite = info.sprite;
        m_PrevCharaIndex = info.index;
        return;
      }
    }
  }

  /// <summary>
  /// マスク透明度設定
  /// </summary>
  /// <param name="alpha">透明度</param>
  void SetMaskAlpha(float alpha) {
    m_MaskColor.a = alpha;
    m_Mask.color = m_MaskColor;
  }

  /// <summary>
  /// 表示処理
  /// </summary>
  IEnumerator CoDisp() {
    if (m_DispDilay > 0) { yield return new WaitForSeconds(m_DispDilay); }
    
    var t = 0f;
    while (t < m_MaskFadeInTime) {
      t += Time.deltaTime;
      if (t > m_MaskFadeInTime) { t = m_MaskFadeInTime; }

      // Stops the fade-in as soon as Undisp has changed the state, leaving the mask at its partial
      // alpha for CoUndisp to fade from.
      if(m_State != State.In) { yield break; }

      SetMaskAlpha(Mathf.Lerp(0, m_MaxMaskAlpha, t / m_MaskFadeInTime));
      yield return null;
    }

    SetMaskAlpha(m_MaxMaskAlpha);

    yield return null;
    if (m_State != State.In) { yield break; }

    m_Animator.SetTime(0);
    m_CharaImage.gameObject.SetActive(true);
    while (true) {
      ChangeCharaImage();
      m_Animator.SetTime(0);
      yield return null;

      // アニメーション終了まで待つ
      yield return new WaitForAnimation(m_Animator);

      // The state is checked only after a full animation, which is what lets a character finish
      // before it is hidden.
      if (m_State != State.In) {
        m_CharaImage.gameObject.SetActive(false);
        yield break;
      }
    }
  }

  /// <summary>
  /// 非表示処理
  /// </summary>
  IEnumerator CoUndisp() {
    // Waits for CoDisp to hide the character image.
    while (m_CharaImage.gameObject.activeSelf) { yield return null; }
    // The fade-out resumes from the current alpha. With a maximum of 0.8, a current alpha of 0.4
    // and a fade time of 0.5 s, t starts at 0.25.
    var t = m_MaskFadeOutTime * (1f - (m_MaskColor.a / m_MaxMaskAlpha));
    while (t < m_MaskFadeOutTime) {
      t += Time.deltaTime;
      if (t > m_MaskFadeOutTime) { t = m_MaskFadeOutTime; }
      SetMaskAlpha(Mathf.Lerp(m_MaxMaskAlpha, 0, t / m_MaskFadeOutTime));
      yield return null;
    }

    SetMaskAlpha(0);
    yield return null;

    m_State = State.None;
    gameObject.SetActive(false);

    if (onUndisped != null) { onUndisped(); }
  }
}
