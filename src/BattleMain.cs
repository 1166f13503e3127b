using System.Collections;
using UnityEngine;
using calvonor;

/// <summary>
/// バトルシーン
/// Runs the janken battle: jbattle/start (or the saved battle), the matsu's entrance, then turn after
/// turn the deal, the player's card dropped on the battle area, the AI's card and the judgment, the
/// capture or the matsu's escape, until jbattle/finish sends the player to the result or back.
/// </summary>
public class BattleMain : MonoBehaviour
{
	public enum State
	{
		None,
		Start,		// jbattle/start, or the saved battle
		Load,		// the matsu and its entrance effect loaded
		Entrance,	// fade in, entrance, capture gauge, BGM
		TurnStart,	// a new turn
		Deal,		// cards dealt
		Select,		// the player's card, bets, change, items, escape
		Judge,		// the AI's card and the judgment
		Capture,	// a win: the capture lottery
		Escape,		// a loss: the matsu may escape
		TurnEnd,	// played cards given back, the battle saved
		Rescue,		// the cards used up
		Continue,	// the gauge broken or the matsu escaped
		Finish,		// jbattle/finish and the next scene
	}

	// As in BattleResultMain: callbacks set m_NextState; Update enters it with m_IsStateEdge true for one frame.
	State m_CurrState;
	State m_NextState;
	bool m_IsStateEdge;
	bool m_IsLoaded;
	bool m_IsDraw;
	bool m_IsForceWin;
	bool m_IsCaptured;
	BattleCard m_AiCard;

	static BattleManager battle { get { return SingletonMono<BattleManager>.instance; } }
	static BattleUIManager ui { get { return SingletonMono<BattleUIManager>.instance; } }

	void Start()
	{
		SingletonMono<BattleCardManager>.instance.Initialize();
		battle.Initialize();
		// No data names the AI's janken rates: a fair opponent draws each card alike, and the skills add to these.
		battle.playerSoltazo.SetBattleRate(BattlePlayerAI.MAX_RATE / 3, BattlePlayerAI.MAX_RATE / 3, BattlePlayerAI.MAX_RATE / 3);
		ui.Initialize();
		GameDataManager data = Singleton<GameDataManager>.instance;
		// The first-play tutorial leads here before its record exists.
		battle.isTutorial = data.GetTutorialData(TutorialId.Ops_First) == null;
		battle.isBattleReturn = data.IsBattleReturn();
		battle.playerUser.restChange = Singleton<MasterDataManager>.instance.cfgBattleCardChangeNum;
		ui.SetChangeCount(battle.playerUser.restChange);

		ui.SetButtonAction(BattleUIManager.ButtonId.Item, () => ui.OpenItemListWindow(OnUseItem));
		ui.SetButtonAction(BattleUIManager.ButtonId.Change, OnButtonClickChange);
		ui.SetButtonAction(BattleUIManager.ButtonId.Camera, OnButtonClickCamera);
		ui.SetButtonAction(BattleUIManager.ButtonId.Escape, OnButtonClickEscape);
		ui.SetButtonAction(BattleUIManager.ButtonId.BetGu, () => OnButtonClickBet(BattleCardManager.CardType.Rock));
		ui.SetButtonAction(BattleUIManager.ButtonId.BetChoki, () => OnButtonClickBet(BattleCardManager.CardType.Scissors));
		ui.SetButtonAction(BattleUIManager.ButtonId.BetPa, () => OnButtonClickBet(BattleCardManager.CardType.Paper));
		ui.SetButtonAllInteractable(false);
		ui.SetToggleAction(BattleUIManager.ToggleId.AR, OnToggleAR);
		SingletonMono<FooterManager>.instance.SetType(FooterManager.Type.Undisp);
		m_NextState = State.Start;
	}

	void Update()
	{
		m_IsStateEdge = false;
		if (m_NextState != State.None)
		{
			m_CurrState = m_NextState;
			m_NextState = State.None;
			m_IsStateEdge = true;
		}
		if (m_IsStateEdge)
		{
			switch (m_CurrState)
			{
				case State.Start: StartBattle(); break;
				case State.Load: Load(); break;
				case State.Entrance: StartCoroutine(CoEntrance()); break;
				case State.TurnStart: StartTurn(); break;
				case State.Deal: battle.GiveOutCard(battle.playerSoltazo, false); battle.GiveOutCard(battle.playerUser, true); break;
				case State.Select: Select(); break;
				case State.Judge: StartCoroutine(CoJudge()); break;
				case State.Capture: Capture(); break;
				case State.Escape: MatsuEscape(); break;
				case State.TurnEnd: EndTurn(); break;
				// OK closes the window before the purchase, and the purchase answer closes it again once the deck is
				// refilled: the cards are dealt only then. Cancel, or a failed purchase, ends the battle.
				case State.Rescue: ui.OpenUsedUpCardWindow(() => m_NextState = State.Finish, () => { if (battle.playerUser.restCardCount > 0) m_NextState = State.Deal; }); break;
				case State.Continue: RequestContinue(); break;
				case State.Finish: RequestFinish(); break;
			}
			return;
		}
		switch (m_CurrState)
		{
			case State.Load:
				if (m_IsLoaded && ui.IsLoadedMatsuStartingEffect())
				{
					ui.SetupMatsuStartingEffect();
					m_NextState = State.Entrance;
				}
				break;
			case State.Deal:
				if (!SingletonMono<BattleCardManager>.instance.IsActionCard())
				{
					m_NextState = battle.playerUser.handCount == 0 ? State.Rescue : State.Select;
				}
				break;
			case State.Select:
				// BattleCard selects itself when it is dropped on the battle area.
				if (battle.playerUser.selectCard != null)
				{
					m_NextState = State.Judge;
				}
				break;
		}
	}

	/// <summary>jbattle/start for the tapped target, or the battle saved on the device.</summary>
	void StartBattle()
	{
		BattleInfo info = battle.battleInfo;
		if (battle.isBattleReturn)
		{
			BattleReturnData saved = Singleton<GameDataManager>.instance.battleReturnData;
			info.SetBattleReturnData(saved);
			// In the tutorial the tallies start over (turn 0, the tutorial decks): played from its first turn with a full gauge.
			if (saved.isTutorial)
			{
				info.maxLifePt = info.resLifePt = saved.maxLifePt;
			}
			m_NextState = State.Load;
			return;
		}
		ReqJbattleStart req = new ReqJbattleStart { target_matsu_id = Singleton<GameDataManager>.instance.selectMatsuTargetId, type = Singleton<GameDataManager>.instance.selectMatsuTargetType };
		NetworkIndicator.instance.Disp();
		Singleton<NetworkManager>.instance.Request<ResJbattleStart>("jbattle/start", req, (ret, error, res) =>
		{
			NetworkIndicator.instance.Undisp(null);
			info.battleId = res.battle_id;
			info.matsuData = Singleton<MasterDataManager>.instance.GetMatsuData(res.matsu_id);
			info.maxLifePt = res.max_life_pt;
			info.resLifePt = res.life_pt;
			info.rescuePrice = res.rescue_price;
			info.rescueItems = res.rescue_items;
			SaveReturnData();
			m_NextState = State.Load;
		});
	}

	/// <summary>The user's deck: the owned cards less this battle's used ones, or the tutorial decks; the matsu loaded.</summary>
	void Load()
	{
		GameDataManager data = Singleton<GameDataManager>.instance;
		BattleInfo info = battle.battleInfo;
		if (battle.isTutorial)
		{
			battle.playerUser.CreateTutorialDeck(info.turnNum + 1);
			battle.playerSoltazo.CreateTutorialDeck(info.turnNum + 1);
		}
		else
		{
			battle.playerUser.AddCard(data.cardNumG - info.useCardNums[0], data.cardNumC - info.useCardNums[1], data.cardNumP - info.useCardNums[2], true);
		}
		ui.SetCardNum(battle.playerUser);
		ui.SetUsingItems(info.useItemIds);
		ui.LoadSoltazo(info.matsuData.id, () => m_IsLoaded = true);
		ui.LoadMatsuStartingEffect();
	}

	void StartTurn()
	{
		battle.OnStartTurn();
		SingletonMono<BattleCardManager>.instance.OnStartTurn();
		// The skills' add-values are reset at each turn's start.
		battle.CheckMatsuSkill();
		m_NextState = State.Deal;
	}

	/// <summary>The janken telop, then the hand cards and the buttons take touches (the tutorial's cards only).</summary>
	void Select()
	{
		AudioManager.instance.PlaySe(SeId.BATTLE_CD_JAN_KEN);
		ui.PlayTelop(m_IsDraw ? BattleUIManager.TelopId.Aikode : BattleUIManager.TelopId.Janken, () =>
		{
			battle.SetOperationCards(BattlePlayer.PlayerType.User, true);
			ui.SetButtonOtherThanBetInteractable(!battle.isTutorial);
			ui.SetButtonInteractable(BattleUIManager.ButtonId.Change, !battle.isTutorial && battle.playerUser.restChange > 0);
			battle.CheckUIBet();
		});
	}

	/// <summary>The played cards are dealt again, bet cards leave the deck, the battle is saved.</summary>
	void EndTurn()
	{
		battle.playerUser.selectCard.AlreadyUsed();
		m_AiCard.AlreadyUsed();
		battle.OnEndTurn();
		SingletonMono<BattleCardManager>.instance.OnEndTurn();
		if (battle.playerSoltazo.isEnableEscape)
		{
			ui.SetActiveOdenSign(false);
		}
		SaveReturnData();
		m_NextState = State.TurnStart;
	}

	IEnumerator CoEntrance()
	{
		BattleInfo info = battle.battleInfo;
		bool done = false;
		SingletonMono<FadeManager>.instance.Play(FadeManager.Type.IN, () => done = true);
		yield return new WaitUntil(() => done);
		// No effect id is given anywhere: 0.
		ui.PlayMatsuStartingEffect(0);
		yield return new WaitWhile(ui.IsPlayMatsuStartingEffect);

		// 前口上: star matsus have the rare one and their entrance stars.
		bool isRare = info.matsuData.rarity >= (int)MatsuRarity.Star;
		done = false;
		if (isRare)
		{
			ui.SetRareCharaName(info.matsuData.GetNickname(), info.matsuData.GetMainName());
		}
		ui.animCntlUiBattle.Play((int)(isRare ? BattleUIManager.AnimIdUiBattle.RarePreinitiation : BattleUIManager.AnimIdUiBattle.NormalPreinitiation), () => done = true);
		yield return new WaitUntil(() => done);
		if (isRare)
		{
			ui.PlayInEffect((MatsuType)info.matsuData.type);
			yield return new WaitWhile(ui.IsPlayInEffect);
		}
		ui.animCntlUiBattle.Play((int)BattleUIManager.AnimIdUiBattle.BattleStart);
		ui.animCntlDisplay.Play((int)BattleUIManager.AnimIdInOut.In);
		ui.LoadCaptureGauge(info.maxLifePt, info.resLifePt);
		AudioManager.instance.PlayBgm(BgmId.BATTLE);
		if (battle.isTutorial && info.turnNum == 0)
		{
			OpenTutorial(TutorialType.Battle, State.TurnStart);
		}
		else
		{
			m_NextState = State.TurnStart;
		}
	}

	/// <summary>The AI's card against the player's, judged into BattleInfo; after a Totoko card a draw is a win.</summary>
	IEnumerator CoJudge()
	{
		BattlePlayer user = battle.playerUser;
		battle.SetOperationCards(BattlePlayer.PlayerType.User, false);
		ui.SetButtonAllInteractable(false);
		battle.CalcCardPoint();
		m_AiCard = battle.playerSoltazo.GetStrongestCard();
		m_AiCard.SameTransform(BattleCardManager.CardPos.Battle, SingletonMono<BattleCardManager>.instance.cardOptions.handToBattleTime);
		m_AiCard.TurnOver();
		AudioManager.instance.PlaySe(SeId.BATTLE_CD_PON);
		ui.PlayTelop(m_IsDraw ? BattleUIManager.TelopId.Sho : BattleUIManager.TelopId.Pon);
		yield return new WaitWhile(() => ui.IsPlayTelop(BattleUIManager.TelopId.Pon) || SingletonMono<BattleCardManager>.instance.IsActionCard());

		BattleCardManager.CardType type = user.selectCard.cardType;
		BattleManager.Judgment judgment = battle.GetJudgmentResult(type, m_AiCard.cardType);
		BattleUIManager.TelopId telop = judgment == BattleManager.Judgment.Win ? BattleUIManager.TelopId.Win : judgment == BattleManager.Judgment.Draw ? BattleUIManager.TelopId.Draw : BattleUIManager.TelopId.Lose;
		if (judgment == BattleManager.Judgment.Draw && m_IsForceWin)
		{
			m_IsForceWin = false;
			judgment = BattleManager.Judgment.Win;
			telop = BattleUIManager.TelopId.TotokoWin;
			ui.PlayTotokoCardAnim();
			yield return new WaitWhile(ui.IsPlayTotokoCardAnim);
		}
		BattleInfo info = battle.battleInfo;
		info.RefBattleJudgment(judgment);
		info.AddUseCard(type);
		// The bet cards leave the deck at the turn's end.
		info.AddUseCards(type, type == BattleCardManager.CardType.Rock ? user.betGuCount : type == BattleCardManager.CardType.Scissors ? user.betChokiCount : user.betPaCount);
		m_IsDraw = judgment == BattleManager.Judgment.Draw;
		AudioManager.instance.PlaySe(judgment == BattleManager.Judgment.Win ? SeId.BATTLE_WIN : m_IsDraw ? SeId.BATTLE_DRAW : SeId.BATTLE_LOSE);
		ui.PlayTelop(telop, () => m_NextState = judgment == BattleManager.Judgment.Win ? State.Capture : m_IsDraw ? State.TurnEnd : State.Escape);
	}

	/// <summary>捕獲: the cage shakes by the capture rate; a miss takes a life point off the gauge, the last breaks it.</summary>
	void Capture()
	{
		BattlePlayerAI ai = battle.playerSoltazo;
		BattleInfo info = battle.battleInfo;
		ai.SetCaptureMultiplyNumber(battle.playerUser.selectCard.betRate);
		float rate = ai.GetCaptureRate(true);
		BattleUIManager.AnimIdUiBattle shake = rate >= 100 ? BattleUIManager.AnimIdUiBattle.SoltazoCaptureShake1 : rate >= 75 ? BattleUIManager.AnimIdUiBattle.SoltazoCaptureShake2 : BattleUIManager.AnimIdUiBattle.SoltazoCaptureShake3;
		m_IsCaptured = ai.IsCapture();
		AudioManager.instance.PlaySe(SeId.BATTLE_CAGE_IN);
		ui.animCntlUiBattle.Play((int)BattleUIManager.AnimIdUiBattle.SoltazoCaptureStart, () => ui.animCntlUiBattle.Play((int)shake, () =>
		{
			AudioManager.instance.PlaySe(m_IsCaptured ? SeId.BATTLE_CAPTURE_SUCCESS : SeId.BATTLE_CAPTURE_FAILURE);
			if (m_IsCaptured)
			{
				ui.animCntlUiBattle.Play((int)BattleUIManager.AnimIdUiBattle.SoltazoCaptureSuccess, () => m_NextState = State.Finish);
				return;
			}
			ai.RiseCaptureRate();
			ui.animCntlUiBattle.Play((int)BattleUIManager.AnimIdUiBattle.SoltazoCaptureFailed);
			ui.GaugeDownCaptureGauge(() =>
			{
				info.resLifePt--;
				if (info.resLifePt <= 0)
				{
					ui.PlayAnimCaptureGauge(UICaptureGauge.AnimId.Break);
					m_NextState = State.Continue;
				}
				else
				{
					// The gauge goes down from the value it was set up with: a new one shows the next.
					ui.LoadCaptureGauge(info.maxLifePt, info.resLifePt);
					if (battle.isTutorial && info.winNum == 1)
					{
						OpenTutorial(TutorialType.Battle_CatchMiss, State.TurnEnd);
						return;
					}
					m_NextState = State.TurnEnd;
				}
			});
		}));
	}

	/// <summary>After a loss the matsu escapes by its escape rate, unless an Oden holds it.</summary>
	void MatsuEscape()
	{
		BattlePlayerAI ai = battle.playerSoltazo;
		if (ai.IsEscape())
		{
			AudioManager.instance.PlaySe(SeId.BATTLE_ESCAPE_MATSU);
			ui.animCntlUiBattle.Play((int)BattleUIManager.AnimIdUiBattle.SoltazoEscape, () => m_NextState = State.Continue);
			return;
		}
		BattleUIManager.AnimIdUiBattle anim = ai.isEnableEscape ? BattleUIManager.AnimIdUiBattle.SoltazoEscapeFailed : BattleUIManager.AnimIdUiBattle.SoltazoEscapeFailedOden;
		ai.RiseEscapeRate();
		ui.animCntlUiBattle.Play((int)anim, () => m_NextState = State.TurnEnd);
	}

	/// <summary>
	/// jbattle/check_continue, then the ticket window (tickets held) or the coin window; OK sends
	/// jbattle/do_continue and the matsu comes back with a full gauge, cancel ends the battle.
	/// </summary>
	void RequestContinue()
	{
		NetworkIndicator.instance.Disp();
		Singleton<NetworkManager>.instance.Request<ResJbattleCheckContinue>("jbattle/check_continue", new ReqJbattleCheckContinue(), (ret, error, res) =>
		{
			NetworkIndicator.instance.Undisp(null);
			Singleton<GameDataManager>.instance.coin = res.coin;
			System.Action ok = () => Singleton<NetworkManager>.instance.Request<ResJbattleDoContinue>("jbattle/do_continue", new ReqJbattleDoContinue(), (ret2, error2, res2) =>
			{
				bool isDone = ret2 == NetworkClient.Result.Success && res2.err_no == 0;
				BattleInfo info = battle.battleInfo;
				ui.SetContinueWindowCloseAction(() =>
				{
					if (!isDone)
					{
						m_NextState = State.Finish;
						return;
					}
					Singleton<GameDataManager>.instance.coin = res2.coin;
					info.resLifePt = info.maxLifePt;
					ui.LoadCaptureGauge(info.maxLifePt, info.resLifePt);
					ui.animCntlUiBattle.Play((int)BattleUIManager.AnimIdUiBattle.BattleContinue, () => m_NextState = State.TurnEnd);
				});
				ui.CloseContinueWindow(isDone);
			});
			System.Action cancel = () => ui.SetContinueWindowCloseAction(() => m_NextState = State.Finish);
			if (res.continue_num > 0)
			{
				ui.OpenTicketContinueWindow(res.continue_num, ok, cancel);
			}
			else
			{
				ui.OpenCoinContinueWindow(res.coin, res.continue_coin, ok, cancel);
			}
		});
	}

	/// <summary>
	/// jbattle/finish with the battle's counts (result 1 captured, 0 not); a capture goes on to the
	/// result scene, anything else back to the scene the battle came from. The tutorial battle
	/// records the first-play tutorial as seen.
	/// </summary>
	void RequestFinish()
	{
		BattleInfo info = battle.battleInfo;
		ReqJbattleFinish req = new ReqJbattleFinish { battle_id = info.battleId, used_own_item_ids = info.useItemIds, used_card_nums = info.useCardNums,
			win_num = info.winNum, lose_num = info.loseNum, draw_num = info.drawNum, result = m_IsCaptured ? 1 : 0 };
		NetworkIndicator.instance.Disp();
		Singleton<NetworkManager>.instance.Request<ResJbattleFinish>("jbattle/finish", req, (ret, error, res) =>
		{
			NetworkIndicator.instance.Undisp(null);
			GameDataManager data = Singleton<GameDataManager>.instance;
			// A resumed battle the server no longer knows (933) ends as not captured; no scene stored (a resume) is Ops.
			bool isDone = ret == NetworkClient.Result.Success && res.err_no == 0;
			bool isCaptured = m_IsCaptured && isDone;
			SceneId next = isCaptured ? SceneId.BattleResult : data.nextSceneIdBattle == SceneId.Boot ? SceneId.Ops : data.nextSceneIdBattle;
			if (isDone)
			{
				data.SetOwnItemDataList(res.own_items);
				data.favoritePt = res.favorite_pt;
				data.favoritPtAdd = res.favorite_pt_add;
			}
			if (isCaptured)
			{
				data.captureOwnMatsuId = data.SetOwnMatsuData(res.own_matsu).id;
			}
			else
			{
				data.ClearBattleReturnData();
			}
			if (!battle.isTutorial)
			{
				GotoScene(next);
				return;
			}
			// The first-play tutorial (its Ops pages record nothing) is seen once its battle is over.
			ReqPlayerClearTutorial tutorialReq = new ReqPlayerClearTutorial { tutorial_id = TutorialId.Ops_First };
			Singleton<NetworkManager>.instance.Request<ResPlayerClearTutorial>("player/clear_tutorial", tutorialReq, (ret2, error2, res2) =>
			{
				data.SetTutorialData(new TutorialData { tutorial_id = TutorialId.Ops_First, pregress = true });
				GotoScene(next);
			});
		});
	}

	void GotoScene(SceneId next)
	{
		SingletonMono<FadeManager>.instance.Play(FadeManager.Type.OUT, () => SingletonMono<soltazo.SceneManager>.instance.LoadScene(next));
	}

	/// <summary>散策帰還データ: the battle as it stands, saved on the device.</summary>
	void SaveReturnData()
	{
		BattleInfo info = battle.battleInfo;
		Singleton<GameDataManager>.instance.SaveBattleReturnData(new BattleReturnData
		{
			version = CommonDefaines.BATTLE_RETURN_DATA_VERSION, isReceiveStart = true, isTutorial = battle.isTutorial,
			battleId = info.battleId, matsuId = info.matsuData.id, winNum = info.winNum, loseNum = info.loseNum, drawNum = info.drawNum,
			turnNum = info.turnNum, maxLifePt = info.maxLifePt, resLifePt = info.resLifePt, rescuePrice = info.rescuePrice,
			rescueItems = info.rescueItems, useItemIds = info.useItemIds,
			useCardGu = info.useCardNums[0], useCardChoki = info.useCardNums[1], useCardPa = info.useCardNums[2],
		});
	}

	void OpenTutorial(TutorialType type, State next)
	{
		Tutorial tutorial = SingletonMono<CommonObject>.instance.CreateTutorial();
		tutorial.Init(false);
		tutorial.Open(type, 1, () => m_NextState = next);
	}

	void OnUseItem(int itemId)
	{
		battle.battleInfo.AddUseItem(itemId);
		MasterDataManager master = Singleton<MasterDataManager>.instance;
		JankenItemData item = master.GetJankenItemData(master.GetItemData(itemId).item_type_id);
		switch ((JankenItemType)item.type)
		{
			case JankenItemType.ForceWin:
				m_IsForceWin = true;
				break;
			case JankenItemType.Change:
				battle.playerUser.restChange += item.add_num;
				ui.SetChangeCount(battle.playerUser.restChange);
				ui.SetButtonInteractable(BattleUIManager.ButtonId.Change, true);
				break;
			case JankenItemType.GetawayInterfere:
				battle.playerSoltazo.invalidEscapeTurn = item.add_num;
				ui.SetActiveOdenSign(true);
				ui.animCntlUiBattle.Play((int)BattleUIManager.AnimIdUiBattle.UseOden);
				break;
		}
	}

	void OnButtonClickChange()
	{
		BattlePlayer user = battle.playerUser;
		AudioManager.instance.PlaySe(SeId.BATTLE_CHANGE_BUTTON);
		battle.ChangeCard();
		user.restChange--;
		ui.SetChangeCount(user.restChange);
		ui.SetButtonInteractable(BattleUIManager.ButtonId.Change, user.restChange > 0);
		ui.animCntlChangeButton.Play((int)BattleUIManager.AnimIdChangeButton.Change);
		ui.animCntlChangeCount.Play(0);
		ui.animCntlUiBattle.Play((int)BattleUIManager.AnimIdUiBattle.CardChange);
	}

	void OnToggleAR(bool on)
	{
		if (on)
		{
			ui.StartAR();
		}
		else
		{
			ui.StopAR();
		}
		ui.SetBackGround(on ? BattleUIManager.BackGroundType.AR : BattleUIManager.BackGroundType.Normal);
	}

	void OnButtonClickCamera()
	{
		PhotoShoot shooter = SingletonMono<CommonObject>.instance.CreatePhotoShoot();
		shooter.Setup(battle.battleInfo.matsuData.id);
		shooter.Open(PhotoShoot.Type.AR);
	}

	void OnButtonClickEscape()
	{
		AudioManager.instance.PlaySe(SeId.BATTLE_ESCAPE_PLAYER);
		battle.SetOperationCards(BattlePlayer.PlayerType.User, false);
		ui.SetButtonAllInteractable(false);
		m_NextState = State.Finish;
	}

	/// <summary>見分け: the hand card of the type raises its bet; the cards it needs come off the deck's count.</summary>
	void OnButtonClickBet(BattleCardManager.CardType type)
	{
		BattlePlayer user = battle.playerUser;
		BattleCard card = SingletonMono<BattleCardManager>.instance.GetCards(user.playerType, type)[0];
		card.Bet();
		int num = SingletonMono<BattleCardManager>.instance.cardOptions.GetBetNeedCountTotal(card.betNum);
		if (type == BattleCardManager.CardType.Rock) user.betGuCount = num;
		if (type == BattleCardManager.CardType.Scissors) user.betChokiCount = num;
		if (type == BattleCardManager.CardType.Paper) user.betPaCount = num;
		ui.SetCardNum(user);
		ui.CreateBetPopup(type, num);
		battle.CheckUIBet();
		AudioManager.instance.PlaySe(SeId.BATTLE_BET_BUTTON);
	}
}
