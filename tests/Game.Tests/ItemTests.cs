/*
 * Drives the game from the Ops menu into the item, box and jiisiki screens, talking to the shared
 * server fixture, and checks the windows and the data in GameDataManager that follow. Menu waits
 * for Ops to be idle, opens the menu only if it is closed, and presses one of its buttons by
 * index. Request turns the callback-based NetworkManager call into a blocking wait. JiisikiList
 * builds on Menu to open the jiisiki tab and optionally accept its notice. Every test first plays
 * BattleTests.TutorialBattle, and Dispose drains pending requests so none reaches the next test's
 * player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Items: the item list reached from the Ops menu, a skill item used, a DTX set on a box and
/// the box opened, jiisiki used (here, far away, out of the walk area), their notice and their recycling.
/// </summary>
[Collection("Server")]
public class ItemTests : System.IDisposable
{
	/// <summary>Lets the last requests end, so none is left for the next test's new install.</summary>
	public void Dispose()
	{
		// The result of the wait is not checked, so requests still pending after ten seconds leave
		// Dispose without a failure.
		Settle();
	}

	/// <summary>Steps frames until NetworkManager has no request left.</summary>
	internal static void Settle()
	{
		// m_Operations is private and is read through GameRun.Field; the non-generic IList cast
		// lets it be counted without naming its element type.
		GameRun.Until(() => GameRun.Field<System.Collections.IList>(NetworkManager.instance, "m_Operations").Count == 0, 10f);
	}

	/// <summary>Presses the Ops map's menu button (unless the menu is open), then a button of the menu.</summary>
	internal static void Menu(UIOpsMenuWindow.ButtonId id)
	{
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		// A press made before the scene has faded in would have its fade out replaced by the fade in.
		Assert.True(GameRun.Until(() => FadeManager.instance.GetColor().a == 0f && GameRun.Field<Coroutine>(FadeManager.instance, "m_Coroutine") == null));
		Button button = Object.FindObjectOfType<UIPlaceUiOps>().menuButton;
		// Only instances whose name ends with "(Clone)" count as an open menu, so a menu left open
		// by an earlier call is reused instead of being pressed again.
		if (!System.Array.Exists(Object.FindObjectsOfType<UIOpsMenuWindow>(), w => w.name.EndsWith("(Clone)")))
		{
			Assert.True(button.interactable);
			button.onClick.Invoke();
		}
		UIOpsMenuWindow menu = GameRun.Opened<UIOpsMenuWindow>();
		((Button)GameRun.Field<System.Array>(menu, "m_Buttons").GetValue((int)id)).onClick.Invoke();
	}

	/// <summary>Waits for the scene to fade in: a fade started before it would be replaced by it.</summary>
	internal static void FadedIn()
	{
		Assert.True(GameRun.Until(() => FadeManager.instance.GetColor().a == 0f));
	}

	/// <summary>Sends a request through the game's NetworkManager and waits for its answer.</summary>
	internal static T Request<T>(string api, ReqBase req) where T : ResBase
	{
		T answer = null;
		// The callback keeps only the response object; if it never sets a non-null response, the
		// Assert below fails at the default time limit.
		NetworkManager.instance.Request<T>(api, req, (result, error, res) => answer = res, false);
		Assert.True(GameRun.Until(() => answer != null));
		return answer;
	}

	/// <summary>Draws jiisiki with gacha tickets, as the gacha screen does.</summary>
	static void DrawJiisiki(int times)
	{
		// Each draw is a separate request, and a count of zero sends none.
		for (int i = 0; i < times; i++)
		{
			ReqGachaDrawGacha req = new ReqGachaDrawGacha();
			req.gacha_id = 1;
			req.gacha_type = 3;
			ResGachaDrawGacha res = Request<ResGachaDrawGacha>("gacha/draw_gacha", req);
			// The answer is copied into GameDataManager as the gacha screen would do, because this
			// request bypasses that screen; without it, the lists would not see the new jiisiki or
			// tickets.
			GameDataManager.instance.SetOwnItemDataList(res.own_items);
			GameDataManager.instance.gachaTicketNum = res.gacha_ticket_num;
		}
	}

	static string Text(Component c, string field)
	{
		return GameRun.Field<Text>(c, field).text;
	}

	static void Tap(Component c, string button)
	{
		GameRun.Field<Button>(c, button).onClick.Invoke();
	}

	/// <summary>Opens the jiisiki tab and agrees to its notice when it shows.</summary>
	static List<JiisikiListNode> JiisikiList(int count, bool notice)
	{
		Menu(UIOpsMenuWindow.ButtonId.Jiisiki);
		Assert.True(GameRun.UntilScene(SceneId.ItemList));
		if (notice)
		{
			UiJiishikiAlartWindow alart = GameRun.Opened<UiJiishikiAlartWindow>();
			// The notice's OK button starts disabled and only becomes usable once the checkbox is
			// ticked.
			Assert.False(GameRun.Field<Button>(alart, "m_OkBtn").interactable);
			GameRun.Field<Toggle>(alart, "m_CheckBox").isOn = true;
			Tap(alart, "m_OkBtn");
			// Waits both for the window to be destroyed and for tutorial record 100 to exist, so a
			// later call with notice false finds the agreement stored.
			Assert.True(GameRun.Until(() => alart == null && GameDataManager.instance.GetTutorialData(100) != null));
		}
		List<JiisikiListNode> nodes = GameRun.Field<List<JiisikiListNode>>(Object.FindObjectOfType<JiisikiListManager>(), "m_JiisikiDataList");
		// count is the number of list nodes expected; callers pass the number of owned jiisiki
		// kinds.
		Assert.True(GameRun.Until(() => nodes.Count == count));
		// Waiting for the fade-in last keeps the callers' first taps from being lost to a fade.
		FadedIn();
		return nodes;
	}

	[Fact]
	public void ASkillItemIsUsedFromTheListAndASecondOneWhileItWorksShowsTheError()
	{
		BattleTests.TutorialBattle();
		ReqShopGetShopItem buy = new ReqShopGetShopItem();
		buy.shop_item_id = 4;
		// Buying shop item 4 directly adds it to the owned items; the kebab row below starts at
		// "x2".
		GameDataManager.instance.SetOwnItemData(Request<ResShopGetShopItem>("shop/get_shop_item", buy).own_item);

		Menu(UIOpsMenuWindow.ButtonId.Item);
		Assert.True(GameRun.UntilScene(SceneId.ItemList));
		List<ItemListNode> nodes = GameRun.Field<List<ItemListNode>>(Object.FindObjectOfType<ItemListManager>(), "m_ItemDataList");
		// Five nodes is the expected full list for this player after the purchase.
		Assert.True(GameRun.Until(() => nodes.Count == 5));
		// In the master order; jiisiki have their own tab.
		Assert.Equal(new List<int> { 101, 102, 103, 301, 302 }, nodes.ConvertAll(n => n.ItemData.item_id));
		FadedIn();

		// A janken card is for battles: its window cannot use it.
		Tap(nodes[0], "m_IconBtn");
		ItemUseWindow window = GameRun.Opened<ItemUseWindow>();
		Assert.False(GameRun.Field<Button>(window, "m_OKBtn").interactable);
		Tap(window, "m_CancelBtn");
		Assert.True(GameRun.Until(() => window == null));

		ItemListNode kebab = nodes[3];
		Assert.Equal("x2", Text(kebab, "m_ItemNum"));
		Tap(kebab, "m_IconBtn");
		GameRun.Press<ItemUseWindow>("m_OKBtn");
		SystemDialogOk dialog = GameRun.Opened<SystemDialogOk>();
		Assert.Equal("ケバブ\nを使用しました", Text(dialog, "m_Text"));
		Assert.Equal("x1", Text(kebab, "m_ItemNum"));
		Assert.Contains(CommonDefaines.ITEM_ID_KEBAB, GameDataManager.instance.opsRequestTimeData.useItemIds);
		dialog.OnOk();
		// The next tap must open a new use window, so the test waits until neither the dialog nor
		// any cloned use window is left.
		Assert.True(GameRun.Until(() => dialog == null && !System.Array.Exists(Object.FindObjectsOfType<ItemUseWindow>(), w => w.name.EndsWith("(Clone)"))));

		Tap(kebab, "m_IconBtn");
		GameRun.Press<ItemUseWindow>("m_OKBtn");
		dialog = GameRun.Opened<SystemDialogOk>();
		Assert.Equal("すでに効果発動中のアイテムです", Text(dialog, "m_Text"));
		Assert.Equal("x1", Text(kebab, "m_ItemNum"));
		// The owned count is checked as well as the label, so the refused second use is shown to
		// consume nothing.
		Assert.Equal(1, GameDataManager.instance.GetOwnItemData(CommonDefaines.ITEM_ID_KEBAB).num);
	}

	[Fact]
	public void TheItemTabLeftAndTakenAgainWhileAnIconLoadsShowsItOnceAndReleasesItOnLeaving()
	{
		BattleTests.TutorialBattle();
		Menu(UIOpsMenuWindow.ButtonId.Item);
		Assert.True(GameRun.UntilScene(SceneId.ItemList));
		ItemListManager list = Object.FindObjectOfType<ItemListManager>();
		List<ItemListNode> nodes = GameRun.Field<List<ItemListNode>>(list, "m_ItemDataList");
		Assert.True(GameRun.Until(() => nodes.Count > 0));
		// Another tab and back before the first node's icon has loaded.
		Toggle tab = GameRun.Field<Toggle>(list, "m_TabItem");
		// These two preconditions place the tab switch in the middle of the icon's load: it has
		// not finished, and its loading coroutine exists.
		Assert.False(GameRun.Field<bool>(nodes[0], "m_isLoadIcon"));
		Assert.NotNull(GameRun.Field<System.Collections.IEnumerator>(nodes[0], "m_CoIconLoad"));
		tab.isOn = false;
		tab.isOn = true;
		// After the icon appears, the extra half second gives a second load time to add a second
		// child; exactly one child must remain.
		Assert.True(GameRun.Until(() => nodes.Count > 1 && GameRun.Field<GameObject>(nodes[0], "m_LoadItemIcon") != null));
		GameRun.Until(() => false, 0.5f);
		Assert.Equal(1, GameRun.Field<GameObject>(nodes[0], "m_ItemIconRoot").transform.childCount);

		// This is the key under which ResourceManager holds the first node's icon, built from the
		// icon folder and the asset name.
		string icon = System.IO.Path.Combine(ResourceUtility.ITEM_ICON_PATH, ResourceUtility.GetItemIconAssetName(nodes[0].ItemData.itemData.icon_id));

		FadedIn();
		Tap(Object.FindObjectOfType<UIItemListManager>(), "m_BackBtn");
		Assert.True(GameRun.UntilScene(SceneId.Ops));
		// Once the list scene is left, the icon's entry must be gone from the resource table.
		Assert.False(GameRun.Field<Dictionary<string, ResourceManager.ResourceData>>(ResourceManager.instance, "m_ResourceDataTable").ContainsKey(icon));
	}

	[Fact]
	public void ADtxSetOnABoxOpensItOnceWalkedAndTheBoxAnimationShowsTheOriginalDtx()
	{
		BattleTests.TutorialBattle();
		Menu(UIOpsMenuWindow.ButtonId.MatsuBox);
		Assert.True(GameRun.UntilScene(SceneId.ItemList));
		System.Collections.IList list = GameRun.Field<System.Collections.IList>(Object.FindObjectOfType<MatsuBoxListManager>(), "m_NodeList");
		Assert.True(GameRun.Until(() => list.Count == 1));
		// Each list entry wraps its node in a field named Node.
		MatsuBoxListNode box = GameRun.Field<MatsuBoxListNode>(list[0], "Node");
		Assert.Null(box.DtxData);
		Assert.Equal("0.1", Text(box, "m_Distance"));
		FadedIn();

		Tap(box, "m_MBoxTapArea");
		UiItemUseDTX picker = GameRun.Opened<UiItemUseDTX>();
		DTXUseListNode dtx = System.Array.Find(Object.FindObjectsOfType<DTXUseListNode>(), d => d.name.EndsWith("(Clone)"));
		Tap(dtx, "m_IconBtn");
		Assert.True(GameRun.Until(() => picker == null));
		// After a DTX is chosen, the box is tied to that DTX, its tap area is disabled, and the
		// open-lock marker stays hidden until the distance is walked.
		Assert.Equal(box.MBoxData.id, box.DtxData.own_mbox_id);
		Assert.False(GameRun.Field<Button>(box, "m_MBoxTapArea").interactable);
		Assert.False(GameRun.Field<GameObject>(box, "m_OpenLockPossible").activeSelf);

		// The player walks 120 m (the Ops map reports it) and comes back to the box list.
		ReqGpsinfoUpdate walk = new ReqGpsinfoUpdate();
		walk.own_dtx_dist = 120;
		walk.dispatch_matsu_dists = new List<DispatchMatsuDistData>();
		// Reports 120 m for the DTX with no dispatch distances, as the Ops map would; this is more
		// than the 0.1 shown above.
		Request<ResGpsinfoUpdate>("gpsinfo/update", walk);
		FadedIn();
		// Leaving the list throws nothing (its jiisiki recycle window, a prefab, was never started).
		System.IO.TextWriter console = System.Console.Error;
		System.IO.StringWriter errors = new System.IO.StringWriter();
		// Console.Error is redirected so that anything logged while leaving can be searched; the
		// finally block restores it even if the scene wait fails.
		System.Console.SetError(errors);
		try
		{
			Tap(Object.FindObjectOfType<UIItemListManager>(), "m_BackBtn");
			Assert.True(GameRun.UntilScene(SceneId.Ops));
		}
		finally
		{
			System.Console.SetError(console);
		}
		Assert.DoesNotContain("Exception", errors.ToString());
		Menu(UIOpsMenuWindow.ButtonId.MatsuBox);
		Assert.True(GameRun.UntilScene(SceneId.ItemList));
		// The list and box are looked up again because the scene was reloaded and the earlier
		// objects went with it.
		list = GameRun.Field<System.Collections.IList>(Object.FindObjectOfType<MatsuBoxListManager>(), "m_NodeList");
		Assert.True(GameRun.Until(() => list.Count == 1));
		box = GameRun.Field<MatsuBoxListNode>(list[0], "Node");
		Assert.True(GameRun.Field<GameObject>(box, "m_OpenLockPossible").activeSelf);
		Assert.Equal("0.1", Text(box, "m_RemainDistance"));
		FadedIn();

		// The id is kept before the tap because an opened box leaves the owned list.
		int ownMboxId = box.MBoxData.id;
		Tap(box, "m_OpenLockTapArea");
		Assert.True(GameRun.UntilScene(SceneId.MatsuBoxAnim));
		Assert.Empty(GameDataManager.instance.GetOwnMboxList().FindAll(m => m.id == ownMboxId));
		// The first DTX (count -1) is never used up: the original, not a mass-produced one.
		Assert.Equal(DtxType.Original, GameDataManager.instance.openLockDtxType);
		Assert.NotNull(GameDataManager.instance.GetOwnMatsuData(GameDataManager.instance.openLockGetOwnMatusId));
	}

	[Fact]
	public void AJiisikiUsedHereGoesToOpsAndARemoteOneToHelloWalkWhereItAppears()
	{
		BattleTests.TutorialBattle();
		// This GPS position lies inside the walk area given in the next-but-one test, so no
		// out-of-area confirmation appears.
		Input.location.SetPosition(35.7f, 139.7f);
		DrawJiisiki(1);

		// The expected node count follows whatever the draw gave: one per owned item row of
		// item_type 4.
		List<JiisikiListNode> nodes = JiisikiList(GameDataManager.instance.GetOwnItemList().FindAll(i => i.itemData.item_type == 4).Count, true);
		Tap(nodes[0], "m_IconBtn");
		GameRun.Press<JiisikiUseWindow>("m_OKBtn");
		Assert.True(GameRun.UntilScene(SceneId.Ops));
		OpsTargetMatsuData target = GameDataManager.instance.useJiisikiTargetMatsuData;
		Assert.Equal(3, target.type);
		Assert.Equal(35.7, target.lat, 3);
		Assert.Equal(1, GameDataManager.instance.GetHaveJiisikiNum());
		Assert.True(GameRun.Until(() => !GameDataManager.instance.isUseJiisiki));

		// The notice was agreed to once: it does not show again.
		OwnItemData left = GameDataManager.instance.GetOwnItemList().Find(i => i.itemData.item_type == 4 && i.num > 0);
		JiisikiData data = MasterDataManager.instance.GetJiisikiData(left.itemData.item_type_id);
		// This changes the type on the record the master returns, so the second use takes the
		// remote path; the finally block writes Local back so later tests see the usual type.
		data.type = (int)JiisikiType.Remote;
		try
		{
			nodes = JiisikiList(1, false);
			Assert.Null(System.Array.Find(Object.FindObjectsOfType<UiJiishikiAlartWindow>(), w => w.name.EndsWith("(Clone)")));
			Tap(nodes[0], "m_IconBtn");
			GameRun.Press<JiisikiUseWindow>("m_OKBtn");
			Assert.True(GameRun.UntilScene(SceneId.HelloWalk));
			target = GameDataManager.instance.useJiisikiTargetMatsuData;
			Assert.Equal(0, GameDataManager.instance.GetHaveJiisikiNum());
			// Hello Walk takes the flag and shows the map where the new target is.
			Assert.True(GameRun.Until(() => !GameDataManager.instance.isUseJiisiki));
			double lng;
			double lat;
			OnlineMaps.instance.GetPosition(out lng, out lat);
			Assert.Equal(target.lat, lat, 3);
			Assert.Equal(target.lng, lng, 3);
		}
		finally
		{
			data.type = (int)JiisikiType.Local;
		}
	}

	[Fact]
	public void AJiisikiNeedsTheGpsAndOutsideTheWalkAreaIsUsedAtTheNearestAreaOnceConfirmed()
	{
		BattleTests.TutorialBattle();
		List<JiisikiListNode> nodes = JiisikiList(1, true);

		// With location stopped, tapping must show the GPS error dialog and open no use window.
		Input.location.Stop();
		Tap(nodes[0], "m_IconBtn");
		SystemDialogError error = GameRun.Opened<SystemDialogError>();
		Assert.StartsWith("GPSの情報を取得する事が", Text(error, "m_Text"));
		Assert.Null(System.Array.Find(Object.FindObjectsOfType<JiisikiUseWindow>(), w => w.name.EndsWith("(Clone)")));
		error.OnOk();

		Input.location.Start();
		// This point lies outside the walk area, so tapping opens the out-of-range confirmation
		// first.
		Input.location.SetPosition(35.0f, 139.0f);
		Tap(nodes[0], "m_IconBtn");
		OutOfRangeJiisikiConfirmWindow confirm = GameRun.Opened<OutOfRangeJiisikiConfirmWindow>();
		// Checks that the open animation was triggered on the confirmation window's animator.
		Assert.Equal(WindowBase.ANIM_TRIGGER_OPEN, GameRun.Field<Animator>(confirm, "m_Animator").lastTrigger);
		confirm.OnOk();
		GameRun.Press<JiisikiUseWindow>("m_OKBtn");
		Assert.True(GameRun.UntilScene(SceneId.Ops));
		// The centre of the stand-in's one walk area (35.6-35.8, 139.6-139.9).
		Assert.Equal(35.7, GameDataManager.instance.useJiisikiTargetMatsuData.lat, 3);
		Assert.Equal(139.75, GameDataManager.instance.useJiisikiTargetMatsuData.lng, 3);
	}

	[Fact]
	public void DecliningTheJiisikiNoticeGoesBackAndFourJiisikiAreRecycledForGachaTickets()
	{
		BattleTests.TutorialBattle();
		Menu(UIOpsMenuWindow.ButtonId.Jiisiki);
		Assert.True(GameRun.UntilScene(SceneId.ItemList));
		UiJiishikiAlartWindow alart = GameRun.Opened<UiJiishikiAlartWindow>();
		FadedIn();
		Tap(alart, "m_CancelBtn");
		Assert.True(GameRun.UntilScene(SceneId.Ops));
		Assert.Null(GameDataManager.instance.GetTutorialData(100));

		DrawJiisiki(3);
		// Tickets and kinds are read before recycling, so the gain and the list size can be
		// checked against them.
		int tickets = GameDataManager.instance.gachaTicketNum;
		int kinds = GameDataManager.instance.GetOwnItemList().FindAll(i => i.itemData.item_type == 4).Count;
		List<JiisikiListNode> nodes = JiisikiList(kinds, true);
		JiisikiListManager manager = Object.FindObjectOfType<JiisikiListManager>();
		Assert.True(GameRun.Field<Button>(manager, "m_RecycleBtn").interactable);

		Tap(manager, "m_RecycleBtn");
		JiisikiRecycleWindow recycle = GameRun.Opened<JiisikiRecycleWindow>();
		List<JiisikiListNode> picks = recycle.GetDataList();
		Assert.True(GameRun.Until(() => picks.Count == kinds));
		foreach (JiisikiListNode pick in picks)
		{
			// Each node is tapped once per owned piece; the OK button stays disabled before every
			// tap, so it can only become usable after the last pick.
			for (int n = pick.jiisikiData.num; n > 0; n--)
			{
				Assert.False(GameRun.Field<Button>(recycle, "m_OKBtn").interactable);
				Tap(pick, "m_IconBtn");
			}
		}
		Assert.Equal("0", Text(recycle, "m_RequiredNum"));
		Tap(recycle, "m_OKBtn");
		ItemGetWindow got = GameRun.Opened<ItemGetWindow>();
		Assert.Equal("以下のプレゼントを受け取りました", Text(got, "m_MessageText"));
		// Recycling everything raises the ticket count by four and leaves no jiisiki owned.
		Assert.Equal(tickets + 4, GameDataManager.instance.gachaTicketNum);
		Assert.Equal(0, GameDataManager.instance.GetHaveJiisikiNum());
		got.OnPushClose();
		// The recycle window stays open after the reward window closes, so it is cancelled
		// explicitly.
		Tap(recycle, "m_CancelBtn");
		Assert.True(GameRun.Until(() => recycle == null));
		Assert.True(GameRun.Field<GameObject>(manager, "m_NoItemText").activeSelf);
		Assert.False(GameRun.Field<Button>(manager, "m_RecycleBtn").interactable);
	}

	[Fact]
	public void ARemoteJiisikiFromTheGachaCallsItsMatsuToItsOwnPlaceInHelloWalk()
	{
		BattleTests.TutorialBattle();
		Menu(UIOpsMenuWindow.ButtonId.Gacha);
		Assert.True(GameRun.UntilScene(SceneId.Gacha));
		List<GachaNode> gachas = GameRun.Field<List<GachaNode>>(GachaTests.Manager(), "m_GachaNodeList");
		// The gacha screen lists two gachas; the second is drawn with its single-ticket button.
		Assert.True(GameRun.Until(() => gachas.Count == 2));
		FadedIn();
		GachaTests.Draw(gachas[1], "m_TicketSingleBtn", true);
		GameRun.Opened<ItemGetWindow>().OnPushClose();
		// The reveal ends by showing the footer again.
		Assert.True(GameRun.Until(() => FooterManager.instance.currType == FooterManager.Type.Ops));
		Tap(GachaTests.Manager(), "m_BackBtn");

		List<JiisikiListNode> nodes = JiisikiList(2, true);
		// Item 207 is chosen among the two kinds the list shows after the draw.
		Tap(nodes.Find(n => n.jiisikiData.item_id == 207), "m_IconBtn");
		GameRun.Press<JiisikiUseWindow>("m_OKBtn");
		Assert.True(GameRun.UntilScene(SceneId.HelloWalk));
		// Hello Walk takes the flag and shows the map at the jiisiki's place, where the matsu appears.
		Assert.True(GameRun.Until(() => !GameDataManager.instance.isUseJiisiki));
		double lng;
		double lat;
		OnlineMaps.instance.GetPosition(out lng, out lat);
		// Rounding both coordinates to three decimals lets one comparison check the map centre
		// against the expected place.
		Assert.Equal(new[] { 35.68, 139.76 }, new[] { System.Math.Round(lat, 3), System.Math.Round(lng, 3) });
		Assert.Equal(10001, GameDataManager.instance.useJiisikiTargetMatsuData.matsu_id);
	}
}
