using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Box opening (job 12): a box with a DTX walked far enough is opened from the item list (ops/open_dtx),
/// and the MatsuBoxAnim scene plays MatsuboxAnimController's states through MatsuboxAnimManager,
/// UIMatsuboxPochittona (the button) and UIMatsuboxExplpsion (the burst) to the matsu it held.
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

	[Fact]
	public void OpenedBoxPlaysItsSceneAndShowsTheMatsuInside()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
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
	}
}
