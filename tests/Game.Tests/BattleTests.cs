using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Janken battle and the battle result, through the Battle scene's main (BattleMain) as
/// the start joins it: a matsu tapped on the Ops map opens the battle; each turn the player drags a card
/// onto the battle area, the AI (drawing each card alike) plays one of its two and the turn is judged;
/// a capture shows the result scene, escapes and the player's escape go back to the map; the rescue and
/// continue windows; a battle left by a restart is offered again after data setup.
/// </summary>
[Collection("Server")]
public class BattleTests
{
	public BattleTests(GameServerFixture server)
	{
	}

	static BattleCard Hand(BattleCardManager.CardPos pos)
	{
		return BattleCardManager.instance.GetCard(BattlePlayer.PlayerType.User, pos);
	}

	/// <summary>Taps a matsu shown in capture range on the map, as a touch would.</summary>
	static BattleManager TapMatsu()
	{
		MatsuObject matsu = null;
		Assert.True(GameRun.Until(() => (matsu = MapObjectManager.instance.matsuList.Find(m => m.isWithinCaptureRange)) != null, 30f));
		OpsTests.Tap(matsu);
		Assert.True(GameRun.UntilScene(SceneId.Battle, 20f));
		return BattleManager.instance;
	}

	static void TapThrough()
	{
		OpsTests.TapThrough(GameRun.Opened<Tutorial>());
	}

	static T Window<T>() where T : Component
	{
		return System.Array.Find(Object.FindObjectsOfType<T>(), w => w.name.EndsWith("(Clone)"));
	}

	/// <summary>The player's turn: the hand cards take touches.</summary>
	static bool MyTurn()
	{
		return Host.currentScene == (int)SceneId.Battle && BattleCardManager.instance != null
			&& Hand(BattleCardManager.CardPos.Left).GetComponent<EventTrigger>().enabled && !BattleCardManager.instance.IsActionCard();
	}

	/// <summary>
	/// Drags a hand card onto the battle area, as a touch would: one judged as the first wanted against the
	/// AI's card, else as any wanted; with none, presses Change while it shows and works, else plays the first.
	/// The AI plays the one of its two cards that scores 2 or more above the other against the player's
	/// face-up hand (BattleManager.GetStrongestCardPos), else either: then the card must do against both.
	/// </summary>
	static void Play(params BattleManager.Judgment[] want)
	{
		BattleManager battle = BattleManager.instance;
		BattleCard[] hand = { Hand(BattleCardManager.CardPos.Left), Hand(BattleCardManager.CardPos.Right) };
		BattleCard[] ai = BattleCardManager.instance.GetCards(BattlePlayer.PlayerType.Soltazo);
		System.Func<BattleCard, int> points = a => hand.Where(c => c.isUse && c.isFrontSide).Sum(c => (int)battle.GetJudgmentResult(a.cardType, c.cardType));
		BattleCard strongest = ai.FirstOrDefault(a => ai.All(b => b == a || points(a) >= points(b) + 2));
		ai = strongest != null ? new[] { strongest } : ai;
		System.Func<BattleManager.Judgment[], BattleCard> judged = js => hand.FirstOrDefault(c => c.isUse && ai.All(a => js.Contains(battle.GetJudgmentResult(c.cardType, a.cardType))));
		BattleCard card = judged(want.Take(1).ToArray()) ?? judged(want);
		Button change = BattleUIManager.instance.uiPlaceUiBattle.changeButton;
		if (card == null && change.interactable && change.gameObject.activeInHierarchy)
		{
			change.onClick.Invoke();
			GameRun.Until(() => BattleCardManager.instance.IsActionCard(), 2f);
			return;
		}
		card = card ?? hand.First(c => c.isUse);
		EventTrigger trigger = card.GetComponent<EventTrigger>();
		PointerEventData pointer = new PointerEventData(EventSystem.current);
		trigger.OnPointerDown(pointer);
		trigger.OnBeginDrag(pointer);
		pointer.position = System.Array.Find(Object.FindObjectsOfType<Image>(), i => i.name == "BattleArea").rectTransform.position;
		trigger.OnPointerUp(pointer);
		Assert.Same(card, BattleManager.instance.playerUser.selectCard);
		Assert.True(GameRun.Until(() => !trigger.enabled, 5f));
	}

	/// <summary>
	/// Plays turn after turn (Play) until the condition holds or the battle is left; the continue (coins)
	/// and rescue windows are answered OK while the coins pay for them, else Cancel (the battle ends).
	/// </summary>
	internal static void PlayUntil(System.Func<bool> done, params BattleManager.Judgment[] want)
	{
		System.Func<bool> over = () => done() || Host.currentScene != (int)SceneId.Battle;
		while (true)
		{
			Assert.True(GameRun.Until(() => over() || MyTurn() || Window<UiBattleContinueWindowC>() != null || Window<UIBattleUsedUpCardWindow>() != null, 30f));
			if (over())
			{
				return;
			}
			if (Window<UiBattleContinueWindowC>() != null)
			{
				GameRun.Press<UiBattleContinueWindowC>(GameDataManager.instance.coin >= 100 ? "m_OKBtn" : "m_CancelBtn");
				Assert.True(GameRun.Until(() => Window<UiBattleContinueWindowC>() == null, 10f));
			}
			else if (Window<UIBattleUsedUpCardWindow>() != null)
			{
				GameRun.Press<UIBattleUsedUpCardWindow>(GameDataManager.instance.coin >= 100 ? "m_OKBtn" : "m_CancelBtn");
				Assert.True(GameRun.Until(() => Window<UIBattleUsedUpCardWindow>() == null, 10f));
			}
			else
			{
				Play(want);
			}
		}
	}

	/// <summary>Presses the battle's escape button once it takes presses; back on the map.</summary>
	static void Escape()
	{
		Button escape = BattleUIManager.instance.uiPlaceUiBattle.escapeButton;
		Assert.True(GameRun.Until(() => escape.interactable, 20f));
		escape.onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 20f));
	}

	/// <summary>Waits for the result scene's matsu and goes back to the map.</summary>
	internal static OwnMatsuData Result()
	{
		Assert.True(GameRun.UntilScene(SceneId.BattleResult, 30f));
		BattleResultMain main = Object.FindObjectOfType<BattleResultMain>();
		Assert.True(GameRun.Until(() => GameRun.Field<BattleResultMain.State>(main, "m_CurrState") == BattleResultMain.State.ResultAnim, 10f));
		OwnMatsuData own = GameDataManager.instance.GetOwnMatsuData(GameDataManager.instance.captureOwnMatsuId);
		UIPlaceUiBattleResult place = GameRun.Field<UIPlaceUiBattleResult>(BattleResultUIManager.instance, "m_UiPlaceUiBattleResult");
		// Rank 1 is a first capture; the plate of the matsu's rarity (mob, super-mob, star) shows its names.
		Assert.Equal(own.rank == 1, place.newObject.activeSelf);
		UIPlaceUiBattleResult.NameBase plate = new[] { place.mobNameBase, place.sMobNameBase, place.starNameBase }[own.matsuData.rarity - 1];
		Assert.True(plate.parent.activeSelf);
		Assert.Equal(own.matsuData.GetMainName(), plate.textUnder.text);
		Input.SetMouseButton(0, true);
		Assert.True(GameRun.Until(() => GameRun.Field<BattleResultMain.State>(main, "m_CurrState") == BattleResultMain.State.CharaStatus, 10f));
		Input.SetMouseButton(0, false);
		place.backButton.onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 20f));
		return own;
	}

	/// <summary>
	/// A new player: the map's first-play tutorial, then the tutorial battle of a matsu tapped on the map:
	/// four turns of the tutorial decks (paper against rock, paper, scissors, rock) with the capture
	/// missed on the first and made on the fourth; back on the map the after-battle tutorial, tapped
	/// through unless it is left open.
	/// </summary>
	internal static OwnMatsuData TutorialBattle(bool tapAfterBattle = true)
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		// The player reads the first pages while the GPS position comes in.
		Assert.True(GameRun.Until(() => OpsManager.instance.isValidLocation));
		TapThrough();
		BattleManager battle = TapMatsu();
		Assert.True(battle.isTutorial);
		TutorialTurns(battle);
		OwnMatsuData own = Result();
		if (tapAfterBattle)
		{
			TapThrough();
		}
		return own;
	}

	/// <summary>
	/// The tutorial battle from its first page: four turns of the tutorial decks (paper against rock,
	/// paper, scissors, rock) with the capture missed on the first and made on the fourth.
	/// </summary>
	static void TutorialTurns(BattleManager battle)
	{
		TapThrough();
		BattleInfo info = battle.battleInfo;
		for (int turn = 1; turn <= 4; turn++)
		{
			Assert.True(GameRun.Until(MyTurn, 20f));
			Play();
			Assert.Equal(BattleCardManager.CardType.Paper, battle.playerUser.selectCard.cardType);
			Assert.True(GameRun.Until(() => info.winNum + info.loseNum + info.drawNum == turn, 20f));
			if (turn == 1)
			{
				TapThrough();
			}
		}
		Assert.Equal(new[] { 2, 1, 1 }, new[] { info.winNum, info.drawNum, info.loseNum });
	}

	/// <summary>
	/// A new player's tutorial battle, then the battle of the matsu that meet taps, played (a sure win, else a
	/// win or a draw) until the result scene loads. A battle may end without a capture (no coins left for a
	/// continue or a rescue): a new player tries again.
	/// </summary>
	internal static BattleInfo PlayToCapture(System.Func<BattleManager> meet)
	{
		BattleInfo info = null;
		for (int attempt = 0; attempt == 0 || Host.currentScene != (int)SceneId.BattleResult; attempt++)
		{
			Assert.True(attempt < 3);
			TutorialBattle();
			BattleManager battle = meet();
			Assert.False(battle.isTutorial);
			info = battle.battleInfo;
			PlayUntil(() => false, BattleManager.Judgment.Win, BattleManager.Judgment.Draw);
		}
		return info;
	}

	[Fact]
	public void NewPlayersTutorialBattleCapturesItsMatsuAndTheMapsAfterBattleTutorialFreesTheMenu()
	{
		OwnMatsuData own = TutorialBattle();
		Assert.NotNull(own);
		Assert.True(GameRun.Field<UIPlaceUiOps>(OpsUIManager.instance, "m_UiPlaceUiOps").menuButton.interactable);
		Assert.False(OpsManager.instance.isTutorialFirst);
		Assert.NotNull(GameDataManager.instance.GetTutorialData(TutorialId.Ops_First));
		Assert.False(GameDataManager.instance.IsBattleReturn());

		// The captured matsu is in the character list.
		GameRun.Field<Button>(FooterManager.instance, "m_CharaListButton").onClick.Invoke();
		Assert.Contains(CharaTests.ListShown(), i => i.matsuData.id == own.id);
	}

	[Fact]
	public void MatsuTappedOnTheMapIsPlayedTurnAfterTurnUntilItIsCaptured()
	{
		BattleInfo info = PlayToCapture(TapMatsu);
		OwnMatsuData own = Result();
		Assert.True(info.winNum >= 1);
		Assert.Equal(info.matsuData.id, own.matsu_id);
		Assert.False(GameDataManager.instance.IsBattleReturn());
	}

	[Fact]
	public void PlayerEscapesAfterADrawAndTheServerTakesTheUsedCards()
	{
		TutorialBattle();
		BattleInfo info = TapMatsu().battleInfo;
		PlayUntil(() => info.drawNum == 1, BattleManager.Judgment.Draw, BattleManager.Judgment.Lose);
		Assert.True(GameRun.Until(MyTurn, 20f));
		Assert.Equal(info.loseNum + 2, info.turnNum);
		Assert.True(GameDataManager.instance.IsBattleReturn());
		int used = info.useCardNums.Sum();
		Assert.InRange(used, 1, 15);

		Escape();
		GameDataManager data = GameDataManager.instance;
		Assert.Equal(15 - used, data.cardNumG + data.cardNumC + data.cardNumP);
		Assert.False(data.IsBattleReturn());
	}

	[Fact]
	public void EscapedMatsuComesBackForTheContinuesCoinsAndTheBattleGoesOn()
	{
		TutorialBattle();
		BattleManager battle = TapMatsu();
		GameDataManager data = GameDataManager.instance;
		// After a loss the matsu may escape.
		PlayUntil(() => Window<UiBattleContinueWindowC>() != null, BattleManager.Judgment.Lose, BattleManager.Judgment.Draw);
		UiBattleContinueWindowC window = GameRun.Opened<UiBattleContinueWindowC>();
		int coins = data.coin;
		Assert.Equal("100", GameRun.Field<Text>(window, "m_Price").text);
		Assert.Equal(coins.ToString(), GameRun.Field<TMPro.TextMeshProUGUI>(window, "m_HaveCoinNum").text);
		int turn = battle.battleInfo.turnNum;

		GameRun.Field<Button>(window, "m_OKBtn").onClick.Invoke();
		Assert.True(GameRun.Until(MyTurn, 20f));
		Assert.Equal(coins - 100, data.coin);
		Assert.Equal(turn + 1, battle.battleInfo.turnNum);
		Assert.Equal(battle.battleInfo.maxLifePt, battle.battleInfo.resLifePt);
		Escape();
	}

	[Fact]
	public void CardsUsedUpOpenTheRescueOnceWhoseOKRefillsTheDeckAndCancelEndsTheBattle()
	{
		// Changes take the cards two at a time (the server takes the used ones when the battle ends); then
		// draws, else draws or losses, until the cards run out. The last card, played without a choice, may
		// capture the matsu first: then a new player tries again.
		System.Action changes = () =>
		{
			Button change = BattleUIManager.instance.uiPlaceUiBattle.changeButton;
			while (GameRun.Until(MyTurn, 30f) && change.interactable && change.gameObject.activeInHierarchy)
			{
				change.onClick.Invoke();
				GameRun.Until(() => BattleCardManager.instance.IsActionCard(), 2f);
			}
		};
		System.Func<bool> usedUp = () =>
		{
			TapMatsu();
			changes();
			PlayUntil(() => Window<UIBattleUsedUpCardWindow>() != null, BattleManager.Judgment.Draw, BattleManager.Judgment.Lose);
			return Window<UIBattleUsedUpCardWindow>() != null;
		};
		GameDataManager data;
		for (int attempt = 0; ; attempt++)
		{
			Assert.True(attempt < 3);
			TutorialBattle();
			// 15 cards, 10 changed: 5 left for the next battle.
			TapMatsu();
			changes();
			Escape();
			if (!usedUp())
			{
				continue;
			}
			data = GameDataManager.instance;
			BattlePlayer user = BattleManager.instance.playerUser;
			int coins = data.coin;
			GameRun.Press<UIBattleUsedUpCardWindow>("m_OKBtn");
			Assert.True(GameRun.Until(MyTurn, 20f));
			// Bought once; the new hand takes touches with no second window over it.
			Assert.Null(Window<UIBattleUsedUpCardWindow>());
			Assert.Equal(coins - 100, data.coin);
			Assert.Equal(2, user.handCount);
			Assert.Equal(7, user.restCardCount);
			Escape();

			// The 9 cards left run out in the next battle.
			if (usedUp())
			{
				break;
			}
		}
		// Cancel ends the battle with jbattle/finish, which takes the cards used.
		GameRun.Press<UIBattleUsedUpCardWindow>("m_CancelBtn");
		Assert.True(GameRun.UntilScene(SceneId.Ops, 20f));
		Assert.False(data.IsBattleReturn());
		Assert.Equal(0, data.cardNumG + data.cardNumC + data.cardNumP);
	}

	[Fact]
	public void AIsCardsVaryOverTheTurnsAndEachTurnIsJudgedByBothCards()
	{
		TutorialBattle();
		HashSet<BattleCardManager.CardType> seen = new HashSet<BattleCardManager.CardType>();
		// A battle may end (a capture, or no coins for a continue) before the three came up: then the next
		// matsu is played.
		for (int battles = 0; seen.Count < 3; battles++)
		{
			Assert.True(battles < 3);
			BattleManager battle = TapMatsu();
			BattleInfo info = battle.battleInfo;
			BattleMain main = Object.FindObjectOfType<BattleMain>();
			int[] counts = new int[3];
			// At each judgment the AI's hand is noted, and the count of the player's card judged against the
			// AI's card played goes up.
			PlayUntil(() =>
			{
				int[] judged = { info.loseNum, info.drawNum, info.winNum };
				if (judged.Sum() > counts.Sum())
				{
					seen.UnionWith(BattleCardManager.instance.GetCards(BattlePlayer.PlayerType.Soltazo).Select(c => c.cardType));
					BattleCardManager.CardType ai = GameRun.Field<BattleCard>(main, "m_AiCard").cardType;
					counts[(int)battle.GetJudgmentResult(battle.playerUser.selectCard.cardType, ai)]++;
					Assert.Equal(counts, judged);
				}
				return seen.Count == 3;
			}, BattleManager.Judgment.Draw, BattleManager.Judgment.Lose);
			if (Host.currentScene == (int)SceneId.BattleResult)
			{
				Result();
			}
		}
	}

	[Fact]
	public void BattleLeftByARestartIsOfferedAfterDataSetupAndResumesAtItsTurn()
	{
		TutorialBattle();
		BattleInfo info = TapMatsu().battleInfo;
		PlayUntil(() => info.drawNum == 1, BattleManager.Judgment.Draw, BattleManager.Judgment.Lose);
		Assert.True(GameRun.Until(MyTurn, 20f));
		int battleId = info.battleId;

		// Refused: dropped, on to the map.
		GameRun.Boot();
		GameRun.TapTitle();
		BattleReturnConfirmWindow confirm = GameRun.Opened<BattleReturnConfirmWindow>();
		confirm.OnCancel();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 30f));
		Assert.False(GameDataManager.instance.IsBattleReturn());

		info = TapMatsu().battleInfo;
		PlayUntil(() => info.drawNum == 1, BattleManager.Judgment.Draw, BattleManager.Judgment.Lose);
		Assert.True(GameRun.Until(MyTurn, 20f));
		battleId = info.battleId;
		int turn = info.turnNum;
		GameRun.Boot();
		GameRun.TapTitle();
		GameRun.Opened<BattleReturnConfirmWindow>().OnOk();
		Assert.True(GameRun.UntilScene(SceneId.Battle, 30f));
		info = BattleManager.instance.battleInfo;
		Assert.True(GameRun.Until(MyTurn, 30f));
		Assert.Equal(new[] { battleId, turn, 1 }, new[] { info.battleId, info.turnNum, info.drawNum });
		Escape();
	}

	[Fact]
	public void TutorialBattleLeftByARestartIsPlayedAgainFromItsFirstTurnToItsCapture()
	{
		GameRun.RegisterNewPlayer();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 60f));
		Assert.True(GameRun.Until(() => OpsManager.instance.isValidLocation));
		TapThrough();
		TapMatsu();
		TapThrough();
		Assert.True(GameRun.Until(MyTurn, 20f));
		Play();
		TapThrough();

		GameRun.Boot();
		GameRun.TapTitle();
		GameRun.Opened<BattleReturnConfirmWindow>().OnOk();
		Assert.True(GameRun.UntilScene(SceneId.Battle, 30f));
		TutorialTurns(BattleManager.instance);
		Result();
		TapThrough();
		ItemTests.Menu(UIOpsMenuWindow.ButtonId.Item);
		Assert.True(GameRun.UntilScene(SceneId.ItemList));
	}
}
