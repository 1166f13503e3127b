using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Hello Walk dispatch: the map from the Ops footer, a slot filled from the character list and
/// detail (hellowalk/set_dispatch_matsu), a walk to a tapped point (start_dispatch_matsu), the slot
/// button's taps, the map's limits, a finger drag and a pinch of the map, buying an extra slot, and a
/// slot the server rejects.
/// </summary>
[Collection("Server")]
public class HelloWalkTests
{
	/// <summary>A new player's Hello Walk map, opened from the Ops footer, with its slots fetched.</summary>
	internal static HelloWalkManager OpenHelloWalk()
	{
		// Requests of the last test's scenes went with them.
		NetworkManager.instance.DisposeAll();
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		OpsTests.TapThrough(GameRun.Opened<Tutorial>());
		Shown();
		GameRun.Field<Button>(FooterManager.instance, "m_HelloWalkButton").onClick.Invoke();
		return Arrive();
	}

	internal static HelloWalkManager Arrive()
	{
		Assert.True(GameRun.UntilScene(SceneId.HelloWalk));
		HelloWalkManager hw = HelloWalkManager.instance;
		Assert.True(GameRun.Until(() => hw.HakenMgr.Valid && !hw.isRequestingGetDispatchMatsus));
		Shown();
		// The walk's tutorial of the moment covers the map: a player taps through it first.
		Tutorial tutorial = System.Array.Find(Object.FindObjectsOfType<Tutorial>(), t => t.name.EndsWith("(Clone)"));
		OpsTests.TapThrough(tutorial);
		return hw;
	}

	/// <summary>Waits for the scene's fade-in to end (a fade started meanwhile would replace a scene change).</summary>
	internal static void Shown()
	{
		Assert.True(GameRun.Until(() => FadeManager.instance.GetColor().a == 0f));
	}

	/// <summary>Fills the empty first slot with a character as the detail's dispatch button does.</summary>
	static HelloWalkManager WithAWaitingSlot(int unknownSlotId = 0)
	{
		Slot(OpenHelloWalk(), 0).OnClickNoDispatch();
		Assert.True(GameRun.UntilScene(SceneId.CharaList));
		if (unknownSlotId != 0)
		{
			HelloWalkManager.KeepDispatchId = unknownSlotId;
		}
		GameDataManager.instance.dispatchMatsuID = 20001;
		soltazo.SceneManager.instance.LoadScene(SceneId.HelloWalk);
		return unknownSlotId == 0 ? Arrive() : null;
	}

	internal static DispatchBtn Slot(HelloWalkManager hw, int no)
	{
		return GameRun.Field<DispatchButtonController>(hw, "dispatchButtonController").GetDispatchBtn(no);
	}

	/// <summary>Sends pointer events to the slot button's icon frame, as a finger on it does.</summary>
	static void Touch(DispatchBtn button, params EventTriggerType[] events)
	{
		EventTrigger trigger = GameRun.Field<Transform>(button, "trnsIconFrame").GetComponent<EventTrigger>();
		foreach (EventTriggerType e in events)
		{
			trigger.Send(e, new PointerEventData(null));
		}
		GameRun.Until(() => false, 0.05f);
	}

	static void ClickMap(float dx, float dy)
	{
		Input.mousePosition = new Vector3(Screen.width / 2 + dx, Screen.height / 2 + dy, 0f);
		Input.SetMouseButton(0, true);
		GameRun.Until(() => false, 0.05f);
		Input.SetMouseButton(0, false);
		GameRun.Until(() => false, 0.05f);
	}

	/// <summary>Drags one finger along the screen's middle row, between offsets from the centre, in ten moves.</summary>
	static void DragMap(float fromX, float toX)
	{
		Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
		for (int i = 0; i <= 10; i++)
		{
			GameRun.Finger(centre + new Vector3(Mathf.Lerp(fromX, toX, i / 10f), 0f, 0f));
			Host.Step();
		}
		GameRun.Finger(null);
		GameRun.Until(() => false, 0.1f);
	}

	/// <summary>Two fingers about the screen centre, the given distances apart, one after the other.</summary>
	static void Pinch(params float[] distances)
	{
		Vector2 centre = new Vector2(Screen.width / 2, Screen.height / 2);
		foreach (float d in distances)
		{
			Input.touches = new[] { new Touch { position = centre - new Vector2(d / 2f, 0f) }, new Touch { fingerId = 1, position = centre + new Vector2(d / 2f, 0f) } };
			Host.Step();
		}
		Input.touches = new Touch[0];
		GameRun.Until(() => false, 0.1f);
	}

	static DetailWinControl OpenedDetail()
	{
		return System.Array.Find(Object.FindObjectsOfType<DetailWinControl>(), w => w.name.EndsWith("(Clone)"));
	}

	static void Tap(DispatchBtn button)
	{
		Touch(button, EventTriggerType.PointerEnter, EventTriggerType.PointerDown, EventTriggerType.PointerUp);
	}

	[Fact]
	public void EmptySlotIsFilledFromTheCharacterListAndWalksToATappedPoint()
	{
		HelloWalkManager hw = OpenHelloWalk();
		Assert.Equal(HakenManager.eStat.None, hw.HakenMgr.GetInfo(0).status);
		Slot(hw, 0).OnClickNoDispatch();
		CharaTests.ListShown()[0].OnClickIcon();
		GameRun.Field<Button>(CharaTests.DetailShown(), "m_DispatcBtn").onClick.Invoke();

		hw = Arrive();
		HakenManager.HakenInfo info = hw.HakenMgr.GetInfo(0);
		Assert.Equal(HakenManager.eStat.Wait, info.status);
		Assert.Equal(10001, info.matsuId);
		// A zoom before any walk: the marker roots are walked while they hold no guide or range yet.
		GameRun.Field<UiHelloWalk>(hw, "helloWalkUi").OnSliderValueChanged(10.4f);
		GameRun.Until(() => false, 0.2f);
		Assert.Equal(10, OnlineMaps.instance.zoom);

		// The slot just filled comes back selected: a tap opens its detail.
		Tap(Slot(hw, 0));
		DetailWinControl detail = GameRun.Opened<DetailWinControl>();
		GameRun.Field<Button>(detail, "BtnMove").onClick.Invoke();
		Assert.Equal(HelloWalkManager.ePhase.Move, hw.Phase);
		ClickMap(30f, 20f);
		Assert.True(GameRun.Until(() => info.status == HakenManager.eStat.Haken && hw.Phase == HelloWalkManager.ePhase.Select));
		Transform guides = GameRun.Field<Transform>(hw, "guideMarkerRoot");
		Assert.True(GameRun.Until(() => System.Array.Exists(guides.GetComponentsInChildren<GuideControl>(), g => g.guideMarkerId == info.guideMarkerId)));
		// With its guide the button shows the km left, rounded up.
		Assert.True(info.dist > 0);
		Assert.Equal((((int)info.dist + 999) / 1000).ToString(), GameRun.Field<TMPro.TextMeshProUGUI>(Slot(hw, 0), "objText").text);
		Assert.NotNull(GameRun.Field<Transform>(hw, "dispatchMarkerRoot").Find("Dispatch-0"));
		Assert.Single(GameRun.Field<Transform>(hw, "goalMarkerRoot").GetComponentsInChildren<FlagControl>());
		// The marker prefab's Marker gave each map marker its 2D marker: the targets and the walk's range too,
		// kept through a zoom.
		GameRun.Field<UiHelloWalk>(hw, "helloWalkUi").OnSliderValueChanged(11f);
		GameRun.Until(() => false, 0.2f);
		Assert.NotEmpty(GameRun.Field<Transform>(hw, "targetMarkerRoot").GetComponentsInChildren<TargetMarker>());
		Assert.Single(GameRun.Field<Transform>(hw, "rangeMarkerRoot").GetComponentsInChildren<RangeMarker>());
		Assert.Single(GameRun.Field<Transform>(hw, "goalMarkerRoot").GetComponentsInChildren<FlagControl>());
	}

	[Fact]
	public void SlotButtonTellsATapFromASecondTapALongPressAndALeave()
	{
		HelloWalkManager hw = WithAWaitingSlot();
		// Back to Ops and in again from the footer: no slot is selected.
		GameRun.Field<UiHelloWalk>(hw, "helloWalkUi").OnClickBack();
		Assert.True(GameRun.UntilScene(SceneId.Ops));
		Shown();
		GameRun.Field<Button>(FooterManager.instance, "m_HelloWalkButton").onClick.Invoke();
		hw = Arrive();
		DispatchBtn button = Slot(hw, 0);
		Assert.Equal(-1, hw.SelectedId);

		// A finger that leaves the button before lifting does nothing.
		Touch(button, EventTriggerType.PointerEnter, EventTriggerType.PointerDown, EventTriggerType.PointerExit, EventTriggerType.PointerUp);
		Assert.Equal(-1, hw.SelectedId);
		// The first tap selects the slot and shows it on the small map, the second opens its detail.
		Tap(button);
		Assert.Equal(0, hw.SelectedId);
		Assert.NotNull(GameRun.Field<DispatchMarker>(GameRun.Field<HelloWalkMap>(hw, "helloWalkMapUi"), "m_Marker"));
		Assert.Null(OpenedDetail());
		Tap(button);
		Assert.NotNull(OpenedDetail());
		GameRun.Field<Button>(OpenedDetail(), "BtnClose").onClick.Invoke();
		Assert.True(GameRun.Until(() => OpenedDetail() == null));

		// Held for more than half a second, the detail opens without lifting, once, and the lift opens no other.
		Touch(button, EventTriggerType.PointerEnter, EventTriggerType.PointerDown);
		Assert.Null(OpenedDetail());
		GameRun.Until(() => false, 0.7f);
		Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<DetailWinControl>(), w => w.name.EndsWith("(Clone)")));
		Touch(button, EventTriggerType.PointerUp);
		Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<DetailWinControl>(), w => w.name.EndsWith("(Clone)")));
	}

	[Fact]
	public void MapStaysInItsLimitsAndATapStartsAWalkOnlyInTheMovePhaseInsideThePlayArea()
	{
		HelloWalkManager hw = WithAWaitingSlot();
		HakenManager.HakenInfo info = hw.HakenMgr.GetInfo(0);
		OnlineMaps map = OnlineMaps.instance;
		map.zoom = 20;
		Assert.Equal(HelloWalkManager.MaxZoom, map.zoom);
		Assert.Equal(HelloWalkManager.MaxZoom, GameRun.Field<UiHelloWalk>(hw, "helloWalkUi").ZoomSlider.value);
		map.zoom = 2;
		Assert.Equal(HelloWalkManager.MinZoom, map.zoom);
		// Each side is clamped on its own: past the north-east corner ends on it.
		double lng, lat;
		map.SetPosition(160.0, 50.0);
		map.GetPosition(out lng, out lat);
		Assert.Equal(new[] { HelloWalkManager.MaxLng, HelloWalkManager.MaxLat }, new[] { lng, lat });
		map.SetPosition(139.0, 10.0);
		map.GetPosition(out lng, out lat);
		Assert.Equal(new[] { 139.0, HelloWalkManager.MinLat }, new[] { lng, lat });
		hw.SetPosition(HelloWalkManager.KeepLat, HelloWalkManager.KeepLng);
		hw.SetZoom(9);

		// In the select phase a map tap does nothing.
		ClickMap(30f, 20f);
		GameRun.Until(() => false, 0.5f);
		Assert.Equal(HakenManager.eStat.Wait, info.status);

		Tap(Slot(hw, 0));
		GameRun.Field<Button>(GameRun.Opened<DetailWinControl>(), "BtnMove").onClick.Invoke();
		// 400 pixels east at zoom 9 lies past the area's east edge (139.9).
		ClickMap(400f, 0f);
		SystemDialogOk dialog = GameRun.Opened<SystemDialogOk>();
		Assert.Equal("その場所は目的地に指定できません", GameRun.Field<Text>(dialog, "m_Text").text);
		GameRun.Until(() => false, 0.5f);
		Assert.Equal(HakenManager.eStat.Wait, info.status);
		Assert.Equal(HelloWalkManager.ePhase.Move, hw.Phase);
	}

	[Fact]
	public void FingerDragMovesTheMapAPinchZoomsItTargetsComeOnceStillAndOnlyAPlainTapSelects()
	{
		HelloWalkManager hw = WithAWaitingSlot();
		HakenManager.HakenInfo info = hw.HakenMgr.GetInfo(0);
		OnlineMaps map = OnlineMaps.instance;
		double lng0, lat0, lng, lat;
		map.GetPosition(out lng0, out lat0);
		Tap(Slot(hw, 0));
		GameRun.Field<Button>(GameRun.Opened<DetailWinControl>(), "BtnMove").onClick.Invoke();

		// Two fingers from 100 to 400 pixels apart: two zoom levels in; lifting them is no tap.
		Pinch(100f, 250f, 400f);
		Assert.Equal(11, map.zoom);
		// One finger 300 pixels west: the centre goes east by as much; its release is no tap either.
		DragMap(-50f, -350f);
		map.GetPosition(out lng, out lat);
		Assert.Equal(lng0 + 300.0 / (256 << 11) * 360.0, lng, 6);
		Assert.Equal(lat0, lat, 6);
		Assert.NotEqual(lng, GameRun.Field<double>(hw, "m_RequestCLng"));
		// The targets are asked for the new area once the map has been still.
		Assert.True(GameRun.Until(() => GameRun.Field<double>(hw, "m_RequestCLng") == lng, 5f));
		Assert.Equal(HakenManager.eStat.Wait, info.status);
		Assert.Null(Object.FindObjectOfType<SystemDialogOk>());

		// A plain tap picks the goal: 50 pixels east of where the start was before the drag.
		ClickMap(-250f, 0f);
		Assert.True(GameRun.Until(() => info.status == HakenManager.eStat.Haken));
		Assert.Equal(lng0 + 50.0 / (256 << 11) * 360.0, info.goalLng, 4);
	}

	[Fact]
	public void SlotInfoFollowsTheServerStatusAndTheWalkedShare()
	{
		HelloWalkManager hw = OpenHelloWalk();
		HakenManager slots = hw.HakenMgr;
		int own = GameDataManager.instance.GetOwnMatsuDataFromMatsuId(30001).id;
		DispatchMatsuData data = new DispatchMatsuData { seq = 5, status = 1, own_matsu_id = own, dist = 2000, cur_pos = 1000, start_lat = 35.65, start_lng = 139.7, target_lat = 35.75, target_lng = 139.8 };

		// Walking halfway: between start and goal, at the map's projection.
		HakenManager.HakenInfo info = slots.SetInfo(data);
		Assert.Equal(HakenManager.eStat.Haken, info.status);
		Assert.Equal(30001, info.matsuId);
		Assert.Equal(139.75, info.longitude, 3);
		Assert.InRange(info.latitude, 35.69, 35.71);
		// Past the goal: at the goal; an unknown status code keeps the last one.
		data.cur_pos = 5000;
		data.status = 7;
		info = slots.SetInfo(data);
		Assert.Equal(HakenManager.eStat.Haken, info.status);
		Assert.Equal(35.75, info.latitude);
		// Waiting on the spot: at the start, start and goal the same.
		data.status = 2;
		data.dist = 0;
		Assert.Equal(35.65, slots.SetInfo(data).latitude);
		Assert.True(info.sameStartAndGoal);
		// Waiting with a character the player does not own: an empty slot; walking keeps walking.
		data.own_matsu_id = -1;
		Assert.Equal(HakenManager.eStat.None, slots.SetInfo(data).status);
		data.status = 1;
		Assert.Equal(HakenManager.eStat.Haken, slots.SetInfo(data).status);
		Assert.Equal(0, info.matsuId);
	}

	[Fact]
	public void ExtraSlotIsBoughtWithCoinsUntilTheCoinsOrTheCapRunOut()
	{
		HelloWalkManager hw = OpenHelloWalk();
		Assert.True(GameRun.Until(() => !hw.isRequestingShopItemList));
		Assert.Equal(300, GameDataManager.instance.coin);

		Slot(hw, 1).OnClickLock();
		GameRun.Press<ShopBuyWindow>("m_OKBtn");
		GameRun.Opened<ShopConfirmWindow>();
		Assert.Equal(0, GameDataManager.instance.coin);
		Assert.True(GameRun.Until(() => hw.HakenMgr.GetInfo(1) != null && !hw.isRequestingGetDispatchMatsus));
		Assert.Equal(HakenManager.eStat.None, hw.HakenMgr.GetInfo(1).status);

		Assert.Equal("コインが不足しています", BuyRefused(hw));
		GameDataManager.instance.coin = 1000;
		GameDataManager.instance.dispatchMatsuExtNum = MasterDataManager.instance.cfgMaxDispatchMatsuNumLimit - 1;
		Assert.Equal("最大購入数を超えています", BuyRefused(hw));
		Assert.Null(hw.HakenMgr.GetInfo(2));
	}

	/// <summary>Asks for one more slot; the dialog's text once the buy window has closed.</summary>
	static string BuyRefused(HelloWalkManager hw)
	{
		Slot(hw, 2).OnClickLock();
		GameRun.Press<ShopBuyWindow>("m_OKBtn");
		SystemDialogOk dialog = GameRun.Opened<SystemDialogOk>();
		string text = GameRun.Field<Text>(dialog, "m_Text").text;
		dialog.OnOk();
		Assert.True(GameRun.Until(() => dialog == null));
		return text;
	}

	[Fact]
	public void SlotTheServerRejectsShowsTheErrorDialogAndReturnsToTheTitle()
	{
		// A slot id the server does not know (kept from another account).
		WithAWaitingSlot(999999);
		SystemDialogError dialog = GameRun.Opened<SystemDialogError>();
		Assert.Contains("エラーコード : 999", GameRun.Field<Text>(dialog, "m_Text").text);
		dialog.OnOk();
		Assert.True(GameRun.UntilScene(SceneId.Title));
	}

	[Fact]
	public void PlacedMatsuWithoutADestinationShowsTheMoveSelectTutorialAndItsChangeCountsDown()
	{
		HelloWalkManager hw = OpenHelloWalk();
		Slot(hw, 0).OnClickNoDispatch();
		CharaTests.ListShown()[0].OnClickIcon();
		GameRun.Field<Button>(CharaTests.DetailShown(), "m_DispatcBtn").onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.HelloWalk));
		Assert.True(GameRun.Until(() => System.Array.Exists(Object.FindObjectsOfType<Tutorial>(), t => GameRun.Field<int>(t, "m_SetType") == (int)TutorialType.HalloWork_MovingSelect)));
		hw = Arrive();

		// Just placed: the detail's change button waits for the server's cool time.
		Tap(Slot(hw, 0));
		DetailWinControl detail = GameRun.Opened<DetailWinControl>();
		Button change = GameRun.Field<Button>(detail, "BtnChange");
		Assert.False(change.interactable);
		Assert.Matches("^0[0-5]$", GameRun.Field<Text>(detail, "textSec").text);
		Assert.True(GameRun.Until(() => change.interactable, 10f));
	}

	[Fact]
	public void OnThePhoneACharacterSentFromTheDetailStartsAtTheGpsPosition()
	{
		HelloWalkManager hw = OpenHelloWalk();
		// The player has walked away from where the map looks.
		Input.location.SetPosition(35.75f, 139.85f);
		Slot(hw, 0).OnClickNoDispatch();
		CharaTests.ListShown()[0].OnClickIcon();
		GameRun.Field<Button>(CharaTests.DetailShown(), "m_DispatcBtn").onClick.Invoke();

		HakenManager.HakenInfo info = Arrive().HakenMgr.GetInfo(0);
		Assert.Equal(HakenManager.eStat.Wait, info.status);
		Assert.Equal(35.75, info.startLat, 4);
		Assert.Equal(139.85, info.startLng, 4);
	}
}
