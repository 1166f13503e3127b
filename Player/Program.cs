// The start: does the host's part that Unity's player does for the game, and no more. It plays an Android
// phone, registers each scene's root components (what the scene files would hold), loads scene 0 and runs
// the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Plays the phone the game is made for (Android), and registers every SceneId with its root components, one line a scene.
	/// </summary>
	public static void RegisterScenes()
	{
		Application.platform = RuntimePlatform.Android;
		Host.RegisterScene((int)SceneId.Boot, typeof(CommonObject), typeof(BootController));
		Host.RegisterScene((int)SceneId.Title, typeof(TitleController));
		Host.RegisterScene((int)SceneId.UserRegister, typeof(UserRegisterController));
		Host.RegisterScene((int)SceneId.DataSetup, typeof(DataSetupController));
		Host.RegisterScene((int)SceneId.Ops, typeof(OpsManager), typeof(OpsUIManager), typeof(MapObjectManager), typeof(TouchManager), typeof(OpsMain), typeof(MapTextureController));
		Host.RegisterScene((int)SceneId.Battle, typeof(BattleCardManager), typeof(BattleUIManager), typeof(BattleManager), typeof(BattleMain));
		Host.RegisterScene((int)SceneId.HelloWalk, typeof(OnlineMapsTileSetControl), typeof(HelloWalkManager));
		Host.RegisterScene((int)SceneId.CharaList, typeof(CharaListController));
		Host.RegisterScene((int)SceneId.CharaDetail, typeof(CharaDetailController));
		Host.RegisterScene((int)SceneId.BattleResult, typeof(BattleResultUIManager), typeof(BattleResultMain));
		Host.RegisterScene((int)SceneId.ItemList, typeof(ItemListController));
		Host.RegisterScene((int)SceneId.PresentBox, typeof(PresentBoxController));
		Host.RegisterScene((int)SceneId.Profile, typeof(ProfileController));
		Host.RegisterScene((int)SceneId.Gacha, typeof(GachaController));
		Host.RegisterScene((int)SceneId.Shop, typeof(ShopController));
		Host.RegisterScene((int)SceneId.Option, typeof(OptionController));
		Host.RegisterScene((int)SceneId.MatsuBoxAnim, typeof(BattleResultUIManager), typeof(MatsuboxAnimController));
		foreach (string prefab in new[] { "m_MatsuPrefab", "m_MatsuBoxPrefab", "m_SpotPrefab" })
		{
			Host.HoldPlaceholder(typeof(MapObjectGenerater), prefab, true, typeof(BoxCollider));
		}
		foreach (string prefab in new[] { "m_GachaAnimNormal", "m_GachaAnimSecret", "m_GachaAnimSter" })
		{
			Host.HoldPlaceholder(typeof(GachaAnimManager), prefab, true);
		}
		Host.HoldPlaceholder(typeof(JiisikiListManager), "m_JiisikiRecycleWindow", true);
		Host.HoldPlaceholder(typeof(DataSetupController), "m_BattleReturnConfirmWindow", true);
		// The favourite window's toggles sit in its ToggleGroup.
		Host.HoldPlaceholder(typeof(TitleDialogManager), "m_RegistrationSelectMatu", true, typeof(UnityEngine.UI.ToggleGroup));
		Host.HoldPlaceholder(typeof(OptionDialogManager), "m_RegistrationSelectMatu", true, typeof(UnityEngine.UI.ToggleGroup));
		Host.HoldPlaceholder(typeof(HelloWalkManager), "markerPrefab", true, typeof(Marker));
		Host.HoldPlaceholder(typeof(DispatchBtn), "uiActiveSkill", false, typeof(UIActiveSkillHw));
		// The menu window's closing clip ends with its event.
		Animator.HoldEvent(typeof(UIOpsMenuWindow), "Out", "OnWindowClose");
		Host.sceneLoaded += HoldScene;
	}

	/// <summary>
	/// Holds, once a scene's roots are made, what its scene file held beside them.
	/// </summary>
	static void HoldScene(int index)
	{
		switch ((SceneId)index)
		{
		case SceneId.Boot:
			// The audio prefab's BGM sources loop.
			foreach (AudioSource bgm in ((GameObject)Field(typeof(AudioManager), "m_BgmRoot").GetValue(AudioManager.instance)).GetComponentsInChildren<AudioSource>())
			{
				bgm.loop = true;
			}
			break;
		case SceneId.Ops:
			// The main camera orbits the avatar; the capture range animates its ring.
			Camera.main.gameObject.AddComponent<TwoXOrbitGesture>().target = OpsManager.instance.moveAvatar.transform;
			OpsUIManager.instance.GetCaptureRange().AddComponent<UICaptureRange>();
			// The menu window prefab's animator is on the window itself.
			UIOpsMenuWindow menu = (UIOpsMenuWindow)Field(typeof(OpsUIManager), "m_MenuWindowBase").GetValue(OpsUIManager.instance);
			Field(typeof(UIOpsMenuWindow), "m_Animator").SetValue(menu, menu.gameObject.AddComponent<Animator>());
			// The event window prefab's rows: one a matsu type, in order.
			List<UIOpsEventWindow.EventItemInfo> rows = (List<UIOpsEventWindow.EventItemInfo>)Field(typeof(UIOpsEventWindow), "m_EventItemInfoList").GetValue(Field(typeof(OpsUIManager), "m_EventWindowBase").GetValue(OpsUIManager.instance));
			rows.RemoveRange(6, rows.Count - 6);
			for (int i = 0; i < rows.Count; i++)
			{
				rows[i].matsuType = (MatsuType)(i + 1);
			}
			break;
		case SceneId.Battle:
			HoldBattle();
			break;
		case SceneId.PresentBox:
			// The row prefab's PresentBoxNode names the row itself as its node.
			GameObject row = (GameObject)Field(typeof(PresentBoxManager), "m_PresentNode").GetValue(UnityEngine.Object.FindObjectOfType<PresentBoxManager>());
			Field(typeof(PresentBoxNode), "m_PresentNode").SetValue(row.GetComponent<PresentBoxNode>(), row);
			break;
		}
	}

	/// <summary>
	/// The Battle scene: the user's side, the six cards (Soltazo, then User: left, right, battle slot; the
	/// spare entries battle slots), the battle area that a card is dropped on, under the UI's canvas, and
	/// the change button in a group of its own (shown while the deck has cards).
	/// </summary>
	static void HoldBattle()
	{
		JsonUtility.FromJsonOverwrite("{\"m_PlayerType\":3}", BattleManager.instance.playerUser);
		UIPlaceUiBattle place = BattleUIManager.instance.uiPlaceUiBattle;
		for (int i = 0; i < place.cards.Length; i++)
		{
			JsonUtility.FromJsonOverwrite("{\"m_PlayerType\":" + (i < 3 ? 0 : 3) + ",\"m_CardPos\":" + (i < 6 ? i % 3 : 2) + "}", place.cards[i]);
		}
		place.gameObject.AddComponent<Canvas>();
		place.gameObject.AddComponent<GraphicRaycaster>();
		GameObject area = new GameObject("BattleArea");
		area.AddComponent<Image>();
		area.transform.SetParent(place.animatorBattleArea.transform, false);
		GameObject changeUI = new GameObject("ChangeUI");
		changeUI.transform.SetParent(place.transform, false);
		place.changeButton.transform.SetParent(changeUI.transform, false);
	}

	/// <summary>
	/// A serialized field, as a scene file names it.
	/// </summary>
	static FieldInfo Field(Type type, string name)
	{
		return type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
	}

	public static void Main(string[] args)
	{
		RegisterScenes();
		Host.sceneLoaded += index => Debug.Log("---- SCENE " + (SceneId)index + " ----");
		Host.LoadScene((int)SceneId.Boot);
		Host.Run();
	}
}
