using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Ops map walk: OpsMain, OpsManager, MapObjectManager/Requester/Generater with the server
/// stand-in's targets around the GPS position; a box taken on the map (ops/get_mbox) through a tap that
/// TouchManager reports; the event banner and window, the menu and its notice icon, the GPS alert.
/// </summary>
[Collection("Server")]
public class OpsTests
{
	public OpsTests(GameServerFixture server)
	{
	}

	/// <summary>A new player through the map's tutorials and the tutorial battle, back on the map, waits for the targets.</summary>
	internal static void OpenMap()
	{
		BattleTests.TutorialBattle();
		Assert.True(GameRun.Until(() => MapObjectManager.instance != null && MapObjectManager.instance.GetCount(MapObject.Type.Spot) == 1
			&& MapObjectManager.instance.matsuBoxList.TrueForAll(b => b.isGenerate) && MapObjectManager.instance.GetCount(MapObject.Type.MatsuBox) == 2));
		// The last request the scene starts: player/get_notification (the new player's presents light the notice).
		Assert.True(GameRun.Until(() => OpsUIManager.instance.isDispNoticeIcon));
	}

	/// <summary>Taps the tutorial's window, each page once its text is in, until it closes.</summary>
	internal static void TapThrough(Tutorial tutorial)
	{
		while (tutorial != null)
		{
			Assert.True(GameRun.Until(() => tutorial == null || tutorial.isGoNextMessage));
			if (tutorial != null)
			{
				tutorial.OnClickWindow();
				GameRun.Until(() => false, 0.1f);
			}
		}
	}

	/// <summary>A new player on the map after its first tutorial; the first tutorial matsu shown.</summary>
	internal static MatsuObject FirstMatsu()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		// The player reads the first pages while the GPS position comes in.
		Assert.True(GameRun.Until(() => OpsManager.instance.isValidLocation));
		TapThrough(GameRun.Opened<Tutorial>());
		MatsuObject matsu = null;
		Assert.True(GameRun.Until(() => (matsu = MapObjectManager.instance.matsuList.Find(m => GameRun.Field<GameObject>(m, "m_DispObject").activeSelf)) != null));
		return matsu;
	}

	/// <summary>Puts a finger at the first angle (degrees) around the avatar on the screen, moves round through the others and releases.</summary>
	internal static void Drag(float radius, params float[] angles)
	{
		Vector3 centre = Camera.main.WorldToScreenPoint(OpsManager.instance.moveAvatar.transform.position);
		// Down, then moving from there: the camera turns from where the finger first moves.
		for (int i = 0; i < 2; i++)
		{
			GameRun.Finger(centre + Quaternion.Euler(0f, 0f, angles[0]) * new Vector3(radius, 0f, 0f));
			Host.Step();
		}
		for (int k = 1; k < angles.Length; k++)
		{
			for (int i = 1; i <= 10; i++)
			{
				GameRun.Finger(centre + Quaternion.Euler(0f, 0f, Mathf.Lerp(angles[k - 1], angles[k], i / 10f)) * new Vector3(radius, 0f, 0f));
				Host.Step();
			}
		}
		GameRun.Finger(null);
		GameRun.Until(() => false, 0.1f);
	}

	/// <summary>Drags the camera round to face the map object, then taps it.</summary>
	internal static void Tap(MapObject target)
	{
		Camera camera = Camera.main;
		Vector3 to = target.transform.position - OpsManager.instance.moveAvatar.transform.position;
		Drag(200f, 0f, Mathf.DeltaAngle(camera.transform.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg));
		GameRun.Finger(camera.WorldToScreenPoint(target.transform.position));
		GameRun.Until(() => false, 0.1f);
		GameRun.Finger(null);
	}

	[Fact]
	public void NewPlayerSeesTheTutorialMatsusAndTapsOneToBattle()
	{
		MatsuObject matsu = FirstMatsu();
		// The scene's capture range is drawn half clear, and the map's layers have the time of day's materials.
		Assert.Equal(0.5f, OpsUIManager.instance.GetCaptureRange().GetComponent<Renderer>().material.color.a);
		Assert.NotNull(Object.FindObjectOfType<GoMap.GOMap>().layers[4].renderingOptions[4].material);
		float yaw = Camera.main.transform.eulerAngles.y;
		int id = matsu.objectId;

		Tap(matsu);
		Assert.NotEqual(yaw, Camera.main.transform.eulerAngles.y);
		Assert.True(GameRun.UntilScene(SceneId.Battle));
		Assert.Equal(id, GameDataManager.instance.selectMatsuTargetId);
	}

	[Fact]
	public void TargetsOfTheServerAppearAroundThePlayerOnTheMap()
	{
		OpenMap();
		OpsManager ops = OpsManager.instance;
		MapObjectManager map = MapObjectManager.instance;

		// The requests went out from the GPS position, not from (0, 0).
		Assert.Equal(Input.location.lastData.latitude, (float)ops.playerLatitude);
		Assert.Equal(3, map.GetCount(MapObject.Type.Matsu));
		Assert.True(GameRun.Until(() => map.matsuList.TrueForAll(m => m.isGenerate)));
		foreach (MatsuObject matsu in map.matsuList)
		{
			Assert.InRange(Vector3.Distance(matsu.transform.position, ops.playerPosition), 0f, 500f);
		}
		// Boxes within the capture range are shown; the spot stands where the server put it (0.0008 deg north: 110 m of Web Mercator there).
		foreach (MatsuBoxObject box in map.matsuBoxList)
		{
			Assert.InRange(Vector3.Distance(box.transform.position, ops.playerPosition), 0f, (float)MasterDataManager.instance.cfgCaptureRangeOps);
		}
		Assert.InRange(map.spotList[0].transform.position.z - ops.playerPosition.z, 100f, 120f);
	}

	[Fact]
	public void TappedBoxInRangeGivesItsItemsAndLeavesTheMap()
	{
		OpenMap();
		MatsuBoxObject box = MapObjectManager.instance.matsuBoxList[0];
		int coins = GameDataManager.instance.coin;

		Tap(box);
		TapThrough(GameRun.Opened<Tutorial>());
		ItemGetWindow window = GameRun.Opened<ItemGetWindow>();
		Assert.Equal("アイテムを入手しました！", GameRun.Field<Text>(window, "m_MessageText").text);
		Assert.False(TouchManager.instance.isEnabledTouch);
		Assert.Equal(coins + 10, GameDataManager.instance.coin);

		window.OnPushClose();
		Assert.True(GameRun.Until(() => box == null));
		Assert.Equal(1, MapObjectManager.instance.GetCount(MapObject.Type.MatsuBox));
		Assert.True(GameRun.Until(() => TouchManager.instance.isEnabledTouch));
	}

	[Fact]
	public void BoxIsNotTakenWithAFullBagNorFromOutsideTheCaptureRange()
	{
		OpenMap();
		List<MatsuBoxObject> boxes = MapObjectManager.instance.matsuBoxList;

		// Outside the capture range a tap does nothing.
		boxes[1].transform.position = new Vector3((float)MasterDataManager.instance.cfgCaptureRangeOps + 50f, 0f, 0f);
		Tap(boxes[1]);
		GameRun.Until(() => false, 0.5f);
		Assert.Empty(System.Array.FindAll(Object.FindObjectsOfType<ItemGetWindow>(), w => w.name.EndsWith("(Clone)")));
		Assert.True(TouchManager.instance.isEnabledTouch);

		// A full bag: the box is not asked for, the dialog says why, and OK drops the box.
		int coins = GameDataManager.instance.coin;
		GameDataManager.instance.maxOwnItemNum = GameDataManager.instance.GetHaveItemNum();
		Tap(boxes[0]);
		TapThrough(GameRun.Opened<Tutorial>());
		SystemDialogOk dialog = GameRun.Opened<SystemDialogOk>();
		Assert.StartsWith("アイテム所持上限を超えているため", GameRun.Field<Text>(dialog, "m_Text").text);
		dialog.OnOk();
		Assert.True(GameRun.Until(() => boxes[0] == null && TouchManager.instance.isEnabledTouch));
		Assert.Equal(coins, GameDataManager.instance.coin);
	}

	[Fact]
	public void EventBannerOpensTheEventWindowAndTheMenuShowsNotices()
	{
		OpenMap();
		UIPlaceUiOps ui = Object.FindObjectOfType<UIPlaceUiOps>();

		// event/get_event_list: the first event's banner; tapping it opens its window and holds the map still.
		Assert.True(GameRun.Until(() => GameRun.Field<Button>(ui.uiEventBanner, "m_BannerButton").gameObject.activeSelf));
		ui.uiEventBanner.OnClickBanner();
		UIOpsEventWindow events = GameRun.Opened<UIOpsEventWindow>();
		Assert.Equal(1, events.eventId);
		// mst_event_item: event 1 needs 3 items of the first matsu type, none owned yet.
		Assert.Equal("0/3", GameRun.Field<List<UIOpsEventWindow.EventItemInfo>>(events, "m_EventItemInfoList")[0].numText.text);
		Assert.Equal("0/0", GameRun.Field<List<UIOpsEventWindow.EventItemInfo>>(events, "m_EventItemInfoList")[1].numText.text);
		Assert.False(TouchManager.instance.isEnabledTouch);
		events.OnOk();
		Assert.True(GameRun.Until(() => TouchManager.instance.isEnabledTouch));

		// player/get_notification: the new player's presents light the menu button, then the menu's profile button.
		Assert.True(GameRun.Until(() => GameDataManager.instance.isNoticePresent && ui.menuNoticeIcon.activeSelf));
		ui.menuButton.onClick.Invoke();
		GameRun.Opened<UIOpsMenuWindow>();
		Assert.False(ui.menuNoticeIcon.activeSelf);
	}

	[Fact]
	public void LostGpsStopsTheMapAndRaisesTheAlertUntilItComesBack()
	{
		FirstMatsu();
		GpsNoSignalAlert alert = GameRun.Field<GpsNoSignalAlert>(OpsUIManager.instance, "m_GpsNoSignalAlert");
		Assert.False(alert.gameObject.activeSelf);

		Input.location.Stop();
		Assert.False(OpsManager.instance.isEnabledRequestApi);
		Assert.False(TouchManager.instance.isEnabledTouch);
		// Only after cfgGpsWeakAlertTime seconds without a location.
		GameRun.Until(() => false, (float)MasterDataManager.instance.cfgGpsWeakAlertTime - 1f);
		Assert.False(alert.gameObject.activeSelf);
		Assert.True(GameRun.Until(() => alert.gameObject.activeSelf, 3f));

		Input.location.Start();
		Assert.True(GameRun.Until(() => !alert.gameObject.activeSelf));
		Assert.True(TouchManager.instance.isEnabledTouch);
	}
}
