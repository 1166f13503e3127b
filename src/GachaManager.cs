/*
 * Lists the available gacha and runs a draw from button press to result display. Setup reads the
 * ticket and coin balances, then requests the gacha list. The list response sorts the entries by
 * order and builds one GachaNode per entry, wiring each node's buttons to the detail page or to a
 * confirmation window. The window stores the chosen gacha, type and cost in fields that
 * CloseConfirmationDialog reads once the window closes; that method checks coins and the jiisiki
 * cap before sending the draw request. The draw response updates balances, fades to white, plays
 * the draw animation and then chains the item dialog and the bonus dialog, after which node
 * buttons are refreshed from the stored ticket count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaManager : MonoBehaviour {

    /// <summary>
    /// 使用アイテムの種類
    /// </summary>
    private enum UseItemType {
        Coin = 0,     // コイン
        Ticket        // チケット
    }

    /// <summary>
    /// Display caps. The clamped value is also what the balance fields hold.
    /// </summary>
    private const int COIN_MAX_COUNT = 999999;          // コイン枚数の最大
    private const int TICKET_MAX_COUNT = 9999;          // チケット枚数の最大

    [SerializeField, Tooltip("ノード")]
    private GachaNode m_GachaNode = null;               // ノード
    [SerializeField, Tooltip("ノードルート")]
    private Transform m_GachaNodeRoot = null;           // ノードルート

    [Tooltip("所持コイン枚数の表示の影")]
    [SerializeField] private TMPro.TextMeshProUGUI HaveCoinNumShadow = null;
    [Tooltip("所持コイン枚数の表示")]
    [SerializeField] private TMPro.TextMeshProUGUI HaveCoinNum = null;

    [Tooltip("所持チケット枚数の表示の影")]
    [SerializeField] private TMPro.TextMeshProUGUI HaveTicketNumShadow = null;
    [Tooltip("所持チケット枚数の表示")]
    [SerializeField] private TMPro.TextMeshProUGUI HaveTicketNum = null;

    [Tooltip("戻るボタン")]
    [SerializeField] private Button m_BackBtn;

    [SerializeField, Tooltip("ガチャ通知ウィンドウ")]
    private UiGachaAlartWindow m_GachaAlartWindow;
    /// <summary>
    /// A copy of m_GachaAlartWindow made for the window that is currently open. A new copy is
    /// created for every confirmation.
    /// </summary>
    private UiGachaAlartWindow m_DispGachaAlartWindow;

    /// <summary>
    /// Indexed by (int)UseItemType, so Coin (0) picks the first entry and Ticket (1) the second.
    /// The order must follow the enum.
    /// </summary>
    private readonly string[] USE_TYPE_TEXT = { "松コイン", "チケット" };
    private readonly string ERROR_MESSAGE = "{0}が足りません";
    private readonly string ERROR_MESSAGE_COIN = "コインが足りません\n\nショップへ移動しますか？";
    private readonly string ERROR_MESSAGE_NETWORK = "ガチャを引く処理が\n正常に完了しませんでした\n\n電波状態の良い場所で\nもう一度操作を行ってください";

	/// <summary>
	/// Set by the confirmation window's OK or cancel callback and read when that window closes.
	/// </summary>
	private bool m_isDrawGacha;				// ガチャを引くかどうか
    private int m_HaveGachaTicket;          // 所持しているガチャチケット数
    private int m_HaveCoin;                 // 所持コイン枚数

    /// <summary>
    /// These fields are written by OpenConfirmationWindow and read later by CloseConfirmationDialog
    /// and the draw response, so they describe the most recently confirmed gacha.
    /// </summary>
    private GachaType m_UseItemType;        // 使用するガチャの種類
    private int m_UseIconNum;               // 使用アイテムの個数
    private int m_GachaID;                  // ガチャID
    private bool m_isJiisikiGetGacha;       // じいしきガチャかどうか

    private Color m_FadeDefaultColor;       // ガチャ開始時に色を変えるデフォルトの色

    private List<OwnItemGetData> m_GachaResultData = null;
    private List<OwnPresentData> m_BonusGachaResultData = null;

    private List<GachaNode> m_GachaNodeList = new List<GachaNode>();        // 各ガチャノードリスト
    private List<GachaData> m_GachaDataList = null;

    // ガチャアニメーションに関するデータ
    private GachaAnimManager m_GachaAnim = null;

    /// <summary>
    /// ガチャデータのHotを先には行うようにする
    /// </summary>
    /// <param name="gachaAnimData"></param>
    public void Setup(GachaAnimManager gachaAnimData)
    {
        //　ガチャチケットの所持数
        m_HaveGachaTicket = GameDataManager.instance.gachaTicketNum;
        // Stores the clamped count in m_HaveGachaTicket, which is the value later used to enable
        // the ticket buttons.
        UpdateHaveTicketNumText(m_HaveGachaTicket);
        // コインの所持枚数
        m_HaveCoin = GameDataManager.instance.coin;
        UpdateHaveCoinNumText(m_HaveCoin);

        m_GachaAnim = gachaAnimData;

        // ガチャ取得処理
        var param = new ReqPresentList();
        // The result arrives through the callback, so nodes exist only after a successful
        // response.
        NetworkManager.instance.Request("gacha/get_gacha_list", param, (NetworkClient.Result result, string error, ResGachaGetGachaList res)=>
        {
            ResponseGachaGetGachaList(result, error, res);
        }, false);
    }

    /// <summary>
    /// ガチャ一覧APIレスポンス
    /// </summary>
    /// <param name="result"></param>
    /// <param name="error"></param>
    /// <param name="res"></param>
    private void ResponseGachaGetGachaList(NetworkClient.Result result, string error, ResGachaGetGachaList res)
    {
        // On a failed result nothing is built and no message is shown, so the list stays empty.
        if (result != NetworkClient.Result.Success)
        {
            return;
        }

        // ノードの生成
        m_GachaDataList = res.list;
        // ソートしておく
        m_GachaDataList.Sort(( x,  y) => x.order - y.order);
        // Entries with order 3, 1, 2 are created as 1, 2, 3, because nodes are added under the
        // root in list order.
        CreateNode();
    }

    /// <summary>
    /// 戻るボタンが押された時
    /// </summary>
    /// <param name="action"></param>
    public void SetBackBtnAction(UnityEngine.Events.UnityAction action)
    {
        // Adds a listener on each call, so calling this twice runs the action twice per press. The
        // caller's action runs before the cancel sound.
        m_BackBtn.onClick.AddListener(() => 
        {
            action();
            AudioManager.instance.PlaySe(SeId.SYS_CANCEL);
        });
    }

    /// <summary>
    /// ガチャノード生成
    /// </summary>
    private void CreateNode() {

        for (int i = 0; i < m_GachaDataList.Count; i++)
        {
            var gacha = m_GachaDataList[i];
			// Init must run before the button setup, because SetBtnAction writes into the button
			// array that Init fills.
			var node = Instantiate(m_GachaNode, m_GachaNodeRoot, false);
            node.Init(gacha);
            // Replaces the ticket state that Init read from GameDataManager with this manager's
            // clamped count.
            node.UpdateBtnActive(m_HaveGachaTicket);
            SetNodeBtnAction(node, gacha);
            // Kept so UpdateNodeBtn can refresh every node after a draw or an error dialog.
            m_GachaNodeList.Add(node);
        }
    }

    /// <summary>
    /// ガチャノードにボタンアクションを
    /// </summary>
    /// <param name="node"></param>
    /// <param name="gacha"></param>
    private void SetNodeBtnAction(GachaNode node, GachaData gacha)
    {
        // 詳細への遷移
        node.SetBtnAction(GachaNode.GachaBtnType.Detail, () => OpenDetail(gacha.id));

        // チケット系ガチャ
        // 1回
        node.SetBtnAction(GachaNode.GachaBtnType.TicketGachaSingle, () => OpenConfirmationWindow(gacha, GachaType.TicketGachaSingle, gacha.ticket_one));
        // 10回
        node.SetBtnAction(GachaNode.GachaBtnType.TicketGachaTen, () => OpenConfirmationWindow(gacha, GachaType.TicketGachaTen, gacha.ticket_ten));

        // コイン系ガチャ
        // 1回
        node.SetBtnAction(GachaNode.GachaBtnType.CoinGachaSingle, () => OpenConfirmationWindow(gacha, GachaType.CoinGachaSingle, gacha.price_one));
        // 10回
        node.SetBtnAction(GachaNode.GachaBtnType.CoinGachaTen, () => OpenConfirmationWindow(gacha, GachaType.CoinGachaTen, gacha.price_ten));
    }

    /// <summary>
    /// ガチャ詳細画面を開く
    /// </summary>
    /// <param name="gachaID"></param>
    private void OpenDetail(int gachaID) {
        // The gacha id fills the format string to make the detail page address.
        string url = string.Format(CommonDefaines.GACHA_URL_FORMAT, gachaID);
        WebviewManager.instance.Open(url);
    }

    /// <summary>
    /// 使用ガチャの定義
    /// </summary>
    /// <param name="type"></param>
    /// <param name="num"></param>
    private void OpenConfirmationWindow(GachaData gacha, GachaType type, int num) {

        // じいしきガチャかどうか
        m_isJiisikiGetGacha = !(gacha.lot_id == 0);
        // ガチャID
        m_GachaID = gacha.id;

        // A nonzero lot_id marks a jiisiki gacha. That flag, the id, and this cost and type stay
        // in fields until the window closes.
        m_UseIconNum = num;
        m_UseItemType = type;

        // 引く回数
        int LOT = (int)type % 2 == 1 ? 1 : 11;
				
        // LOT is 1 when the GachaType value is odd and 11 when it is even. It is used only as the
        // draw count shown in the window.
        UseItemType useItemType = CheckUseItemType(m_UseItemType);


        m_DispGachaAlartWindow = Instantiate<UiGachaAlartWindow>(m_GachaAlartWindow);
        m_DispGachaAlartWindow.Init(m_isJiisikiGetGacha);
        m_DispGachaAlartWindow.SetTitleText(gacha.name);
        m_DispGachaAlartWindow.SetDescription(gacha.explanation);
        // Shows the draw count, the item name chosen by the use type, and the cost passed in from
        // the node's button.
        m_DispGachaAlartWindow.SetConsumedItem(LOT, USE_TYPE_TEXT[(int)useItemType], m_UseIconNum);
        // OK and cancel only set the flag. The draw is decided in CloseConfirmationDialog once the
        // window reports that it has closed.
        m_DispGachaAlartWindow.onOk = () =>
        {
            m_isDrawGacha = true;
        };
        m_DispGachaAlartWindow.onCancel = () =>
        {
            m_isDrawGacha = false;
        };
        m_DispGachaAlartWindow.onClosed = CloseConfirmationDialog;
        m_DispGachaAlartWindow.Open();
	}

    /// <summary>
    /// 確認ウィンドウが閉じたあと
    /// </summary>
    private void CloseConfirmationDialog() {
        // The cap and the current jiisiki count are read before branching, for the cap check
        // below.
        int maxOwnJiisikiNum = MasterDataManager.instance.cfgMaxOwnJiisikiNum;
        int ownJiisikiNum = GameDataManager.instance.GetHaveJiisikiNum();

        // ガチャを引く
        if (m_isDrawGacha) {
            AudioManager.instance.PlaySe(SeId.SYS_GAME_START);
            // コイン不足
            if (CheckUseItemType(m_UseItemType) == UseItemType.Coin && !ItemsConsumption(UseItemType.Coin, m_UseIconNum)) {
                SystemDialogOkCancel dialog = CommonObject.instance.CreateSystemDialogOkCancel();
                dialog.SetText(ERROR_MESSAGE_COIN);
                dialog.onOk = () => {
                    // インゲームのコインショップ遷移
                    GameDataManager.instance.nextSceneIdShop = SceneId.Gacha;
                    FadeManager.instance.Play(FadeManager.Type.OUT, (  )=> soltazo.SceneManager.instance.LoadScene(SceneId.Shop));
                };
                // The node buttons are refreshed whether the player goes to the shop or cancels.
                dialog.onClosed = UpdateNodeBtn;
                dialog.Open();
                return;
            }

            // The cap blocks only gacha with a nonzero lot_id; other gacha proceed even at the
            // cap.
            if(ownJiisikiNum >= maxOwnJiisikiNum && m_isJiisikiGetGacha)
            {
                // じいしき所持上限オーバーでガチャが引けない
                string error1 = "手持ちのじいしきがいっぱいのため";
                string error2 = "ガチャを引くことが出来ません";
                var dialog = CommonObject.instance.CreateSystemDialogOk();
                dialog.SetText(
                    error1 + "\n"
                    + error2
                );
                dialog.Open();
                return;
            }
            else
            {
                // 通信
                NetworkIndicator.instance.Disp();
                // The network indicator shown here is hidden in ResponseGachaDrawGacha before any
                // result handling runs.
                ReqGachaDrawGacha param = new ReqGachaDrawGacha();
                param.gacha_id =  m_GachaID;
                // Sends the GachaType value, not the UseItemType, as gacha_type.
                param.gacha_type = (int)m_UseItemType;
                NetworkManager.instance.Request("gacha/draw_gacha", param, (NetworkClient.Result result, string error, ResGachaDrawGacha res)=>
                {
                    ResponseGachaDrawGacha(result, error, res);
                }, false);
            }
		}
	}

    /// <summary>
    /// ガチャAPIレスポンス
    /// </summary>
    /// <param name="result"></param>
    /// <param name="error"></param>
    /// <param name="res"></param>
    private void ResponseGachaDrawGacha(NetworkClient.Result result, string error, ResGachaDrawGacha res)
    {
        // All result handling runs inside the callback given to Undisp, after the indicator is
        // dismissed.
        NetworkIndicator.instance.Undisp(() => {
            // Both a transport failure and a nonzero err_no from the server end here, and the
            // balances are left unchanged.
            if (result != NetworkClient.Result.Success || res.err_no != 0 )
            {
                var dialog = CommonObject.instance.CreateSystemDialogOk();
                dialog.SetText(ERROR_MESSAGE_NETWORK);
                dialog.onClosed = UpdateNodeBtn;
                dialog.Open();
                return;
            }

            // 結果
            m_GachaResultData = res.own_items;
            m_BonusGachaResultData = res.own_bonus_presents;

            //------------------------------------------------------------
            // ガチャ結果を見る処理
            //------------------------------------------------------------

            // アニメのレア度を決める
            int rarity = 1;
            // rarity starts at 1 and keeps the highest rarity among the drawn items. For rarities
            // 2, 4, 3 it ends at 4, which sets the animation's rarity.
            var item_list = new List<ItemData>();
            foreach (var own in res.own_items)
            {
                var item = own.itemData;
                int type_id = item.item_type_id;                

                // 受け取ったじいしきの情報がマスターを確認
                int matsuId = MasterDataManager.instance.GetJiisikiData(type_id).matsu_id;
                var matsu = MasterDataManager.instance.GetMatsuData( matsuId );
                int new_rarity = matsu.rarity;

                item_list.Add(item);
                rarity = rarity >= new_rarity ? rarity : new_rarity;
            }


            //------------------------------------------------------------

            m_GachaAnim.Init(item_list, DispGachaResult, ( MatsuRarity )rarity , !m_isJiisikiGetGacha );

            // The drawn items are added to owned data right after the animation is set up.
            // DispGachaResult was handed to the animation's Init as its callback.
            GameDataManager.instance.SetOwnItemDataList<OwnItemGetData>(res.own_items, false);

            // Only the balance of the item type that was spent is taken from the response; the
            // other balance stays as it was.
            UseItemType useItemType = CheckUseItemType(m_UseItemType);
            if (useItemType == UseItemType.Ticket)
            {
                GameDataManager.instance.gachaTicketNum = res.gacha_ticket_num;
            }
            if (useItemType == UseItemType.Coin)
            {
                GameDataManager.instance.coin = res.coin;
            }
            // Both labels are redrawn, which also refreshes the clamped fields that UpdateNodeBtn
            // uses.
            UpdateHaveTicketNumText(GameDataManager.instance.gachaTicketNum);
            UpdateHaveCoinNumText(GameDataManager.instance.coin);

            // Saves the current fade color so it can be restored after the animation. The fade is
            // white only for this transition.
            m_FadeDefaultColor = FadeManager.instance.GetColor();
            Color changeColor = Color.white;
            FadeManager.instance.SetColor(changeColor);

            // The order is: fade out to white, then start the animation. Only when the animation
            // reports back is the fade turned off and its color restored.
            FadeManager.instance.Play(FadeManager.Type.OUT, ()=> {
                m_GachaAnim.StartAnim(()=> {
                    FadeManager.instance.Off();
                    FadeManager.instance.SetColor(m_FadeDefaultColor);
                });
            });
        });
    }

    /// <summary>
    /// ガチャ抽選結果を見せる演出
    /// </summary>
    private void DispGachaResult() {
        // じいしきが当たらなかった
        if (m_GachaResultData.Count <= 0)
        {
            // When the result holds no jiisiki, the bonus dialog is shown directly.
            DispBonusGachaResult();
            return;
        }

        AudioManager.instance.PlaySe(SeId.GACHA_RESULT);
        var dialog = CommonObject.instance.CreateSystemDialogItemGet();
        dialog.SetItems(m_GachaResultData);
        dialog.SetText("じいしきを入手しました！");
        dialog.closeSeId = null;
        // With no bonus items, the buttons are refreshed and the animation window is closed as
        // this dialog starts closing. Otherwise onClosed is set now, so the bonus dialog opens
        // only after this one has fully closed.
        dialog.onBeginClose = () => {
            if (m_BonusGachaResultData == null || m_BonusGachaResultData.Count <= 0)
            {
                UpdateNodeBtn();
                m_GachaAnim.CloseAnimWindow();
            }
            else
            {
                dialog.onClosed = DispBonusGachaResult;
            }
        };
        dialog.Open();
    }
    /// <summary>
    /// 付属アイテムの入手結果を見せる
    /// </summary>
    private void DispBonusGachaResult()
    {

	    // 付属アイテムも所持をさせる
	    List<OwnItemGetData> list = new List<OwnItemGetData> ();
        // Each present becomes an OwnItemGetData for the dialog, with num passed for both count
        // arguments.
        foreach (var presentData in m_BonusGachaResultData)
        {
            var add = new OwnItemGetData(presentData.id, presentData.item_id,  presentData.num, presentData.num);
            list.Add(add);
        }

        AudioManager.instance.PlaySe(SeId.GACHA_RESULT);
        string resultText1 = string.Empty;
        string resultText2 = string.Empty;
        // ガチャ通知
        if (m_isJiisikiGetGacha)
        {
            resultText1 = "アイテムを入手しました！";
            resultText2 = "プレゼントに送られます！";
        }
        else
        {
            resultText1 = "アイテムを入手しました！";
            resultText2 = "プレゼントに送られます！";
        }
        var dialog = CommonObject.instance.CreateSystemDialogItemGet();
        dialog.SetItems(list);
        dialog.SetText(resultText1 + "\n" + resultText2);
        dialog.closeSeId = null;
        // Closing the bonus dialog ends the sequence: the cancel sound plays, the buttons are
        // refreshed, and the animation window closes.
        dialog.onBeginClose = () => {
            AudioManager.instance.PlaySe(SeId.SYS_CANCEL);
            UpdateNodeBtn();
            m_GachaAnim.CloseAnimWindow();
        };
        dialog.Open();
    }

    /// <summary>
    /// ガチャノードのボタンを更新する
    /// </summary>
    private void UpdateNodeBtn() {
        // 全てのガチャを見てチケットが足りるかの更新をかける
        foreach (GachaNode node in m_GachaNodeList) {
            // Uses m_HaveGachaTicket, so the buttons reflect the last clamped value written by
            // UpdateHaveTicketNumText.
            node.UpdateBtnActive(m_HaveGachaTicket);
        }
    }

    /// <summary>
    /// 与えられたガチャタイプの使用アイテム種類を返す
    /// </summary>
    /// <param name="gachaType"></param>
    /// <returns></returns>
    private UseItemType CheckUseItemType(GachaType gachaType) {
        // Any GachaType not listed in the switch falls back to Coin.
        UseItemType returnType = UseItemType.Coin;

        switch (gachaType) {
            case GachaType.TicketGachaSingle:
            case GachaType.TicketGachaTen:
                returnType = UseItemType.Ticket;
                break;

            case GachaType.CoinGachaSingle:
            case GachaType.CoinGachaTen:
                returnType = UseItemType.Coin;
                break;
        }
					
        return returnType;
    }

    /// <summary>
    ///  アイテムを消費する処理を行う
    /// </summary>
    /// <param name="type"></param>
    /// <param name="useItemNum"></param>
    /// <returns></returns>
    private bool ItemsConsumption(UseItemType type, int useItemNum) {
        // Returns whether the balance covers the cost without changing it. A cost equal to the
        // balance passes, since 1000 − 1000 = 0.
        bool check = false;
        switch (type) {
            case UseItemType.Ticket:
                if (m_HaveGachaTicket - useItemNum >= 0) {
                    check = true;
                }
                break;
            case UseItemType.Coin:
                if (m_HaveCoin - useItemNum >= 0) {
                    check = true;
                }
                break;
        }

        return check;
    }

    /// <summary>
    /// チケット枚数表示を更新する
    /// </summary>
    /// <param name="haveTicketNum"></param>
    private void UpdateHaveTicketNumText(int haveTicketNum) {
        // Clamps to TICKET_MAX_COUNT: 12000 is shown and stored as 9999, while 50 stays 50.
        haveTicketNum = haveTicketNum < TICKET_MAX_COUNT ? haveTicketNum : TICKET_MAX_COUNT;

        HaveTicketNumShadow.text = haveTicketNum.ToString();
        HaveTicketNum.text = haveTicketNum.ToString();
        m_HaveGachaTicket = haveTicketNum;
    }

    /// <summary>
    /// コイン枚数表示を更新する
    /// </summary>
    /// <param name="haveCoinNum"></param>
    private void UpdateHaveCoinNumText(int haveCoinNum) {
        // The same clamp for coins at COIN_MAX_COUNT, so coin checks compare against at most
        // 999999.
        haveCoinNum = haveCoinNum < COIN_MAX_COUNT ? haveCoinNum : COIN_MAX_COUNT;

        HaveCoinNumShadow.text = haveCoinNum.ToString();
        HaveCoinNum.text = haveCoinNum.ToString();
        m_HaveCoin = haveCoinNum;
    }
}
