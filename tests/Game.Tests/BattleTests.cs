using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Janken battle (job 7) and the battle result (job 8): a matsu target from the Ops map opens the Battle
/// scene, where the managers deal, the AI picks its card and a turn is judged; the item window (shop
/// lists and buys), the rescue cards, the continue windows, the battle return data saved and read back;
/// the result scene. The first commit holds no script that runs the battle's turns (the scene's main),
/// so the tests make the calls that script would make, on the scene's own managers.
/// </summary>
[Collection("Server")]
public class BattleTests
{
	static void Set(object target, string name, object value)
	{
		for (System.Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
		throw new System.MissingFieldException(name);
	}

	/// <summary>What the scene file holds: six cards (Soltazo, then User: left, right, battle slot), the user's side; then the managers set up.</summary>
	static BattleManager SetUpBattleScene()
	{
		BattleManager battle = BattleManager.instance;
		Set(battle.playerUser, "m_PlayerType", BattlePlayer.PlayerType.User);
		UIPlaceUiBattle place = BattleUIManager.instance.uiPlaceUiBattle;
		BattleCard[] cards = place.cards.Take(6).ToArray();
		for (int i = 0; i < cards.Length; i++)
		{
			Set(cards[i], "m_PlayerType", i < 3 ? BattlePlayer.PlayerType.Soltazo : BattlePlayer.PlayerType.User);
			Set(cards[i], "m_CardPos", (BattleCardManager.CardPos)(i % 3));
		}
		Set(place, "m_Cards", cards);
		BattleCardManager.instance.Initialize();
		battle.Initialize();
		return battle;
	}

	/// <summary>The Battle scene's roots alone (no server), with the audio manager that dealing plays on.</summary>
	static BattleManager OfflineBattleScene()
	{
		Host.Reset();
		Host.unpaced = true;
		Host.RegisterScene(907, typeof(AudioManager), typeof(BattleCardManager), typeof(BattleUIManager), typeof(BattleManager));
		Host.LoadScene(907);
		return SetUpBattleScene();
	}

	static BattleManager EnterBattleFromOps()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		MatsuObject matsu = null;
		Assert.True(GameRun.Until(() => (matsu = Object.FindObjectOfType<MatsuObject>()) != null, 20f));
		// What MatsuObject.OnTouch does once the tap animation ends.
		GameDataManager.instance.selectMatsuTargetId = matsu.objectId;
		GameDataManager.instance.selectMatsuTargetType = matsu.targetType;
		OpsManager.instance.GotoBattle(matsu.transform);
		Assert.True(GameRun.UntilScene(SceneId.Battle, 20f));
		Assert.Equal(SceneId.Ops, GameDataManager.instance.nextSceneIdBattle);
		BattleManager battle = SetUpBattleScene();
		BattleUIManager.instance.Initialize();
		return battle;
	}

	static BattleCard Card(BattlePlayer.PlayerType side, BattleCardManager.CardPos pos)
	{
		return BattleCardManager.instance.GetCard(side, pos);
	}

	[Fact]
	public void MatsuFromTheOpsMapOpensTheBattleWhereATurnIsDealtJudgedAndSavedForReturn()
	{
		BattleManager battle = EnterBattleFromOps();
		GameDataManager data = GameDataManager.instance;
		BattlePlayer user = battle.playerUser;
		user.AddCard(data.cardNumG, data.cardNumC, data.cardNumP, true);
		Assert.Equal(15, user.restCardCount);

		battle.OnStartTurn();
		BattleCardManager.instance.OnStartTurn();
		battle.GiveOutCard(battle.playerSoltazo, false);
		battle.GiveOutCard(user, true);
		Assert.Equal(2, user.handCount);
		Assert.Equal(13, user.restCardCount);
		UIPlaceUiBattle place = BattleUIManager.instance.uiPlaceUiBattle;
		Assert.Equal("x" + user.GetCardCount(BattleCardManager.CardType.Rock), place.cardGuText.text);
		Assert.Equal("x" + user.GetCardCount(BattleCardManager.CardType.Paper), place.cardPaText.text);
		// The dealt cards turn face up once they reach the hand.
		Assert.True(GameRun.Until(() => Card(BattlePlayer.PlayerType.User, BattleCardManager.CardPos.Right).isFrontSide, 5f));

		battle.UseCardFrontSide(BattlePlayer.PlayerType.Soltazo, false);
		battle.CalcCardPoint();
		BattleCard ai = battle.playerSoltazo.GetStrongestCard();
		BattleCard mine = Card(BattlePlayer.PlayerType.User, BattleCardManager.CardPos.Left);
		mine.SelectMe();
		BattleInfo info = battle.battleInfo;
		info.RefBattleJudgment(battle.GetJudgmentResult(mine.cardType, ai.cardType));
		info.AddUseCard(mine.cardType);
		battle.OnEndTurn();
		Assert.Equal(1, info.turnNum);
		Assert.Equal(1, info.winNum + info.loseNum + info.drawNum);
		Assert.Equal(1, info.useCardNums[(int)mine.cardType]);

		// The battle in progress, saved on the device and read back into a new battle's info.
		BattleReturnData saved = new BattleReturnData { version = CommonDefaines.BATTLE_RETURN_DATA_VERSION, isReceiveStart = true, battleId = 7,
			matsuId = 10001, winNum = info.winNum, loseNum = info.loseNum, drawNum = info.drawNum, turnNum = info.turnNum, maxLifePt = 3,
			resLifePt = 2, rescuePrice = 100, rescueItems = new List<RescueItem> { new RescueItem { item_id = 101, num = 3 } },
			useItemIds = new List<int>(), useCardGu = info.useCardNums[0], useCardChoki = info.useCardNums[1], useCardPa = info.useCardNums[2] };
		Assert.True(data.SaveBattleReturnData(saved));
		Assert.True(data.IsBattleReturn());
		BattleInfo back = new BattleInfo();
		back.SetBattleReturnData(data.battleReturnData);
		Assert.Equal(new[] { 7, info.winNum, info.loseNum, info.drawNum, 1, 3, 2, 100 },
			new[] { back.battleId, back.winNum, back.loseNum, back.drawNum, back.turnNum, back.maxLifePt, back.resLifePt, back.rescuePrice });
		Assert.Equal(10001, back.matsuData.id);
		Assert.Equal(3, back.rescueItems[0].num);
		Assert.Equal(info.useCardNums, back.useCardNums);

		// Data of another format version is dropped, from the device too.
		data.ClearBattleReturnData();
		saved.version = CommonDefaines.BATTLE_RETURN_DATA_VERSION + 1;
		data.SaveBattleReturnData(saved);
		Assert.False(data.IsBattleReturn());
		Assert.Null(data.GetBattleReturnData());
	}

	[Fact]
	public void ItemWindowListsTheShopsJankenItemsBuysOneWithCoinsAndUsesIt()
	{
		EnterBattleFromOps();
		GameDataManager data = GameDataManager.instance;
		int used = 0;
		BattleUIManager.instance.OpenItemListWindow(id => used = id);
		UIBattleItemUseWindow window = GameRun.Field<UIBattleItemUseWindow>(BattleUIManager.instance, "m_ItemListWindow");
		List<ItemListNode> nodes = GameRun.Field<List<ItemListNode>>(window, "m_ItemDataList");
		// None owned: each janken item the shop sells is listed with 0, by item id.
		Assert.True(GameRun.Until(() => nodes.Count == 3, 10f));
		Assert.Equal(new[] { 104, 105, 106 }, nodes.Select(n => n.ItemData.item_id));
		Assert.All(nodes, n => Assert.Equal(0, n.ItemData.num));

		GameRun.Field<Button>(nodes[0], "m_IconBtn").onClick.Invoke();
		GameRun.Press<ShopBuyWindow>("m_OKBtn");
		GameRun.Press<ShopConfirmWindow>("m_CloseBtn");
		GameRun.Press<ItemUseWindow>("m_OKBtn");
		Assert.True(GameRun.Until(() => used != 0, 10f));
		Assert.Equal(CommonDefaines.ITEM_ID_TOTOKO_CARD, used);
		Assert.Equal(280, data.coin);
		Assert.Equal(1, data.GetOwnItemData(CommonDefaines.ITEM_ID_TOTOKO_CARD).num);
		// Used in this battle: the list shows it spent.
		Assert.Equal(0, nodes[0].ItemData.num);
	}

	[Fact]
	public void RescueBuysCardsIntoTheDeckAndTheContinueWindowsAnswerTheirButtons()
	{
		BattleManager battle = EnterBattleFromOps();
		GameDataManager data = GameDataManager.instance;
		bool cancelled = false, closed = false;
		BattleUIManager.instance.OpenUsedUpCardWindow(() => cancelled = true, () => closed = true);
		GameRun.Press<UIBattleUsedUpCardWindow>("m_OKBtn");
		Assert.True(GameRun.Until(() => battle.playerUser.restCardCount == 9, 10f));
		Assert.Equal(3, battle.playerUser.GetCardCount(BattleCardManager.CardType.Scissors));
		Assert.Equal("x3", BattleUIManager.instance.uiPlaceUiBattle.cardChokiText.text);
		Assert.Equal(200, data.coin);
		Assert.Equal(8, data.cardNumG);
		Assert.True(closed);
		Assert.False(cancelled);

		// Tickets: the icon of the first held ticket goes out, then the window closes.
		bool ok = false, cancel = false, done = false;
		BattleUIManager.instance.OpenTicketContinueWindow(2, () => ok = true, () => cancel = true);
		UiBattleContinueWindowT tickets = GameRun.Opened<UiBattleContinueWindowT>();
		List<BattleContinueTicketIcon> icons = GameRun.Field<List<BattleContinueTicketIcon>>(tickets, "m_CreateIconList");
		Assert.Equal(new[] { false, true, true }, icons.Select(i => GameRun.Field<GameObject>(i, "m_TicketIcon").activeSelf));
		GameRun.Field<Button>(tickets, "m_OKBtn").onClick.Invoke();
		Assert.True(ok);
		BattleUIManager.instance.SetContinueWindowCloseAction(() => done = true);
		BattleUIManager.instance.CloseContinueWindow(true);
		Assert.True(GameRun.Until(() => done, 5f));
		Assert.Equal(Animator.StringToHash("Out"), GameRun.Field<Animator>(icons[1], "m_TicketAnim").lastTrigger);

		// Coins: the price and the coins held; cancel closes it.
		ok = false;
		done = false;
		BattleUIManager.instance.OpenCoinContinueWindow(data.coin, 150, () => ok = true, () => cancel = true);
		UiBattleContinueWindowC coins = GameRun.Opened<UiBattleContinueWindowC>();
		Assert.Equal("150", GameRun.Field<Text>(coins, "m_Price").text);
		Assert.Equal("200", GameRun.Field<TMPro.TextMeshProUGUI>(coins, "m_HaveCoinNum").text);
		BattleUIManager.instance.SetContinueWindowCloseAction(() => done = true);
		GameRun.Field<Button>(coins, "m_CancelBtn").onClick.Invoke();
		Assert.True(GameRun.Until(() => done, 5f));
		Assert.True(cancel);
		Assert.False(ok);
	}

	[Fact]
	public void BattleResultShowsTheCapturedMatsuThenItsStatusAndGoesBackToTheBattlesScene()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		GameDataManager data = GameDataManager.instance;
		OwnMatsuData own = data.GetOwnMatsuList()[0];
		data.captureOwnMatsuId = own.id;
		// Boot (no scene stored) goes back to Ops.
		data.nextSceneIdBattle = SceneId.Boot;
		soltazo.SceneManager.instance.LoadScene(SceneId.BattleResult);
		Assert.True(GameRun.UntilScene(SceneId.BattleResult, 20f));
		BattleResultMain main = Object.FindObjectOfType<BattleResultMain>();
		Assert.True(GameRun.Until(() => GameRun.Field<BattleResultMain.State>(main, "m_CurrState") == BattleResultMain.State.ResultAnim, 10f));
		UIPlaceUiBattleResult place = GameRun.Field<UIPlaceUiBattleResult>(BattleResultUIManager.instance, "m_UiPlaceUiBattleResult");
		// Rank 1 is a first capture; the plate of the matsu's rarity shows its names.
		Assert.True(place.newObject.activeSelf);
		Assert.True(place.starNameBase.parent.activeSelf);
		Assert.False(place.mobNameBase.parent.activeSelf);
		Assert.Equal(own.matsuData.GetMainName(), place.starNameBase.textUnder.text);

		Input.SetMouseButton(0, true);
		try
		{
			Assert.True(GameRun.Until(() => GameRun.Field<BattleResultMain.State>(main, "m_CurrState") == BattleResultMain.State.CharaStatus, 10f));
		}
		finally
		{
			Input.SetMouseButton(0, false);
		}
		Assert.NotNull(GameRun.Field<CharaStatus>(BattleResultUIManager.instance, "m_CharaStatus"));
		place.backButton.onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 20f));
	}

	[Fact]
	public void JankenJudgmentAndCardPointsDecideTheAIsCard()
	{
		BattleManager battle = OfflineBattleScene();
		BattleCardManager.CardType rock = BattleCardManager.CardType.Rock, scissors = BattleCardManager.CardType.Scissors, paper = BattleCardManager.CardType.Paper;
		foreach (BattleCardManager.CardType a in new[] { rock, scissors, paper })
		{
			Assert.Equal(BattleManager.Judgment.Draw, battle.GetJudgmentResult(a, a));
		}
		Assert.Equal(new[] { BattleManager.Judgment.Win, BattleManager.Judgment.Win, BattleManager.Judgment.Win },
			new[] { battle.GetJudgmentResult(rock, scissors), battle.GetJudgmentResult(scissors, paper), battle.GetJudgmentResult(paper, rock) });
		Assert.Equal(new[] { BattleManager.Judgment.Lose, BattleManager.Judgment.Lose, BattleManager.Judgment.Lose },
			new[] { battle.GetJudgmentResult(scissors, rock), battle.GetJudgmentResult(paper, scissors), battle.GetJudgmentResult(rock, paper) });

		// The AI holds rock and paper against the user's face-up scissors and scissors: rock scores 4,
		// paper 0, so rock is its strongest card every time.
		battle.playerSoltazo.AddCardRange(new List<int> { (int)rock, (int)paper });
		battle.playerUser.AddCardRange(new List<int> { (int)scissors, (int)scissors });
		battle.GiveOutCard(battle.playerSoltazo, false);
		battle.GiveOutCard(battle.playerUser, false);
		battle.UseCardFrontSide(BattlePlayer.PlayerType.User, false);
		battle.CalcCardPoint();
		Assert.Equal(4, Card(BattlePlayer.PlayerType.Soltazo, BattleCardManager.CardPos.Left).cardPoint);
		Assert.Equal(0, Card(BattlePlayer.PlayerType.Soltazo, BattleCardManager.CardPos.Right).cardPoint);
		for (int i = 0; i < 20; i++)
		{
			Assert.Equal(rock, battle.playerSoltazo.GetStrongestCard().cardType);
		}
		// Face-down cards of the other side score nothing.
		battle.UseCardBackSide(BattlePlayer.PlayerType.User, false);
		battle.CalcCardPoint();
		Assert.Equal(0, Card(BattlePlayer.PlayerType.Soltazo, BattleCardManager.CardPos.Left).cardPoint);
	}

	[Fact]
	public void AIDrawsByItsRatesAndEscapeAndCaptureKeepTheirLimits()
	{
		BattlePlayerAI ai = OfflineBattleScene().playerSoltazo;
		ai.SetBattleRate(0, 0, 100);
		Assert.Equal(BattleCardManager.CardType.Paper, ai.GetFirstCardType());
		ai.SetBattleRate(0, 100, 0);
		Assert.Equal(BattleCardManager.CardType.Scissors, ai.GetFirstCardType());
		// A held deck comes first; drawing without one takes nothing.
		ai.InsertCard(BattleCardManager.CardType.Rock, 0);
		Assert.Equal(BattleCardManager.CardType.Rock, ai.GetFirstCardType());
		ai.RemoveFirstCardType();
		ai.RemoveFirstCardType();
		Assert.Equal(0, ai.restCardCount);

		ai.SetEscapeRate(200);
		Assert.Equal(90f, ai.GetEscapeRate(false));
		ai.CalcEscapeRateAdd(-120);
		Assert.Equal(0f, ai.GetEscapeRate(true));
		Assert.False(ai.IsEscape());
		ai.OnStartTurn();
		// A turn that forbids escape counts down at each turn end.
		ai.invalidEscapeTurn = 1;
		Assert.False(ai.isEnableEscape);
		ai.OnEndTurn();
		Assert.True(ai.isEnableEscape);

		ai.SetCaptureRate(150);
		Assert.Equal(90f, ai.GetCaptureRate(false));
		ai.SetCaptureRate(100, true);
		Assert.True(ai.IsCapture());
		ai.SetCaptureMultiplyNumber(0);
		Assert.False(ai.IsCapture());
	}

	[Fact]
	public void BetsNeedEnoughCardsAndTakeThemFromTheDeckAtTurnEnd()
	{
		BattleManager battle = OfflineBattleScene();
		BattlePlayer user = battle.playerUser;
		user.AddCard(BattleCardManager.CardType.Rock, 21);
		user.AddCard(BattleCardManager.CardType.Paper, 5);
		battle.GiveOutCard(user, false);
		BattleCard left = Card(BattlePlayer.PlayerType.User, BattleCardManager.CardPos.Left);
		Assert.Equal(BattleCardManager.CardType.Rock, left.cardType);
		// A first bet needs 20 cards of the type left in the deck (19 rocks are).
		Assert.False(left.IsUseBet());
		user.AddCard(BattleCardManager.CardType.Rock, 1);
		Assert.True(left.IsUseBet());

		user.betGuCount = 20;
		BattleUIManager.instance.SetCardNum(user);
		Assert.Equal("x0", BattleUIManager.instance.uiPlaceUiBattle.cardGuText.text);
		left.SelectMe();
		battle.OnEndTurn();
		Assert.Equal(0, user.GetCardCount(BattleCardManager.CardType.Rock));
		Assert.Equal(5, user.GetCardCount(BattleCardManager.CardType.Paper));
		Assert.False(user.isBet);
	}
}
