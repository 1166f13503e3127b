/*
 * Builds the scrollable list of owned items under an item tab, shows owned and maximum counts, and
 * runs item use through a confirmation window and a server request. Setup stores the icon load
 * operation and prepares a node-building coroutine. The coroutine runs only while the tab is on,
 * is paused when the tab turns off, and resumes when it turns back on. Pressing a node opens a
 * single shared ItemUseWindow. Its OK path sends player/activate_skill. The response updates
 * GameDataManager, the pressed node, the counts and a result dialog that shows when the window
 * closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using calvonor;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemListManager : MonoBehaviour
{
    [Tooltip("アイテムアイコン")]
    [SerializeField]
    private GameObject m_ItemNode = null;

    [SerializeField]
    [Tooltip("アイテムアイコンルート")]
    private GameObject m_ItemNodeRoot = null;

    [Tooltip("アイテムリスト")]
    [SerializeField]
    private GameObject m_ItemList = null;

    [Tooltip("表示項目がないときの表示")]
    [SerializeField]
    private GameObject m_NoItemText = null;

    [Tooltip("アイテム使用確認ウィンドウ")]
    [SerializeField]
    ItemUseWindow m_ItemUseWindow = null;

    [Tooltip("所持数と上限数の影")]
    [SerializeField]
    private TextMeshProUGUI m_PossessionCountShadow = null;

    [Tooltip("所持数と上限数")]
    [SerializeField]
    private TextMeshProUGUI m_PossessionCount = null;

    [Tooltip("アイテムタブ")]
    [SerializeField]
    private Toggle m_TabItem = null;

    // 表示アイテムウィンドウ
    ItemUseWindow m_DispItemUseWindow = null;

    // アイテムノードリスト
    List<ItemListNode> m_ItemDataList = new List<ItemListNode>();
    
    // 選択アイテムのノードインデックス
    int m_SelectItemNodeIndex = -1;

    // アイテム使用時のアクション
    UnityEngine.Events.UnityAction m_UseItemCallback = null;

    // アイテムのロード操作オブジェクト
    private ResourceLoadOperation m_LoadIconOperation = null;

    // アイテムノード作成コルーチン
    private IEnumerator m_CoCreateNode = null;


    #region Public function
    /// <summary>
    /// セットアップ
    /// </summary>
    public void Setup(ResourceLoadOperation operation, bool isTabOn = false)
    {
        m_TabItem.isOn = isTabOn;

        // リストの表示切り替え
        m_ItemList.SetActive(m_TabItem.isOn);
        // The listener is added after isOn is assigned, so the initial assignment does not run
        // ChangeTabItem. The list visibility is set directly on the line above instead.
        m_TabItem.onValueChanged.AddListener(ChangeTabItem);

        // アイテムのロード操作オブジェクト格納
        m_LoadIconOperation = operation;

        // ノード作成コルーチン作成
        m_CoCreateNode = CoCreateNodeList();
        // If the object is inactive, the enumerator is only stored. ChangeTabItem starts it later.
        if (gameObject.activeSelf == true)
        {
            StartCoroutine(m_CoCreateNode);
        }
        
        // 所持数と上限数更新
        UpdatemPossessionCount();
    }

    /// <summary>
    /// アイテム使用時のアクション設定
    /// </summary>
    /// <param name="useItemAction"></param>
    public void SetUseItemAction(UnityEngine.Events.UnityAction useItemAction)
    {
        m_UseItemCallback = useItemAction;
    }

    /// <summary>
    /// 所持数と上限数更新
    /// </summary>
    public void UpdatemPossessionCount()
    {
        // 所持数と最大所持数取得
        int haveItemNum = GameDataManager.instance.GetHaveItemNum();
        int maxHaveItemNum = GameDataManager.instance.maxOwnItemNum;

        // データ設定
        m_PossessionCountShadow.text = string.Format("{0} / {1}", haveItemNum, maxHaveItemNum);
        m_PossessionCount.text = string.Format("{0} / {1}", haveItemNum, maxHaveItemNum);

        // アイテム一覧にない時の表示
        if(m_TabItem.isOn)
        {            
            // This check uses the raw owned total, which can include jiisiki items.
            // SetDispNoItemText instead looks only at non-jiisiki items with a positive count.
            m_NoItemText.SetActive((haveItemNum <= 0));
        }
    }

    /// <summary>
    /// アイテムのタブを切り替え
    /// </summary>
    /// <param name="isOn"></param>
    public void ChangeTabItem(bool isOn)
    {
        m_ItemList.SetActive(isOn);
        if (isOn)
        {
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
            UpdatemPossessionCount();

            // まだノードが生成されていない場合はノード生成開始
            if (m_CoCreateNode != null)
            {
                // Starting the same stored enumerator continues from the item where it was stopped
                // instead of rebuilding nodes already added. Once the coroutine finishes, the
                // field is null and this branch is skipped.
                StartCoroutine(m_CoCreateNode);
            }

            // アイコンの読み込み
            foreach(ItemListNode data in m_ItemDataList)
            {
                data.StartLoadIcon();
            }
        }
        else if(m_CoCreateNode != null)
        {
            // Stopping keeps m_CoCreateNode, so turning the tab back on resumes node creation.
            StopCoroutine(m_CoCreateNode);
        }


        // 表示項目なしの場合の表示切り替え
        SetDispNoItemText();
    }

    /// <summary>
    /// ノードを作成するコルーチン
    /// </summary>
    public IEnumerator CoCreateNodeList()
    {
        // 所持アイテムリスト取得
        List<OwnItemData> itemList = GameDataManager.instance.GetOwnItemList();

        // デジタル通貨の所持数が1以上の場合は追加
        int OwnDtxNum = 0;
        // The number of currency kinds with a positive count is tallied, not the sum of the
        // counts. For counts 5, 0 and 2 the result is 2, and that value becomes the num of the
        // single currency entry added below.
        foreach (OwnDtxData data in GameDataManager.instance.GetOwnDtxList())
        {
            if (data.count > 0)
            {
                OwnDtxNum++;
            }
        }
        if (OwnDtxNum > 0)
        {
            // デジタル通貨追加
            OwnItemData dtx = new OwnItemData(0, CommonDefaines.ITEM_ID_EXT_NORMAL_DTX, OwnDtxNum);
            // The currency entry is appended to the list returned by GetOwnItemList before
            // sorting, so it is ordered by its master order like any other item.
            itemList.Add(dtx);
        }

        // 優先度順に表示
        itemList.Sort((x, y) =>
        {
            // Entries without master data sort after all others. With x null and y present the
            // result is 1 - 0 = 1, so x goes after y. With both null the result is 0. Otherwise
            // ascending order decides.
            if (x.itemData == null || y.itemData == null)
            {
                return (x.itemData == null ? 1 : 0) - (y.itemData == null ? 1 : 0);
            }
            return x.itemData.order - y.itemData.order;
        });

        // アイテム作成
        foreach (OwnItemData itemData in itemList)
        {
            // Zero-count entries, entries without master data and jiisiki-type items get no node,
            // so list positions do not match itemList positions.
            if(itemData.num <= 0 || itemData.itemData == null)
            {
                continue;
            }

            if(itemData.itemData.item_type == (int)ItemType.Jiisiki)
            {
                continue;
            }
            

            CreateNode(itemData);
            // One node is created per frame, which spreads instantiation over frames and lets the
            // tab toggle pause the work between items.
            yield return null;
        }

        // Clearing the field marks node creation as finished, so ChangeTabItem and OnChangeScene
        // no longer start or stop it.
        m_CoCreateNode = null;
    }

    /// <summary>
    /// アイテムノードを生成
    /// </summary>
    void CreateNode(OwnItemData itemData)
    {

        GameObject nodeObj = Instantiate(m_ItemNode);
        ItemListNode node = nodeObj.GetComponent<ItemListNode>();
        nodeObj.transform.SetParent(m_ItemNodeRoot.transform, false);

        // The index passed is the list count before the Add below, so it equals the node's
        // position in m_ItemDataList, which PushItemNode and the response handler index with.
        node.Setup(itemData, m_ItemDataList.Count, PushItemNode);
        if(m_TabItem.isOn)
        {
            node.StartLoadIcon();
        }

        m_ItemDataList.Add(node);
    }

    /// <summary>
    /// アイテムの選択ボタンが押された時の処理
    /// </summary>
    public void PushItemNode(int nodeIndex)
    {
        // 押されたアイテムのインデックスを格納
        m_SelectItemNodeIndex = nodeIndex;

        SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);

        // アイテム使用ウィンドウが存在しない場合生成
        if (m_DispItemUseWindow == null)
        {
            // The window is created and initialised only on the first press. Later presses call
            // Open on the same instance without another Init, so its SelectItemID stays the one
            // from the first press.
            m_DispItemUseWindow = Instantiate(m_ItemUseWindow);

            // 初期化
            m_DispItemUseWindow.Init(
                m_ItemDataList[nodeIndex].ItemData.item_id, m_LoadIconOperation);

            // ボタンアクション設定
            m_DispItemUseWindow.SetBtnAction(PushUseWindowBtn);

            m_DispItemUseWindow.onOk = UseItem;
            m_DispItemUseWindow.onCancel = NotUseItem;
        }

        // 表示
        m_DispItemUseWindow.Open();
    }

    /// <summary>
    /// 使用ウィンドウのボタンが押された時の処理
    /// </summary>
    private void PushUseWindowBtn(bool isOK)
    {
        if (m_DispItemUseWindow)
        {
            if (isOK == true)
            {
                SingletonMono<AudioManager>.instance.PlaySe(SeId.ITEM_LIST_TAP_ITEM);
                m_DispItemUseWindow.OnOk();
            }
            else
            {
                SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL);
                m_DispItemUseWindow.OnCancel();
            }
        }
    }

    /// <summary>
    /// アイテムを使用
    /// </summary>
    private void UseItem()
    {
        if (m_DispItemUseWindow)
        {
            OwnItemData itemData = GameDataManager.instance.GetOwnItemData(m_DispItemUseWindow.SelectItemID);
            // A missing record or zero count skips the request and only closes the window.
            if (itemData != null && itemData.num > 0)
            {
                // インジケータ表示
                SingletonMono<NetworkIndicator>.instance.Disp();

                ReqPlayerActivateSkill param = new ReqPlayerActivateSkill();
                param.own_item_id = itemData.id;

                // サーバーにリクエスト送信
                NetworkManager.instance.Request<ResPlayerActivateSkill>(
                    "player/activate_skill", param, ReaponsePlayerActivateSkill);
            }
            else
            {
                m_DispItemUseWindow.Close();
            }
        }
    }

    /// <summary>
    /// プレイヤーのスキル発動のレスポンスが返ってきた時の処理
    /// </summary>
    private void ReaponsePlayerActivateSkill(NetworkClient.Result result, string error, ResPlayerActivateSkill res)
    {
        // インジケータ表示解除
        SingletonMono<NetworkIndicator>.instance.Undisp(()=> {

            // エラーの場合はエラーダイアログ表示
            if (result != NetworkClient.Result.Success || res.err_no != 0)
            {
                // On failure the fixed already-active message is attached to onClosed, and the
                // Close call after this branch triggers it. The lookup of res.err_no is only
                // reached after a successful result.
                m_DispItemUseWindow.onClosed = () => {

                    // ダイアログ作成
                    SystemDialogOk dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
                    dialog.SetText("すでに効果発動中のアイテムです");
                    dialog.Open();
                };
            }
            else
            {
                // アイテムデータ更新
                GameDataManager.instance.SetOwnItemData(res.own_item);

                // アクティブスキル保存
                GameDataManager.instance.SetActiveSkill(res.active_skill);

                // 所持数が0の場合はアイテム非表示
                if (res.own_item.num <= 0)
                {
                    // A node that drops to zero is hidden but kept in m_ItemDataList, so the
                    // indices of the other nodes stay valid.
                    m_ItemDataList[m_SelectItemNodeIndex].gameObject.SetActive(false);
                }
                else
                {
                    // アイテムノード更新
                    m_ItemDataList[m_SelectItemNodeIndex].UpdateNode(res.own_item);
                }

                // 所持数と上限数更新
                UpdatemPossessionCount();

                // 表示項目なしの場合の表示切り替え
                SetDispNoItemText();

                // ダイアログ表示
                m_DispItemUseWindow.onClosed = () => {
                    SingletonMono<AudioManager>.instance.PlaySe(SeId.COMMON_INVOKE_SKILL);

                    // ダイアログ作成
                    SystemDialogOk dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
                    dialog.SetText(string.Format("{0}\nを使用しました", res.own_item.itemData.name));
                    dialog.Open();
                };

                // 特定アイテムの使用を記録
                int itemID = res.own_item.item_id;
                // Only these two item ids are recorded. Each id is added at most once, and saving
                // happens only when the list actually changes.
                if (itemID == CommonDefaines.ITEM_ID_KEBAB || itemID == CommonDefaines.ITEM_ID_HAMBURGER)
                {
                    OpsRequestTimeData opsTimeData = GameDataManager.instance.opsRequestTimeData;
                    if (opsTimeData.useItemIds == null)
                    {
                        opsTimeData.useItemIds = new List<int>();
                    }
                    if(opsTimeData.useItemIds.Contains(itemID) == false)
                    {
                        // 使用アイテムIDを保存
                        opsTimeData.useItemIds.Add(itemID);
                        GameDataManager.instance.SaveOpsReqestTimeData(opsTimeData);
                    }
                }
            }

            // ウィンドウを閉じる
            m_DispItemUseWindow.Close();
        });
    }

    /// <summary>
    /// アイテム一覧にない時の表示
    /// </summary>
    void SetDispNoItemText()
    {
        // アイテムタブの場合のみ
        if(m_TabItem.isOn == false)
        {
            return;
        }

        // The loop stops at the first visible-type item with a positive count. An empty list, or
        // one holding only jiisiki or zero-count entries, shows the no-item text.
        foreach(OwnItemData data in GameDataManager.instance.GetOwnItemList())
        {
            if(data.num > 0 && data.itemData != null && data.itemData.item_type != (int)ItemType.Jiisiki)
            {
                m_NoItemText.SetActive(false);
                return;
            }
        }

        m_NoItemText.SetActive(true);
    }


    /// <summary>
    /// アイテムを使用しない場合の処理
    /// </summary>
    private void NotUseItem()
    {
        if (m_DispItemUseWindow)
        {
            m_DispItemUseWindow.Close();
        }
    }

    /// <summary>
    /// シーン変更時
    /// </summary>
    public void OnChangeScene()
    {
        // ノード作成コルーチンが残っていたら削除
        if (m_CoCreateNode != null)
        {
            // Stopping the stored enumerator keeps a paused or running node build from creating
            // nodes during the scene change.
            StopCoroutine(m_CoCreateNode);
        }
    }
    #endregion
}
