/*
 * A continue-purchase confirmation window that shows a price and the player's coin count. It adds
 * its button handlers when the base window begins opening and hides the coin display when it
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiBattleContinueWindowC : ConfirmWindowBase
{
#pragma warning disable 0649
    [Tooltip("OKボタン")]
    [SerializeField] Button m_OKBtn;
    [Tooltip("キャンセルボタン")]
    [SerializeField] Button m_CancelBtn;
    [Tooltip("価格")]
    [SerializeField] Text m_Price;
    [SerializeField, Tooltip("所持コイン表示ルートオブジェクト")]
    GameObject m_HaveCoinRootObject;
    [Tooltip("所持コイン数")]
    [SerializeField] TMPro.TextMeshProUGUI m_HaveCoinNum;
    [Tooltip("所持コイン数の影")]
    [SerializeField] TMPro.TextMeshProUGUI m_HaveCoinNumShadow;
#pragma warning restore 0649

    public void Init(int priceText, int haveCoinNum)
    {
		//決定価格
		m_Price.text = priceText.ToString();
        //所持ｺｲﾝ数
        m_HaveCoinNum.text = haveCoinNum.ToString();
        m_HaveCoinNumShadow.text = m_HaveCoinNum.text;

        // The listeners are added in OnBeginOpen, so Init must be called before the window opens
        // for the buttons to respond.
        onBeginOpen = OnBeginOpen;
    }
    void OnBeginOpen()
    {
        SetBtnAction();
    }

    void SetBtnAction()
    {
        m_OKBtn.onClick.AddListener(OnOk);
        m_CancelBtn.onClick.AddListener(OnCancel);
    }

    public override void OnOk()
    {
        // This is set before base.OnOk so that the value is already in place when the base handler
        // runs.
        closeSeId = SeId.SHOP_RESULT;
        base.OnOk();
    }

    public override void OnCancel()
    {
        base.OnCancel();
        Close();
    }

    /// <summary>
    /// The coin display is hidden before the base close runs.
    /// </summary>
    public override void Close()
    {
        //所持ｺｲﾝ非表示
        m_HaveCoinRootObject.SetActive(false);
        base.Close();
    }
}
