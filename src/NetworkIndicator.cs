using UnityEngine;

/// <summary>
/// 通信中インジケータ
/// </summary>
public class NetworkIndicator : calvonor.SingletonMono<NetworkIndicator> {
  /// <summary>
  /// アニメーション
  /// </summary>
  [Tooltip("アニメーション"), SerializeField]
  NetworkIndicatorAnime m_AnimePrefab;

  /// <summary>
  /// アニメーション
  /// </summary>
  NetworkIndicatorAnime m_Anime;

  /// <summary>
  /// 初期化
  /// </summary>
  protected override void InitializeSingleton() {
    DontDestroyOnLoad(gameObject);

    // アニメーション初期化
    m_Anime = Instantiate(m_AnimePrefab, transform, false);
    // The anime also calls this when it finishes, or at once when it is not shown.
    m_Anime.onUndisped = OnUndisped;
    m_Anime.gameObject.SetActive(false);
  }

  /// <summary>
  /// 表示
  /// </summary>
  public void Disp() {
    m_Anime.Disp();
  }

  /// <summary>
  /// 非表示
  /// </summary>
  /// <param name="onUndisped">非表示された際に呼ばれます</param>
  public void Undisp(System.Action onUndisped = null) {
    // A callback still pending from an earlier Undisp runs before being replaced, so every
    // caller's callback runs.
    OnUndisped();
    m_OnUndisped = onUndisped;
    m_Anime.Undisp();
  }

  /// <summary>
  /// アニメーション終了時
  /// </summary>
  void OnUndisped() {
    if (m_OnUndisped != null) {
      m_OnUndisped();
      m_OnUndisped = null;
    }
  }

  /// <summary>
  /// OnUndisped時に呼ばれます
  /// </summary>
  System.Action m_OnUndisped;
}
