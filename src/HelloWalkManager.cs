/*
 * Drives a map screen built on OnlineMaps. It fetches dispatch entries and targets from the server
 * and turns each into a SoltazoMarker, whose 2D UI is built back through CreateMarker2D. It keeps
 * the dispatch buttons, guide lines, range and goal markers in step with HakenManager and
 * TargetManager. Pans and zooms clamp the view, rescale markers and arm a countdown in Update that
 * refetches both lists once the map stops moving; in Move phase a click inside the allowed area
 * starts a dispatch toward that point. Static Keep* fields carry position, zoom and the chosen
 * slot across scene loads, and ChangeScene cancels pending requests and sets isExitHw so late
 * responses are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Derives from calvonor.SingletonMono, whose Awake is called first in Awake below. The map
/// callbacks, network callbacks and coroutines below all share this instance's marker lists,
/// selectedId and phase.
/// </summary>
public class HelloWalkManager : calvonor.SingletonMono<HelloWalkManager>
{
	/// <summary>
	/// Bounds for the map centre. AdjustPosition clamps longitude and latitude into this box
	/// independently after each pan or zoom.
	/// </summary>
	public static readonly double MinLng = 122.934;
	public static readonly double MaxLng = 150.917;
	public static readonly double MinLat = 24.046;
	public static readonly double MaxLat = 46.738;

	/// <summary>
	/// Static, so the last centre survives scene loads: KeepPosNow writes these before ChangeScene,
	/// and Awake reads them back. On first entry they are the fallback centre when no usable GPS
	/// fix lies inside the area.
	/// </summary>
	public static double KeepLat = 35.684435;
	public static double KeepLng = 139.774393;
	/// <summary>
	/// Zoom range enforced by OnChangeZoom and used as the slider limits in InitUI.
	/// </summary>
	public const int MinZoom = 6;
	public const int MaxZoom = 16;
	/// <summary>
	/// Zero until the first Awake sets it, so Awake treats 0 as the first entry and picks a start
	/// position and zoom 9.
	/// </summary>
	public static int KeepZoom;
	/// <summary>
	/// Dispatch index chosen before leaving for character select; CheckDispatchRequest restores
	/// selectedId from it on return. -1 means none.
	/// </summary>
	public static int KeepSelectId = -1;
	/// <summary>
	/// Server-side dispatch id remembered by GoToCharaSelect and sent as dispatch_matsu_id by
	/// RequestSetDispatchMatsu.
	/// </summary>
	public static int KeepDispatchId;

	/// <summary>
	/// Map instance and its control, filled in Awake. ctrBase3d stays null unless the control is an
	/// OnlineMapsControlBase3D; marker removal and screen conversions go through it.
	/// </summary>
	private OnlineMaps api;
	private OnlineMapsControlBase ctrBase;
	private OnlineMapsControlBase3D ctrBase3d;
	/// <summary>
	/// Owned here and exposed through HakenMgr and TargetMgr. The network responses write into
	/// them, and Update advances their timers each frame.
	/// </summary>
	private HakenManager hakenMgr = new HakenManager();
	private TargetManager targetMgr = new TargetManager();

	/// <summary>
	/// Its RectTransform size is copied into every guide and range marker as canvasSize.
	/// </summary>
	[Tooltip("2Dマーカールートキャンバス")]
	[SerializeField]
	private Canvas canvasRoot;
	/// <summary>
	/// Parents for each kind of 2D marker. CreateMarker2D picks one by type, sorting and zoom
	/// scaling act per root, and the lookups scan each root's children.
	/// </summary>
	[SerializeField]
	private Transform dispatchMarkerRoot;
	[SerializeField]
	private Transform targetMarkerRoot;
	[SerializeField]
	private Transform goalMarkerRoot;
	[SerializeField]
	private Transform guideMarkerRoot;
	[SerializeField]
	private Transform rangeMarkerRoot;

	/// <summary>
	/// One prefab per marker kind, each instantiated under its matching root.
	/// </summary>
	[SerializeField]
	private DispatchMarker dispatchMarkerPrefab;
	[SerializeField]
	private TargetMarker targetMarkerPrefab;
	[SerializeField]
	private FlagControl flagPrefab;
	[SerializeField]
	private GuideControl guidePrefab;
	[SerializeField]
	private RangeMarker rangeMarkerPrefab;

	/// <summary>
	/// Passed to every SoltazoMarker created here.
	/// </summary>
	[SerializeField]
	private GameObject markerPrefab;

	/// <summary>
	/// One list per marker type, all searched by searchSoltazoMarker. Each info stores its markers'
	/// UniqueId (-1 for none), and lookups resolve that id through these lists.
	/// </summary>
	private List<SoltazoMarker> hakenMarkerList;
	private List<SoltazoMarker> targetMarkerList;
	private List<SoltazoMarker> goalMarkerList;
	private List<SoltazoMarker> guideMarkerList;
	private List<SoltazoMarker> rangeMarkerList;
	/// <summary>
	/// Dispatch index currently selected, -1 for none. OnDispatchBtnPress compares against it to
	/// tell a first press from a repeat press.
	/// </summary>
	private int selectedId = -1;


	/// <summary>
	/// The lists are created in the constructor, so they exist before Awake and before any map
	/// callback.
	/// </summary>
	public HelloWalkManager()
	{
		hakenMarkerList = new List<SoltazoMarker>();
		targetMarkerList = new List<SoltazoMarker>();
		goalMarkerList = new List<SoltazoMarker>();
		guideMarkerList = new List<SoltazoMarker>();
		rangeMarkerList = new List<SoltazoMarker>();
	}


	/// <summary>
	/// Keeps one target's 3D marker in line with its info, linked by soltazoMarkerId, where -1
	/// means no marker yet. A life_time of exactly 0 removes the marker; any other value creates
	/// one or refreshes the existing 2D icon. Example: an info with id -1 and life_time 30 gets a
	/// new Target marker and stores its UniqueId. A later call with life_time 0 removes it and
	/// resets the id to -1.
	/// </summary>
	public void UpdateTargetMarker(TargetManager.TargetInfo info)
	{
		if (info == null) {
			return;
		}

		// target消滅時
		if (info.life_time == 0f) {
			SoltazoMarker mark = this.searchSoltazoMarker(info.soltazoMarkerId);
			if (mark != null) {
				// ターゲットマーカーの削除
				ctrBase3d.RemoveMarker3D(mark.GetMarker());
				// 消滅したOsmMarkerをリストから削除
				this.targetMarkerList.Remove(mark);
				// Reset so that a later call with a non-zero life_time creates a fresh marker
				// instead of searching for the removed one.
				info.soltazoMarkerId = -1;
			}
		} else {
			// ターゲットマーカーの新規作成
			if (info.soltazoMarkerId == -1) {
				// info.id is passed as the marker's index; CreateTargetMarker later looks the
				// TargetInfo up again through mark.targetId.
				SoltazoMarker mark = new SoltazoMarker(info.lat, info.lng, SoltazoMarker.eType.Target, info.id, this.markerPrefab);
				this.targetMarkerList.Add(mark);
				info.soltazoMarkerId = mark.UniqueId;
			}
			// ターゲットマーカーの更新
			else {
				SoltazoMarker mark = this.searchSoltazoMarker(info.soltazoMarkerId);
				if (mark != null) {
					// The refresh walks from the 3D marker to its Marker component, then to that
					// component's Marker2D and its TargetMarker. It quietly skips when any link is
					// missing, for example before the 2D UI exists.
					Marker marker3d = mark.GetMarker().transform.GetComponent<Marker>();
					if (marker3d != null) {
						TargetMarker targetMarker = marker3d.Marker2D.GetComponent<TargetMarker>();
						if (targetMarker != null) {
							targetMarker.SetIconAndColor();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates or moves the markers for one dispatch entry; entries in a status other than Haken or
	/// Wait are ignored. Dispatch and range markers exist in both statuses and follow
	/// latitude/longitude on every call. Goal and guide markers are only created here, never moved,
	/// and only while Haken. Example: a Wait entry with all ids -1 gets Haken and Range markers;
	/// when it later arrives as Haken, its goal and guide are added.
	/// </summary>
	public void UpdateHakenMarker(HakenManager.HakenInfo info)
	{
		if (info == null || (info.status != HakenManager.eStat.Haken && info.status != HakenManager.eStat.Wait)) {
			return;
		}

		// ディスパッチマーカー
		if (info.dispatchMarkerId == -1) {
			SoltazoMarker mark = new SoltazoMarker(info.latitude, info.longitude, SoltazoMarker.eType.Haken, info.no, this.markerPrefab);
			hakenMarkerList.Add(mark);
			info.dispatchMarkerId = mark.UniqueId;
		} else {
			SoltazoMarker mark = this.searchSoltazoMarker(info.dispatchMarkerId);
			if (mark != null) {
				OnlineMapsMarker3D m3d = mark.GetMarker();
				if (m3d != null) {
					// SetPosition takes longitude first, the reverse of the info fields' order.
					m3d.SetPosition(info.longitude, info.latitude);
					Marker marker3d = m3d.transform.GetComponent<Marker>();
					if (marker3d != null) {
						DispatchMarker dMarker = marker3d.Marker2D.GetComponent<DispatchMarker>();
						if (dMarker != null) {
							// The icon depends on both the status and whether start and goal
							// coincide.
							dMarker.IconChange(info.status, info.sameStartAndGoal);
						}
					}
				}
			}
		}

		// レンジマーカー
		if (info.rangeMarkerId == -1) {
			SoltazoMarker mark = new SoltazoMarker(info.latitude, info.longitude, SoltazoMarker.eType.Range, info.no, this.markerPrefab);
			rangeMarkerList.Add(mark);
			info.rangeMarkerId = mark.UniqueId;
		} else {
			SoltazoMarker mark = this.searchSoltazoMarker(info.rangeMarkerId);
			if (mark != null) {
				OnlineMapsMarker3D m3d = mark.GetMarker();
				if (m3d != null) {
					m3d.SetPosition(info.longitude, info.latitude);
				}
			}
		}

		// ガイド表示とゴール(待機中は未表示）
		if (info.status == HakenManager.eStat.Haken) {
			// ゴールマーカー生成
			if (info.goalMarkerId == -1) {
				// Placed at goalLat/goalLng. Once its id is set, later calls here leave it where
				// it is; UpdateDispatchMatsu is what moves it.
				SoltazoMarker mark = new SoltazoMarker(info.goalLat, info.goalLng, SoltazoMarker.eType.Goal, info.no, this.markerPrefab);
				this.goalMarkerList.Add(mark);
				info.goalMarkerId = mark.UniqueId;
			}

			// ゴールライン描画
			if (info.guideMarkerId == -1) {
				// The guide marker is anchored at the start point; CreateGuideMarker sets up the
				// line to the goal from the info.
				SoltazoMarker mark = new SoltazoMarker(info.startLat, info.startLng, SoltazoMarker.eType.Guide, info.no, this.markerPrefab);
				this.guideMarkerList.Add(mark);
				info.guideMarkerId = mark.UniqueId;
			}
		}
	}

	/// <summary>
	/// Scales the dispatch, target, goal and guide roots as zoom*0.05+0.4, clamped to 0.5..1.0,
	/// with Z kept at 1. Zoom 6 gives 0.7 and zoom 9 gives 0.85; from zoom 12 upward the result
	/// reaches 1.0 and stays there.
	/// </summary>
	void SetMarkerScale()
	{
		float scale = api.zoom * 0.05f + 0.4f;
		scale = Mathf.Clamp(scale, 0.5f, 1.0f);

		dispatchMarkerRoot.SetLocalScale(scale, scale, 1f);
		targetMarkerRoot.SetLocalScale(scale, scale, 1f);
		goalMarkerRoot.SetLocalScale(scale, scale, 1f);
		guideMarkerRoot.SetLocalScale(scale, scale, 1f);
	}

	/// <summary>
	/// Searches the haken, target, goal, guide and range lists in that order and returns the first
	/// match, or null when no list holds the id. The cost grows linearly with the total marker
	/// count.
	/// </summary>
	public SoltazoMarker searchSoltazoMarker(int uniqueId)
	{
		int idx = hakenMarkerList.FindIndex(x => x.UniqueId == uniqueId);
		if (idx != -1) {
			return hakenMarkerList[idx];
		}
		idx = targetMarkerList.FindIndex(x => x.UniqueId == uniqueId);
		if (idx != -1) {
			return targetMarkerList[idx];
		}
		idx = goalMarkerList.FindIndex(x => x.UniqueId == uniqueId);
		if (idx != -1) {
			return goalMarkerList[idx];
		}
		idx = guideMarkerList.FindIndex(x => x.UniqueId == uniqueId);
		if (idx != -1) {
			return guideMarkerList[idx];
		}
		idx = rangeMarkerList.FindIndex(x => x.UniqueId == uniqueId);
		if (idx != -1) {
			return rangeMarkerList[idx];
		}
		return null;
	}

	/// <summary>
	/// Called back by the map when a 3D marker needs its 2D UI. The type picks both the prefab and
	/// the parent root. Coordinates are copied from the SoltazoMarker itself, not from the callback
	/// data. Returns null when the backing info is missing.
	/// </summary>
	public MarkerController CreateMarker2D(SoltazoMarker.CustomInfo custom)
	{
		int uniqueId = custom.uniqueId;

		SoltazoMarker mark = searchSoltazoMarker(uniqueId);

		// Both stay null for a type not covered by the switch, so nothing is positioned or sorted
		// and null is returned to the caller.
		MarkerController ret = null;
		Transform root = null;
		// switch文で生成するマーカーの判定
		switch (custom.type) {
			case SoltazoMarker.eType.Haken:
				ret = CreateDispatchMarker(mark);
				root = dispatchMarkerRoot;
				break;
			case SoltazoMarker.eType.Target:
				ret = CreateTargetMarker(mark);
				root = targetMarkerRoot;
				break;
			case SoltazoMarker.eType.Goal:
				ret = CreateFlagMarker(mark);
				root = goalMarkerRoot;
				break;
			case SoltazoMarker.eType.Guide:
				ret = CreateGuideMarker(mark);
				root = guideMarkerRoot;
				break;
			case SoltazoMarker.eType.Range:
				ret = CreateRangeMarker(mark);
				root = rangeMarkerRoot;
				break;
		}

		if (ret != null) {
			// 座標だけはコールバックのタイミングでは正確ではないかもしれないので、markを直接取る
			ret.latitude = mark.Latitude;
			ret.longitude = mark.Longitude;
			// ソート
			if (root != null) {
				// Re-sorting after every creation keeps the whole root in latitude order,
				// including the marker just added.
				this.SortMarker(root);
			}
		}
		return ret;
	}

	/// <summary>
	/// ディスパッチマーカー生成
	/// </summary>
	public MarkerController CreateDispatchMarker(SoltazoMarker mark)
	{
		// Instantiated under dispatchMarkerRoot before the info check. When the entry is missing,
		// the object is renamed and null is returned, so CreateMarker2D skips positioning and
		// sorting.
		DispatchMarker marker = GameObject.Instantiate(dispatchMarkerPrefab, dispatchMarkerRoot, false);

		HakenManager.HakenInfo info = hakenMgr.GetInfo(mark.hakenIdx);
		if (info == null) {
			marker.name = "Unknown dispatch";
			return null;
		}

		// hakenIdx links the UI back to its entry for SelectedDispatchMarker, and dispatchMarkerId
		// lets ChangeHakenMarkerIcon find it among the root's children.
		marker.hakenIdx = mark.hakenIdx;
		marker.name = string.Format("Dispatch-{0}", info.no);
		marker.Setup(info.matsuId);
		marker.IconChange(info.status, info.sameStartAndGoal);
		marker.Selected(false);
		marker.dispatchMarkerId = info.dispatchMarkerId;
		// Restores the highlight when the UI is rebuilt for the entry that is currently selected.
		marker.Selected(mark.hakenIdx == selectedId);
		return marker;
	}

	/// <summary>
	/// ターゲットマーカー生成処理
	/// </summary>
	public MarkerController CreateTargetMarker(SoltazoMarker mark)
	{
		// mark.targetId selects the TargetInfo; the marker's UniqueId and coordinates are handed
		// to the UI itself.
		TargetMarker marker = GameObject.Instantiate(targetMarkerPrefab, targetMarkerRoot, false);

		TargetManager.TargetInfo info = targetMgr.GetInfo(mark.targetId);
		if (info == null) {
			marker.name = "Unknown target";
			return null;
		}

		marker.targetId = mark.targetId;
		marker.name = string.Format("Target-{0}-{1}", info.target_id, info.target_type);
		marker.Setup(info.matsu_id, mark.UniqueId, mark.Latitude, mark.Longitude);
		info.active = true;		// 初期状態では消去タイマーを開始しない
		return marker;
	}

	/// <summary>
	/// ゴールマーカー生成
	/// </summary>
	public MarkerController CreateFlagMarker(SoltazoMarker mark)
	{
		// OnResponseDispatch sets firstSet for fetched entries, so their flag appears already
		// standing (Stay). An entry that has just started moving has firstSet false from
		// RequestStartDispatchMatsu, so its flag plays In.
		FlagControl marker = GameObject.Instantiate(flagPrefab, goalMarkerRoot, false);

		HakenManager.HakenInfo info = hakenMgr.GetInfo(mark.hakenIdx);
		if (info == null) {
			return null;
		}

		marker.goalMarkerId = info.goalMarkerId;
		if (info.firstSet == true) {
			marker.SetState(FlagControl.State.Stay);
		} else {
			marker.SetState(FlagControl.State.In);
		}
		return marker;
	}

	/// <summary>
	/// スタートマーカー及びラインの生成
	/// </summary>
	public MarkerController CreateGuideMarker(SoltazoMarker mark)
	{
		// When firstSet is true, the line is created hidden and firstSet is cleared, so only the
		// first build after a fetch is hidden. A flag built for the same entry afterwards plays
		// In. Start, goal, canvas size and ids must all be set before SetUp.
		GuideControl marker = GameObject.Instantiate(guidePrefab, guideMarkerRoot, false);

		HakenManager.HakenInfo info = hakenMgr.GetInfo(mark.hakenIdx);
		if (info == null) {
			return null;
		}

		if (info.firstSet == true) {
			marker.SetActive(false);
			info.firstSet = false;
		}
		marker.SetStart(info.startLat, info.startLng);
		marker.SetGoal(info.goalLat, info.goalLng);
		// Read from the root canvas at build time, so it reflects the layout at that moment.
		marker.canvasSize = canvasRoot.GetComponent<RectTransform>().sizeDelta;
		marker.guideMarkerId = info.guideMarkerId;
		marker.id = mark.hakenIdx;
		marker.SetUp();
		return marker;
	}

	/// <summary>
	/// 派遣範囲マーカー生成
	/// </summary>
	public MarkerController CreateRangeMarker(SoltazoMarker mark)
	{
		// Follows the same pattern as CreateGuideMarker but without start and goal: canvas size,
		// range id and entry index are set before SetUp.
		RangeMarker marker = GameObject.Instantiate(rangeMarkerPrefab, rangeMarkerRoot, false);

		HakenManager.HakenInfo info = hakenMgr.GetInfo(mark.hakenIdx);
		if (info == null) {
			return null;
		}

		marker.canvasSize = canvasRoot.GetComponent<RectTransform>().sizeDelta;
		marker.rangeMarkerId = info.rangeMarkerId;
		marker.id = mark.hakenIdx;
		marker.SetUp();
		return marker;
	}

	/// <summary>
	/// ズーム変更時のガイドライン更新
	/// （端末の回転では更新してはいけない）
	/// </summary>
	private void UpdateGuideMarkerOnZoomChange()
	{
		// Only active guides are rebuilt, because GetComponentsInChildren without includeInactive
		// skips inactive objects. A hidden guide keeps its old layout until it is set up again.
		GuideControl[] gcs = guideMarkerRoot.GetComponentsInChildren<GuideControl>();
		foreach (var g in gcs) {
			g.SetUp();
		}
	}

	/// <summary>
	/// ズーム変更時の派遣範囲更新
	/// （端末の回転では更新してはいけない）
	/// </summary>
	private void UpdateRangeMarkerOnZoomChange()
	{
		// Same as the guide rebuild: inactive range markers are skipped.
		RangeMarker[] rms = rangeMarkerRoot.GetComponentsInChildren<RangeMarker>();
		foreach (var r in rms) {
			r.SetUp();
		}
	}

	/// <summary>
	/// マーカー削除
	/// </summary>
	public void RemoveMarker2D(MarkerController marker)
	{
		// Does nothing for null. It destroys only the 2D object and leaves the 3D marker lists
		// untouched.
		if (marker == null) {
			return;
		}
		GameObject.Destroy(marker.gameObject);
	}

	/// <summary>
	/// 緯度を基準に、上から順に初期化
	/// </summary>
	public void SortMarker(Transform root)
	{
		// Orders a root's children by latitude, highest first, and rewrites their sibling indices
		// to match. In a Unity UI hierarchy later siblings draw on top, so a more southern marker
		// overlaps a more northern one. Example: latitudes 35.7, 35.2 and 35.9 end up at indices
		// 1, 2 and 0. Math.Sign turns the double difference into the -1/0/1 the comparer needs.
		var list = new List<MarkerController>(root.GetComponentsInChildren<MarkerController>());
		list.Sort((a, b) => System.Math.Sign(b.latitude - a.latitude));
		for (int i = 0; i < list.Count; ++i) {
			list[i].transform.SetSiblingIndex(i);
		}
	}

	//--------------------------------------------------

	public void GuideActivate(int no)
	{
		// Shows only entry no's guide line and hides every other guide under the root. An entry
		// whose guideMarkerId is still -1 matches nothing, so all guides end up hidden.
		HakenManager.HakenInfo info = hakenMgr.GetInfo(no);
		if (info == null) {
			return;
		}

		int guideId = info.guideMarkerId;

		foreach (Transform child in guideMarkerRoot) {
			GuideControl gide = child.GetComponent<GuideControl>();
			if (guideId == gide.guideMarkerId) {
				child.gameObject.SetActive(true);
			} else {
				child.gameObject.SetActive(false);
			}
		}
	}

	public void GuideOff(int no)
	{
		HakenManager.HakenInfo info = hakenMgr.GetInfo(no);
		if (info == null) {
			return;
		}

		// Hides just the matching guide and stops at the first match, leaving the others as they
		// are.
		int guideId = info.guideMarkerId;

		foreach (Transform child in guideMarkerRoot) {
			GuideControl gide = child.GetComponent<GuideControl>();
			if (guideId == gide.guideMarkerId) {
				child.gameObject.SetActive(false);
				break;
			}
		}
	}

	private void ChangeHakenMarkerIcon(int no)
	{
		HakenManager.HakenInfo info = hakenMgr.GetInfo(no);
		if (info == null) {
			return;
		}

		// Finds the dispatch UI by dispatchMarkerId among the root's direct children, active or
		// not, and updates its icon.
		int dispatchId = info.dispatchMarkerId;

		foreach (Transform child in dispatchMarkerRoot)
		{
			DispatchMarker dmarker = child.GetComponent<DispatchMarker>();
			if (dispatchId == dmarker.dispatchMarkerId) {
				dmarker.IconChange(info.status, info.sameStartAndGoal);
			}
		}
	}

	private void SelectedDispatchMarker(int selId)
	{
		// Highlights the marker whose hakenIdx equals selId and clears the rest; inactive markers
		// are skipped.
		DispatchMarker[] dmarkers = dispatchMarkerRoot.GetComponentsInChildren<DispatchMarker>();
		foreach (var dm in dmarkers) {
			dm.Selected(dm.hakenIdx == selId);
		}
	}

	private void UnSelectedDispatchMarker()
	{
		DispatchMarker[] dmarkers = dispatchMarkerRoot.GetComponentsInChildren<DispatchMarker>();
		foreach (var dm in dmarkers) {
			dm.Selected(false);
		}
	}

	/// <summary>
	/// 待機中以外のターゲットを操作不能にする
	/// </summary>
	public void UntouchableTargetMarker()
	{
		// Called on entering Move phase, so that a map tap picks a destination instead of hitting
		// a target.
		TargetMarker[] tms = targetMarkerRoot.GetComponentsInChildren<TargetMarker>();
		foreach (var t in tms) {
			t.touchable = false;
		}
	}

	/// <summary>
	/// 待機中ターゲットを操作可能にする
	/// </summary>
	public void TouchableTargetMarker()
	{
		// A target becomes touchable only when it is near and its TargetInfo exists and is active;
		// every other case is forced to false.
		TargetMarker[] tms = targetMarkerRoot.GetComponentsInChildren<TargetMarker>();
		foreach (var t in tms) {
			if (t.isNear == false) {
				t.touchable = false;
			} else {
				TargetManager.TargetInfo targetInfo = TargetMgr.GetInfo(t.targetId);
				t.touchable = targetInfo != null && targetInfo.active;
			}
		}
	}

	/// <summary>
	/// A request counts as pending while its operation handle is stored; the response handlers and
	/// the Cancel methods clear the handle.
	/// </summary>
	public bool isRequestingGetHwTargets { get { return this.m_RequestingGetHwTargetsOperation != null; } }
	public bool isRequestingGetDispatchMatsus { get { return this.m_RequestingGetDispatchMatsusOperation != null; } }

	/// <summary>
	/// False until Start or the set-dispatch response allows requests, and false again once
	/// ChangeScene runs, so both fetch methods do nothing while the scene is leaving.
	/// </summary>
	public bool isRequestable
	{
		get;
		private set;
	}

	private INetworkOperation m_RequestingGetHwTargetsOperation;
	private INetworkOperation m_RequestingGetDispatchMatsusOperation;
	/// <summary>
	/// Centre and corners of the last target request, kept for GetDebugText.
	/// </summary>
	private Double m_RequestCLat = 0;
	private Double m_RequestCLng = 0;
	private Double m_RequestSLat = 0;
	private Double m_RequestSLng = 0;
	private Double m_RequestELat = 0;
	private Double m_RequestELng = 0;

	public string GetDebugText()
	{
		// Expresses the request box as offsets from the centre in GPS_*_UNIT steps: b and t are
		// the bottom and top edges, l and r the left and right. Example: centre 35.0 and bottom
		// 34.9 with a unit of 0.05 prints b as -2.
		var minLat = (this.m_RequestSLat - this.m_RequestCLat) / CommonDefaines.GPS_LATITUDE_UNIT;
		var maxLat = (this.m_RequestELat - this.m_RequestCLat) / CommonDefaines.GPS_LATITUDE_UNIT;
		var minLng = (this.m_RequestSLng - this.m_RequestCLng) / CommonDefaines.GPS_LONGITUDE_UNIT;
		var maxLng = (this.m_RequestELng - this.m_RequestCLng) / CommonDefaines.GPS_LONGITUDE_UNIT;

		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("cla = {0:0000.00000}, ", this.m_RequestCLat);
		sb.AppendFormat("sla = {0:0000.00000}, ", this.m_RequestSLat);
		sb.AppendFormat("ela = {0:0000.00000}", this.m_RequestELat);
		sb.AppendLine();
		sb.AppendFormat("cln = {0:0000.00000}, ", this.m_RequestCLng);
		sb.AppendFormat("sln = {0:0000.00000}, ", this.m_RequestSLng);
		sb.AppendFormat("eln = {0:0000.00000}", this.m_RequestELng);
		sb.AppendLine();
		sb.AppendFormat("b = {0:0000.00000}, ", minLat);
		sb.AppendFormat("t = {0:0000.00000}", maxLat);
		sb.AppendLine();
		sb.AppendFormat("l = {0:0000.00000}, ", minLng);
		sb.AppendFormat("r = {0:0000.00000}", maxLng);
		return sb.ToString();
	}

	/// <summary>
	/// ターゲット取得リクエスト
	/// </summary>
	public void ReqeustGetHwTargets()
	{
		// Skips when requests are disabled or a target request is already pending, so at most one
		// target request is in flight.
		if (this.isRequestable == false || this.isRequestingGetHwTargets == true) {
			return;
		}
		double clng, clat;
		api.GetPosition(out clng, out clat);

		// 画面中央を含むtopleft-と画面中央を含むbottoomrightを算出
		double tlLng, tlLat;
		double brLng, brLat;
		api.GetTopLeftPosition(out tlLng, out tlLat);
		api.GetBottomRightPosition(out brLng, out brLat);

		// The request box is the intersection of the visible map with a square of reqRangeHw units
		// around the centre. Example, with unit times range equal to 0.1: centre latitude 35.0
		// gives 34.9..35.1. If the screen shows 34.95..35.2, the request covers 34.95..35.1.
		// Longitude uses the left and right screen edges the same way.
		var reqRangeHw = MasterDataManager.instance.cfgGetTargetRangeHw;
		var reqMinLat = clat - CommonDefaines.GPS_LATITUDE_UNIT  * reqRangeHw;
		var reqMinLng = clng - CommonDefaines.GPS_LONGITUDE_UNIT * reqRangeHw;
		var reqMaxLat = clat + CommonDefaines.GPS_LATITUDE_UNIT  * reqRangeHw;
		var reqMaxLng = clng + CommonDefaines.GPS_LONGITUDE_UNIT * reqRangeHw;

		this.m_RequestCLat = clat;
		this.m_RequestCLng = clng;
		this.m_RequestSLat = brLat > reqMinLat ? brLat : reqMinLat;
		this.m_RequestSLng = tlLng > reqMinLng ? tlLng : reqMinLng;
		this.m_RequestELat = tlLat < reqMaxLat ? tlLat : reqMaxLat;
		this.m_RequestELng = brLng < reqMaxLng ? brLng : reqMaxLng;
		var param = new ReqHellowalkGetHwTargets();
		param.slat = this.m_RequestSLat;
		param.slng = this.m_RequestSLng;
		param.elat = this.m_RequestELat;
		param.elng = this.m_RequestELng;
		// The stored handle marks the request as pending until OnResponseTargets or
		// CancelResponseTargets clears it.
		this.m_RequestingGetHwTargetsOperation = NetworkManager.instance.Request<ResHellowalkGetHwTargets>("hellowalk/get_hw_targets", param, OnResponseTargets);
	}

	/// <summary>
	/// ターゲット取得レスポンス
	/// </summary>
	private void OnResponseTargets(NetworkClient.Result ret, string err, ResHellowalkGetHwTargets res)
	{
		// Cleared first, so the pending flag drops even when the result is then ignored because
		// the scene is leaving.
		this.m_RequestingGetHwTargetsOperation = null;

		// 遷移中
		if (this.isExitHw == true) {
			return;
		}

		// The expiry time is stored on the TargetManager before the per-target updates run.
		targetMgr.valid = true;
		targetMgr.expireTime = res.expire_time;

		// SetInfo returns the stored info for each target. UpdateTargetMarker then creates,
		// refreshes or removes its marker depending on life_time and soltazoMarkerId.
		foreach (HwTargetData data in res.targets) {
			TargetManager.TargetInfo info = targetMgr.SetInfo(data);
			UpdateTargetMarker(info);
		}
	}

	/// <summary>
	/// ターゲット取得リクエストをキャンセルします.
	/// </summary>
	private void CancelResponseTargets()
	{
		// Dispose is called on the pending operation and the handle cleared, so
		// isRequestingGetHwTargets reads false afterwards.
		if (this.m_RequestingGetHwTargetsOperation != null) {
			this.m_RequestingGetHwTargetsOperation.Dispose();
			this.m_RequestingGetHwTargetsOperation = null;
		}
	}

	public void RequestGetDispatchMatsus()
	{
		// Same guard as the target request: no call while requests are disabled or while a
		// dispatch fetch is pending.
		if (this.isRequestable == false || this.isRequestingGetDispatchMatsus == true) {
			return;
		}

		var param = new ReqHellowalkGetDispatchMatsus();
		this.m_RequestingGetDispatchMatsusOperation = NetworkManager.instance.Request<ResHellowalkGetDispatchMatsus>("hellowalk/get_dispatch_matsus", param, OnResponseDispatch);
	}

	private void OnResponseDispatch(NetworkClient.Result ret, string err, ResHellowalkGetDispatchMatsus res)
	{
		// Cleared before the isExitHw check, as in OnResponseTargets.
		this.m_RequestingGetDispatchMatsusOperation = null;

		// 遷移中
		if (this.isExitHw == true) {
			return;
		}

		// Every fetched entry is marked firstSet before its markers are updated, so markers built
		// for it start settled: flag Stay and guide hidden. The entry's button is refreshed right
		// after its markers.
		foreach (DispatchMatsuData data in res.dispatch_matsus) {
			HakenManager.HakenInfo info = hakenMgr.SetInfo(data);
			info.firstSet = true;
			UpdateHakenMarker(info);
			InitHakenBtn(info.no);
		}

		// The list is stored on GameDataManager before Valid is set and before CheckTutorial calls
		// GetDispatchMatsuList.
		GameDataManager.instance.dispatchMatsuDataList = res.dispatch_matsus;
		GameDataManager.instance.SetDispatchMatsuList(res.dispatch_matsus, false);

		hakenMgr.Valid = true;

		// Runs its body only once per manager because it sets m_IsTutorialChecked, so later
		// refetches do not show tutorials again.
		CheckTutorial();
	}

	/// <summary>
	/// 派遣情報取得リクエストをキャンセルします.
	/// </summary>
	private void CancelResponseDispatch()
	{
		if (this.m_RequestingGetDispatchMatsusOperation != null) {
			this.m_RequestingGetDispatchMatsusOperation.Dispose();
			this.m_RequestingGetDispatchMatsusOperation = null;
		}
	}

	/// <summary>
	/// Registers the chosen character on a dispatch slot at lat/lng. The slot id comes from the
	/// static KeepDispatchId, and the character is resolved from matu_id to its own id; an unknown
	/// character ends the call without a request. The response re-enables requests and fetches
	/// dispatches and targets, which is how the screen loads after returning from character select.
	/// </summary>
	public void RequestSetDispatchMatsu(int matu_id, int sel_id, double lat, double lng)
	{
		var matsuData = GameDataManager.instance.GetOwnMatsuDataFromMatsuId(matu_id);
		if (matsuData == null) {
			return;
		}

		var param = new ReqHellowalkSetDispatchMatsu();
		param.dispatch_matsu_id = KeepDispatchId;
		param.own_matsu_id = matsuData.id;
		param.lat = lat;
		param.lng = lng;
		NetworkManager.instance.Request<ResHellowalkSetDispatchMatsu>("hellowalk/set_dispatch_matsu", param, (ret, err, res) => {
			this.isRequestable = true;
			GameDataManager.instance.SetDispatchMatsu(res.dispatch_matsu);
			this.RequestGetDispatchMatsus();
			this.ReqeustGetHwTargets();
		});
	}

	public void RequestStartDispatchMatsu(int sel_id, double startLat, double startLng, double targetLat, double targetLng)
	{
		// HakenMgr returns the same object as hakenMgr.
		HakenManager.HakenInfo info = HakenMgr.GetInfo(sel_id);
		if (info == null) {
			return;
		}
		
		// The indicator stays up until the response arrives; the follow-up work is passed to
		// Undisp as its callback.
		NetworkIndicator.instance.Disp();

		var param = new ReqHellowalkStartDispatchMatsu();
		param.dispatch_matsu_id = info.dispatch_id;
		param.lat = startLat;
		param.lng = startLng;
		param.target_lat = targetLat;
		param.target_lng = targetLng;
		NetworkManager.instance.Request<ResHellowalkStartDispatchMatsu>("hellowalk/start_dispatch_matsu", param, (ret, err, res) => {
			GameDataManager.instance.SetDispatchMatsu(res.dispatch_matsu);
			NetworkIndicator.instance.Undisp(() => {
				// firstSet false makes the new goal flag play In and keeps the guide line visible
				// when their UI is built.
				HakenManager.HakenInfo info2 = hakenMgr.SetInfo(res.dispatch_matsu);
				info2.firstSet = false;
				// Markers are updated, the move tutorial is ended, and the phase returns to
				// Select, which restores touchable targets.
				this.UpdateDispatchMatsu(sel_id);
				FinishMoveSelectTutorial();
				this.SetPhase(ePhase.Select);
			});
		});
	}

	public bool isRequestingShopItemList
	{
		get { return this.m_RequestingShopItemListOperation != null; }
	}

	/// <summary>
	/// 派遣追加権購入用データリクエスト
	/// </summary>
	private void RequestShopItemData()
	{
		var param = new ReqShopGetItemList();
		// Picks the first list item with type 2 and the extra-dispatch item id. If none matches,
		// m_ExtDispatchShopData stays null and OpenShopBuyWindow only plays the disabled sound.
		this.m_RequestingShopItemListOperation = NetworkManager.instance.Request<ResShopGetItemList>("shop/get_item_list", param, (result, error, res) => {
			this.m_RequestingShopItemListOperation = null;
			// 取得したリストから'マツカ派遣追加権'を見つける
			foreach (var data in res.list) {
				if (data.type == 2 && data.item_id == CommonDefaines.ITEM_ID_EXT_DISPATCH_NUM) {
					this.m_ExtDispatchShopData = data;
					break;
				}
			}
		});
	}

	private ShopData m_ExtDispatchShopData = null;
	private INetworkOperation m_RequestingShopItemListOperation = null;

	/// <summary>
	/// リクエストをキャンセルします.
	/// </summary>
	private void CancelRequestShopItemData()
	{
		if (this.m_RequestingShopItemListOperation != null) {
			this.m_RequestingShopItemListOperation.Dispose();
			this.m_RequestingShopItemListOperation = null;
		}
	}

	/// <summary>
	/// 購入確認ウインドウを開く
	/// </summary>
	private void OpenShopBuyWindow()
	{
		// Without shop data the button gives only a disabled sound; a press while the window is
		// already open does nothing.
		if (m_ExtDispatchShopData == null) {
			AudioManager.instance.PlaySe(SeId.SYS_DISABLE);
			return;
		}

		if (this.m_ShopBuyWindow != null) {
			return;
		}

		AudioManager.instance.PlaySe(SeId.SYS_DECIDE);
		this.m_ShopBuyWindow = GameObject.Instantiate(this.m_ShopBuyWindowPrefab);
		this.m_ShopBuyWindow.Init(m_ExtDispatchShopData.item_id, m_ExtDispatchShopData.name, m_ExtDispatchShopData.explanation, true, m_ExtDispatchShopData.price.ToString(), GameDataManager.instance.coin);
		// OK goes to RequestShopBuy and Cancel closes the window; m_ShopBuyWindow holds the single
		// open instance.
		this.m_ShopBuyWindow.onOk = this.RequestShopBuy;
		this.m_ShopBuyWindow.onCancel = this.CloseShopBuyWindow;
		this.m_ShopBuyWindow.Open();
	}

	/// <summary>
	/// 購入確認ウインドウを閉じる
	/// </summary>
	private void CloseShopBuyWindow()
	{
		// Clearing the reference lets OpenShopBuyWindow open a new window later.
		if (this.m_ShopBuyWindow == null) {
			return;
		}

		this.m_ShopBuyWindow.Close();
		this.m_ShopBuyWindow = null;
	}

	/// <summary>
	/// 派遣追加権購入
	/// </summary>
	private void RequestShopBuy()
	{
		// Each failure path sets onClosed before closing, so its message dialog opens only after
		// the buy window has closed.
		if (GameDataManager.instance.coin < this.m_ExtDispatchShopData.price) {
			this.m_ShopBuyWindow.onClosed = new Action(
				delegate {
					var dialog = CommonObject.instance.CreateSystemDialogOk();
					dialog.SetText("コインが不足しています");
					dialog.Open();
				}
			);
			this.CloseShopBuyWindow();
			return;
		}

		// The limit check adds the current extension count, one, and the item's amount. Example:
		// dispatchMatsuExtNum 2 and item_num 1 give 2+1+1 = 4, which is refused when the limit is
		// 3.
		int extMatsu = GameDataManager.instance.dispatchMatsuExtNum + 1;
		if (extMatsu + this.m_ExtDispatchShopData.item_num > MasterDataManager.instance.cfgMaxDispatchMatsuNumLimit) {
			this.m_ShopBuyWindow.onClosed = new Action(
				delegate {
					var dialog = CommonObject.instance.CreateSystemDialogOk();
					dialog.SetText("最大購入数を超えています");
					dialog.Open();
				}
			);
			this.CloseShopBuyWindow();
			return;
		}

		NetworkIndicator.instance.Disp();
		var param = new ReqShopGetShopItem();
		param.shop_item_id = this.m_ExtDispatchShopData.id;
		NetworkManager.instance.Request<ResShopGetShopItem>("shop/get_shop_item", param, (result, error, res) => {
			NetworkIndicator.instance.Undisp(() => {
				// On success, the owned item, owned data list and coin balance are replaced from
				// the response, the dispatch list is fetched again, and the confirm window opens
				// once the buy window closes. With a non-zero err_no the window just closes.
				if (res.err_no == 0) {
					GameDataManager.instance.SetOwnItemData(res.own_item);
					GameDataManager.instance.SetOwnDtxDataList(res.own_dtxs, false);
					GameDataManager.instance.coin = res.coin;
					this.RequestGetDispatchMatsus();

					this.m_ShopBuyWindow.onClosed = new Action(
						delegate {
							this.OpenShopConfirmWindow();
						}
					);
				}
				this.CloseShopBuyWindow();
			});
		});
	}

	/// <summary>
	/// 購入結果ウインドウを開く
	/// </summary>
	private void OpenShopConfirmWindow()
	{
		// Opens a new confirm window on each call, for the same extra-dispatch item.
		this.m_ShopConfirmWindow = GameObject.Instantiate(this.m_ShopConfirmWindowPrefab);
		this.m_ShopConfirmWindow.Init(this.m_ExtDispatchShopData.item_id, this.m_ExtDispatchShopData.name);
		this.m_ShopConfirmWindow.Open();
	}

	//--------------------------------------------------

	[Tooltip("購入確認ウインドウ")]
	[SerializeField]
	private ShopBuyWindow m_ShopBuyWindowPrefab;
	[Tooltip("購入結果ウインドウ")]
	[SerializeField]
	private ShopConfirmWindow m_ShopConfirmWindowPrefab;

	private ShopBuyWindow m_ShopBuyWindow;
	private ShopConfirmWindow m_ShopConfirmWindow;

	//--------------------------------------------------

	[Tooltip("６つ子を登録してください")]
	[SerializeField]
	private TutorialGuideMessage m_GuideMessageSelectPrefab;
	[Tooltip("６つ子の移動先を指定してください")]
	[SerializeField]
	private TutorialGuideMessage m_GuideMessageMovePrefab;

	/// <summary>
	/// The running tutorial flow. SetDispMoveSelectArrow and SetDispMoveSelectMessage show
	/// something only while it is HalloWork_MovingSelect.
	/// </summary>
	private TutorialType m_TutorialType = TutorialType.None;

	private bool m_IsTutorialChecked = false;	// チュートリアルの確認をした

	private DispatchMatsuData m_NoTargetDispatchMatsuData = null;	// ターゲットを指定していない派遣マツカ情報

	private TutorialGuideMessage m_GuideMessageMove = null;

	/// <summary>
	/// Picks the tutorial from the stored dispatch list. Entries with own_matsu_id 0 are skipped;
	/// of the rest, a target of 0,0 counts as no target, and the first such entry is remembered. No
	/// filled entries starts the HalloWork flow; all filled entries lacking a target starts the
	/// move-select flow; otherwise the finish step runs. Example: own ids 0, 5 and 7, where 5 and 7
	/// have target 0,0, gives 2 of 2, so move-select runs.
	/// </summary>
	private void CheckTutorial()
	{
		if (this.m_IsTutorialChecked == true) {
			return;
		}

		this.m_IsTutorialChecked = true;

		List<DispatchMatsuData> list = GameDataManager.instance.GetDispatchMatsuList();
		int dispatchMatsuNum = 0;
		int noTargetDispatchMatsuNum = 0;
		this.m_NoTargetDispatchMatsuData = null;
		foreach (var data in list) {
			if (data.own_matsu_id == 0) {
				continue;
			}
			dispatchMatsuNum++;
			if (data.target_lat == 0 && data.target_lng == 0) {
				noTargetDispatchMatsuNum++;
				if (this.m_NoTargetDispatchMatsuData == null) {
					this.m_NoTargetDispatchMatsuData = data;
				}
			}
		}

		if (dispatchMatsuNum == 0) {
			this.m_TutorialType = TutorialType.HalloWork;
			// A null GetTutorialData result is treated as not yet seen: the tutorial opens and the
			// guide follows in its callback. Otherwise the guide shows at once.
			var tutorialData = GameDataManager.instance.GetTutorialData((int)this.m_TutorialType);
			if (tutorialData == null) {
				var tutorial = CommonObject.instance.CreateTutorial();
				tutorial.Init();
				tutorial.Open(this.m_TutorialType, 1, this.DispTutorialObjectHellowalk);
			} else {
				this.DispTutorialObjectHellowalk();
			}
		} else if (dispatchMatsuNum == noTargetDispatchMatsuNum) {
			this.m_TutorialType = TutorialType.HalloWork_MovingSelect;
			var tutorialData = GameDataManager.instance.GetTutorialData((int)this.m_TutorialType);
			if (tutorialData == null) {
				var tutorial = CommonObject.instance.CreateTutorial();
				tutorial.Init();
				tutorial.Open(this.m_TutorialType, 1, this.OnEndTutorialHalloWork_MovingSelect);
			} else {
				this.OnEndTutorialHalloWork_MovingSelect();
			}
		} else {
			this.PlayFinishTutorial();
		}
	}

	/// <summary>
	/// 派遣しガイドチュートリアル演出表示
	/// </summary>
	private void DispTutorialObjectHellowalk()
	{
		// The first dispatch button gets the arrow in the initial flow.
		var btn = this.dispatchButtonController.GetDispatchBtn(0);
		if (btn != null) {
			btn.SetDispTutorialArrow(true);
		}

		// ガイドメッセージ表示
		GameObject.Instantiate(this.m_GuideMessageSelectPrefab);
	}

	/// <summary>
	/// 移動先指定チュートリアル開始
	/// </summary>
	private void OnEndTutorialHalloWork_MovingSelect()
	{
		this.SetDispMoveSelectArrow(true);
	}

	/// <summary>
	/// ガイド演出表示
	/// </summary>
	/// <param name="isDisp"></param>
	private void SetDispMoveSelectArrow(bool isDisp)
	{
		// isDisp is forced false outside the move-select flow, so callers such as SetPhase can
		// call this unconditionally.
		if (this.m_TutorialType != TutorialType.HalloWork_MovingSelect) {
			isDisp = false;
		}

		if (this.m_NoTargetDispatchMatsuData == null) {
			return;
		}

		// The remembered entry's seq is used as the button index; without a remembered entry
		// nothing changes.
		var btn = this.dispatchButtonController.GetDispatchBtn(this.m_NoTargetDispatchMatsuData.seq);
		if (btn != null) {
			btn.SetDispTutorialArrow(isDisp);
		}
	}

	/// <summary>
	/// ガイドメッセージ演出表示
	/// </summary>
	/// <param name="isDisp"></param>
	private void SetDispMoveSelectMessage(bool isDisp)
	{
		if (this.m_TutorialType != TutorialType.HalloWork_MovingSelect) {
			isDisp = false;
		}

		// The message object is created once, then reopened or closed according to activeSelf, so
		// repeated calls do not stack windows.
		if (isDisp == true) {
			if (this.m_GuideMessageMove == null) {
				this.m_GuideMessageMove = GameObject.Instantiate(this.m_GuideMessageMovePrefab);
				this.m_GuideMessageMove.Open();
			} else if (this.m_GuideMessageMove.gameObject.activeSelf == false) {
				this.m_GuideMessageMove.Open();
			}
		} else if (this.m_GuideMessageMove != null && this.m_GuideMessageMove.gameObject.activeSelf == true) {
			this.m_GuideMessageMove.Close();
		}
	}

	/// <summary>
	/// ミツカ移動先指定チュートリアル終了
	/// </summary>
	private void FinishMoveSelectTutorial()
	{
		// The arrow and message are hidden before the remembered entry is cleared, because
		// SetDispMoveSelectArrow needs that entry to find the button.
		this.SetDispMoveSelectArrow(false);
		this.SetDispMoveSelectMessage(false);
		this.m_NoTargetDispatchMatsuData = null;
		this.m_TutorialType = TutorialType.HalloWork_Finish;
	}

	/// <summary>
	/// チュートリアル演出終了.
	/// </summary>
	private void PlayFinishTutorial()
	{
		// The finish tutorial opens only if not yet seen. m_TutorialType stays HalloWork_Finish
		// while it is open and becomes None when it ends.
		var tutorialData = GameDataManager.instance.GetTutorialData((int)TutorialType.HalloWork_Finish);
		if (tutorialData == null) {
			this.m_TutorialType = TutorialType.HalloWork_Finish;
			var tutorial = CommonObject.instance.CreateTutorial();
			tutorial.Init();
			tutorial.Open(this.m_TutorialType, 1, delegate() {
				this.m_TutorialType = TutorialType.None;
			});
		} else {
			this.m_TutorialType = TutorialType.None;
		}
	}

	//--------------------------------------------------

	[Tooltip("基本UI")]
	[SerializeField]
	private UiHelloWalk helloWalkUi;
	[Tooltip("派遣ボタンコントローラ")]
	[SerializeField]
	private DispatchButtonController dispatchButtonController;
	[SerializeField]
	[Tooltip("マップUI")]
	private HelloWalkMap helloWalkMapUi;
	[SerializeField]
	[Tooltip("詳細ウインドウ")]
	private DetailWinControl prefabDetailWin;

	//--------------------------------------------------

	private void InitUI()
	{
		// Buttons are created here in Start, before the requests whose responses look them up
		// through InitHakenBtn and CheckTutorial.
		this.dispatchButtonController.CreateDispatchButtn();

		helloWalkUi.onClickBack = OnBackBtnPress;
		helloWalkUi.onClickItem = OnItemBtnPress;
		// The slider range is MinZoom..MaxZoom, starting at the current map zoom.
		helloWalkUi.SetSlider(MinZoom, MaxZoom, OnlineMaps.instance.zoom);
		helloWalkUi.onSliderValueChanged = this.OnSliderValueChanged;
	}

	public void SetZoomSliderValue(int val)
	{
		helloWalkUi.SetSliderValue(val);
	}

	private void OnSliderValueChanged(int val)
	{
		// Slider moves go through SetZoom, which sets the map zoom and rescales the markers.
		SetZoom(val, false);
	}

	private void InitHakenBtn(int idx)
	{
		// Refreshes one button in full: state, distance and icon, plus the selection frame only
		// when idx is the selected entry. idx serves as both the button index and the HakenManager
		// key.
		this.ChangeHakenButtonState(idx);
		this.ChangeHakenButtonDistance(idx);
		this.ChangeHakenButtonIcon(idx);
		if (idx == this.selectedId) {
			this.ChangeHakenButtonSelect(idx);
		}
	}

	/// <summary>
	/// ディスパッチボタンの状態を変更
	/// （ラベル表示・ステータスゲージ状態）
	/// </summary>
	public void ChangeHakenButtonState(int idx)
	{
		var dispatch = this.dispatchButtonController.GetDispatchBtn(idx);

		HakenManager.HakenInfo info = hakenMgr.GetInfo(idx);

		// idx must name an entry HakenManager holds and a button the controller created.
		dispatch.SetState(info.status, info.sameStartAndGoal);
	}

	/// <summary>
	/// ディスパッチボタンの残距離更新
	/// </summary>
	public void ChangeHakenButtonDistance(int idx)
	{
		var dispatch = this.dispatchButtonController.GetDispatchBtn(idx);

		HakenManager.HakenInfo info = hakenMgr.GetInfo(idx);
		// Only a moving (Haken) entry shows a distance: the remainder is divided by 1000, rounded
		// up and kept at 0 or more. Example: dist 2500 and cur_pos 700 give 1800/1000 = 1.8, shown
		// as 2. A cur_pos past dist shows 0, as do all other statuses.
		int leftDist = 0;
		if (info.status == HakenManager.eStat.Haken) {
			leftDist = Mathf.Max(Mathf.CeilToInt((info.dist - info.cur_pos) / 1000f), 0);
		}

		dispatch.SetText(leftDist.ToString());
	}

	/// <summary>
	/// ディスパッチボタンのアイコンを更新
	/// </summary>
	public void ChangeHakenButtonIcon(int idx)
	{
		var dispatch = this.dispatchButtonController.GetDispatchBtn(idx);

		HakenManager.HakenInfo info = hakenMgr.GetInfo(idx);

		// The character image is set only for Wait or Haken entries with a non-zero matsuId;
		// otherwise the button keeps its current image.
		if (info.status == HakenManager.eStat.Wait || info.status == HakenManager.eStat.Haken) {
			if (info.matsuId != 0) {
				dispatch.SetChara(info.matsuId);
			}
		}
	}

	/// <summary>
	/// ディスパッチボタンの選択状態を更新
	/// </summary>
	public void ChangeHakenButtonSelect(int idx)
	{
		this.dispatchButtonController.SelectFrame(idx);
	}

	private void OnBackBtnPress()
	{
		AudioManager.instance.PlaySe(SeId.SYS_CANCEL);
		// ChangeScene cancels pending requests and saves the view before the fade.
		ChangeScene(SceneId.Ops);
	}

	private void OnItemBtnPress()
	{
		AudioManager.instance.PlaySe(SeId.SYS_DECIDE);
		// The item list is told to open on items and to return to this scene.
		GameDataManager.instance.startItemListType = ItemListType.Item;
		GameDataManager.instance.nextSceneIdItemList = SceneId.HelloWalk;
		ChangeScene(SceneId.ItemList);
	}

	/// <summary>
	/// ディスパッチボタン押下時、パーティ選択・移動へ
	/// </summary>
	public void OnDispatchBtnPress(int no)
	{
		// Three outcomes. An empty slot (status None) goes to character select. Pressing a
		// different entry selects it, plays the map animation, recentres after 0.75 s and
		// highlights its marker after 0.75 s. Pressing the selected entry again opens the detail
		// window. In the last two cases the frame moves and selectedId becomes no.
		HakenManager.HakenInfo info = hakenMgr.GetInfo(no);
		if (info == null) {
			return;
		}

		// 未派遣時はパーティ選択画面へ
		if (info.status == HakenManager.eStat.None) {
			AudioManager.instance.PlaySe(SeId.SYS_DECIDE);
			GoToCharaSelect(no);
			return;
		}
		
		// 新状態へ変化
		if (selectedId != no) {
			AudioManager.instance.PlaySe(SeId.HELLOWALK_SELECT_MATSU);
			if (info.status != HakenManager.eStat.None) {
				helloWalkMapUi.Play(info.latitude, info.longitude, info.matsuId, info.status, info.sameStartAndGoal);
				StartCoroutine(mapCentering(no));
			}

			this.SetPhase(ePhase.Select);
			// The marker highlight runs as its own coroutine with the same 0.75 s wait as
			// mapCentering.
			StartCoroutine(delayChangeSelect(no));
		}

		// 再度ボタンを押したら詳細ウインドウ
		else {	
			AudioManager.instance.PlaySe(SeId.SYS_DECIDE);
			OpenDetailWindow(no);
		}
		ChangeHakenButtonSelect(no);
		
		selectedId = no;
	}

	/// <summary>
	/// ディスパッチボタン長押し時の詳細ウインドウ呼び出し
	/// </summary>
	public void OnDispatchBtnLongPress(int no)
	{
		// Does everything at once, without the delays, animation or phase change of a normal
		// press.
		selectedId = no;
		OpenDetailWindow(no);
		GuideActivate(no);
		ChangeHakenButtonSelect(no);
		SelectedDispatchMarker(no);
	}

	/// <summary>
	/// 詳細ウインドウ呼び出し
	/// </summary>
	public void OpenDetailWindow(int no)
	{
		HakenManager.HakenInfo info = hakenMgr.GetInfo(no);
		if (info != null) {
			// A new window per call. Its move and change buttons report back to the two handlers
			// below with the entry index.
			DetailWinControl detailWin = GameObject.Instantiate(this.prefabDetailWin);
			detailWin.onClickMove = this.OnDetailWindowSelectMove;
			detailWin.onClickChange = this.OnDetailWindowSelectChange;
			detailWin.Setup(info);
			detailWin.Open();
		}
	}

	private void OnDetailWindowSelectMove(int no)
	{
		AudioManager.instance.PlaySe(SeId.SYS_DECIDE);
		// 移動ボタンを押したら選択（移動先指定）モードに
		if (this.Phase == ePhase.Select) {
			this.SetPhase(ePhase.Move);
		}
	}

	private void OnDetailWindowSelectChange(int no)
	{
		AudioManager.instance.PlaySe(SeId.SYS_DECIDE);
		// パーティ変更
		GoToCharaSelect(no);
	}

	public void OnDispatchLockBtnPress()
	{
		this.OpenShopBuyWindow();
	}

	/// <summary>
	/// ディスパッチボタンの選択を解除
	/// </summary>
	public void Unselected()
	{
		// Nothing to undo when no entry is selected. Otherwise the button frame, guide line and
		// marker highlight are cleared before selectedId resets.
		if (this.selectedId == -1) {
			return;
		}
		DispatchBtn dispatchBtn = this.dispatchButtonController.GetDispatchBtn(this.selectedId);
		dispatchBtn.SetSelect(false);

		GuideOff(this.selectedId);
		this.UnSelectedDispatchMarker();
		this.selectedId = -1;
	}

	/// <summary>
	/// ディスパッチボタン押下演出用コルーチン
	/// </summary>
	private IEnumerator mapCentering(int no)
	{
		yield return new WaitForSeconds(0.75f);
		// The entry is read again after the wait, so the centre uses its state at that moment, and
		// nothing happens if it is gone.
		HakenManager.HakenInfo hinfo = hakenMgr.GetInfo(no);
		if (hinfo != null) {
			SetPosition(hinfo.latitude, hinfo.longitude);
			GuideActivate(no);
		}
	}

	private IEnumerator delayChangeSelect(int no)
	{
		yield return new WaitForSeconds(0.75f);
		SelectedDispatchMarker(no);
	}

	/// <summary>
	/// 緯経度からスクリーン座標に変換
	/// </summary>
	public Vector2 GetScreenPosition(Vector2 coords)
	{
		// Converts latitude/longitude to a screen position through the 3D control, which depends
		// on ctrBase3d having been set in Awake.
		return ctrBase3d.GetScreenPosition(coords);
	}

	/// <summary>
	/// スクリーン座標から緯経度に変換
	/// </summary>
	public Vector2 GetCoordsByScreenPosition(Vector2 position)
	{
		return ctrBase3d.GetCoords(position);
	}

	/// <summary>
	/// 緯経度からワールド座標に変換
	/// </summary>
	public Vector3 GetWorldPosition(Vector2 coords)
	{
		// Only a tile-set control can map to world space; any other control returns Vector3.zero.
		OnlineMapsTileSetControl control = ctrBase3d as OnlineMapsTileSetControl;
		if (control != null) {
			return control.GetWorldPosition(coords);
		}
		return Vector3.zero;
	}

	/// <summary>
	/// ワールド座標から緯経度に変換
	/// </summary>
	public Vector2 GetCoordsByWorldPosition(Vector3 position)
	{
		// Same rule in reverse: a non tile-set control returns Vector2.zero.
		OnlineMapsTileSetControl control = ctrBase3d as OnlineMapsTileSetControl;
		if (control != null) {
			return control.GetCoordsByWorldPosition(position);
		}

		return Vector2.zero;
	}

	/// <summary>
	/// シーン遷移で保持しておく緯度経度(static)
	/// </summary>
	private static void KeepPos(double lat, double lng, int zm = 6)
	{
		// Unlike KeepPosNow, the zoom defaults to 6 when not given.
		KeepLat = lat;
		KeepLng = lng;
		KeepZoom = zm;
	}

	public void KeepPosNow()
	{
		// GetPosition writes longitude first, so the out arguments go in that order.
		api.GetPosition(out KeepLng, out KeepLat);
		KeepZoom = api.zoom;
	}
	
	public HakenManager HakenMgr
	{
		get { return this.hakenMgr; }
	}

	public TargetManager TargetMgr
	{
		get { return this.targetMgr; }
	}

	public int SelectedId
	{
		get { return this.selectedId; }
	}

	public ePhase Phase
	{
		get { return this.phase; }
	}

	public void SetPhase(ePhase p)
	{
		// The phase is stored first; the tutorial guides and target touchability then follow it.
		// Move shows the move message and locks targets; Select shows the arrow and unlocks near,
		// active targets. ePhase.None only stores the value.
		this.phase = p;
		switch(p)
		{
			case ePhase.Move:
				this.SetDispMoveSelectArrow(false);
				this.SetDispMoveSelectMessage(true);
				this.UntouchableTargetMarker();
				break;
			case ePhase.Select:
				this.SetDispMoveSelectArrow(true);
				this.SetDispMoveSelectMessage(false);
				this.TouchableTargetMarker();
				break;
		}
	}

	private ePhase phase = ePhase.None;
	/// <summary>
	/// Set by the zoom and pan callbacks and consumed in LateUpdate, so guide and range markers are
	/// rebuilt at most once per frame.
	/// </summary>
	private bool isChangeLocation = false;
	private bool isUseJiisiki = false;
	/// <summary>
	/// Countdown in seconds: above 0 a refetch is pending, and each pan or zoom resets it to
	/// TargetRequestWaitInterval.
	/// </summary>
	private float targetRequestWait = 0f;
	public const float TargetRequestWaitInterval = 1.5f;	

	void Awake()
	{
		base.Awake();
		api = OnlineMaps.instance;

		// KeepZoom 0 means no earlier visit in this process. On a device the last GPS fix becomes
		// the centre if it is inside the area; otherwise the static default stays. The zoom starts
		// at 9.
		if (KeepZoom == 0) {
			//初回起動時のみ、カメラ位置を調整する
			if (Application.isMobilePlatform) {
				GpsData data = GpsManager.instance.GetLastData();
				if (MasterDataManager.instance.CheckInsideHellowalkArea(data.latitude, data.longitude)) {
					KeepLat = data.latitude;
					KeepLng = data.longitude;
				}
			}
			KeepZoom = 9;
		}

		// The kept view is applied before the control is read, so markers and the slider start
		// from it.
		api.SetPosition(KeepLng, KeepLat);
		api.zoom = KeepZoom;

		ctrBase = api.gameObject.GetComponent<OnlineMapsControlBase>();
		if (ctrBase is OnlineMapsControlBase3D) {
			ctrBase3d = (OnlineMapsControlBase3D)ctrBase;
		}
	}
	
	// Use this for initialization
	void Start()
	{
		FadeManager.instance.Play(global::FadeManager.Type.IN, () => FadeManager.instance.SetColor(Color.black));
		FooterManager.instance.SetType(FooterManager.Type.Hellowalk);
		AudioManager.instance.PlayBgm(BgmId.HELLO_WALK);

		InitUI();
		SetZoomSliderValue(api.zoom);
		SetMarkerScale();

		// Set directly rather than through SetPhase, so no tutorial guide or touchability change
		// happens yet.
		this.phase = ePhase.Select;

		ctrBase.OnMapClick = OnClickMap;
		api.OnChangeZoom = OnChangeZoom;
		api.OnChangePosition = OnChangePosition;

		// CheckDispatchRequest runs first in the condition below, so its effects (clearing
		// isDispatch, sending the set request) happen even when the jiisiki flag is on. When a set
		// request was sent and the flag is off, neither branch runs: isRequestable stays false,
		// and the set response enables requests and fetches.
		this.isUseJiisiki = GameDataManager.instance.isUseJiisiki;

		// 購入用データ取得
		this.RequestShopItemData();

		// 派遣情報を設定せずに帰ってきた場合
		if (this.CheckDispatchRequest() == false && this.isUseJiisiki == false) {
			this.isRequestable = true;
			this.RequestGetDispatchMatsus();
			this.ReqeustGetHwTargets();
		}
		// 自動調伏銃を使用した場合
		else if (this.isUseJiisiki == true) {
			var target = GameDataManager.instance.useJiisikiTargetMatsuData;
			// The appear animation plays at the target position, and only its callback enables
			// requests and sends the fetches.
			helloWalkMapUi.PlayAppear(target.lat, target.lng, target.matsu_id, () => {
				this.isRequestable = true;
				this.RequestGetDispatchMatsus();
				this.ReqeustGetHwTargets();
				});
			this.SetPosition(target.lat, target.lng);
		}
		// Cleared whichever branch ran, so both flags act once per scene entry.
		GameDataManager.instance.isUseJiisiki = false;
		GameDataManager.instance.useItemID = 0;
	}

	void Update()
	{
		// 時間更新
		targetMgr.UpdataTarget();
		// Timers advance before the refetch check in the same frame.
		hakenMgr.UpdateTimer();

		// ターゲット取得リクエスト判定
		CheckTargetRequest();
	}

	void LateUpdate()
	{
		// ズーム変更時のみ
		if (this.isChangeLocation == true) {
			// Rebuilding waits for LateUpdate so that it uses the frame's final position and zoom,
			// after all callbacks have run.
			UpdateGuideMarkerOnZoomChange();
			UpdateRangeMarkerOnZoomChange();

			this.isChangeLocation = false;
		}
	}

	/// <summary>
	/// 派遣コマンドを選択して帰ってきた場合
	/// </summary>
	/// <returns>True:選択して帰ってきた</returns>
	private bool CheckDispatchRequest()
	{
		// 派遣コマンド選択で帰ってきた場合
		if (GameDataManager.instance.isDispatch == true) {
			// isDispatch is cleared at once so the return is handled only once; selectedId comes
			// back from the static kept before leaving.
			GameDataManager.instance.isDispatch = false;
			selectedId = HelloWalkManager.KeepSelectId;
			// -1, the value GoToCharaSelect stores before leaving, means no character id was set,
			// and the screen loads normally.
			if (GameDataManager.instance.dispatchMatsuID == -1) {
				return false;
			}
			int matsu_id = GameDataManager.instance.dispatchMatsuID;
			// 仕様変更により戻ってきたときはすぐに派遣出発
			GameDataManager.instance.dispatchMatsuID = -1;
			// The default start is the kept map centre. On a device it must be the current GPS
			// fix; without a running GPS the error dialog is shown and no request is sent.
			double lat = HelloWalkManager.KeepLat;
			double lng = HelloWalkManager.KeepLng;
			// 端末の場合はGPS情報を使って出発する
			if (Application.isMobilePlatform) {
				if (GpsManager.instance.isRunning == true) {
					GpsData data = GpsManager.instance.GetLastData();
					lat = data.latitude;
					lng = data.longitude;
				} else {
					SystemDialogError dialog = CommonObject.instance.CreateSystemDialogError();
					dialog.SetText("GPSの情報を取得する事が\nできませんでした\n\n電波の状況が悪いか\nGPSの機能がOFFに\nなっている可能性が\nあります\n\nGPSの状況をご確認の上\n電波状況の良い場所へ\n移動してください");
					dialog.Open();
					return false;
				}
			}

			// 派遣エリア内かを判定する
			if (!MasterDataManager.instance.CheckInsideHellowalkArea(lat, lng)) {
				// A start outside the area is moved to the centre of the nearest area; when there
				// is no nearest area, the request is refused with a dialog.
				var nearHwArea = MasterDataManager.instance.GetNearHellowalkArea(lat, lng);
				if (nearHwArea == null) {
					var dialog = CommonObject.instance.CreateSystemDialogError();
					dialog.SetText("現在の場所では設定できません");
					dialog.Open();
					return false;
				}
				lat = nearHwArea.clat;
				lng = nearHwArea.clng;
			}
		
			// 派遣データのセットからトップに戻る
			SetPosition(lat, lng);
			// The map centres on the start and the set request is sent; returning true keeps Start
			// from fetching yet.
			RequestSetDispatchMatsu(matsu_id, HelloWalkManager.KeepSelectId, lat, lng);
			return true;
		}
		return false;
	}

	/// <summary>
	/// ターゲット取得判定
	/// </summary>
	private void CheckTargetRequest()
	{
		// Debounce for refetching: nothing happens while the countdown is 0 or below. Each frame
		// subtracts deltaTime; when it crosses 0 both lists are fetched, unless a target request
		// is still pending, which adds another 1.5 s. Example: a pan at t=0 and another at t=1.0
		// reset the countdown, so the fetch happens near t=2.5.
		if (this.targetRequestWait <= 0f) {
			return;
		}
		// 少量消化
		this.targetRequestWait -= Time.deltaTime;
		// 消化しきっていない
		if (this.targetRequestWait > 0f) {
			return;
		}
		// リクエスト中などは待ち時間追加
		if (this.isRequestingGetHwTargets == true) {
			this.targetRequestWait = TargetRequestWaitInterval;
			return; 
		}
		this.RequestGetDispatchMatsus();
		this.ReqeustGetHwTargets();
	}

	public void OnChangeZoom()
	{
		// Zoom is clamped to 6..16 before the slider is synced, so the slider never shows an
		// out-of-range value.
		if (api.zoom < MinZoom) api.zoom = MinZoom;
		if (api.zoom > MaxZoom) api.zoom = MaxZoom;
		SetZoomSliderValue(api.zoom);
		this.AdjustPosition();
		SetMarkerScale();

		this.isChangeLocation = true;

		// Every zoom change restarts the refetch countdown.
		this.targetRequestWait = TargetRequestWaitInterval;
	}

	public void OnChangePosition()
	{
		this.AdjustPosition();
		this.isChangeLocation = true;

		this.targetRequestWait = TargetRequestWaitInterval;
	}

	/// <summary>
	/// Clamps the centre into the Min/Max box, each axis on its own, and calls SetPosition only if
	/// something changed; it returns whether it did. Example: centre longitude 155.0, latitude 30.0
	/// becomes 150.917, 30.0.
	/// </summary>
	private bool AdjustPosition()
	{
		double lng, lat;
		api.GetPosition(out lng, out lat);

		var isChanged = false;

		if (lng > MaxLng) {
			lng = MaxLng;
			isChanged = true;
		} else
		if (lng < MinLng) {
			lng = MinLng;
			isChanged = true;
		}

		if (lat > MaxLat) {
			lat = MaxLat;
			isChanged = true;
		} else
		if (lat < MinLat) {
			lat = MinLat;
			isChanged = true;
		}

		if (isChanged == true) {
			api.SetPosition(lng, lat);
			return true;
		}
		return false;
	}

	public void SetPosition(double lat, double lng)
	{
		// Takes latitude first and swaps to the map's longitude-first order.
		api.SetPosition(lng, lat);
	}

	public void SetZoom(int z, bool updateSlider = false)
	{
		api.zoom = z;	
		SetMarkerScale();	
	}

	public void OnClickMap()
	{
		double lat, lng;
		// GetCoords reports whether the click hit the map and writes longitude first.
		var click = ctrBase.GetCoords(out lng, out lat);

		// マップクリック時
		if (click == true) {
			// Only Move phase turns a click into a destination; the start is the selected entry's
			// current position.
			if (phase != ePhase.Move) {
				return;
			}

			int no = SelectedId;
			var info = hakenMgr.GetInfo(no);
			if (info == null) {
				return;
			}
			var startLat = info.latitude;
			var startLng = info.longitude;

			// 派遣エリア内かを判定する
			if (!MasterDataManager.instance.CheckInsideHellowalkArea(startLat, startLng)) {
				// As in CheckDispatchRequest, a start outside the area snaps to the nearest area's
				// centre; with no nearest area the click is ignored.
				var nearHwArea = MasterDataManager.instance.GetNearHellowalkArea(startLat, startLng);
				if (nearHwArea == null) {
					return;
				}
				startLat = nearHwArea.clat;
				startLng = nearHwArea.clng;
			}

			// 派遣エリア外かを判定する
			bool ret = MasterDataManager.instance.CheckInsideHellowalkArea(lat, lng);
			if (ret == false) {
				var dialog = CommonObject.instance.CreateSystemDialogOk();
				dialog.SetText("その場所は目的地に指定できません");
				dialog.Open();
				return;
			}

			AudioManager.instance.PlaySe(SeId.HELLOWALK_SELECT_POS);
			RequestStartDispatchMatsu(no, startLat, startLng, lat, lng);
		}
	}

	/// <summary>
	/// Updates the markers after a dispatch start. On the entry's first start (goalMarkerId -1) it
	/// creates the goal marker, schedules the guide for 0.5 s later, and refreshes the button and
	/// marker icon. On later starts it moves the existing goal marker, replays its flag as In, and
	/// hides the guide line until delayGuideChange rebuilds it 0.5 s later.
	/// </summary>
	public void UpdateDispatchMatsu(int id)
	{	// 結果からデータを取得
		HakenManager.HakenInfo hinfo = hakenMgr.GetInfo(id);
		if (hinfo == null) {
			return;
		}

		// 初回
		if (hinfo.goalMarkerId == -1) {
			SoltazoMarker gm = new SoltazoMarker(hinfo.goalLat, hinfo.goalLng, SoltazoMarker.eType.Goal, id, this.markerPrefab);
			this.goalMarkerList.Add(gm);
			hinfo.goalMarkerId = gm.UniqueId;

			// Guide creation waits 0.5 s; the distance text and the finish tutorial follow in that
			// coroutine.
			StartCoroutine(delayGuideSet(id));

			this.ChangeHakenButtonState(id);
			this.ChangeHakenButtonSelect(id);
			this.ChangeHakenMarkerIcon(id);
		} else {
			var goalMarker = this.searchSoltazoMarker(hinfo.goalMarkerId);
			goalMarker.GetMarker().SetPosition(hinfo.goalLng, hinfo.goalLat);
			int goalId = hinfo.goalMarkerId;
			// Goal and guide UI objects are found by scanning the root's direct children for the
			// matching id, stopping at the first hit.
			foreach (Transform child in this.goalMarkerRoot) {
				FlagControl gside = child.GetComponent<FlagControl>();
				if (goalId == gside.goalMarkerId) {
					gside.SetState(FlagControl.State.In);
					break;
				}
			}

			int guideId = hinfo.guideMarkerId;
			foreach (Transform child in this.guideMarkerRoot) {
				GuideControl gide = child.GetComponent<GuideControl>();
				if (guideId == gide.guideMarkerId) {
					child.gameObject.SetActive(false);
					StartCoroutine(delayGuideChange(id, child, hinfo.startLat, hinfo.startLng, hinfo.goalLat, hinfo.goalLng));
					break;
				}
			}
		}
	}

	private IEnumerator delayGuideSet(int id)
	{
		yield return new WaitForSeconds(0.5f);
		// The entry is read again after the wait; if it is gone, nothing is created.
		HakenManager.HakenInfo hinfo = hakenMgr.GetInfo(id);
		if (hinfo != null) {
			SoltazoMarker gm = new SoltazoMarker(hinfo.startLat, hinfo.startLng, SoltazoMarker.eType.Guide, id, this.markerPrefab);
			guideMarkerList.Add(gm);
			hinfo.guideMarkerId = gm.UniqueId;
			this.ChangeHakenButtonDistance(id);
			this.PlayFinishTutorial();
		}
	}

	private IEnumerator delayGuideChange(int id, Transform trns, double st_lat, double st_lng, double gl_lat, double gl_lng)
	{
		HakenManager.HakenInfo hinfo = hakenMgr.GetInfo(id);
		if (hinfo == null) {
			yield break;
		}
		
		// The 3D guide marker moves to the new start immediately while its UI stays hidden. After
		// 0.5 s the UI gets the new start and goal, is set up and shown, and the distance text is
		// refreshed.
		var mark = this.searchSoltazoMarker(hinfo.guideMarkerId);
		mark.GetMarker().SetPosition(st_lng, st_lat);
		yield return new WaitForSeconds(0.5f);
		GuideControl gcont = trns.GetComponent<GuideControl>();
		gcont.SetStart(st_lat, st_lng);
		gcont.SetGoal(gl_lat, gl_lng);
		gcont.SetUp();
		trns.gameObject.SetActive(true);
		this.ChangeHakenButtonDistance(id);
	}

	public void GoToCharaSelect(int no)
	{
		// CheckDispatchRequest reads these when this scene loads again: isDispatch marks the
		// return, and dispatchMatsuID -1 means nothing chosen until another id is stored.
		GameDataManager.instance.isDispatch = true;
		GameDataManager.instance.dispatchMatsuID = -1;

		HelloWalkManager.KeepSelectId = no;
		HakenManager.HakenInfo info = hakenMgr.GetInfo(no);
		if (info != null) {
			// Missing info leaves the previous KeepDispatchId in place.
			HelloWalkManager.KeepDispatchId = info.dispatch_id;
		}

		ChangeScene(SceneId.CharaList);
	}

	public void GoToBattle(int targetId, int targetType)
	{
		// The battle gets the target id and type and is told to return to this scene.
		GameDataManager.instance.selectMatsuTargetId = targetId;
		GameDataManager.instance.selectMatsuTargetType = targetType;
		GameDataManager.instance.nextSceneIdBattle = SceneId.HelloWalk;
		ChangeScene(SceneId.Battle);
	}

	public void GoToShop()
	{
		GameDataManager.instance.nextSceneIdShop = SceneId.HelloWalk;
		ChangeScene(SceneId.Shop);
	}

	public void ChangeScene(SceneId sceneId)
	{
		// Order matters. Requests are disabled and isExitHw set before cancelling, so any response
		// that still arrives is ignored. The view is saved to the statics before the fade, and the
		// scene loads in the fade's completion callback.
		this.isRequestable = false;
		this.isExitHw = true;
		// レスポンスを破棄
		this.CancelResponseTargets();
		this.CancelResponseDispatch();
		// アイテムリストリクエストキャンセル
		this.CancelRequestShopItemData();
		this.KeepPosNow();
		FadeManager.instance.Play(FadeManager.Type.OUT, () => soltazo.SceneManager.instance.LoadScene(sceneId, false));
	}

	/// <summary>
	/// Set only by ChangeScene and checked at the top of both fetch responses.
	/// </summary>
	private bool isExitHw = false;	// 他シーンに遷移している

	/// <summary>
	/// 派遣操作フェイズ
	/// </summary>
	public enum ePhase
	{
		/// <summary>
		/// The state until Start sets Select; SetPhase only stores it, with no other effect.
		/// </summary>
		None = 0,
		Select,		// 未派遣メツカの選択
		Move,		// 移動先指示
	}
}
