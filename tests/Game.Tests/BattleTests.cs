using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Janken battle (job 7) and the battle result (job 8), through the Battle scene's main (BattleMain) as
/// the start joins it: a matsu tapped on the Ops map opens the battle; each turn the player drags a card
/// onto the battle area, the AI (which, with its rates left at 0, always draws rock) plays its card and
/// the turn is judged; a capture shows the result scene, escapes and the player's escape go back to the
/// map; the rescue and continue windows; a battle left by a restart is offered again after data setup.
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

	/// <summary>
	/// Waits for the player's turn (the hand cards take touches) and drags the first hand card of the
	/// preferred types onto the battle area, as a touch would; with none of them, presses Change while it
	/// works. The type played, or None for a change.
	/// </summary>
	static BattleCardManager.CardType Play(params BattleCardManager.CardType[] prefer)
	{
		Assert.True(GameRun.Until(() => Hand(BattleCardManager.CardPos.Left).GetComponent<EventTrigger>().enabled && !BattleCardManager.instance.IsActionCard(), 30f));
		BattleCard[] hand = { Hand(BattleCardManager.CardPos.Left), Hand(BattleCardManager.CardPos.Right) };
		BattleCard card = prefer.Select(t => hand.FirstOrDefault(c => c.isUse && c.cardType == t)).FirstOrDefault(c => c != null);
		Button change = BattleUIManager.instance.uiPlaceUiBattle.changeButton;
		if (card == null && change.interactable && change.gameObject.activeInHierarchy)
		{
			change.onClick.Invoke();
			GameRun.Until(() => BattleCardManager.instance.IsActionCard(), 2f);
			return BattleCardManager.CardType.None;
		}
		card = card ?? hand.First(c => c.isUse);
		EventTrigger trigger = card.GetComponent<EventTrigger>();
		PointerEventData pointer = new PointerEventData(EventSystem.current);
		trigger.OnPointerDown(pointer);
		trigger.OnBeginDrag(pointer);
		pointer.position = System.Array.Find(Object.FindObjectsOfType<Image>(), i => i.name == "BattleArea").rectTransform.position;
		trigger.OnPointerUp(pointer);
		Assert.Same(card, BattleManager.instance.playerUser.selectCard);
		return card.cardType;
	}

	/// <summary>Waits for the result scene's matsu and goes back to the map.</summary>
	static OwnMatsuData Result()
	{
		Assert.True(GameRun.UntilScene(SceneId.BattleResult, 30f));
		BattleResultMain main = Object.FindObjectOfType<BattleResultMain>();
		Assert.True(GameRun.Until(() => GameRun.Field<BattleResultMain.State>(main, "m_CurrState") == BattleResultMain.State.ResultAnim, 10f));
		OwnMatsuData own = GameDataManager.instance.GetOwnMatsuData(GameDataManager.instance.captureOwnMatsuId);
		GameRun.Field<UIPlaceUiBattleResult>(BattleResultUIManager.instance, "m_UiPlaceUiBattleResult").backButton.onClick.Invoke();
		Assert.True(GameRun.UntilScene(SceneId.Ops, 20f));
		return own;
	}

	/// <summary>
	/// A new player: the map's first-play tutorial, then the tutorial battle of a matsu tapped on the map:
	/// four turns of the tutorial decks (paper against rock, paper, scissors, rock) with the capture
	/// missed on the first and made on the fourth; back on the map the after-battle tutorial.
	/// </summary>
	static OwnMatsuData TutorialBattle()
	{
		OpsTests.FirstMatsu();
		BattleManager battle = TapMatsu();
		Assert.True(battle.isTutorial);
		TapThrough();
		BattleInfo info = battle.battleInfo;
		for (int turn = 1; turn <= 4; turn++)
		{
			Assert.Equal(BattleCardManager.CardType.Paper, Play());
			Assert.True(GameRun.Until(() => info.winNum + info.loseNum + info.drawNum == turn, 20f));
			if (turn == 1)
			{
				TapThrough();
			}
		}
		Assert.Equal(new[] { 2, 1, 1 }, new[] { info.winNum, info.drawNum, info.loseNum });
		OwnMatsuData own = Result();
		TapThrough();
		return own;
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
}
