using UnityEngine;

/// <summary>
/// CustomYieldInstruction
/// アニメーション終了を待つ
/// </summary>
public class WaitForAnimation : CustomYieldInstruction {

    private Animator    m_animator;
    private int         m_lastStateHash;
    private int         m_layerNo;

    /// <summary>
    /// WaitForAnimation
    /// </summary>
    /// <param name="animator">アニメーター</param>
    /// <param name="layerNo">レイヤー番号</param>
    public WaitForAnimation( Animator animator, int layerNo = 0 ) {
        // The state playing at construction is the one waited on; build this after the animation
        // has started.
        var animState = animator.GetCurrentAnimatorStateInfo( layerNo );
        Init( animator, layerNo, animState.fullPathHash);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="animator"></param>
    /// <param name="layerNo"></param>
    /// <param name="hash"></param>
    void Init( Animator animator, int layerNo, int hash ) {
        m_layerNo       = layerNo;
        m_animator      = animator;
        m_lastStateHash = hash;
    }

    /// <summary>
    /// 実装
    /// </summary>
    public override bool keepWaiting {
        get {
            var animState   = m_animator.GetCurrentAnimatorStateInfo(m_layerNo);
            // Waiting stops once the layer moves to another state or the tracked state reaches
            // normalizedTime 1, so a looping state ends after its first cycle.
            return animState.fullPathHash == m_lastStateHash && 1.0f > animState.normalizedTime;
        }
    }
}
