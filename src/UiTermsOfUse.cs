/*
 * Terms-of-use consent dialog. The OK button stays non-interactable, with m_DisabledBtn shown over
 * it, until the checkbox is ticked. A separate button opens the terms page in a web view, and both
 * Cancel and Close call OnCancel.
 */
using calvonor;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;


public class UiTermsOfUse : ConfirmWindowBase
{
    [SerializeField]
    [Tooltip("チェックマーク")]
    GameObject m_CheckMark = null;

    [SerializeField]
    [Tooltip("無効なボタン")]
    GameObject m_DisabledBtn = null;


    [SerializeField]
    [Tooltip("閉じるボタン")]
    private Button m_CloseBtn = null;

    [SerializeField]
    [Tooltip("利用規約表示ボタン")]
    private Button m_Terms = null;

    [SerializeField]
    [Tooltip("同意ボタン")]
    private Button m_OkBtn = null;

    [SerializeField]
    [Tooltip("同意しないボタン")]
    private Button m_CancelBtn = null;

    [SerializeField]
    [Tooltip("確認チェックボックス")]
    private Toggle m_CheckBox;

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init()
    {
        // Listeners accumulate on each call, so Init should run once.
        m_Terms.onClick.AddListener(OpenTerms);
        m_CheckBox.onValueChanged.AddListener(ChangeCheckBox);
        m_OkBtn.onClick.AddListener(OnOk);
        m_CancelBtn.onClick.AddListener(OnCancel);
        m_CloseBtn.onClick.AddListener(OnCancel);

        m_OkBtn.interactable = false;
        m_DisabledBtn.SetActive(!m_OkBtn.interactable);
        // This is set after the listener is added. If the toggle was on, it fires
        // ChangeCheckBox(false) and plays the cancel sound; if it was already off, no event fires.
        m_CheckBox.isOn = false;

        m_CheckMark.SetActive(false);
        
    }

    /// <summary>
    /// 利用規約ページを開く.
    /// </summary>
    private void OpenTerms()
    {
        SingletonMono<WebviewManager>.instance.Open(CommonDefaines.TERMS_OF_SERVICE_URL);
    }

    /// <summary>
    /// チェックボックスの変更時呼ばれます.
    /// </summary>
    /// <param name="isOn">If set to <c>true</c> is on.</param>
    private void ChangeCheckBox(bool isOn)
    {
        if (isOn)
        {
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
        }
        else
        {
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL);
        }

        m_OkBtn.interactable = isOn;

        // m_DisabledBtn always shows the opposite of the OK button's interactable state.
        m_DisabledBtn.SetActive(!m_OkBtn.interactable);

        m_CheckMark.SetActive(isOn);
        
        
    }
}
