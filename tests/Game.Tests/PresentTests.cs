using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Present box: reached from the profile; present/list, one present received, all received,
/// presents that do not fit in the item box, a present gone from the server; back to the profile.
/// </summary>
[Collection("Server")]
public class PresentTests : System.IDisposable
{
	public void Dispose()
	{
		ItemTests.Settle();
	}

	/// <summary>From the Ops map to the profile and its present button.</summary>
	static PresentBoxManager OpenBox(int count)
	{
		OptionTests.ToProfile();
		Object.FindObjectOfType<UiProfile>().OnClickPresent();
		Assert.True(GameRun.UntilScene(SceneId.PresentBox));
		PresentBoxManager box = Object.FindObjectOfType<PresentBoxManager>();
		Assert.True(GameRun.Until(() => Nodes().Count == count));
		ItemTests.FadedIn();
		return box;
	}

	/// <summary>The rows shown, by the item each one holds.</summary>
	static List<PresentBoxNode> Nodes()
	{
		return new List<PresentBoxNode>(System.Array.FindAll(Object.FindObjectsOfType<PresentBoxNode>(), n => n.name.EndsWith("(Clone)")));
	}

	static string Count(PresentBoxManager box)
	{
		return GameRun.Field<TMPro.TextMeshProUGUI>(box, "m_PresentCount").text;
	}

	/// <summary>Waits for a dialog, reads its text and presses OK.</summary>
	static string DialogText()
	{
		SystemDialogOk dialog = GameRun.Opened<SystemDialogOk>();
		string text = GameRun.Field<Text>(dialog, "m_Text").text;
		dialog.OnOk();
		Assert.True(GameRun.Until(() => dialog == null));
		return text;
	}

	static void CloseItemGet(string message)
	{
		ItemGetWindow got = GameRun.Opened<ItemGetWindow>();
		Assert.Equal(message, GameRun.Field<Text>(got, "m_MessageText").text);
		got.OnPushClose();
		Assert.True(GameRun.Until(() => got == null));
	}

	[Fact]
	public void OnePresentAndThenAllAreReceivedAndTheBackButtonReturnsToTheProfile()
	{
		GameRun.RegisterNewPlayer();
		PresentBoxManager box = OpenBox(3);
		Assert.Equal("3", Count(box));
		PresentBoxNode coin = Nodes().Find(n => n.PresentData.item_id == CommonDefaines.ITEM_ID_COIN);
		Assert.Equal("コイン", GameRun.Field<Text>(coin, "m_PresentName").text);
		Assert.Equal("x100", GameRun.Field<Text>(coin, "m_PresentNum").text);
		// The present carries no message of its own: the master message of its message_id.
		Assert.Equal("ようこそ！はじめてのプレゼントです", GameRun.Field<Text>(coin, "m_PresentExplanation").text);

		int coins = GameDataManager.instance.coin;
		int tickets = GameDataManager.instance.gachaTicketNum;
		GameRun.Field<Button>(coin, "m_ReceiveBtn").onClick.Invoke();
		CloseItemGet("以下のプレゼントを受け取りました");
		Assert.Equal(coins + 100, GameDataManager.instance.coin);
		Assert.Equal("2", Count(box));
		Assert.Equal(2, Nodes().Count);

		GameRun.Field<Button>(box, "m_AllReceiveBtn").onClick.Invoke();
		CloseItemGet("以下のプレゼントを受け取りました");
		Assert.Equal(tickets + 2, GameDataManager.instance.gachaTicketNum);
		Assert.Equal(2, GameDataManager.instance.GetOwnDtxList().Count);
		Assert.Equal("0", Count(box));
		Assert.True(GameRun.Until(() => Nodes().Count == 0));
		Assert.True(GameRun.Field<GameObject>(box, "m_NoNodeText").activeSelf);
		Assert.False(GameRun.Field<Button>(box, "m_AllReceiveBtn").interactable);

		GameRun.Field<Button>(box, "m_BackBtn").onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Profile));
	}

	[Fact]
	public void WhatDoesNotFitInTheItemBoxStaysAndAPresentGoneFromTheServerLeavesTheList()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		// The item box is full: the DTX does not fit, coins and tickets always do.
		GameDataManager.instance.maxOwnItemNum = GameDataManager.instance.GetHaveItemNum();
		PresentBoxManager box = OpenBox(3);

		PresentBoxNode dtx = Nodes().Find(n => n.PresentData.item_id == CommonDefaines.ITEM_ID_EXT_NORMAL_DTX);
		GameRun.Field<Button>(dtx, "m_ReceiveBtn").onClick.Invoke();
		Assert.Equal("選択したプレゼントは手持ちのアイテムがいっぱいのため\n受け取ることが出来ませんでした", DialogText());

		GameRun.Field<Button>(box, "m_AllReceiveBtn").onClick.Invoke();
		CloseItemGet("以下のプレゼントを受け取りました");
		Assert.Equal("手持ちのアイテムがいっぱいのため\nいくつかのプレゼントは\n受け取ることが出来ませんでした", DialogText());
		Assert.True(GameRun.Until(() => Nodes().Count == 1));
		Assert.Equal("1", Count(box));

		// The box has room again, but the present was taken meanwhile (another device): the list drops it.
		GameDataManager.instance.maxOwnItemNum += 10;
		ReqPresentOpenPresent take = new ReqPresentOpenPresent();
		take.own_present_id = dtx.PresentData.id;
		ItemTests.Request<ResPresentOpenPresent>("present/open_present", take);
		GameRun.Field<Button>(dtx, "m_ReceiveBtn").onClick.Invoke();
		Assert.Equal("選択したプレゼントは\n受け取り期限を過ぎているため\n受け取ることができませんでした", DialogText());
		Assert.True(GameRun.Until(() => Nodes().Count == 0));
		Assert.Equal("0", Count(box));
	}

	[Fact]
	public void AllReceivedAgainAfterAPresentGoneFromTheServerTakesWhatFitsTheBox()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		PresentBoxManager box = OpenBox(3);
		// Room for the one DTX present and no more.
		System.Reflection.PropertyInfo maxDtx = typeof(MasterDataManager).GetProperty("cfgMaxOwnDtxNum");
		int max = MasterDataManager.instance.cfgMaxOwnDtxNum;
		maxDtx.SetValue(MasterDataManager.instance, GameDataManager.instance.GetHaveDtxNum() + 1);
		try
		{
			ReqPresentOpenPresent take = new ReqPresentOpenPresent();
			take.own_present_id = Nodes().Find(n => n.PresentData.item_id == CommonDefaines.ITEM_ID_COIN).PresentData.id;
			ItemTests.Request<ResPresentOpenPresent>("present/open_present", take);

			GameRun.Field<Button>(box, "m_AllReceiveBtn").onClick.Invoke();
			Assert.StartsWith("受け取り期限を過ぎている", DialogText());
			CloseItemGet("以下のプレゼントを受け取りました");
			Assert.True(GameRun.Until(() => Nodes().Count == 0));
			Assert.Equal("0", Count(box));
		}
		finally
		{
			maxDtx.SetValue(MasterDataManager.instance, max);
		}
	}
}
