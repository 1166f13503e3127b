using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Shop: the Shop scene from the Ops menu, its list (store products, then coin items), coin
/// purchases (shop/get_shop_item) and their limits, store purchases (billing answers unpaid; a paid or
/// restored receipt goes to monetize/buy_product once).
/// </summary>
[Collection("Server")]
public class ShopTests
{
	// A new player (300 coins, 3 tickets) presses Shop in the Ops menu; the list is built.
	static List<ShopListNode> EnterShop(int localCoins = -1)
	{
		BattleTests.TutorialBattle();
		if (localCoins >= 0)
		{
			GameDataManager.instance.coin = localCoins;
		}
		return ReenterShop();
	}

	static List<ShopListNode> ReenterShop()
	{
		ItemTests.Menu(UIOpsMenuWindow.ButtonId.Shop);
		Assert.True(GameRun.UntilScene(SceneId.Shop));
		List<ShopListNode> nodes = GameRun.Field<List<ShopListNode>>(Manager(), "m_ShopListNodeList");
		Assert.True(GameRun.Until(() => nodes.Count == 7));
		GameRun.Until(() => false, 0.5f);
		return nodes;
	}

	static ShopListManager Manager()
	{
		return GameRun.Field<ShopListManager>(Object.FindObjectOfType<ShopController>(), "m_ShopListMng");
	}

	// Taps a row and presses OK in its buy window.
	static void Buy(ShopListNode node)
	{
		GameRun.Field<Button>(node, "m_IconTapArea").onClick.Invoke();
		GameRun.Field<Button>(GameRun.Opened<ShopBuyWindow>(), "m_OKBtn").onClick.Invoke();
	}

	// Waits for the dialog, reads its text and presses OK.
	static string Answer()
	{
		SystemDialogOk dialog = GameRun.Opened<SystemDialogOk>();
		string text = GameRun.Field<Text>(dialog, "m_Text").text;
		dialog.OnOk();
		Assert.True(GameRun.Until(() => dialog == null));
		return text;
	}

	// Waits for the confirmation of a purchase, reads the item's name and closes it.
	static string Bought()
	{
		ShopConfirmWindow confirm = GameRun.Opened<ShopConfirmWindow>();
		string name = GameRun.Field<Text>(confirm, "m_BoughtItemName").text;
		GameRun.Field<Button>(confirm, "m_CloseBtn").onClick.Invoke();
		Assert.True(GameRun.Until(() => confirm == null));
		return name;
	}

	static void Back()
	{
		GameRun.Field<Button>(Manager(), "m_BackBtn").onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Ops));
	}

	[Fact]
	public void ShopListsProductsThenCoinItemsAndSellsForCoins()
	{
		List<ShopListNode> nodes = EnterShop();

		// Store products first, then the coin items of type 0, each by order.
		Assert.Equal(new[] { "コイン100枚", "コイン500枚", "ガチャチケット", "DTX", "アイテム所持数拡張", "ケバブ", "チビ太のおでん" }, nodes.ConvertAll(n => GameRun.Field<Text>(n, "m_ItemName").text));
		Assert.False(GameRun.Field<GameObject>(nodes[0], "m_CoinIcon").activeSelf);
		Assert.True(GameRun.Field<GameObject>(nodes[2], "m_CoinIcon").activeSelf);
		Assert.Equal("100", GameRun.Field<Text>(nodes[2], "m_Price").text);

		Buy(nodes[2]);
		Assert.Equal("ガチャチケット", Bought());
		Assert.Equal(200, GameDataManager.instance.coin);
		Assert.Equal(4, GameDataManager.instance.gachaTicketNum);
		Assert.Equal("200", GameRun.Field<TMPro.TextMeshProUGUI>(Manager(), "HaveCoinNum").text);
		Back();
	}

	[Fact]
	public void StorePurchasesAreGrantedOnlyForAPaidOrRestoredReceiptEachOnce()
	{
		List<ShopListNode> nodes = EnterShop();

		// Billing answers unpaid: the payment error, nothing granted.
		Buy(nodes[0]);
		Assert.StartsWith("支払い処理が\n正常に完了しませんでした", Answer());
		Assert.Equal(300, GameDataManager.instance.coin);

		// A paid purchase sends its receipt; the server grants 100 coins.
		string receipt = "receipt-" + System.Guid.NewGuid();
		StoreStandIn.ApproveNextPurchaseForTest(receipt);
		Buy(nodes[0]);
		Assert.Equal("コイン100枚", Bought());
		Assert.Equal(400, GameDataManager.instance.coin);
		Back();

		// Receipts the store hands back are sent when the shop opens: the used one is dropped, a new one granted.
		GameDataManager.instance.AddRestoreReceipt(new ReceiptData("coin_100", receipt, "t1"));
		GameDataManager.instance.AddRestoreReceipt(new ReceiptData("coin_500", receipt + "-2", "t2"));
		ReenterShop();
		Assert.Equal("コイン500枚", Bought());
		Assert.Equal(900, GameDataManager.instance.coin);
		Assert.Null(GameDataManager.instance.GetRestoreReceipt());
	}

	[Fact]
	public void PurchasesOverALimitOrWithTooFewCoinsAreRefusedWithoutARequest()
	{
		// The client believes in 20 coins; the server knows of 300.
		List<ShopListNode> nodes = EnterShop(20);
		string full = "アイテムの所持上限数を\n超えてしまうため\n選択した項目は購入できません";

		// One more item than the box holds.
		GameDataManager.instance.maxOwnItemNum = GameDataManager.instance.GetHaveItemNum();
		Buy(nodes[5]);
		Assert.Equal(full, Answer());

		// An extension (+10) past the ceiling of 2000.
		GameDataManager.instance.maxOwnItemNum = 1995;
		Buy(nodes[4]);
		Assert.Equal(full, Answer());

		// 20 coins for an item of 30.
		GameDataManager.instance.maxOwnItemNum = 1000;
		Buy(nodes[5]);
		Assert.Equal("コインが不足しています", Answer());
		Assert.Equal(20, GameDataManager.instance.coin);
	}

	[Fact]
	public void TheDispatchSkillItemBoughtAndUsedShowsOnTheHelloWalkSlotOfAMatsu()
	{
		List<ShopListNode> nodes = EnterShop();
		Buy(nodes[6]);
		Assert.Equal("チビ太のおでん", Bought());
		Back();

		ItemTests.Menu(UIOpsMenuWindow.ButtonId.Item);
		Assert.True(GameRun.UntilScene(SceneId.ItemList));
		List<ItemListNode> items = GameRun.Field<List<ItemListNode>>(Object.FindObjectOfType<ItemListManager>(), "m_ItemDataList");
		ItemListNode oden = null;
		Assert.True(GameRun.Until(() => (oden = items.Find(n => n.ItemData.item_id == 303)) != null));
		ItemTests.FadedIn();
		GameRun.Field<Button>(oden, "m_IconBtn").onClick.Invoke();
		GameRun.Press<ItemUseWindow>("m_OKBtn");
		Assert.Equal("チビ太のおでん\nを使用しました", Answer());

		GameRun.Field<Button>(FooterManager.instance, "m_HelloWalkButton").onClick.Invoke();
		HelloWalkManager hw = HelloWalkTests.Arrive();
		HelloWalkTests.Slot(hw, 0).OnClickNoDispatch();
		CharaTests.ListShown()[0].OnClickIcon();
		GameRun.Field<Button>(CharaTests.DetailShown(), "m_DispatcBtn").onClick.Invoke();
		hw = HelloWalkTests.Arrive();
		UIActiveSkill skill = GameRun.Field<UIActiveSkill>(HelloWalkTests.Slot(hw, 0), "uiActiveSkill");
		Assert.True(GameRun.Until(() => GameRun.Field<Animator>(skill, "m_Animator").gameObject.activeSelf));
		Assert.Matches("^\\d\\d<size=26>:\\d\\d$", GameRun.Field<TMPro.TextMeshProUGUI>(skill, "m_Text").text);
	}
}
