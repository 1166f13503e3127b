/*
 * A continue confirmation window that spends a ticket. Init stores the counts, opening the window
 * creates one icon for each ticket slot, and StartUseTicketAnim plays a sound, animates one icon
 * out and closes the window when that animation finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiBattleContinueWindowT : ConfirmWindowBase
{
#pragma warning disable 0649
    [Tooltip("チケットアイコン")]
    [SerializeField] BattleContinueTicketIcon m_TicketIcon;
    [SerializeField, Tooltip("チケットアイコンの配置場所")]
    Transform m_TicketIconRoot;
    [Tooltip("OKボタン")]
    [SerializeField] Button m_OKBtn;
    [Tooltip("キャンセルボタン")]
    [SerializeField] Button m_CancelBtn;
#pragma warning restore 0649

    private int m_HaveTicketNum;
    private int m_MaxTicketNum;
    private ResourceLoadOperation m_LoadIconOperation;

    List<BattleContinueTicketIcon> m_CreateIconList = new List<BattleContinueTicketIcon>();

    public void Init(int haveTicketNum, int maxTicketNum)
    {
        m_HaveTicketNum = haveTicketNum;
        // The maximum is raised to the owned count when needed: owning 5 with a max of 3 gives 5
        // slots.
        m_MaxTicketNum = (haveTicketNum <= maxTicketNum) ? maxTicketNum : haveTicketNum;
        onBeginOpen = OnBeginOpen;
    }

    void OnBeginOpen()
    {
        SetBtnAction();

		//アイコン生成
        CreateIcon();
    }

	void SetBtnAction()
	{
		m_OKBtn.onClick.AddListener(OnOk);
		m_CancelBtn.onClick.AddListener(OnCancel);
	}

    /// <summary>
    /// チケットが消費状態のアニメーション開始
    /// </summary>
    public void StartUseTicketAnim()
    {
        //チケット消費音再生
        calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.HELLOWALK_GOAL, false);

        if (m_HaveTicketNum > m_MaxTicketNum)
        {
            Debug.Log("exceeds the maximum number");
            Close();
        }
        // With max 3 and have 2 the index is 1, the first lit icon. The list must already hold the
        // icons that CreateIcon built when the window opened.
        m_CreateIconList[m_MaxTicketNum - m_HaveTicketNum].StartTicketOutAnim(() =>
		{
			Close();
		});
    }

    void CreateIcon()
    {
        for (int i = 0; i < m_MaxTicketNum; i++)
        {
            BattleContinueTicketIcon icon = Instantiate(m_TicketIcon, m_TicketIconRoot, false);
            // Lit icons fill the end of the row: with max 3 and have 2, index 0 stays dark and
            // indexes 1 and 2 are lit.
            icon.SetIconActive((m_MaxTicketNum - i) <= m_HaveTicketNum);
            m_CreateIconList.Add(icon);
        }
    }

    public override void OnOk()
    {
		// Both buttons are disabled before the base OK handler runs, so neither one can be pressed
		// again while the window finishes.
		m_OKBtn.interactable = false;
		m_CancelBtn.interactable = false;

        base.OnOk();
    }

    public override void OnCancel()
    {
        base.OnCancel();
        Close();
    }
}
