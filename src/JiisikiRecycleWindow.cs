/*
 * Lets the player pick four jiisiki entries and sends them to the server to be recycled, then
 * shows how many gacha tickets were gained. Init hooks the base window's open, OK and close
 * handlers, empties the four slots and wires each slot button. Opening clears
 * m_RecycleJiisikiDataList and rebuilds it one node per frame. Slots hold indices into that list:
 * choosing a node takes one from its count, and tapping a filled slot or closing gives it back. OK
 * submits the selected ids, and the result dialog is held back until the short sound wait ends.
 */
#region
using calvonor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
#endregion

/// <summary>
/// じいしきリサイクルウィンドウ.
/// </summary>
public class JiisikiRecycleWindow : ConfirmWindowBase
{
    /// <summary> 必要数 </summary>
    public const int REQUIRED_ITEM_NUM = 4;

    [Tooltip("リサイクルウィンドウ")]
    [SerializeField]
    private GameObject m_RecycleWindow;

    [Tooltip("じいしきルート")]
    [SerializeField]
    private GameObject m_NodeRoot;

    [Tooltip("OKボタン")]
    [SerializeField]
    private Button m_OKBtn;

    [Tooltip("キャンセルボタン")]
    [SerializeField]
    private Button m_CancelBtn;

    [Tooltip("無効なボタン")]
    [SerializeField]
    private GameObject m_DisabledBtn;

    [Tooltip("選択中アイテムのボタン")]
    [SerializeField]
    private Button[] m_SelectItemBtn = new Button[REQUIRED_ITEM_NUM];

    [Tooltip("ボタンアイコンルート")]
    [SerializeField]
    private GameObject[] m_ItemIconRoot = new GameObject[REQUIRED_ITEM_NUM];

    [Tooltip("残り必要数")]
    [SerializeField]
    private Text m_RequiredNum;

    /// <summary>
    /// じいしきアイコンリスト.
    /// </summary>
    private List<GameObject> m_JiisikiIconList;

    /// <summary>
    /// じいしきリスト.
    /// </summary>
    private List<JiisikiListNode> m_JiisikiDataList;

    /// <summary>
    /// リサイクルじいしきリスト.
    /// </summary>
    private List<JiisikiListNode> m_RecycleJiisikiDataList = new List<JiisikiListNode>();

    /// <summary>
    /// 選択中のじいしきノード.
    /// </summary>
    private int[] m_SelectItemList = new int[REQUIRED_ITEM_NUM];

    /// <summary>
    /// 生成したアイコンリスト.
    /// </summary>
    private GameObject[] m_CreateIconList = new GameObject[REQUIRED_ITEM_NUM];

    /// <summary>
    /// 生成した数.
    /// </summary>
    private int m_SettingCount;

    /// <summary>
    /// SE再生終了待ち.
    /// </summary>
    private bool m_IsWaitSe;

    /// <summary>
    /// SE終了処理.
    /// </summary>
    private UnityAction m_SeEndAction;

    /// <summary>
    /// リソース読み込み.
    /// </summary>
    private ResourceLoadOperation m_LoadIconOperation;

    /// <summary>
    /// アイコンリストを初期化
    /// </summary>
    public void Init(ResourceLoadOperation operation, List<GameObject> IconList, List<JiisikiListNode> NodeList)
    {
        // These are reassigned on every Init: rebuild the node list on open, submit on OK, and
        // return unsubmitted picks on close.
        onBeginOpen = OnBeginOpen;
        onOk = OnOK;
        onClosed = OnClose;

        m_JiisikiIconList = IconList;
        m_JiisikiDataList = NodeList;

        m_LoadIconOperation = operation;

        for (int i = 0; i < REQUIRED_ITEM_NUM; i++)
        {
            // -1 marks an empty slot. Any other value is a position in m_RecycleJiisikiDataList,
            // the same number CoCreateNode gave that node in Setup.
            m_SelectItemList[i] = -1;
            // Passing i through a method parameter gives each listener its own copy. A lambda over
            // the loop variable itself would see its final value, 4.
            AddSelectItemBtnEvent(m_SelectItemBtn[i], i);
        }

        // No slot is filled yet, so OK starts off. m_DisabledBtn is shown exactly when OK can't be
        // pressed, the same pairing SetCountUpdate keeps.
        m_OKBtn.interactable = false;
        m_DisabledBtn.SetActive(!m_OKBtn.interactable);

        // Preloads the clip that OnOK plays.
        AudioManager.instance.LoadAudioClip(SeId.ITEM_LIST_RECYCLE);
    }

    /// <summary>
    /// ボタンイベント追加.
    /// </summary>
    /// <param name="Action"></param>
    public void SetBtnAction(UnityAction<bool> Action)
    {
        // The caller's action receives true for OK and false for cancel.
        m_OKBtn.onClick.AddListener(() => Action(true));
        m_CancelBtn.onClick.AddListener(() => Action(false));
    }

    /// <summary>
    /// 開いた時の処理.
    /// </summary>
    void OnBeginOpen()
    {
        // Clearing first makes node indices restart at 0, so they match positions in the rebuilt
        // list.
        m_RecycleJiisikiDataList.Clear();

        StartCoroutine(CoCreateNode());
    }

    /// <summary>
    /// OKボタンを押したときの処理.
    /// </summary>
    void OnOK()
    {
        // Every slot is read as a list index with no -1 check. This expects all four slots to be
        // filled, which is the state in which SetCountUpdate enables m_OKBtn.
        List<Int32> recyleIDList = new List<int>();
        for (int i = 0; i < REQUIRED_ITEM_NUM; i++)
        {
            // Nothing here stops one node from filling several slots; its id is then sent once per
            // slot.
            recyleIDList.Add(m_RecycleJiisikiDataList[m_SelectItemList[i]].jiisikiData.id);
            // Slots are emptied here so that OnClose does not add the submitted items back to
            // their nodes' counts.
            m_SelectItemList[i] = -1;
        }

        AudioManager.instance.PlaySe(SeId.ITEM_LIST_RECYCLE);
        // The flag is set before the request is sent, so a response that arrives within the 0.3 s
        // wait is deferred instead of shown at once.
        m_IsWaitSe = true;
        StartCoroutine(CoWaitSeEnd());

        NetworkIndicator.instance.Disp();
        ReqPlayerRecycleJiisiki param = new ReqPlayerRecycleJiisiki();
        param.own_item_ids = recyleIDList;
        NetworkManager.instance.Request<ResPlayerRecycleJiisiki>("player/recycle_jiisiki", param, ResponsePlayerRecycleJiisiki);
    }

    /// <summary>
    ///  レスポンス.
    /// </summary>
    /// <param name="result"></param>
    /// <param name="error"></param>
    /// <param name="res"></param>
    private void ResponsePlayerRecycleJiisiki(NetworkClient.Result result, string error, ResPlayerRecycleJiisiki res)
    {
        // The success work is wrapped in an action so it can either run immediately or be parked
        // in m_SeEndAction until CoWaitSeEnd runs it.
        UnityAction action = () =>
        {
            if (result != NetworkClient.Result.Success)
            {
                return;
            }

            // The old ticket count is kept to compute the gain. For example, with 5 before and 8
            // in the response, the dialog is built from 5 and a gain of 3.
            var lastGachaTicketNum = GameDataManager.instance.gachaTicketNum;
            GameDataManager.instance.SetOwnItemDataList(res.own_items);
            GameDataManager.instance.gachaTicketNum = res.gacha_tiket_num;
            
            // リサイクルで得られたアイテム情報
            var itemData = new OwnItemGetData(
                                  0,
                                  CommonDefaines.ITEM_ID_GACHA_TICKET,
                                  lastGachaTicketNum,
                                  res.gacha_tiket_num - lastGachaTicketNum);
            
            
            // リサイクルで入手したアイテムを表示する
            var itemGetWindow = CommonObject.instance.CreateSystemDialogItemGet();
            itemGetWindow.SetItem(itemData);
            itemGetWindow.SetText("以下のプレゼントを受け取りました");
            // When the dialog starts closing, every slot is already -1 from OnOK. SetCountUpdate
            // then removes the slot icons, disables OK and shows 4 as still required.
            itemGetWindow.onBeginClose = SetCountUpdate;
            itemGetWindow.Open();
        };

        // This runs in Undisp's callback. If the sound wait is still on, the action is stored for
        // CoWaitSeEnd; otherwise it runs now.
        NetworkIndicator.instance.Undisp(() =>
        {
            if (m_IsWaitSe)
            {
                m_SeEndAction = action;
            }
            else
            {
                action.Invoke();
            }
        });
    }

    /// <summary>
    /// ウインドウを閉じる時の処理.
    /// </summary>
    void OnClose()
    {
        // Each still-filled slot returns one item to its node. After OK, the slots are already -1,
        // so nothing is returned.
        for (int i = 0; i < REQUIRED_ITEM_NUM; ++i)
        {
            if (m_SelectItemList[i] > -1)
            {
                m_RecycleJiisikiDataList[m_SelectItemList[i]].AddItemNum(1);
                m_SelectItemList[i] = -1;
            }
        }
    }

    /// <summary>
    /// 選択中アイテムボタンにイベントを追加.
    /// </summary>
    /// <param name="button"></param>
    /// <param name="Index"></param>
    void AddSelectItemBtnEvent(Button button, int Index)
    {
        button.onClick.AddListener(() => PushSelectItemBtn(Index));
    }

    /// <summary>
    /// 選択済みボタンタップ時の処理.
    /// </summary>
    /// <param name="Index"></param>
    void PushSelectItemBtn(int Index)
    {
        // Tapping an empty slot does nothing, and no sound plays.
        if (m_SelectItemList[Index] > -1)
        {
            AudioManager.instance.PlaySe(SeId.SYS_CANCEL);
            m_RecycleJiisikiDataList[m_SelectItemList[Index]].AddItemNum(1);
            m_SelectItemList[Index] = -1;
            SetCountUpdate();
        }
    }

    /// <summary>
    /// じいしきリストを返す.
    /// </summary>
    /// <returns></returns>
    public List<JiisikiListNode> GetDataList()
    {
        return m_RecycleJiisikiDataList;
    }

    /// <summary>
    /// じいしきリストの選択.
    /// </summary>
    /// <param name="index"></param>
    void SelectJiisikiNode(int index)
    {
        // Fills the lowest empty slot. When all four are full, no count is taken and no sound
        // plays, but the display is still refreshed.
        for (int i = 0; i < REQUIRED_ITEM_NUM; i++)
        {
            if (m_SelectItemList[i] == -1)
            {
                AudioManager.instance.PlaySe(SeId.SYS_DECIDE);
                m_RecycleJiisikiDataList[index].SubItemNum(1);

                m_SelectItemList[i] = index;
                // The icon loads asynchronously. The slot number is passed so the icon ends up
                // under that slot's root.
                StartCoroutine(CoCreateItemIcon(m_RecycleJiisikiDataList[index].jiisikiData.itemData.icon_id, i));
                break;
            }
        }
        SetCountUpdate();
    }

    /// <summary>
    /// スロットの数によるボタンの状態を設定.
    /// </summary>
    void SetCountUpdate()
    {
        int selectedNum = 0;
        for (int i = 0; i < REQUIRED_ITEM_NUM; ++i)
        {
            if (m_SelectItemList[i] > -1)
            {
                ++selectedNum;
            }
            else if (m_CreateIconList[i])
            {
                Destroy(m_CreateIconList[i]);
            }
        }

        // For example, with three filled slots, OK is turned off, the disabled overlay is shown
        // and the text reads 1.
        if (selectedNum == REQUIRED_ITEM_NUM)
        {
            m_OKBtn.interactable = true;
        }
        else if (m_OKBtn.interactable)
        {
            m_OKBtn.interactable = false;
        }

        m_DisabledBtn.SetActive(!m_OKBtn.interactable);

        int requiredNum = REQUIRED_ITEM_NUM - selectedNum;
        m_RequiredNum.text = requiredNum.ToString();
    }

    /// <summary>
    /// ノードを生成.
    /// </summary>
    /// <returns></returns>
    IEnumerator CoCreateNode()
    {
        // Icon prefab i is paired with data entry i, so m_JiisikiDataList needs at least as many
        // entries as m_JiisikiIconList.
        for (int i = 0; i < m_JiisikiIconList.Count; i++)
        {
            GameObject createObj = Instantiate(m_JiisikiIconList[i]);
            JiisikiListNode node = createObj.GetComponent<JiisikiListNode>();
            createObj.transform.SetParent(m_NodeRoot.transform, false);
            // The count before Add is the node's own position, so the third node gets 2 and
            // reports 2 to SelectJiisikiNode.
            node.Setup(m_JiisikiDataList[i].jiisikiData, m_RecycleJiisikiDataList.Count, SelectJiisikiNode);
            m_RecycleJiisikiDataList.Add(node);
            yield return null;
        }
    }

    /// <summary>
    /// 選択したアイテムのアイコン作成.
    /// </summary>
    /// <param name="iconID"></param>
    /// <param name="btnIndex"></param>
    IEnumerator CoCreateItemIcon(int iconID, int btnIndex)
    {
        // This replaces whatever operation was stored before, including the one passed to Init.
        m_LoadIconOperation = ResourceUtility.LoadItemIcon(iconID);
        yield return m_LoadIconOperation;

        var  prefab = m_LoadIconOperation.GetAsset<GameObject>();
        // If no asset is returned, the slot still counts as filled but shows no icon.
        if (prefab == null)
        {
            yield break;
        }

        var clone = Instantiate(prefab, m_ItemIconRoot[btnIndex].transform, false);
        // Kept so that SetCountUpdate can destroy this icon once the slot is emptied.
        m_CreateIconList[btnIndex] = clone;
    }

    /// <summary>
    /// SE再生終了を待つ.
    /// </summary>
    /// <returns></returns>
    IEnumerator CoWaitSeEnd()
    {
        yield return new WaitForSeconds(0.3f);
        m_IsWaitSe = false;
        // The field is cleared before the invoke, so a stored action runs at most once.
        var seEndAction = m_SeEndAction;
        m_SeEndAction = null;
        seEndAction?.Invoke();
    }

    /// <summary>
    /// 削除時.
    /// </summary>
    void OnDestroy()
    {
        // Unloads by icon id for each non-null entry of the list given to Init.
        foreach (var data in m_JiisikiDataList)
        {
            if (data != null)
            {
                var iconId = data.jiisikiData.itemData.icon_id;
                ResourceUtility.UnloadItemIcon(iconId);
            }
        }
    }
}
