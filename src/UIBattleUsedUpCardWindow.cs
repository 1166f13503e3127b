/*
 * A confirmation window offering a priced bundle of rescue items in battle. Init shows the
 * player's coins and the price, then builds one node per item across frames. OK closes the window
 * and sends the purchase request. A successful response adds the bought cards to the user player
 * and refreshes the battle UI; a failed one shows a notice, and dismissing it cancels. Cancel and
 * the close button both close the window and cancel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
public class UIBattleUsedUpCardWindow : ConfirmWindowBase
{
    [SerializeField, Tooltip("アイテム取得ノードプレハブ")] ItemGetNode m_ItemGetNodePrefab;
    [SerializeField, Tooltip("OKボタン")] Button m_OKBtn;
    [SerializeField, Tooltip("キャンセルボタン")] Button m_CancelBtn;
    [SerializeField, Tooltip("閉じるボタン")] Button m_CloseBtn;
    [SerializeField, Tooltip("価格表示")] Text m_Price;
    [SerializeField, Tooltip("所持コイン数_影")] TextMeshProUGUI m_DispCoinShadow;
    [SerializeField, Tooltip("所持コイン数")] TextMeshProUGUI m_DispCoin;
    [SerializeField, Tooltip("リストビュー")] ScrollRect m_ScrillView;

    // アイテムリスト
    List<RescueItem> m_ItemList;
    // 所持コイン数
    int m_HaveCoinNum;

    #region 初期化
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="price">価格</param>
    /// <param name="items">アイテムリスト</param>
    public void Init(int price, List<RescueItem> items)
    {
        // アイテムリストを格納
        m_ItemList = items;

        onOk = OnOk;
        // Each Init call adds another listener to each of the three buttons.
        SetBtnAction();
        // 所持コインを取得
        m_HaveCoinNum = calvonor.Singleton<GameDataManager>.instance.coin;
        m_DispCoinShadow.text = m_HaveCoinNum.ToString();
        m_DispCoin.text = m_HaveCoinNum.ToString();

        // 値段を反映
        m_Price.text = price.ToString();

        StartCoroutine(CoBuildList());
    }
    #endregion

    #region ボタンイベント
    /// <summary>
    /// ボタンイベント登録
    /// </summary>
    private void SetBtnAction()
    {
        m_OKBtn.onClick.AddListener(() =>
        {
            // Close runs before the request, so the response is handled after the window has begun
            // closing.
            Close();
            OnOk();
        });
        m_CancelBtn.onClick.AddListener(() =>
        {
            Close();
            OnCancel();
        });

        m_CloseBtn.onClick.AddListener(() =>
        {
            Close();
            OnCancel();
        });

    }
    #endregion

    #region リスト構築
    private IEnumerator CoBuildList()
    {
        if (m_ItemList != null)
        {
            for (var i = 0; i < m_ItemList.Count; i++)
            {
                var item = m_ItemList[i];
                // アイテム情報取得
                var itemData = calvonor.Singleton<MasterDataManager>.instance.GetItemData(item.item_id);
                // The name and icon come from master data by item id; the count comes from the
                // rescue item entry.
                AddNode(itemData.name, item.num, itemData.icon_id);

                //注文ノード作成
                yield return null;
            }
        }
    }

    /// <summary>
    /// リストに取得アイテムノード追加
    /// </summary>
    /// <param name="name">アイテム名</param>
    /// <param name="num">獲得量</param>
    /// <param name="iconId">アイコンID</param>
    private void AddNode(string name, int num, int iconId)
    {
        //プレハブ生成
        var node = Instantiate(m_ItemGetNodePrefab);
        node.Setup(name, num, iconId);
        // Passing false keeps the node's local layout when it is placed under the scroll content.
        node.transform.SetParent(m_ScrillView.content, false);
    }
    #endregion

    #region ウィンドウ処理
    /// <summary>
    /// Okボタン押下時
    /// </summary>
    private void OnOk()
    {
        // 通信インジケーター表示
        calvonor.SingletonMono<NetworkIndicator>.instance.Disp();

        var req = new ReqJbattleBuyRescueItems();

        calvonor.Singleton<NetworkManager>.instance.Request<ResJbattleBuyRescueItems>("jbattle/buy_rescue_items", req, ResponseOpenPresent, false);
    }

    /// <summary>
    /// 通信コールバック：救済アイテム
    /// </summary>
    /// <param name="result"></param>
    /// <param name="error"></param>
    /// <param name="res"></param>
    private void ResponseOpenPresent(NetworkClient.Result result, string error, ResJbattleBuyRescueItems res)
    {
        calvonor.SingletonMono<NetworkIndicator>.instance.Undisp(() =>
        {
            // A transport failure and a nonzero err_no both take the error path.
            if (result != NetworkClient.Result.Success || res.err_no != 0)
            {
                // エラー時は画面閉じて終了表示
                // OK has closed the window already, so the notice shows now; its OK cancels (the battle ends).
                var ok = calvonor.SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
                ok.SetText("購入処理が正常に完了しませんでした\n戦闘から離脱します");
                ok.onClosed = () =>
                {
                    OnCancel();
                    Close();
                };
                ok.Open();
                return;
            }
            // アイテム取得処理
            calvonor.Singleton<GameDataManager>.instance.coin = res.coin;
            // 未取得データ作成
            calvonor.Singleton<GameDataManager>.instance.SetOwnItemDataList(res.own_items, false);
            // The add_num of each card kind's entry gives how many of that kind were bought, e.g.
            // 3, 0 and 2, which AddCard then applies.
            int goldPointCardNum = res.own_items.Find(x => x.item_id == CommonDefaines.ITEM_ID_JCARD_G).add_num;
            int challengePointCardNum = res.own_items.Find(x => x.item_id == CommonDefaines.ITEM_ID_JCARD_C).add_num;
            int playPointCardNum = res.own_items.Find(x => x.item_id == CommonDefaines.ITEM_ID_JCARD_P).add_num;

            // 購入したカードの枚数を実データに反映
            BattlePlayer user = calvonor.SingletonMono<BattleManager>.instance.playerUser;
            user.AddCard(goldPointCardNum, challengePointCardNum, playPointCardNum, true);
            calvonor.SingletonMono<BattleUIManager>.instance.SetCardNum(user);
            // カードが引ける状態だったら手札を復活させる
            calvonor.SingletonMono<BattleUIManager>.instance.SetActiveChangeUI(user.restCardCount > 0);
            // カードを引けるかを確認
            calvonor.SingletonMono<BattleCardManager>.instance.AdjustDeckCount();

            // Closes on the success path; the error path instead closes when the notice is
            // dismissed.
            Close();
        });
    }
    #endregion
}
