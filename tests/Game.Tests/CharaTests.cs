using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Character list and detail: the list from the Ops footer with its rate, icons, sort menu
/// and saved order, the detail and its way back, and the detail's dispatch with its GPS and area checks.
/// </summary>
[Collection("Server")]
public class CharaTests
{
	/// <summary>A new player on the Ops map, the list's settings as a first visit finds them.</summary>
	static void OnOps()
	{
		// Requests of the last test's scenes went with them.
		NetworkManager.instance.DisposeAll();
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		HelloWalkTests.Shown();
		GameDataManager data = GameDataManager.instance;
		data.isDispatch = false;
		data.prevCharaLisFilterParam = null;
		data.prevCharaListScrollPosY = 0f;
	}

	/// <summary>Waits for the list's icons and its fade-in; the icons in their order on screen.</summary>
	internal static List<CharaIcon> ListShown()
	{
		Assert.True(GameRun.UntilScene(SceneId.CharaList));
		List<CharaIcon> icons = GameRun.Field<List<CharaIcon>>(Object.FindObjectOfType<IconManager>(), "m_IconList");
		Assert.True(GameRun.Until(() => icons.Count > 0 && icons.TrueForAll(i => i.isCharaLoad)));
		HelloWalkTests.Shown();
		List<CharaIcon> order = new List<CharaIcon>();
		foreach (Transform child in icons[0].transform.parent)
		{
			order.Add(child.GetComponent<CharaIcon>());
		}
		return order;
	}

	static CharaIcon Icon(List<CharaIcon> icons, int matsuId)
	{
		return icons.Find(i => i.matsuData.matsu_id == matsuId);
	}

	static int[] Ids(List<CharaIcon> icons)
	{
		return icons.ConvertAll(i => i.matsuData.matsu_id).ToArray();
	}

	internal static CharaStatus DetailShown()
	{
		Assert.True(GameRun.UntilScene(SceneId.CharaDetail));
		HelloWalkTests.Shown();
		return GameRun.Field<CharaStatus>(Object.FindObjectOfType<CharaDitail>(), "m_CharaStatus");
	}

	[Fact]
	public void ListFromOpsShowsTheRateAndOpensADetailAndGoesBack()
	{
		OnOps();
		GameRun.Field<Button>(FooterManager.instance, "m_CharaListButton").onClick.Invoke();
		List<CharaIcon> icons = ListShown();
		CharaListController list = Object.FindObjectOfType<CharaListController>();
		Assert.Equal("6 / 8", GameRun.Field<TextMeshProUGUI>(list, "m_ObtainRate").text);
		Assert.Equal(new[] { 10001, 20001, 30001, 40001, 50001, 60001 }, Ids(icons));
		Assert.Equal(FooterManager.Type.Inventory_Base_Scene, FooterManager.instance.currType);

		Icon(icons, 30001).OnClickIcon();
		CharaStatus status = DetailShown();
		Assert.Equal("Choチョロ松", GameRun.Field<Text>(status, "m_MatsuNameText").text);
		// Seen from Ops the detail explains the character; it does not offer a dispatch.
		Assert.True(GameRun.Field<GameObject>(status, "m_Commentary").activeSelf);
		Assert.False(GameRun.Field<GameObject>(status, "m_Dispatc").activeSelf);

		GameRun.Field<Button>(Object.FindObjectOfType<CharaDitail>(), "m_BackBtn").onClick.Invoke();
		ListShown();
	}

	[Fact]
	public void SortMenuAppliesOnCloseAndItsSettingsStayAcrossTheDetail()
	{
		OnOps();
		GameRun.Field<Button>(FooterManager.instance, "m_CharaListButton").onClick.Invoke();
		ListShown();
		CharaListController list = Object.FindObjectOfType<CharaListController>();
		list.PushMenuBtn();
		SortMenu menu = GameRun.Opened<SortMenu>();
		Toggle[] sorts = GameRun.Field<Toggle[]>(menu, "m_SortToggles");
		Toggle[] filters = GameRun.Field<Toggle[]>(menu, "m_FilterToggles");
		Assert.True(sorts[0].isOn);
		Assert.True(filters[2].isOn);

		sorts[1].isOn = true;
		filters[2].isOn = false;
		Assert.Equal(10001, ListShown()[0].matsuData.matsu_id);
		GameRun.Field<Button>(menu, "m_CloseButton").onClick.Invoke();
		Assert.False(menu.gameObject.activeSelf);
		Assert.Equal(new[] { 60001, 50001, 40001, 30001, 20001, 10001 }, Ids(ListShown()));

		// The order and the filters come back after a visit to the detail.
		ListShown()[0].OnClickIcon();
		DetailShown();
		GameRun.Field<Button>(Object.FindObjectOfType<CharaDitail>(), "m_BackBtn").onClick.Invoke();
		Assert.Equal(new[] { 60001, 50001, 40001, 30001, 20001, 10001 }, Ids(ListShown()));
		Object.FindObjectOfType<CharaListController>().PushMenuBtn();
		menu = GameRun.Opened<SortMenu>();
		Assert.True(GameRun.Field<Toggle[]>(menu, "m_SortToggles")[1].isOn);
		Assert.False(GameRun.Field<Toggle[]>(menu, "m_FilterToggles")[2].isOn);
		Assert.True(GameRun.Field<Toggle[]>(menu, "m_FilterToggles")[3].isOn);
	}

	[Fact]
	public void UnobtainedAndDispatchedIconsDoNotOpenTheDetail()
	{
		OnOps();
		GameDataManager data = GameDataManager.instance;
		data.GetOwnMatsuDataFromMatsuId(20001).rank = 0;
		data.GetOwnMatsuDataFromMatsuId(30001).rank = 120;
		// Chosen for a walk from Hello Walk, with Ichi already out walking.
		data.isDispatch = true;
		data.dispatchMatsuDataList = new List<DispatchMatsuData> { new DispatchMatsuData { own_matsu_id = data.GetOwnMatsuDataFromMatsuId(40001).id, status = 1 } };
		soltazo.SceneManager.instance.LoadScene(SceneId.CharaList);
		List<CharaIcon> icons = ListShown();
		CharaListController list = Object.FindObjectOfType<CharaListController>();
		Assert.Equal("5 / 8", GameRun.Field<TextMeshProUGUI>(list, "m_ObtainRate").text);
		Assert.Equal(FooterManager.Type.Inventory_Dispatch_Scene, FooterManager.instance.currType);

		Assert.False(GameRun.Field<GameObject>(Icon(icons, 20001), "m_MatsuRankBase").activeSelf);
		Assert.True(GameRun.Field<GameObject>(Icon(icons, 40001), "m_DispatchIcon").activeSelf);
		Assert.False(GameRun.Field<GameObject>(Icon(icons, 10001), "m_DispatchIcon").activeSelf);
		Assert.Equal("99", GameRun.Field<TextMeshProUGUI>(Icon(icons, 30001), "m_MatsuRankNum").text);
		Icon(icons, 20001).OnClickIcon();
		Icon(icons, 40001).OnClickIcon();
		GameRun.Until(() => false, 1f);
		Assert.Equal((int)SceneId.CharaList, Host.currentScene);

		// The count shows the rank, the level stops at the top rank; chosen for a walk the detail offers the dispatch.
		Icon(icons, 30001).OnClickIcon();
		CharaStatus status = DetailShown();
		Assert.Equal("120", GameRun.Field<TextMeshProUGUI>(status, "m_CaptureNum").text);
		Assert.Equal(CommonDefaines.MAX_MATSU_RANK.ToString(), GameRun.Field<TextMeshProUGUI>(status, "m_LevelNum").text);
		Assert.True(GameRun.Field<GameObject>(status, "m_Dispatc").activeSelf);
	}

	[Fact]
	public void DetailDispatchNeedsTheGpsAndAsksOutsideThePlayArea()
	{
		HelloWalkManager hw = HelloWalkTests.OpenHelloWalk();
		HelloWalkTests.Slot(hw, 0).OnClickNoDispatch();
		Icon(ListShown(), 50001).OnClickIcon();
		Button dispatch = GameRun.Field<Button>(DetailShown(), "m_DispatcBtn");

		Input.location.Stop();
		dispatch.onClick.Invoke();
		SystemDialogError error = GameRun.Opened<SystemDialogError>();
		Assert.StartsWith("GPSの情報を取得する事が", GameRun.Field<Text>(error, "m_Text").text);
		error.OnOk();

		// In Osaka, outside every area: the walk waits for the player's yes.
		Input.location.Start();
		Input.location.SetPosition(34.69f, 135.50f);
		dispatch.onClick.Invoke();
		OutOfRangeDispatchConfirmWindow confirm = GameRun.Opened<OutOfRangeDispatchConfirmWindow>();
		Assert.Equal(WindowBase.ANIM_TRIGGER_OPEN, GameRun.Field<Animator>(confirm, "m_Animator").lastTrigger);
		confirm.OnCancel();
		GameRun.Until(() => false, 1f);
		Assert.Equal((int)SceneId.CharaDetail, Host.currentScene);
		dispatch.onClick.Invoke();
		GameRun.Until(() => false, 0.5f);
		confirm = System.Array.Find(Object.FindObjectsOfType<OutOfRangeDispatchConfirmWindow>(), w => w.name.EndsWith("(Clone)") && w.gameObject.activeInHierarchy);
		confirm.OnOk();
		hw = HelloWalkTests.Arrive();
		Assert.Equal(HakenManager.eStat.Wait, hw.HakenMgr.GetInfo(0).status);
		Assert.Equal(50001, hw.HakenMgr.GetInfo(0).matsuId);
	}

	[Fact]
	public void UntickedTypeInTheSortMenuHidesItsIconsUntilTickedAgain()
	{
		OnOps();
		GameRun.Field<Button>(FooterManager.instance, "m_CharaListButton").onClick.Invoke();
		List<CharaIcon> icons = ListShown();
		CharaListController list = Object.FindObjectOfType<CharaListController>();
		foreach (bool on in new[] { false, true })
		{
			list.PushMenuBtn();
			SortMenu menu = GameRun.Opened<SortMenu>();
			GameRun.Field<Toggle[]>(menu, "m_FilterToggles")[2].isOn = on;
			GameRun.Field<Button>(menu, "m_CloseButton").onClick.Invoke();
			// Type 3 is Cho; the others stay.
			Assert.Equal(on, Icon(icons, 30001).gameObject.activeSelf);
			Assert.True(Icon(icons, 40001).gameObject.activeSelf);
		}
	}

	[Fact]
	public void MobMetOnTheMapAndCapturedShowsTheNewMarkAndItsPlateAndCountsInTheRate()
	{
		BattleTests.PlayToCapture(() =>
		{
			// Each way back to the map places new targets, of every matsu after the tutorials: the list and back until the mob shows.
			MatsuObject mob = null;
			for (int back = 0; mob == null; back++)
			{
				Assert.True(back < 30);
				GameRun.Field<Button>(FooterManager.instance, "m_CharaListButton").onClick.Invoke();
				ListShown();
				GameRun.Field<Button>(FooterManager.instance, "m_OpsButton").onClick.Invoke();
				Assert.True(GameRun.UntilScene(SceneId.Ops));
				GameRun.Opened<UIOpsMenuWindow>().OnTapOverlay(null);
				List<MatsuObject> matsus = MapObjectManager.instance.matsuList;
				Assert.True(GameRun.Until(() => Camera.main.GetComponent<TwoXOrbitGesture>().enabled && matsus.Count == 3 && matsus.TrueForAll(m => m.isWithinCaptureRange), 30f));
				mob = matsus.Find(m => GameRun.Field<MatsuData>(m, "m_MatsuData").id == 10002);
			}
			// The map turns to face the mob before the tap; from far round it may need a second turn.
			OpsTests.Tap(mob);
			if (!GameRun.UntilScene(SceneId.Battle, 10f))
			{
				OpsTests.Tap(mob);
			}
			Assert.True(GameRun.UntilScene(SceneId.Battle, 20f));
			return BattleManager.instance;
		});

		// A first capture: the new mark, and the mob's plate with its name (BattleTests.Result).
		OwnMatsuData own = BattleTests.Result();
		Assert.Equal(new[] { 10002, 1 }, new[] { own.matsu_id, own.rank });

		GameRun.Field<Button>(FooterManager.instance, "m_CharaListButton").onClick.Invoke();
		Assert.NotNull(Icon(ListShown(), 10002));
		Assert.Equal("7 / 8", GameRun.Field<TextMeshProUGUI>(Object.FindObjectOfType<CharaListController>(), "m_ObtainRate").text);
	}
}
