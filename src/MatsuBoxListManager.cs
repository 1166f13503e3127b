/*
 * Lists the player's owned mbox entries under a toggle tab and runs two server actions on them:
 * setting a DTX into an mbox and opening a DTX. Setup makes one MatsuBoxListNode per owned mbox,
 * numbering the nodes that already hold a DTX in order, and shows the owned and maximum counts.
 * Tapping an mbox opens a UiItemUseDTX selector whose confirm sends ops/set_dtx. Tapping a node's
 * DTX sends ops/open_dtx. Both responses change data only on success. The open response stores its
 * results in GameDataManager before invoking the action given to SetOpenLockAction.
 */
using calvonor;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MatsuBoxListManager : MonoBehaviour
{
    /// <summary>
    /// 松ボックスタブ.
    /// </summary>
    [Tooltip("松ボックスタブ")]
    [SerializeField]
    Toggle m_TabMatsu;

    /// <summary>
    /// 松ボックスアイコン.
    /// </summary>
    [Tooltip("松ボックスアイコン")]
    [SerializeField]
    GameObject m_MBoxNode;

    /// <summary>
    /// 松ボックスアイコンルート.
    /// </summary>
    [Tooltip("松ボックスアイコンルート")]
    [SerializeField]
    GameObject m_MBoxNodeRoot;

    /// <summary>
    /// 松リスト.
    /// </summary>
    [Tooltip("松リスト")]
    [SerializeField]
    GameObject m_MatsuList;

    /// <summary>
    /// 表示項目がないときの表示.
    /// </summary>
    [Tooltip("表示項目がないときの表示")]
    [SerializeField]
    GameObject m_NoMBoxText;

    ////////////////
    // 上限数表示 -->
    /// <summary>
    /// 所持数と上限数の影.
    /// </summary>
    [Tooltip("所持数と上限数の影")]
    [SerializeField]
    TextMeshProUGUI m_PossessionCountShadow;

    /// <summary>
    /// 所持数と上限数.
    /// </summary>
    [Tooltip("所持数と上限数")]
    [SerializeField]
    TextMeshProUGUI m_PossessionCount;
    // <-- 上限数表示
    ////////////////

    /// <summary>
    /// DTX使用選択ウィンドウ.
    /// </summary>
    [Tooltip("所持数と上限数")]
    [SerializeField]
    UiItemUseDTX m_UseDTXSelect;

    /// <summary>
    /// 表示用DTX使用.
    /// </summary>
    private UiItemUseDTX m_DispUseDTXSelect;

    /// <summary>
    /// 選択中の松ボックスインデックス.
    /// </summary>
    private int m_SelectMBoxIndex;

    /// <summary>
    /// 選択中のDTXボックスインデックス.
    /// </summary>
    private int m_OpenLockMBoxIndex;

    /// <summary>
    /// オブジェクトの設定数.
    /// </summary>
    private int m_SetDtxCount;

    /// <summary>
    /// 表示状態.
    /// </summary>
    private bool m_isDispMBox;

    /// <summary>
    /// ダイアログ表示.
    /// </summary>
    private bool m_isSelectingDtx;

    /// <summary>
    /// 開封演出後にコールするアクション.
    /// </summary>
    UnityAction m_OpenLockAction;

    /// <summary>
    /// 表示している松ボックスノードのリスト.
    /// </summary>
    List<NodeData> m_NodeList = new List<NodeData>();

    /// <summary>
    /// ノードのデータ.
    /// </summary>
    class NodeData
    {
        /// <summary>
        /// インデックス.
        /// </summary>
        public int Index;

        /// <summary>
        /// ノード.
        /// </summary>
        public MatsuBoxListNode Node;
    }

    /// <summary>
    /// リストの種類.
    /// </summary>
    public enum Type
    {
        /// <summary>dtxリスト.</summary>
        DTX,
        /// <summary>dtxrリスト.</summary>
        DTXR,
        /// <summary>個数.</summary>
        Num,
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Setup(bool isTabOn = false)
    {
        // The tab state is set before the listener is added, so this initial value doesn't run
        // ChangeTabMatsu or play its sound.
        m_TabMatsu.isOn = isTabOn;
        m_MatsuList.SetActive(m_TabMatsu.isOn);
        m_TabMatsu.onValueChanged.AddListener(ChangeTabMatsu);

        // Nodes are built even when the tab starts off.
        IconNodeCreate();
        UpdatemPossessionCount();
    }

    /// <summary>
    /// 松ボックスをタップした時の処理.
    /// </summary>
    public void ChangeTabMatsu(bool isOn)
    {
        // The decide sound plays only when the tab is switched on.
        if (isOn)
        {
            AudioManager.instance.PlaySe(SeId.SYS_DECIDE);
        }

        // The toggle already reports the new state here, so switching off returns early and leaves
        // the empty-list text as it was.
        SetDispNoMBoxText();
        m_MatsuList.SetActive(isOn);
    }

    /// <summary>
    /// 所持数と上限数の更新.
    /// </summary>
    public void UpdatemPossessionCount()
    {
        // Both texts get the same string, for example "3 / 20"; one of them is the shadow.
        int listNum = GameDataManager.instance.GetOwnMboxList().Count;
        int maxNum = MasterDataManager.instance.cfgMaxOwnMboxNum;

        m_PossessionCountShadow.text = string.Format("{0} / {1}", listNum, maxNum);
        m_PossessionCount.text = string.Format("{0} / {1}", listNum, maxNum);
    }

    /// <summary>
    /// リストの開封処理後に実行するアクションを設定.
    /// </summary>
    /// <param name="action"></param>
    public void SetOpenLockAction(UnityAction action)
    {
        m_OpenLockAction = action;
    }


    /// <summary>
    /// 松ボックスアイコンをタップしたときの処理
    /// </summary>
    /// <param name="iconIndex"></param>
    void TapMBoxIcon(int iconIndex)
    {
        AudioManager.instance.PlaySe(SeId.SYS_DECIDE);

        // The index is updated on every tap, even when no new selector is created, and the confirm
        // callback reads it only when it runs.
        m_SelectMBoxIndex = iconIndex;

        // A selector is made only while the field is null, which includes a destroyed Unity
        // object, so taps while one exists open nothing new.
        if (m_DispUseDTXSelect == null)
        {
            m_DispUseDTXSelect = Instantiate(m_UseDTXSelect);
            
            // ボタンアクションの設定
            m_DispUseDTXSelect.Init(() =>
            {
                NetworkIndicator.instance.Disp();

                ReqOpsSetDtx req = new ReqOpsSetDtx();
                req.own_dtx_id = m_DispUseDTXSelect.SelectDtxID;
                // The tapped icon's index is used as a position in m_NodeList. IconNodeCreate
                // gives each node i, which matches its list position when the list starts empty.
                req.own_mbox_id = m_NodeList[m_SelectMBoxIndex].Node.MBoxData.id;

                NetworkManager.instance.Request<ResOpsSetDtx>("ops/set_dtx", req, ResponseSetDtx);
            });
            
            m_DispUseDTXSelect.Open();
        }
    }

    /// <summary>
    /// dtx設定のレスポンス.
    /// </summary>
    /// <param name="error"></param>
    /// <param name="res"></param>
    void ResponseSetDtx(NetworkClient.Result result, string error, ResOpsSetDtx res)
    {
        NetworkIndicator.instance.Undisp(() =>
        {
            // On failure, nothing is updated and the selector stays open.
            if (result != NetworkClient.Result.Success)
            {
                return;
            }
            GameDataManager.instance.SetOwnDtxData(res.own_dtx);
            
            // ノードのステータス更新
            MatsuBoxListNode node = m_NodeList[m_SelectMBoxIndex].Node;
            node.SetDtxData(res.own_dtx);
            
            // A node that now holds a DTX gets the next number. If two nodes held one at setup (0
            // and 1), this node gets 2.
            if (node.DtxData != null)
            {
                node.SetObjectIndex(m_SetDtxCount);
                m_SetDtxCount++;
            }
            
            // SEを鳴らす
            m_DispUseDTXSelect.closeSeId = SeId.ITEM_LIST_SET_DTX;
            // The set-DTX sound id is given to the selector just before it is closed.
            m_DispUseDTXSelect.Close();
        });
    }

    /// <summary>
    /// DTXをタップしたときの処理
    /// </summary>
    /// <param name="iconIndex"></param>
    void TapDtxIcon(int iconIndex)
    {
        AudioManager.instance.PlaySe(SeId.ITEM_LIST_TAP_ITEM);
        
        // Kept in a field because ResponseOpsOpenDtx reads it when the reply arrives.
        m_OpenLockMBoxIndex = iconIndex;
        NetworkIndicator.instance.Disp();

        ReqOpsOpenDtx req = new ReqOpsOpenDtx();
        // This expects the tapped node to hold a DTX.
        req.own_dtx_id = m_NodeList[m_OpenLockMBoxIndex].Node.DtxData.id;

        NetworkManager.instance.Request<ResOpsOpenDtx>("ops/open_dtx", req, ResponseOpsOpenDtx);
    }

    /// <summary>
    /// DTXの開封レスポンス処理.
    /// </summary>
    /// <param name="error"></param>
    /// <param name="res"></param>
    void ResponseOpsOpenDtx(NetworkClient.Result result, string error, ResOpsOpenDtx res)
    {
        NetworkIndicator.instance.Undisp(() =>
        {
            if (result != NetworkClient.Result.Success)
            {
                return;
            }
            
            // All data updates happen only after a successful result, inside Undisp's callback.
            GameDataManager.instance.RemoveMboxData(res.own_mbox_id);
            GameDataManager.instance.SetOwnDtxData(res.own_dtx);
            GameDataManager.instance.SetOwnMatsuData(res.own_matsu);
            GameDataManager.instance.SetOwnItemDataList(res.own_items);
            // A count of -1 marks the original DTX, which is never used up; a counted one is mass-produced.
            var dtxType = m_NodeList[m_OpenLockMBoxIndex].Node.DtxData.count == -1
                             ? DtxType.Original : DtxType.MassProduction;

            // These are stored before the action runs, so whatever the action leads to can read
            // them from GameDataManager.
            GameDataManager.instance.openLockGetOwnMatusId = res.own_matsu.id;
            GameDataManager.instance.openLockGetOwnItems = res.own_items;
            GameDataManager.instance.openLockDtxType = dtxType;
            
            // 開封演出へ遷移
            m_OpenLockAction?.Invoke();
        });
    }

    /// <summary>
    /// ノードを生成.
    /// </summary>
    void IconNodeCreate()
    {
        GameObject createObj;

        var ownMboxList = GameDataManager.instance.GetOwnMboxList();
        // Numbering restarts here. If the first and third mboxes hold a DTX, they get 0 and 1.
        m_SetDtxCount = 0;
        for (int i = 0; i < ownMboxList.Count; i++)
        {
            ///////////////////////
            // 松ボックスアイコンの設定
            createObj = Instantiate(m_MBoxNode);
            MatsuBoxListNode node = createObj.GetComponent<MatsuBoxListNode>();
            createObj.transform.SetParent(m_MBoxNodeRoot.transform, false);
            node.Setup(ownMboxList[i], i, TapMBoxIcon);
            node.SetOpenLockAction(TapDtxIcon);

            if (node.DtxData != null)
            {
                node.SetObjectIndex(m_SetDtxCount);
                m_SetDtxCount++;
            }

            // ノードの登録
            NodeData data = new NodeData();
            // Index records the node's position in m_NodeList.
            data.Index = m_NodeList.Count;
            data.Node = node;
            m_NodeList.Add(data);
        }
        ///////////////////////
        // 松ボックスが何も無いときの表示作成.
        SetDispNoMBoxText();
    }

    void SetDispNoMBoxText()
    {
        // The empty-list text is updated only while the tab is on; it is shown when the owned mbox
        // count is 0.
        if (!m_TabMatsu.isOn)
        {
            return;
        }

        m_NoMBoxText.SetActive(GameDataManager.instance.GetOwnMboxList().Count <= 0);
    }
}
