using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Box opening: a box with a DTX walked far enough is opened from the item list (ops/open_dtx),
/// and the MatsuBoxAnim scene plays MatsuboxAnimController's states through MatsuboxAnimManager,
/// UIMatsuboxPochittona (the button) and UIMatsuboxExplpsion (the burst) to the matsu it held. The result
/// scenes (a capture's, the box's) release the matsu's prefab and background when left.
/// </summary>
[Collection("Server")]
public class MatsuboxTests
{
	public MatsuboxTests(GameServerFixture server)
	{
	}

	static T Send<T>(string api, ReqBase req) where T : ResBase
	{
		T answer = null;
		NetworkManager.instance.Request<T>(api, req, (result, error, res) => answer = res);
		Assert.True(GameRun.Until(() => answer != null));
		return answer;
	}

	/// <summary>What ResourceUtility holds, the loads counted by folder and asset (its manager lives for the whole run).</summary>
	static Dictionary<string, int> Held()
	{
		return GameRun.Field<Dictionary<string, ResourceManager.ResourceData>>(ResourceManager.instance, "m_ResourceDataTable").ToDictionary(e => e.Key, e => e.Value.m_ReferencedCount);
	}

	/// <summary>The result scene's matsu prefab and detail background are held as often as before it.</summary>
	static void AssertReleased(Dictionary<string, int> before, OwnMatsuData own)
	{
		Dictionary<string, int> now = Held();
		foreach (string key in new[] { Path.Combine(ResourceUtility.GetMatsuAssetBundleName(own.matsu_id), ResourceUtility.GetMatsuPrefabLAssetName(own.matsu_id, false)),
			Path.Combine(ResourceUtility.CHARA_DETAIL_BG_PREFAB_PATH, ResourceUtility.GetMatsuDetailBgAssetName((MatsuType)own.matsuData.type, own.matsuData.rarity)) })
		{
			Assert.Equal(before.GetValueOrDefault(key), now.GetValueOrDefault(key));
		}
	}

	[Fact]
	public void OpenedBoxPlaysItsSceneAndShowsTheMatsuInsideAndEachResultReleasesItsMatsu()
	{
		// A new player's tutorial capture first: its result scene, left for the map, keeps nothing of the matsu.
		Dictionary<string, int> before = Held();
		AssertReleased(before, BattleTests.TutorialBattle());
		// The new player's box holds the DTX and has been walked its distance (2000 m for box 1).
		OwnMboxData box = GameDataManager.instance.GetOwnMboxList()[0];
		ReqOpsSetDtx set = new ReqOpsSetDtx();
		set.own_dtx_id = GameDataManager.instance.GetOwnDtxList()[0].id;
		set.own_mbox_id = box.id;
		// As the item list's DTX window keeps it.
		GameDataManager.instance.SetOwnDtxData(Send<ResOpsSetDtx>("ops/set_dtx", set).own_dtx);
		ReqGpsinfoUpdate walk = new ReqGpsinfoUpdate();
		walk.own_dtx_dist = 2000;
		walk.dispatch_matsu_dists = new System.Collections.Generic.List<DispatchMatsuDistData>();
		Send<ResGpsinfoUpdate>("gpsinfo/update", walk);

		GameDataManager.instance.startItemListType = ItemListType.MBox;
		soltazo.SceneManager.instance.LoadScene(SceneId.ItemList);
		MatsuBoxListNode node = null;
		Assert.True(GameRun.Until(() => (node = System.Array.Find(Object.FindObjectsOfType<MatsuBoxListNode>(), n => n.name.EndsWith("(Clone)") && n.DtxData != null)) != null));
		GameRun.Field<Button>(node, "m_OpenLockTapArea").onClick.Invoke();

		Assert.True(GameRun.UntilScene(SceneId.MatsuBoxAnim));
		OwnMatsuData matsu = GameDataManager.instance.GetOwnMatsuData(GameDataManager.instance.openLockGetOwnMatusId);
		Assert.NotNull(matsu);
		Assert.Null(GameDataManager.instance.GetOwnMboxList().Find(m => m.id == box.id));

		// The button, then the burst, then the result that a tap turns into the matsu's status.
		MatsuboxAnimManager anim = Object.FindObjectOfType<MatsuboxAnimManager>();
		UIMatsuboxPochittona button = GameRun.Field<UIMatsuboxPochittona>(anim, "m_BtnWin");
		Assert.True(GameRun.Until(() => "MboxAnim" == GameRun.Field<object>(Object.FindObjectOfType<MatsuboxAnimController>(), "m_CurrState").ToString()));
		// The burst shows one kind of DTX, the one opened.
		UIMatsuboxExplpsion burst = GameRun.Field<UIMatsuboxExplpsion>(anim, "m_ExplpsionWin");
		Assert.NotEqual(GameRun.Field<GameObject>(burst, "m_DtxMassProduction").activeSelf, GameRun.Field<GameObject>(burst, "m_DtxOriginal").activeSelf);
		GameRun.Field<Button>(button, "m_OpenLockBtn").onClick.Invoke();
		MatsuboxAnimController controller = Object.FindObjectOfType<MatsuboxAnimController>();
		Assert.True(GameRun.Until(() => "ResultAnim" == GameRun.Field<object>(controller, "m_CurrState").ToString()));
		Assert.False(GameRun.Field<GameObject>(button, "m_OpenLockBtnWin").activeSelf);
		Input.SetMouseButton(0, true);
		Assert.True(GameRun.Until(() => "CharaStatus" == GameRun.Field<object>(controller, "m_CurrState").ToString()));
		Input.SetMouseButton(0, false);

		// Back: the presents it gave, then the item list's box page again.
		Object.FindObjectOfType<UIPlaceUiBattleResult>().backButton.onClick.Invoke();
		GameRun.Opened<ItemGetWindow>().OnPushClose();
		Assert.True(GameRun.UntilScene(SceneId.ItemList));
		Assert.Equal(ItemListType.MBox, GameDataManager.instance.startItemListType);
		AssertReleased(before, matsu);
	}
}
