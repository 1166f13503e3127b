/*
 * Runs the present box screen. It fetches the player's presents from the server and builds one
 * PresentBoxNode per present, a few per frame. It sends single or bulk open requests, then updates
 * the held item data, the list and the count labels from each reply. Before any request, IsBuyable
 * checks each present against running tallies of held items, jiisiki and DTX, reloaded from
 * GameDataManager, so a batch is judged as one growing total. m_PresentDataList holds the server
 * data and m_PresentNodeList the nodes built from it; both are edited in network callbacks. The
 * list-building coroutine is stopped before each open request and restarted after the reply.
 */
using calvonor;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

//--------------------------------------------------------
//プレゼントBOXのマネージャー
//--------------------------------------------------------
public class PresentBoxManager : MonoBehaviour
{
    //制限数
    public static readonly int MAX_DISP_COUNT = 100;

    /// <summary>
    /// Template cloned by CreateNode; the clone's root must carry a PresentBoxNode, because
    /// CreateNode fetches that component straight after Instantiate and uses it without a null
    /// check.
    /// </summary>
    [SerializeField, Tooltip("プレゼントノード")]
    private GameObject m_PresentNode;
    /// <summary>
    /// Parent of every cloned node; a node moved to sibling index 0 here shows first in the list.
    /// </summary>
    [Tooltip("プレゼントノードルート"), SerializeField]
    private GameObject m_PresentNodeRoot;
    /// <summary>
    /// Shown by UpdatePresentNum only while m_PresentDataList is empty, so it follows the server
    /// data and not the number of nodes built.
    /// </summary>
    [SerializeField, Tooltip("プレゼントノードがない表示")]
    private GameObject m_NoNodeText;

    [SerializeField, Tooltip("戻るボタン")]
    private Button m_BackBtn;

    [SerializeField, Tooltip("一括受け取りボタン")]
    private Button m_AllReceiveBtn;

    /// <summary>
    /// This label and m_PresentCount always get the same text, the size of m_PresentDataList.
    /// </summary>
    [SerializeField, Tooltip("プレゼント数表示の影")]
    private TextMeshProUGUI m_PresentCountShadow;
    [SerializeField, Tooltip("プレゼント数表示")]
    private TextMeshProUGUI m_PresentCount;

    //受け取るプレゼント数の取得を行うためのローディング
    private ResourceLoadOperation m_LoadIconOperation;
    //受け取りリクエストに使うID
    private int m_RequestID;
    //所持しているアイテム数
    private int m_HaveItemNum;
    //所持できる時式数
    private int m_HaveJiisikiNum;
    //所持できるDTX数
    private int m_HaveDtxNum;

    //受け取れなかったプレゼントの確認ダイアログを表示するか
    private bool m_isShowNotOpenDialog = false;

    //ノードデータのリスト
    private List<NodeData> m_PresentNodeList = new List<NodeData>();
    //所持しているプレゼントデータのリスト
    private List<OwnPresentData> m_PresentDataList = new List<OwnPresentData>();
    //一括受け取りをして受け取れなかった用のリスト
    private List<NodeData> m_NotGetPresentNodeList = new List<NodeData>();
    //一括受け取りで使うID用のリスト
    private List<int> m_RequestIDList = new List<int>();
    //プレゼントリストの生成終了後に実行するアクション
    private UnityAction m_ListCreateEndAction = null;

    //プレゼントボックスで使う情報のクラス
    private class NodeData
    {
        /// <summary>
        /// Count of m_PresentNodeList when the entry was made; it is never renumbered when entries
        /// are removed or the list is replaced, so it does not track the current position.
        /// </summary>
        public int Index;
        /// <summary>
        /// The node's PresentData.id is the key every lookup in this class uses to match a node to
        /// server data and to request ids.
        /// </summary>
        public PresentBoxNode Node;
    }

    //ノードを作成するコルーチン
    private IEnumerator CoCreateNode = null;
    //----------------------------------------
    //初期化
    //----------------------------------------
    public void Setup()
    {
        //リストの生成終了後に実行するアクションを初期化
        m_ListCreateEndAction = null;
        //プレゼントのリストの取得
        RequestPresentList();

        //所持アイテム数をゲームデータマネージャから取得
        m_HaveItemNum = Singleton<GameDataManager>.instance.GetHaveItemNum();
        //所持DTX数をゲームデータマネージャから取得
        m_HaveDtxNum = Singleton<GameDataManager>.instance.GetHaveDtxNum();
        //所持時式数をゲームデータマネージャから取得
        m_HaveJiisikiNum = Singleton<GameDataManager>.instance.GetHaveJiisikiNum();

        //一括受け取りボタンにアクションを設定
        m_AllReceiveBtn.onClick.AddListener(AllReceive);
    }

    //------------------------------------------
    //プレゼントのリストの取得
    //------------------------------------------
    private void RequestPresentList()
    {
        ReqPresentList reqPresentList = new ReqPresentList();

        // The reply arrives through the callback, which hands all three values on to
        // ResponsePresentList.
        Singleton<NetworkManager>.instance.Request<ResPresentList>("present/list", reqPresentList, (result, error, res) =>
        {
            ResponsePresentList(result, error, res);
        });
    }

    /// <summary>
    /// Takes the list reply. On success it replaces the data, refreshes the labels, starts building
    /// nodes and fades the screen in.
    /// </summary>
    private void ResponsePresentList(NetworkClient.Result result, string error, ResPresentList res)
    {
        // On failure only the error is logged: the fade-in is not played and no nodes are built.
        if (result != NetworkClient.Result.Success)
        {
            Debug.LogError("Error：" + error);
            return;
        }

        // Replaces the whole data list. Nodes already in m_PresentNodeList stay, and
        // CreateNodeList skips their ids.
        m_PresentDataList = res.list;

        //プレゼントの数の各テキスト表示を更新
        UpdatePresentNum();

        //プレゼントリストを作成
        CoCreateNode = CreateNodeList();
        // The running coroutine is kept in CoCreateNode so the open requests can stop it before
        // they change the lists it walks.
        StartCoroutine(CoCreateNode);

        // The fade-in runs only after a successful list reply.
        SingletonMono<FadeManager>.instance.Play(FadeManager.Type.IN);
    }

    //----------------------------------------
    //プレゼントのリストを生成
    //----------------------------------------
    private IEnumerator CreateNodeList()
    {
        // Counts every data entry visited, including ones skipped because a node exists. For
        // example, 25 entries give yields after the 10th and 20th, and building ends in the third
        // frame; nothing past entry 100 is visited.
        int count = 0;

        foreach (var list in m_PresentDataList)
        {
            //リストに含まれてないか確認
            if (m_PresentNodeList.Find(x => x.Node.PresentData.id == list.id) == null)
            {
                //プレゼントノードの作成
                CreateNode(list);
            }

            //フレームで分けて生成するためにカウント
            count++;
            //リストの最大表示数の確認
            if (count >= MAX_DISP_COUNT) break;
            //10回に1回生成
            if ((count % 10) == 0)
            {
                // Yielding every 10 entries spreads node creation over frames instead of cloning
                // all nodes in one frame.
                yield return null;
            }
        }

        //プレゼントリストの生成後に実行するアクションが設定されていたら
        if (m_ListCreateEndAction != null)
        {
            // The end action runs once, after the last entry, even when the loop stopped at
            // MAX_DISP_COUNT. The bulk-receive retry in ResponseOpenPresents relies on this to run
            // after the refetched list is built.
            m_ListCreateEndAction();
            // Cleared after use so a later rebuild does not run the same action again.
            m_ListCreateEndAction = null;
        }
    }

    //------------------------------------------
    //プレゼントノード生成
    //------------------------------------------
    private GameObject CreateNode(OwnPresentData presentData)
    {
        //プレゼント数が無くなっていないか
        if (presentData.num <= 0)
        {
            // A present with a count of zero or less gets no node and null is returned, so callers
            // that move the node check for null.
            return null;
        }

        GameObject presentNode = Instantiate(m_PresentNode);
        // The present's receive button is wired to Receive through Setup below, passing this
        // present's id.
        PresentBoxNode scriptNode = presentNode.GetComponent<PresentBoxNode>();

        // Passing false keeps the clone's local position and scale, so the node keeps the
        // template's layout under the root.
        presentNode.transform.SetParent(m_PresentNodeRoot.transform, false);
        
        //ノードを初期化
        scriptNode.Setup(presentData, Receive);
        
        //プレゼントデータのリストにデータを入れる
        var presentNodeData       = new NodeData();
        // Index is read before the Add, so the first node gets 0, the second 1, and so on.
        presentNodeData.Index     = m_PresentNodeList.Count;
        presentNodeData.Node      = scriptNode;

        // Only nodes that were really created are added; the null case above never reaches here.
        m_PresentNodeList.Add(presentNodeData);

        return presentNode;
    }
    //-----------------------------------------
    //ノードを削除
    //-----------------------------------------
    private IEnumerator CoDeleteNodeList(List<NodeData> deleteNodeList)
    {
        // All nodes are hidden at once first, so the list looks updated at once while the slower
        // destruction follows.
        foreach (var node in deleteNodeList)
        {
            node.Node.DeleteObj();
        }

        // One frame passes between hiding and destroying.
        yield return null;

        foreach (var node in deleteNodeList)
        {
            // Nodes are then destroyed one per frame. The caller passes its own list, so clearing
            // or replacing m_PresentNodeList meanwhile does not disturb this loop.
            node.Node.DestroyObj();
            yield return null;
        }
    }

    //------------------------------------------
    //プレゼント数を更新
    //------------------------------------------
    private void UpdatePresentNum()
    {
        // All four values come from m_PresentDataList.Count: zero shows the empty text and
        // disables the bulk button.
        m_NoNodeText.SetActive(m_PresentDataList.Count <= 0);

        //一括受け取りボタンのアクティブの切り替え
        m_AllReceiveBtn.interactable = m_PresentDataList.Count > 0;

        //プレゼントの数を変更
        m_PresentCountShadow.text = m_PresentDataList.Count.ToString();
        // The count can exceed MAX_DISP_COUNT, because it is the data size and not the number of
        // nodes shown.
        m_PresentCount.text       = m_PresentDataList.Count.ToString();
    }

    //------------------------------------------
    //プレゼントの受け取り
    //------------------------------------------
    public void Receive(int presentID)
    {
        // Called by a node's receive button with that present's id. The node must be in
        // m_PresentNodeList, since the found entry is used without a null check.
        SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
        
        //リクエストIDを初期化
        m_RequestID = 0;

        //リストの中から受け取りたいプレゼントを検索
        var presentData = m_PresentNodeList.Find(x => x.Node.PresentData.id == presentID);

        // IsBuyable adds to the held counts, so each check starts from what is held now: a receive
        // that failed or was refused leaves nothing behind.
        m_HaveItemNum     = Singleton<GameDataManager>.instance.GetHaveItemNum();
        m_HaveDtxNum      = Singleton<GameDataManager>.instance.GetHaveDtxNum();
        m_HaveJiisikiNum  = Singleton<GameDataManager>.instance.GetHaveJiisikiNum();

        //プレゼントを受け取れるか
        if (IsBuyable(presentData.Node.PresentData))
        {
            // The indicator is shown and node building is stopped before the request, so the reply
            // handler can edit the lists freely.
            SingletonMono<NetworkIndicator>.instance.Disp();

            //リストの作成を止める
            StopCoroutine(CoCreateNode);

            //プレゼント開封リクエストを作成
            ReqPresentOpenPresent reqOpenPresent = new ReqPresentOpenPresent();
            // m_RequestID keeps this id for ResponseOpenPresent and its dialog callbacks, which
            // read it after the reply. It was reset to 0 above so a refused receive leaves no old
            // id.
            reqOpenPresent.own_present_id = presentID;

            //プレゼントのIDを記録
            m_RequestID = presentID;

            //プレゼント開封リクエスト
            Singleton<NetworkManager>.instance.Request<ResPresentOpenPresent>("present/open_present", reqOpenPresent, (result, error, res) =>
            {
                // All outcomes are handled in ResponseOpenPresent once the indicator is hidden.
                ResponseOpenPresent(result, error, res);
            });
        }
        else
        {
            //受け取れないエラーを出す
            OpenReceiveErrorDialog();
        }
    }

    /// <summary>
    /// Takes the single-open reply. Every branch runs inside the indicator's hide callback, so
    /// dialogs open only after the indicator is gone.
    /// </summary>
    private void ResponseOpenPresent(NetworkClient.Result result, string error, ResPresentOpenPresent res)
    {
        // Both a failed request and the expired code end in the same expired-present dialog.
        SingletonMono<NetworkIndicator>.instance.Undisp(() => 
        {
            //プレゼントの期限が切れた時
            if (result != NetworkClient.Result.Success || res.err_no == NetworkCode.API_CODE_PRESENT_NOT_FOUND_EXPIRED)
            {
                // The lines are joined with a newline between each pair and none after the last,
                // so three lines give two newlines.
                string[] textList = { "選択したプレゼントは",
                                      "受け取り期限を過ぎているため",
                                      "受け取ることができませんでした"};

                string resultText = string.Empty;

                for (int i = 0; i < textList.Length; i++)
                {
                    resultText += textList[i];

                    if (i != textList.Length - 1)
                    {
                        resultText += "\n";
                    }
                }

                SystemDialogOk dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
                dialog.SetText(resultText);
                // Only after the dialog closes are the present's data removed, its node hidden,
                // the labels refreshed and the list rebuilt; the hidden node stays in
                // m_PresentNodeList.
                dialog.onClosed = () => 
                {
                    //プレゼントデータを受け取ったプレゼントに更新
                    ReceivePresentDelete(m_RequestID);
                    //プレゼントの数の各テキスト表示を更新
                    UpdatePresentNum();

                    //プレゼントリストを作成
                    CoCreateNode = CreateNodeList();
                    StartCoroutine(CoCreateNode);
                };

                dialog.Open();
                // Returns before any item data is stored, so nothing from this reply reaches
                // GameDataManager.
                return;
            }

            //アイテムを所持しているデータに入れる
            Singleton<GameDataManager>.instance.SetOwnItemData(res.item);
            //DTXを所持しているデータに入れる
            Singleton<GameDataManager>.instance.SetOwnDtxData(res.own_dtx);


            //アイテムを受け取っていた時
            if (res.not_opened_id == 0)
            {
                //プレゼントデータを受け取ったプレゼントに更新
                ReceivePresentDelete(m_RequestID);

                //削除するノードを検索し
                var deleteNode = m_PresentNodeList.Find(x => x.Node.PresentData.id == m_RequestID);

                //ノードが見つかったら
                if (deleteNode != null)
                {
                    //プレゼントBOXのノードを削除
                    deleteNode.Node.DestroyObj();
                    //リストから削除
                    m_PresentNodeList.RemoveAll(x => x.Node.PresentData.id == m_RequestID);
                }

                //拡張アイテムの場合は所有数の変化を反映
                if (res.item.item_id != 0 && res.item.id == 0)
                {
                    // An item with an item id but no own-item id is treated as an extension item;
                    // its master data's extension_num rescales the shown amount.
                    var extensionData = Singleton<MasterDataManager>.instance.GetExtensionItemData(res.item.itemData.item_type_id);
                    if (extensionData != null)
                    {
                        // Integer division: add_num 20 with extension_num 10 becomes 2, and
                        // add_num 15 would become 1.
                        res.item.add_num /= extensionData.extension_num;
                    }
                }

                // The item-get dialog chains the follow-up dialogs through its close callback, so
                // they appear one after another.
                if (res.item != null)
                {
                    //アイテムを所持しているデータに入れる
                    ItemGetWindow itemGetDialog = SingletonMono<CommonObject>.instance.CreateSystemDialogItemGet();
                    itemGetDialog.SetItem(res.item);
                    itemGetDialog.SetText("以下のプレゼントを受け取りました");
                    // The labels are refreshed again when the dialog begins to close.
                    itemGetDialog.onBeginClose = OnBeginCloseItemGet;
                    itemGetDialog.onClosed = () => 
                    {
                        //プレゼントがあるなら
                        if (res.own_present.id != 0)
                        {
                            // The single extra present in the reply is wrapped in a list for
                            // OpenGetEventItemDialog.
                            List<OwnPresentData> presents = new List<OwnPresentData>();
                            presents.Add(res.own_present);

                            // The event-item dialog opens only after the item-get dialog closes,
                            // and its own close callback may open the error dialog next.
                            OpenGetEventItemDialog(presents, () => 
                            {
                                if (res.not_opened_id != 0)
                                {
                                    //受け取れないエラーを出す
                                    OpenReceiveErrorDialog();
                                }
                            });
                        }
                    };
                    // Opening is the last step, after all callbacks are set.
                    itemGetDialog.Open();
                }
            }
            //アイテムを受け取れていなかった時
            else
            {
                //受け取れないエラーを出す
                OpenReceiveErrorDialog();
            }

            //プレゼントがあるなら
            if (res.own_present.id != 0)
            {
                // A new present from the reply goes to the front of the data list and gets a node
                // at sibling index 0, so it shows at the top.
                m_PresentDataList.Insert(0, res.own_present);
                var node = CreateNode(res.own_present);
                if (node != null)
                {
                    // Skipped when CreateNode returned null for a zero count.
                    node.transform.SetSiblingIndex(0);
                }
            }
            
            //プレゼントの数の各テキスト表示を更新
            UpdatePresentNum();

            //プレゼントリストを作成
            CoCreateNode = CreateNodeList();
            // Rebuilding restarts the coroutine stopped in Receive; ids that already have nodes
            // are skipped, so only missing nodes are added.
            StartCoroutine(CoCreateNode);
        });
    }

    //------------------------------------------
    //プレゼントの一括受け取り
    //------------------------------------------
    public void AllReceive()
    {
        // Bulk receive: sorts the current nodes into requestable and refused, sends one request
        // for the requestable ids, or shows a dialog when there are none.
        SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_GAME_START);

        //一括受け取りで使うリストを初期化
        m_RequestIDList.Clear();
        // Both lists are emptied first, because ResponseOpenPresents reads them when the reply
        // comes back.
        m_NotGetPresentNodeList.Clear();
        // The held counts start from what is held now, as for a single receive.
        m_HaveItemNum     = Singleton<GameDataManager>.instance.GetHaveItemNum();
        m_HaveDtxNum      = Singleton<GameDataManager>.instance.GetHaveDtxNum();
        // Each IsBuyable call below adds to these tallies, so presents earlier in
        // m_PresentNodeList take the room first. With 95 of 100 held, presents of 3 and then 5
        // give 98, then 103, and the second is refused.
        m_HaveJiisikiNum  = Singleton<GameDataManager>.instance.GetHaveJiisikiNum();

        //プレゼント一つ一つを確認して受け取れるものと受け取れないものを分けてリストに入れる
        foreach (var list in m_PresentNodeList)
        {
            var presentData = list.Node.PresentData;

            //受け取れるなら
            if (IsBuyable(presentData))
            {
                // Ids are collected in node-list order, and the reply handler walks them in the
                // same order.
                m_RequestIDList.Add(list.Node.PresentData.id);
            }
            else
            {
                // Refused nodes are kept as they are and become part of the node list left after
                // the reply.
                m_NotGetPresentNodeList.Add(list);
            }
        }

        //受け取るプレゼントがあるなら
        if (m_RequestIDList.Count > 0)
        {
            //ネットワークインジケーターをだす
            SingletonMono<NetworkIndicator>.instance.Disp();

            //リストの作成を止める
            StopCoroutine(CoCreateNode);

            //一括開封リクエストを作成
            ReqPresentOpenPresents reqOpenPresents = new ReqPresentOpenPresents();
            // The id list is handed to the request object, which refers to the same list the reply
            // handler walks later.
            reqOpenPresents.own_present_ids = m_RequestIDList;

            //プレゼント一括開封リクエスト
            Singleton<NetworkManager>.instance.Request<ResPresentOpenPresents>("present/open_presents", reqOpenPresents, (result, error, res) =>
            {
                ResponseOpenPresents(result, error, res);
            });
        }
        //受け取れるプレゼントがなければ
        else
        {
            //もしプレゼントがないなら「受け取るプレゼントがありません」とダイアログを出す
            if (m_PresentNodeList.Count <= 0)
            {
                // With no nodes at all, the no-presents dialog replaces the error dialog.
                SystemDialogOk dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
                dialog.SetText("受け取るプレゼントがありません");
                dialog.Open();
            }
            else
            {
                //受け取れないエラーを出す
                OpenReceiveErrorDialog(true);
            }            
        }
    }

    //------------------------------------------
    //プレゼントの受け取りレスポンスコールバック
    //------------------------------------------
    private void ResponseOpenPresents(NetworkClient.Result result, string error, ResPresentOpenPresents res)
    {
        // Takes the bulk reply. It handles the expired case by refetching and retrying, and
        // otherwise stores the items, prunes received nodes and chains the result dialogs.
        SingletonMono<NetworkIndicator>.instance.Undisp(() =>
        {
            //期限切れの取得しようとしたものが取得されていた時
            if (res.err_no == NetworkCode.API_CODE_PRESENT_NOT_FOUND_EXPIRED)
            {
                // The empty string in the middle gives a blank line, since each entry but the last
                // is followed by a newline.
                string[] textList = { "受け取り期限を過ぎている",
                                      "プレゼントがあるため",
                                      "プレゼントを再取得します",
                                      string.Empty,
                                      "期限を過ぎたプレゼントを",
                                      "受け取る事はできません"};

                string resultText = string.Empty;

                for (int i = 0; i < textList.Length; i++)
                {
                    resultText += textList[i];

                    if (i != textList.Length - 1)
                    {
                        resultText += "\n";
                    }
                }
                
                SystemDialogOk dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
                dialog.SetText(resultText);
                // After the dialog closes, the indicator is shown again, all nodes are torn down,
                // the list is requested anew, and bulk receive is set to rerun once building ends.
                dialog.onClosed = () =>
                {
                    //ネットワークインジケーターをだす
                    SingletonMono<NetworkIndicator>.instance.Disp();

                    //現在プレゼントがあるノードを全て削除
                    List<NodeData> deleteNodeList = new List<NodeData>(m_PresentNodeList);
                    // A copy is passed because m_PresentNodeList is cleared on the next line while
                    // the coroutine still walks its list over later frames.
                    StartCoroutine(CoDeleteNodeList(deleteNodeList));
                    m_PresentNodeList.Clear();

                    //プレゼントのリストを改めて取得
                    RequestPresentList();

                    //リストを作成し終えたら一括受け取りを再度実行
                    m_ListCreateEndAction = () => {
                        //最初のネットワーク画面を消す
                        SingletonMono<NetworkIndicator>.instance.Undisp(() =>
                        {
                            // The retry runs AllReceive again only after the indicator from the
                            // refetch is hidden, so the retry shows its own indicator cleanly.
                            AllReceive();
                        });
                    };
                };

                dialog.Open();
                return;
            }

            //アイテムを所持しているデータに入れていく
            Singleton<GameDataManager>.instance.SetOwnItemDataList(res.items);
            //DTXを所持しているデータに入れていく
            Singleton<GameDataManager>.instance.SetOwnDtxDataList(res.own_dtxs);
            //数を更新
            m_HaveItemNum     = Singleton<GameDataManager>.instance.GetHaveItemNum();
            m_HaveDtxNum      = Singleton<GameDataManager>.instance.GetHaveDtxNum();
            // The tallies are reloaded from the stored data, replacing the running totals from
            // AllReceive.
            m_HaveJiisikiNum  = Singleton<GameDataManager>.instance.GetHaveJiisikiNum();

            //受け取れなかったプレゼントがあるか
            m_isShowNotOpenDialog = res.not_opened_ids.Count > 0;
            
            //受け取れたプレゼントのノードを削除するためのリスト
            List<NodeData> deleteNodeList = new List<NodeData>();
            //受け取れなかったプレゼントのデータを保存するリスト
            List<NodeData> updateNodeList = new List<NodeData>(m_NotGetPresentNodeList);

            //全てのノード確認し受け取れていたらプレゼントデータから削除するリスト
            foreach (var requestID in m_RequestIDList)
            {
                //データの中から受け取れなかったものを探す
                int notOpenedID = res.not_opened_ids.Find(x => x == requestID);

                //受け取れなかったプレゼントのノードを探す
                var node = m_PresentNodeList.Find(x => x.Node.PresentData.id == requestID);

                // List<int>.Find returns 0 when no element matches, so 0 means the id is not among
                // the unopened ones and was received.
                if (notOpenedID == 0)
                {
                    //プレゼントデータを受け取ったプレゼントに更新
                    ReceivePresentDelete(node.Node.PresentData.id);
                    //受け取ったプレゼントのノードを削除
                    deleteNodeList.Add(node);
                    continue;
                }
                
                // Presents the server did not open stay, added after the locally refused ones.
                updateNodeList.Add(node);
            }

            //受け取れげば物があるなら
            if (updateNodeList.Count > 0)
            {
                // The error dialog is also flagged when any present stayed, including ones refused
                // before the request.
                m_isShowNotOpenDialog = true;
            }

            //受け取れなかったプレゼントにノードを更新
            m_PresentNodeList = updateNodeList;

            //受け取ったプレゼントを使用して拡張アイテムの場合は所有数の変化を反映
            foreach (var item in res.items)
            {
                // Items without an own-item id count as extension items, as in the single-receive
                // path; their add_num is divided the same way.
                if (item.id == 0)
                {
                    var extensionData = Singleton<MasterDataManager>.instance.GetExtensionItemData(item.itemData.item_type_id);
                    if (extensionData != null)
                    {
                        item.add_num /= extensionData.extension_num;
                    }
                }
            }

            // With no items the error dialog, if flagged, opens at once; otherwise it waits until
            // the item and event dialogs have closed.
            if(res.items.Count > 0)
            {
                //アイテムを所持しているデータに入れる
                ItemGetWindow itemGetDialog = SingletonMono<CommonObject>.instance.CreateSystemDialogItemGet();
                itemGetDialog.SetItems(res.items);
                itemGetDialog.SetText("以下のプレゼントを受け取りました");
                itemGetDialog.onBeginClose = OnBeginCloseItemGet;
                itemGetDialog.onClosed = () =>
                {
                    //プレゼントが合うなら
                    if(res.own_presents.Count > 0)
                    {
                        // The event-item dialog comes between the item dialog and the error
                        // dialog.
                        OpenGetEventItemDialog(res.own_presents, () =>
                        {
                            if (m_isShowNotOpenDialog)
                            {
                                //受け取れないエラーを出す
                                OpenReceiveErrorDialog(true);
                            }
                        });
                    }
                    else if (m_isShowNotOpenDialog)
                    {
                        //受け取れないエラーを出す
                        OpenReceiveErrorDialog(true);
                    }
                };
                itemGetDialog.Open();
            }
            else if (m_isShowNotOpenDialog)
            {
                //受け取れないエラーを出す
                OpenReceiveErrorDialog(true);
            }

            //プレゼントがあるなら
            foreach (var data in res.own_presents)
            {
                // Each new present is inserted at index 0, so the last one in the reply ends up
                // first: presents A then B give B, A, followed by the old entries.
                m_PresentDataList.Insert(0, data);
                var node = CreateNode(data);
                if (node != null)
                {
                    // Moving each new node to sibling index 0 makes the node order match the data
                    // order.
                    node.transform.SetSiblingIndex(0);
                }
            }

            //プレゼントの数の各テキスト表示を更新
            UpdatePresentNum();

            //プレゼントリストを作成
            CoCreateNode = CreateNodeList();
            // Nodes of received presents are destroyed after the rebuild starts; they are already
            // out of m_PresentNodeList, so the rebuild does not skip their ids.
            StartCoroutine(CoCreateNode);

            //削除するノードを削除
            StartCoroutine(CoDeleteNodeList(deleteNodeList));
        });
    }

    //アイテムの受け取りムービーが終了した時に呼ばれる処理
    private void OnBeginCloseItemGet()
    {
        //プレゼントの数の各テキスト表示を更新
        UpdatePresentNum();
    }

    //受け取ったプレゼントを削除
    private void ReceivePresentDelete(int id)
    {
        // Every data entry with this id is removed, but the node is only hidden and stays in
        // m_PresentNodeList; callers that need it gone destroy and remove it separately.
        m_PresentDataList.RemoveAll(x => x.id == id);
        var node = m_PresentNodeList.Find(x => x.Node.PresentData.id == id);

        if(node != null)
        {
            node.Node.DeleteObj();
        }
    }

    //受け取れないエラーを出す
    private void OpenReceiveErrorDialog(bool isAllReceive = false)
    {
        // Two texts exist: a short one for a single refused present and one saying some presents
        // in a bulk receive were refused.
        SystemDialogOk dialog = SingletonMono<CommonObject>.instance.CreateSystemDialogOk();

        string[] textList = null;
        string resultText = string.Empty;

        if (isAllReceive)
        {
            string[] tempText = { "手持ちのアイテムがいっぱいのため",
                                  "いくつかのプレゼントは",
                                  "受け取ることが出来ませんでした"};
            textList = tempText;
        }
        else
        {
            string[] tempText = { "選択したプレゼントは手持ちのアイテムがいっぱいのため",
            "受け取ることが出来ませんでした"};

            textList = tempText;
        }

        // Joined with a newline between entries and none after the last.
        for (int i = 0; i < textList.Length; i++)
        {
            resultText += textList[i];

            if (i != textList.Length - 1)
            {
                resultText += "\n";
            }
        }
        
        dialog.SetText(resultText);
        dialog.Open();
    }

    //------------------------------------------
    //戻るボタンにアクションを追加
    //------------------------------------------
    public void SetBackBtnAction(UnityAction action)
    {
        // Each call adds one more listener. The given action runs before the cancel sound plays.
        m_BackBtn.onClick.AddListener(() => 
        {
            action();
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_CANCEL);
        });
    }

    //プレゼントのイベントアイテムの情報を元にダイアログを表示
    public void OpenGetEventItemDialog(List<OwnPresentData> presents, UnityAction action)
    {

        //アイテム取得ウィンドウに所持しているアイテムのデータを入れる
        List<OwnItemGetData> list = new List<OwnItemGetData>();

        //イベントアイテムのを入れていく
        foreach (var present in presents)
        {
            // Each present is turned into an OwnItemGetData using its item id and count, with 0 as
            // the first argument.
            var dataTemp = new OwnItemGetData(0, present.item_id, present.num, present.num);
            
            list.Add(dataTemp);
        }

        string text1 = "イベントアイテムを収集し";
        string text2 = "次のアイテムを入手しました！";
        string text3 = "プレゼントに送られます！";

        ItemGetWindow itemGetDialog = SingletonMono<CommonObject>.instance.CreateSystemDialogItemGet();
        // This dialog plays the gacha result sound when it opens instead of its default one.
        itemGetDialog.openSeId = SeId.GACHA_RESULT;
        itemGetDialog.SetItems(list);
        itemGetDialog.SetText(text1 + "\n" + text2 + "\n" + text3);
        itemGetDialog.onClosed = () => 
        {
            // The caller's action runs only once this dialog has closed, which is how the error
            // dialog is chained after it.
            action();
        };

        itemGetDialog.Open();
    }

    //受け取れるか
    private bool IsBuyable(OwnPresentData presentData)
    {
        // Returns whether a present fits. For counted items it also adds the present's count to
        // the matching tally when it fits, so calls accumulate until the tallies are reloaded.
        int itemID = presentData.item_id;

        //所持アイテムの上限値を取得
        int max_own_item_num    = Singleton<GameDataManager>.instance.maxOwnItemNum;
        //所持時式数の上限値を取得
        int max_own_jiisiki_num = Singleton<MasterDataManager>.instance.cfgMaxOwnJiisikiNum;


        //増加系のアイテムかを判定
        if (IsIncreaseType(itemID))
        {
            //アイテムデータを取得
            ItemData itemTempData = Singleton<MasterDataManager>.instance.GetItemData(itemID);

            //時式か
            if (itemTempData.item_type == (int)ItemType.Jiisiki)
            {
                //所持時式数が最大を超えないか
                if (m_HaveJiisikiNum + presentData.num > max_own_jiisiki_num)
                {
                    // Jiisiki limit: 8 held, a present of 3 and a limit of 10 give 11 > 10, so it
                    // is refused and the tally stays 8.
                    return false;
                }

                //所持時式数に加算
                m_HaveJiisikiNum += presentData.num;
            }
            //時式以外
            else
            {
                //所持アイテム数が最大を超えないか
                if (m_HaveItemNum + presentData.num > max_own_item_num)
                {
                    // Every counted item other than jiisiki, DTX included, is checked against the
                    // general item limit first.
                    return false;
                }

                //DTXか
                if(itemID == CommonDefaines.ITEM_ID_EXT_NORMAL_DTX)
                {
                    //所持DTX数の上限値を取得
                    int max_own_dtx_num = Singleton<MasterDataManager>.instance.cfgMaxOwnDtxNum;

                    //所持DTX数が最大を超えないか
                    if (m_HaveDtxNum + presentData.num > max_own_dtx_num)
                    {
                        // A DTX present must also fit the DTX limit; when it does, only the DTX
                        // tally grows, not the item tally.
                        return false;
                    }

                    //所持DTX数に加算
                    m_HaveDtxNum += presentData.num;
                }
                else
                {
                    //所持アイテム数に加算
                    m_HaveItemNum += presentData.num;
                }
            }
        }
        //最大アイテム数拡張アイテムか判定
        else if (itemID == CommonDefaines.ITEM_ID_EXT_MAX_ITEM_NUM)
        {
            //アイテムデータを取得
            ItemData itemTempData = Singleton<MasterDataManager>.instance.GetItemData(itemID);

            //アイテム量
            int ext_num = Singleton<MasterDataManager>.instance.GetExtensionItemData(itemTempData.item_type_id).extension_num;

            //増やせる最大値を超えていないか判定
            if (max_own_item_num + ext_num * presentData.num> Singleton<MasterDataManager>.instance.cfgMaxOwnItemNumLimit)
            {
                // The check multiplies by the present's count. With a limit of 100, extension_num
                // 10, count 2 and a limit cap of 150, the result is 120, which is within 150.
                return false;
            }
        }
        //飛脚拡張アイテムか判定
        else if (itemID == CommonDefaines.ITEM_ID_EXT_DISPATCH_NUM)
        {
            //飛脚の最大値を取得
            int max_dispatch_num = Singleton<GameDataManager>.instance.dispatchMatsuExtNum + 1;

            //最大値を超えないか
            if (max_dispatch_num + presentData.num > Singleton<MasterDataManager>.instance.cfgMaxDispatchMatsuNumLimit)
            {
                // The current maximum is the extension count plus one. With 2 extensions, a count
                // of 1 gives 4, which is compared with the cap.
                return false;
            }
        }

        // Any item matching none of the branches above is accepted without touching the tallies.
        return true;
    }

    //増加系のアイテムITEM_IDを判断
    private bool IsIncreaseType(int itemID) 
    {

        //ITEM_IDを判定
        bool isIncreaseType = false;

        //コインか
        isIncreaseType |= itemID == CommonDefaines.ITEM_ID_COIN;

        //単発ガチャTicketか
        isIncreaseType |= itemID == CommonDefaines.ITEM_ID_GACHA_TICKET;

        //拡張アイテムか
        isIncreaseType |= itemID == CommonDefaines.ITEM_ID_EXT_MAX_ITEM_NUM;

        //飛脚か
        isIncreaseType |= itemID == CommonDefaines.ITEM_ID_EXT_DISPATCH_NUM;

        //イベントアイテムのID範囲内か判定
        isIncreaseType |= (itemID >= CommonDefaines.ITEM_ID_EVENT_ITEM_START) && (itemID <= CommonDefaines.ITEM_ID_EVENT_ITEM_END);

        // Returns the negation, so the result is true only for ids outside the listed set of coin,
        // gacha ticket, the two extension ids and the event-item range; only those ids go through
        // the tally checks in IsBuyable.
        return !isIncreaseType;
    }
}
