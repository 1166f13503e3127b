using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Gacha: the Gacha scene from the Ops menu, the list, the confirmation, gacha/draw_gacha, the
/// reveal and the result; the draws refused on the client (too few coins, a full jiisiki box) and by the server.
/// </summary>
[Collection("Server")]
public class GachaTests
{
	// A new player (300 coins, 3 tickets, 1 jiisiki) presses Gacha in the Ops menu; the list is built.
	static GachaNode EnterGacha(int localCoins = -1)
	{
		BattleTests.TutorialBattle();
		if (localCoins >= 0)
		{
			GameDataManager.instance.coin = localCoins;
		}
		ItemTests.Menu(UIOpsMenuWindow.ButtonId.Gacha);
		Assert.True(GameRun.UntilScene(SceneId.Gacha));
		List<GachaNode> nodes = GameRun.Field<List<GachaNode>>(Manager(), "m_GachaNodeList");
		Assert.True(GameRun.Until(() => nodes.Count > 0));
		return nodes[0];
	}

	// A press made before the scene has faded in would have its fade out replaced by the fade in.
	static void UntilFadedIn()
	{
		Assert.True(GameRun.Until(() => FadeManager.instance.GetColor().a == 0f && GameRun.Field<Coroutine>(FadeManager.instance, "m_Coroutine") == null));
	}

	internal static GachaManager Manager()
	{
		return GameRun.Field<GachaManager>(Object.FindObjectOfType<GachaController>(), "m_GachaMng");
	}

	// Presses a draw button and answers the confirmation.
	internal static UiGachaAlartWindow Draw(GachaNode node, string button, bool ok)
	{
		GameRun.Field<Button>(node, button).onClick.Invoke();
		UiGachaAlartWindow confirm = GameRun.Opened<UiGachaAlartWindow>();
		GameRun.Field<Button>(confirm, ok ? "m_OkBtn" : "m_CancelBtn").onClick.Invoke();
		return confirm;
	}

	// Waits for a dialog, reads its text and presses OK.
	static string Answer<T>() where T : ConfirmWindowBase
	{
		T dialog = GameRun.Opened<T>();
		string text = GameRun.Field<Text>(dialog, "m_Text").text;
		dialog.OnOk();
		Assert.True(GameRun.Until(() => dialog == null));
		return text;
	}

	[Fact]
	public void TicketDrawRevealsTheJiisikiAndGoesBackToOps()
	{
		GachaNode node = EnterGacha();
		// The reveals are prefabs: nothing of theirs loads before a draw.
		Assert.Equal(0, Pictures());
		int jiisiki = GameDataManager.instance.GetHaveJiisikiNum();
		Assert.Equal("x1", GameRun.Field<Text>(node, "m_TicketSingleNum").text);
		Assert.Equal("x900", GameRun.Field<Text>(node, "m_CoinTenNum").text);
		// 3 tickets: one draw is possible, ten are not.
		Assert.True(GameRun.Field<Button>(node, "m_TicketSingleBtn").interactable);
		Assert.False(GameRun.Field<Button>(node, "m_TicketTenBtn").interactable);

		// The detail button opens the gacha's page in the web view.
		GameRun.Field<Button>(node, "m_DetailBtn").onClick.Invoke();
		Assert.StartsWith(string.Format(CommonDefaines.GACHA_URL_FORMAT, 1) + "?p=", GameRun.Field<string>(WebviewManager.instance, "m_Url"));
		WebviewWindow web = GameRun.Field<WebviewWindow>(WebviewManager.instance, "m_WebviewWindow");
		Assert.True(web.gameObject.activeSelf);
		web.OnOk();
		Assert.True(GameRun.Until(() => !web.gameObject.activeSelf));

		UiGachaAlartWindow confirm = Draw(node, "m_TicketSingleBtn", true);
		Assert.Equal("じいしきガチャ", GameRun.Field<Text>(confirm, "m_TextTitle").text);
		Assert.Equal("ガチャを1回引きますか？\nチケットを1枚消費します", GameRun.Field<Text>(confirm, "m_TextConsumedItem").text);

		// The reveal plays and ends in the result window.
		ItemGetWindow result = GameRun.Opened<ItemGetWindow>();
		Assert.Equal("じいしきを入手しました！", GameRun.Field<Text>(result, "m_MessageText").text);
		Assert.Equal(2, GameDataManager.instance.gachaTicketNum);
		Assert.Equal("2", GameRun.Field<TMPro.TextMeshProUGUI>(Manager(), "HaveTicketNum").text);
		Assert.Equal(jiisiki + 1, GameDataManager.instance.GetHaveJiisikiNum());
		GachaGet reveal = GameRun.Field<GachaGet>(GameRun.Field<GachaAnimManager>(Object.FindObjectOfType<GachaController>(), "m_GachaAnim"), "m_DispGachaAnim");
		result.OnPushClose();
		Assert.True(GameRun.Until(() => reveal == null));

		GameRun.Field<Button>(Manager(), "m_BackBtn").onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Ops));
		// The reveals' pictures went with the scene.
		Assert.Equal(0, Pictures());
	}

	/// <summary>The pictures that ResourceManager holds loaded.</summary>
	static int Pictures()
	{
		return new List<string>(GameRun.Field<Dictionary<string, ResourceManager.ResourceData>>(ResourceManager.instance, "m_ResourceDataTable").Keys).FindAll(k => k.StartsWith("picture-")).Count;
	}

	[Fact]
	public void DrawsRefusedByTheClientOrTheServerShowTheGachasDialogs()
	{
		// The client believes in 5000 coins; the server knows of 300.
		GachaNode node = EnterGacha(5000);

		// Cancel draws nothing.
		Draw(node, "m_TicketSingleBtn", false);
		GameRun.Until(() => false, 1f);
		Assert.Null(Object.FindObjectOfType<ItemGetWindow>());
		Assert.Equal(3, GameDataManager.instance.gachaTicketNum);

		// A full jiisiki box (100 of 100) refuses the jiisiki gacha before asking the server.
		GameDataManager.instance.SetOwnItemData(new OwnItemGetData(99999, 201, 99, 0));
		Draw(node, "m_CoinSingleBtn", true);
		Assert.Equal("手持ちのじいしきがいっぱいのため\nガチャを引くことが出来ません", Answer<SystemDialogOk>());
		GameDataManager.instance.SetOwnItemData(new OwnItemGetData(99999, 201, 0, 0));

		// The server refuses ten coin draws (900 > 300): the gacha's own dialog, no return to the title.
		Draw(node, "m_CoinTenBtn", true);
		Assert.StartsWith("ガチャを引く処理が\n正常に完了しませんでした", Answer<SystemDialogOk>());
		Assert.Equal(5000, GameDataManager.instance.coin);
		Assert.Equal((int)SceneId.Gacha, Host.currentScene);
	}

	[Fact]
	public void TooFewCoinsOfferTheShopWhichLeadsBackToTheGacha()
	{
		GachaNode node = EnterGacha();

		// 300 coins, ten draws cost 900.
		Draw(node, "m_CoinTenBtn", true);
		Assert.Equal("コインが足りません\n\nショップへ移動しますか？", Answer<SystemDialogOkCancel>());
		Assert.True(GameRun.UntilScene(SceneId.Shop));

		UntilFadedIn();
		ShopListManager shop = GameRun.Field<ShopListManager>(Object.FindObjectOfType<ShopController>(), "m_ShopListMng");
		GameRun.Field<Button>(shop, "m_BackBtn").onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Gacha));
		Assert.Equal(300, GameDataManager.instance.coin);
	}

	[Fact]
	public void APackDrawGivesElevenAndTheBannerIsReleasedOnLeaving()
	{
		BattleTests.TutorialBattle();
		// 300 coins and two paid purchases of 500 in the shop.
		ItemTests.Menu(UIOpsMenuWindow.ButtonId.Shop);
		Assert.True(GameRun.UntilScene(SceneId.Shop));
		ShopListManager shop = GameRun.Field<ShopListManager>(Object.FindObjectOfType<ShopController>(), "m_ShopListMng");
		List<ShopListNode> products = GameRun.Field<List<ShopListNode>>(shop, "m_ShopListNodeList");
		Assert.True(GameRun.Until(() => products.Count == 6));
		UntilFadedIn();
		for (int i = 0; i < 2; i++)
		{
			UnityEngine.Purchasing.StoreStandIn.ApproveNextPurchaseForTest("receipt-" + System.Guid.NewGuid());
			GameRun.Field<Button>(products[1], "m_IconTapArea").onClick.Invoke();
			GameRun.Press<ShopBuyWindow>("m_OKBtn");
			GameRun.Press<ShopConfirmWindow>("m_CloseBtn");
		}
		Assert.True(GameRun.Until(() => GameDataManager.instance.coin == 1300));
		GameRun.Field<Button>(shop, "m_BackBtn").onClick.Invoke();

		ItemTests.Menu(UIOpsMenuWindow.ButtonId.Gacha);
		Assert.True(GameRun.UntilScene(SceneId.Gacha));
		List<GachaNode> nodes = GameRun.Field<List<GachaNode>>(Manager(), "m_GachaNodeList");
		Assert.True(GameRun.Until(() => nodes.Count > 0 && Banners() > 0));
		UntilFadedIn();
		int jiisiki = GameDataManager.instance.GetHaveJiisikiNum();
		Assert.Equal("ガチャを11回引きますか？\n松コインを900枚消費します", GameRun.Field<Text>(Draw(nodes[0], "m_CoinTenBtn", true), "m_TextConsumedItem").text);
		GameRun.Opened<ItemGetWindow>().OnPushClose();
		Assert.Equal(jiisiki + 11, GameDataManager.instance.GetHaveJiisikiNum());
		Assert.True(GameRun.Until(() => FooterManager.instance.currType == FooterManager.Type.Ops));
		UntilFadedIn();

		GameRun.Field<Button>(Manager(), "m_BackBtn").onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Ops));
		Assert.Equal(0, Banners());
	}

	// Gacha banners the resource manager holds.
	static int Banners()
	{
		Dictionary<string, ResourceManager.ResourceData> table = GameRun.Field<Dictionary<string, ResourceManager.ResourceData>>(ResourceManager.instance, "m_ResourceDataTable");
		return new List<string>(table.Keys).FindAll(k => k.Contains("GACHA_BANNER")).Count;
	}
}
