/*
 * Plays a full-screen jiisiki use animation and then calls the caller back. StartUseJiisikiEffect
 * hides the footer, shows the effect window with its Animator frozen, stops the BGM and starts a
 * fade. When the fade finishes, StartAnim plays a sound, unfreezes the Animator, waits for layer
 * 0's animation and then runs the stored callback. SetLoadIcomImage places an icon twice, and the
 * second copy gets its own material.
 */
using calvonor;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// じいしき使用演出クラス.
/// </summary>
public class JiisikiUseEffect : MonoBehaviour
{
    /// <summary>
    /// じいしき使用演出画面.
    /// </summary>
    [Tooltip("じいしき使用演出画面")]
    [SerializeField]
    GameObject m_JiisikiUseWindow;

    /// <summary>
    /// アイコンルート.
    /// </summary>
    [Tooltip("アイコンルート")]
    [SerializeField]
    GameObject m_ItemIconRoot;

    /// <summary>
    /// エフェクトアイコンルート.
    /// </summary>
    [Tooltip("エフェクトアイコンルート")]
    [SerializeField]
    GameObject m_ItemIconEffectRoot;

    /// <summary>
    /// マテリアル.
    /// </summary>
    [Tooltip("マテリアル")]
    [SerializeField]
    Material m_Material;

    /// <summary>
    /// 演出のアニメーション.
    /// </summary>
    [Tooltip("演出のアニメーション")]
    [SerializeField]
    Animator m_EffectAnim;

    /// <summary>
    /// アニメーション終了時の処理
    /// </summary>
    UnityAction m_AnimEndAction;

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init() {
        // Keeps the effect hidden until StartUseJiisikiEffect shows it.
        m_JiisikiUseWindow.SetActive(false);
    }

    public void StartUseJiisikiEffect(UnityAction animEndAction)
    {
        FooterManager.instance.SetType(FooterManager.Type.Undisp);
        m_AnimEndAction = animEndAction;

        m_JiisikiUseWindow.SetActive(true);
        // Speed 0 keeps the animation from advancing while the fade runs; StartAnim sets it back
        // to 1.
        m_EffectAnim.speed = 0.0f;

        AudioManager.instance.StopBgm(0.0f);
        FadeManager.instance.Play(FadeManager.Type.IN, () => StartAnim());
    }

    /// <summary>
    /// アイコン設定
    /// </summary>
    /// <param name="iconObj"></param>
    public void SetLoadIcomImage(GameObject iconObj)
    {
        Instantiate(iconObj, m_ItemIconRoot.transform, false);
        var clone = Instantiate(iconObj, m_ItemIconEffectRoot.transform, false);
        var image = clone.transform.GetComponent<Image>();
        // A new Material per call means changes to this copy leave m_Material and other clones
        // untouched.
        image.material = new Material(m_Material);
    }

    /// <summary>
    /// 演出スタート.
    /// </summary>
    void StartAnim()
    {
        AudioManager.instance.PlaySe(SeId.ITEM_LIST_USE_JIISIKI);
        m_EffectAnim.speed = 1.0f;
        StartCoroutine(CoWaitJiisikiUseAnim());
    }

    /// <summary>
    /// アニメーション待つ.
    /// </summary>
    /// <returns></returns>
    IEnumerator CoWaitJiisikiUseAnim()
    {
        // One frame passes after the speed is restored before the wait on layer 0 begins.
        yield return null;
        yield return new WaitForAnimation(m_EffectAnim, 0);
        m_AnimEndAction();
    }
}
