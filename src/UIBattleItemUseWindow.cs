/*
 * A battle-time window listing janken items the player owns or can buy, leading to a
 * use-confirmation window or a purchase window. Init starts the shop list request. Setup builds
 * the item nodes only after the response arrives, and defers the build through m_ResponseAction
 * while it is still pending. Tapping a node sets m_isOpenUseWindow or m_isOpenBuyWindow from the
 * owned count and closes this window; OnClosed then opens the matching child window. With a direct
 * item id the same branch runs without a tap, and cancelling does not reopen the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class UIBattleItemUseWindow : WindowBase
{
	#region EditorInspector

	/*! アイテムリストウィンドウ */
	[SerializeField, Tooltip("アイテムリストウィンドウ")] private GameObject m_ItemListWindow;

	/*! アイテムアイコン */
	[SerializeField, Tooltip("アイテムアイコン")] private ItemListNode m_ItemNode;
	/*! 表示アイテムアイコン */
	private ItemListNode m_DispItemNode;
	/*! アイテムアイコンルート */
	[SerializeField, Tooltip("アイテムアイコンルート")] private GameObject m_ItemNodeRoot;

	/*! 表示アイテムなし表示 */
	[SerializeField, Tooltip("表示アイテムなし表示")] private GameObject m_NoItemText;
	/*! アイテム使用確認ウィンドウ */
	[SerializeField, Tooltip("アイテム使用確認ウィンドウ")] private ItemUseWindow m_ItemUseWindow;
	/*! 表示アイテム使用確認ウィンドウ */
	private ItemUseWindow m_DispItemUseWindow;

	/*! 購入ウィンドウ */
	[SerializeField, Tooltip("購入ウィンドウ")] private ShopBuyWindow m_BuyWindow;
	/*! 表示購入ウィンドウ */
	private ShopBuyWindow m_DispBuyWindow;
	/*! 購入確認ウィンドウ */
	[SerializeField, Tooltip("購入確認ウィンドウ")] private ShopConfirmWindow m_ConfirmWindow;
	/*! 表示購入確認ウィンドウ */
	private ShopConfirmWindow m_DispConfirmWindow;

	/*! 戻るボタン */
	[SerializeField, Tooltip("戻るボタン")] private Button m_BackBtn;
	#endregion

	#region 変数
	/*! 選択アイテムノードインデックス */
	private int m_SelectItemNodeIndex;
	/*! ダイレクト使用アイテムID */
	private int m_DirectUseItemID;
	/*! アイコン生成済みか */
	private bool isCreate = false;
	/*! 使える対象が居ないアイテムを使わないときはリスト開く */
	private bool m_isOpenListWindow = false;
	/*! 使用ウィンドウを開くか */
	private bool m_isOpenUseWindow = false;
	/*! 購入ウィンドウを開くか */
	private bool m_isOpenBuyWindow = false;
	/*! ダイレクト使用ウィンドウを開くか */
	private bool m_DirectOpenUseWindow = false;

	/*! レスポンス待ち */
	private bool m_isResponseWait;
	/*! 選択ショップアイテム */
	private ShopListManager.ShopItem m_SelectShopItem;

	/*! アイテム使用時アクション */
	private UnityAction<int> m_UseItemAction;
	/*! 処理終了アクション */
	private UnityAction m_ResponseAction;
	#endregion

	//! データリスト
	private List<ItemListNode> m_ItemDataList = new List<ItemListNode>();
	/*! 使用中アイテムID */
	private List<int> m_UsingItemIDList = new List<int>();
	//! ショップリスト
	private List<ShopData> m_ShopDataList = new List<ShopData>();

	//! アイコンロード用ハンドル
	private ResourceLoadOperation m_LoadIconOperation;

	#region 初期化処理
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Must run before Setup, because it raises the response-wait flag that Setup checks before
		// building nodes.
		GetShopItemList();
		closeType = CloseType.Disable;
		// OnClosed runs after each Close of this window and decides which child window, if any,
		// comes next.
		onClosed = OnClosed;
		//戻るボタンイベント
		m_BackBtn.onClick.AddListener(Close);
	}
	/// <summary>
	/// 使用中アイテムリストセット
	/// </summary>
	/// <param name="usingItemList"></param>
	public void SetUsingItemList(List<int> usingItemList)
	{
		// The caller's list itself is stored, not a copy; nodes built later receive it through
		// SetUsingItems.
		m_UsingItemIDList = usingItemList;
	}
	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="useItemAction">アイテム使用時アクション</param>
	/// <param name="directUseItemID">ダイレクト使用アイテムID</param>
	public void Setup(UnityAction<int> useItemAction, int directUseItemID = 0)
	{
		//使用するアイテムIDの選択肢を表示
		m_isOpenListWindow = false;
		m_isOpenUseWindow = false;
		//ダイレクトの情報をセット
		m_UseItemAction = useItemAction;
		m_DirectUseItemID = directUseItemID;
		// Id 0 means no direct item. Setup(action, 0) only shows the list, while Setup(action, 5)
		// opens the use or buy window for item 5 once nodes exist.
		m_DirectOpenUseWindow = (directUseItemID != 0);	//あるか：true, ないか：false
		// On the first call no nodes exist yet. IconNodeCreate handles the direct open and the
		// no-item text itself, so the rest of this method is skipped.
		if (!isCreate)
		{
			SetResponseWaitEndAction(IconNodeCreate);
			return;
		}

		//ダイレクトで表示するか
		if (m_DirectOpenUseWindow)
		{
			DirectOpenUseWindow();
		}

		//ノードがあるか確認
		m_NoItemText.SetActive(CheckDispNoItemText());
	}

	/// <summary>
	/// アイテム所持チェック終了アクション登録
	/// </summary>
	/// <param name="action"></param>
	private void SetResponseWaitEndAction(UnityAction action)
	{
		//レスポンス処理終了まで待つ
		if (m_isResponseWait)
		{
			// While the shop response is pending, the indicator is shown and the action is stored.
			// It runs only after the response callback invokes m_ResponseAction and the indicator
			// hides. Only one pending action is kept, so a second call replaces the first.
			calvonor.SingletonMono<NetworkIndicator>.instance.Disp();
			m_ResponseAction = () => calvonor.SingletonMono<NetworkIndicator>.instance.Undisp(()=>action());
			return;
		}

		//レスポンス終了済み
		action();
	}
	#endregion

	#region ショップアイテムリスト
	/// <summary>
	/// ショップで取り扱っているアイテムリストを取得
	/// </summary>
	private void GetShopItemList()
	{
		//レスポンス開始予約
		m_isResponseWait = true;

		var req = new ReqShopGetItemList();
		calvonor.Singleton<NetworkManager>.instance.Request<ResShopGetItemList>("shop/get_item_list", req,
			(result, error, res) =>
			{
				// A failed request never gets here: the network error dialog returns to the title.
				if (result != NetworkClient.Result.Success) return;

				//リストのクリア
				m_ShopDataList.Clear();

				//アイテムのみ
				foreach (var shopData in res.list)
				{
					// Only entries whose type is 1 are kept for this list.
					if (shopData.type != 1) continue;
					m_ShopDataList.Add(shopData);
				}

				//表示順ソート
				m_ShopDataList.Sort((x, y) => x.order - y.order);

				//レスポンス終了
				m_isResponseWait = false;
				// Runs any Setup work deferred by SetResponseWaitEndAction, after the wait flag
				// has been cleared.
				if (m_ResponseAction != null) m_ResponseAction();
			},
			false
		);
	}
	#endregion

	#region アイテムノード
	/// <summary>
	/// リストにアイテムノードを追加
	/// </summary>
	private void IconNodeCreate()
	{
		// 表示するアイテムIDを昇順に並べる
		int[] item_type_jankens = { CommonDefaines.ITEM_ID_TOTOKO_CARD , CommonDefaines.ITEM_ID_IMAGAWAYAKI , CommonDefaines.ITEM_ID_ODEN };

		// Sorting makes the nodes appear in ascending item id order, whatever order the constants
		// are listed in.
		System.Array.Sort(item_type_jankens);

		//じゃんけんアイテムを表示
		foreach (var itemID in item_type_jankens)
		{
			// アイテム情報取得
			var itemData = calvonor.Singleton<MasterDataManager>.instance.GetItemData(itemID);
			// じゃんけんアイテム情報取得
			var jankenItemData = calvonor.Singleton<MasterDataManager>.instance.GetJankenItemData(itemData.item_type_id);

			// じゃんけんアイテムでなければ
			if(jankenItemData == null)
			{
				continue;
			}

			//所持アイテム取得
			var haveItem = calvonor.Singleton<GameDataManager>.instance.GetOwnItemData(itemData.id);
			OwnItemData ownItemData = null;
			// An item with none owned is listed only if the shop sells it. It gets a placeholder
			// with count 0, so tapping it leads to the buy window.
			if (haveItem == null || haveItem.num <= 0)
			{
				//所持アイテムがない場合はショップ販売しているか確認
				var shopData = m_ShopDataList.Find(x => x.item_id == itemID);
				if (shopData == null) continue;

				//アイテム増減仮作成
				var item = new OwnItemData(0, itemData.id, 0);
				ownItemData = item;
			}
			else
			{
				ownItemData = haveItem;
			}

			//ノード生成
			m_DispItemNode = Instantiate(m_ItemNode, m_ItemNodeRoot.transform, false);
			// The index passed is the node's position in m_ItemDataList, which PushItemNode uses
			// to look the node up again.
			m_DispItemNode.Setup(ownItemData, m_ItemDataList.Count, PushItemNode);	//rootのインデックスをノードで保持

			m_DispItemNode.SetUsingItems(m_UsingItemIDList);
			m_DispItemNode.StartLoadIcon();

			//データリストに追加
			m_ItemDataList.Add(m_DispItemNode);
		}

		//ノードがあるか確認
		m_NoItemText.SetActive(CheckDispNoItemText());

		// After this, Setup no longer rebuilds, so the nodes are created once for each window
		// instance.
		isCreate = true;

		//ダイレクトで表示するか
		if (m_DirectOpenUseWindow)
		{
			DirectOpenUseWindow();
		}
	}

	/// <summary>
	/// リストウィンドウの表示
	/// </summary>
	public void SetActiveListWindow(bool isAcive)
	{
		m_ItemListWindow.SetActive(isAcive);
	}
	#endregion

	#region 各ウィンドウ処理
	/// <summary>
	/// Window閉じ処理
	/// </summary>
	private void OnClosed()
	{
		//使用するか確認
		if (m_isOpenUseWindow)
		{
			// Each flag is cleared before its child window opens, so a later close of this window
			// does not reopen the same child.
			m_isOpenUseWindow = false;
			OpenUseWindow();
			return;
		}

		//購入するか確認
		if (m_isOpenBuyWindow)
		{
			m_isOpenBuyWindow = false;
			OpenBuyWindow();
			return;
		}
	}

	/// <summary>
	/// ノードボタンイベント
	/// </summary>
	/// <param name="nodeIndex"></param>
	private void PushItemNode(int nodeIndex)
	{
		m_SelectItemNodeIndex = nodeIndex;
		var num = m_ItemDataList[m_SelectItemNodeIndex].ItemData.num;

		// Exactly one flag is set: num 2 opens the use window and num 0 opens the buy window.
		// Close then triggers OnClosed to act on it.
		m_isOpenUseWindow = (num > 0);
		m_isOpenBuyWindow = (num <= 0);

		Close();
	}

	/// <summary>
	/// 特定アイテム使用選択肢表示
	/// </summary>
	private void DirectOpenUseWindow()
	{
		//DateノードからそのItemIDを持つものを検索する
		var dir = m_ItemDataList.Find(x => x.ItemData.item_id == m_DirectUseItemID);
		if (dir != null)
		{
			m_SelectItemNodeIndex = dir.nodeID;
			var num = dir.ItemData.num;

			m_isOpenUseWindow = (num > 0); //所持数によって表示ウィンドウ分岐
			m_isOpenBuyWindow = (num <= 0);	//所持数によって表示ウィンドウ分岐

			// OnClosed is called directly, because this window is not being closed on this path.
			OnClosed();
		}
	}
	#endregion

	#region 使用ウィンドウ
	/// <summary>
	/// アイテム使用ウィンドウ開
	/// </summary>
	private void OpenUseWindow()
	{
		//使用するか確認
		if (m_DispItemUseWindow == null)
		{
			// Built on each opening: the window is destroyed when it closes.
			m_DispItemUseWindow = Instantiate(m_ItemUseWindow);
			m_DispItemUseWindow.Init(m_ItemDataList[m_SelectItemNodeIndex].ItemData.item_id, m_LoadIconOperation, true);

			m_DispItemUseWindow.SetBtnAction(PushUseWindowBtn);

			// OK lowers the node count and closes, and cancel closes with a list reopen requested;
			// the use callback itself fires from OnClosedUseWindow.
			m_DispItemUseWindow.onOk = UseItem;
			m_DispItemUseWindow.onCancel = NotUseItem;

			m_DispItemUseWindow.onClosed = OnClosedUseWindow;
		}
		m_DispItemUseWindow.Open();
	}

	/// <summary>
	/// 使用ウィンドウの押下処理
	/// </summary>
	/// <param name="isOK"></param>
	private void PushUseWindowBtn(bool isOK)
	{
		//押下
		if (m_DispItemUseWindow)
		{
			if (isOK)
			{
				m_DispItemUseWindow.OnOk();
			}
			else
			{
				m_DispItemUseWindow.OnCancel();
			}
		}
	}

	/// <summary>
	/// アイテム使用
	/// </summary>
	private void UseItem()
	{
		if (m_DispItemUseWindow)
		{
			//ノードデータ取得
			var data = m_ItemDataList[m_SelectItemNodeIndex].ItemData;
			// Only the displayed count drops by one, e.g. 3 becomes 2; the use is reported to the
			// Setup callback after the window closes.
			if ((data != null) && (data.num > 0))
			{
				//減らす
				var setData = new OwnItemData(data.id, data.item_id, data.num - 1);
				m_ItemDataList[m_SelectItemNodeIndex].UpdateNode(setData);
			}

		}
		// Clearing the flag makes OnClosedUseWindow call the use action instead of reopening the
		// list.
		m_isOpenListWindow = false;
		m_DispItemUseWindow.Close();
	}

	/// <summary>
	/// アイテムを使用しない
	/// </summary>
	private void NotUseItem()
	{
		if (m_DispItemUseWindow)
		{
			//リスト表示
			m_isOpenListWindow = true;

			m_DispItemUseWindow.Close();
		}
	}

	/// <summary>
	/// 使用ウィンドウ閉じ処理
	/// </summary>
	private void OnClosedUseWindow()
	{
		if (m_DispItemUseWindow)
		{
			//リスト開くか
			if (m_isOpenListWindow)
			{
				//ダイレクトオープンで開いているならリストを開かない
				if (!m_DirectOpenUseWindow)
				{
					Open();
				}
			}
			else
			{
				//使用アイテムIDでアイテムを使う
				//ノードデータ取得
				m_UseItemAction(m_ItemDataList[m_SelectItemNodeIndex].ItemData.item_id);
			}
		}
	}
	#endregion

	#region 購入
	/// <summary>
	/// アイテム購入ウィンドウ
	/// </summary>
	private void OpenBuyWindow()
	{
		//選択アイテム情報取得
		var dir = m_ShopDataList.Find(x => x.item_id == m_ItemDataList[m_SelectItemNodeIndex].ItemData.item_id);
		if (dir != null)
		{
			var shopItem = new ShopListManager.ShopItem();
			shopItem.id = dir.id;
			shopItem.name = dir.name;
			shopItem.explanation = dir.explanation;
			shopItem.itemID = dir.item_id;
			shopItem.itemNum = dir.item_num;
			shopItem.price = dir.price;
			shopItem.priceText = dir.price.ToString();
			shopItem.order = dir.order;
			// Purchases here are paid in coins, and BuyItem checks the price against the player's
			// balance.
			shopItem.isCoin = true;

			m_SelectShopItem = shopItem;

			// 購入ウィンドウ表示
			m_DispBuyWindow = Instantiate(m_BuyWindow);
			m_DispBuyWindow.Init(m_SelectShopItem.itemID, m_SelectShopItem.name, m_SelectShopItem.explanation, m_SelectShopItem.isCoin, m_SelectShopItem.priceText, calvonor.Singleton<GameDataManager>.instance.coin);
			m_DispBuyWindow.onOk = BuyItem;
			m_DispBuyWindow.onCancel = () =>
			{
				calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
				// The list reopens from onClosed, so it happens only after the buy window has
				// finished closing.
				m_DispBuyWindow.onClosed = () =>
				{
					//ダイレクトオープンで開いているならリストを開かない
					if (!m_DirectOpenUseWindow)
					{
						Open();
					}
				};
				m_DispBuyWindow.Close();
			};
			m_DispBuyWindow.Open();
		}
	}

	/// <summary>
	/// 購入
	/// </summary>
	private void BuyItem()
	{
		calvonor.SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE);
		//支払う
		if (m_SelectShopItem.isCoin)
		{
			//コインの保有量
			if (calvonor.Singleton<GameDataManager>.instance.coin >= m_SelectShopItem.price)
			{
				// 通信インジケーター表示
				calvonor.SingletonMono<NetworkIndicator>.instance.Disp();
				var req = new ReqShopGetShopItem();
				req.shop_item_id = m_SelectShopItem.id;

				calvonor.Singleton<NetworkManager>.instance.Request<ResShopGetShopItem>("shop/get_shop_item", req, ResponseShopGetShopItem, false);
			}
			else
			{
				//コインがたりない
				// Windowを閉じてメッセージ表示
				m_DispBuyWindow.onClosed = () =>
				{
					var ok = calvonor.SingletonMono<CommonObject>.instance.CreateSystemDialogOk();
					ok.SetText("コインが不足しています");
					ok.Open();

					ok.onClosed = () =>
					{
						//ダイレクトオープンで開いているならリストを開かない
						if (!m_DirectOpenUseWindow)
						{
							Open();
						}
					};
				};

				m_DispBuyWindow.Close();

			}
		}
	}

	/// <summary>
	/// 通信コールバック：購入
	/// </summary>
	/// <param name="result"></param>
	/// <param name="error"></param>
	/// <param name="res"></param>
	private void ResponseShopGetShopItem(NetworkClient.Result result, string error, ResShopGetShopItem res)
	{
		calvonor.SingletonMono<NetworkIndicator>.instance.Undisp(() =>
		{
			if (result != NetworkClient.Result.Success)
			{
				Debug.LogError("Error：" + error);
			}

			// With err_no 0, owned items, dot data and coins are updated from the response, and
			// the matching node's count rises.
			if (res.err_no == 0)
			{
				//獲得したアイテムを加算した所持アイテムデータに更新
				calvonor.Singleton<GameDataManager>.instance.SetOwnItemData(res.own_item);
				// 保有ドット絵をセット
				calvonor.Singleton<GameDataManager>.instance.SetOwnDtxDataList(res.own_dtxs, false);
				// コイン保有量更新
				calvonor.Singleton<GameDataManager>.instance.coin = res.coin;

				//ノードリスト更新
				foreach (var node in m_ItemDataList)
				{
					var ownData = node.ItemData;
					if (ownData.item_id == res.own_item.item_id)
					{
						// Adds to the node's current count, e.g. 0 plus add_num 1 shows 1, so the
						// next tap on that node opens the use window.
						ownData.num += res.own_item.add_num;
						node.UpdateNode(ownData);
						break;
					}
				}

				// Windowを閉じてメッセージ表示
				m_DispBuyWindow.onClosed = () =>
				{
					OpenConfirmWindow(m_SelectShopItem.itemID, m_SelectShopItem.name);
				};

			}
			// The buy window closes in every case, but only with err_no 0 does that close lead on
			// to the confirm window and then the use window.
			m_DispBuyWindow.Close();
		});
	}

	/// <summary>
	/// 購入確認表示
	/// </summary>
	/// <param name="itemId">アイテムID</param>
	/// <param name="itemName">アイテム名</param>
	private void OpenConfirmWindow(int itemId, string itemName)
	{
		// Built once and reused; its onClosed opens the use window for the node that is still
		// selected.
		if (m_DispConfirmWindow == null)
		{
			m_DispConfirmWindow = Instantiate(m_ConfirmWindow);
			m_DispConfirmWindow.Init(itemId, itemName);

			// 確認後のデータ送信処理
			m_DispConfirmWindow.onClosed = () =>
			{
				//アイテム使用ウィンドウ開
				OpenUseWindow();
			};
		}

		m_DispConfirmWindow.Open();
	}
	#endregion

	#region アイテム所持判定
	/// <summary>
	/// のノードが表示できるかチェック（true=表示する/false=表示しない）
	/// </summary>
	/// <returns></returns>
	private bool CheckDispNoItemText()
	{
		//リストの中身が0
		if (m_ItemDataList.Count < 1)
		{
			return true;
		}

		return false;
	}
	#endregion

	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy()
	{
		//アイコン破棄
		int cnt = m_ItemDataList.Count;
		if (cnt > 0)
		{
			for (int i = 0; i < cnt; ++i)
			{
				ResourceUtility.UnloadItemIcon(m_ItemDataList[i].ItemData.item_id);
			}
		}
	}
}
