// Stand-in for the game server's janken battle APIs (jbattle/start, finish, check_continue, do_continue):
// one battle kept per player for the tapped target's matsu, answered from the player's state.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// The janken battle's handlers.
	/// </summary>
	public partial class Api
	{
		private const int ERR_NOT_FOUND_BATTLE_ID = 933;
		private const int BATTLE_LIFE_PT = 3;
		private const int CONTINUE_COIN = 100;
		private const int CAPTURE_FAVORITE_PT = 10;
		private const int RESULT_CAPTURED = 1;

		private JsonObject JbattleStart(ApiCall call)
		{
			Player pl = call.player;
			int targetId = call.Int("target_matsu_id");
			Player.Target t = pl.targetMatsus.Find(x => x.id == targetId) ?? pl.hwTargets.Find(x => x.id == targetId);
			if (t == null)
			{
				return Error(ERR_BAD_REQUEST, "ターゲットがありません");
			}
			pl.battle = new Player.Battle { id = pl.NextId(), matsuId = t.masterId, targetId = t.id };
			JsonArray rescue = new JsonArray();
			foreach (int type in new[] { 1, 2, 3 })
			{
				rescue.Add(new JsonObject { ["item_id"] = m_Master.ItemId(ITEM_TYPE_JANKEN, type), ["num"] = RESCUE_CARD_NUM });
			}
			JsonObject res = Ok();
			res["battle_id"] = pl.battle.id;
			res["matsu_id"] = t.masterId;
			res["max_life_pt"] = BATTLE_LIFE_PT;
			res["life_pt"] = BATTLE_LIFE_PT;
			res["rescue_price"] = RESCUE_PRICE;
			res["rescue_items"] = rescue;
			return res;
		}

		/// <summary>Takes the used cards and items; result 1 (captured) adds or ranks up the matsu and drops its target.</summary>
		private JsonObject JbattleFinish(ApiCall call)
		{
			Player pl = call.player;
			Player.Battle battle = pl.battle;
			if (battle == null || battle.id != call.Int("battle_id"))
			{
				return Error(ERR_NOT_FOUND_BATTLE_ID, "バトルが見つかりません");
			}
			pl.battle = null;
			JsonArray items = new JsonArray();
			List<int> used = call.IntList("used_card_nums");
			for (int i = 0; i < used.Count && i < 3; i++)
			{
				items.Add(AddItem(pl, m_Master.ItemId(ITEM_TYPE_JANKEN, i + 1), -used[i], null));
			}
			foreach (int ownId in call.IntList("used_own_item_ids"))
			{
				Player.OwnItem item = pl.items.Find(x => x.id == ownId);
				if (item != null)
				{
					items.Add(AddItem(pl, item.itemId, -1, null));
				}
			}
			JsonObject res = Ok();
			res["result"] = call.Int("result");
			res["favorite_pt_add"] = 0;
			if (call.Int("result") == RESULT_CAPTURED)
			{
				Player.OwnMatsu matsu = pl.FindMatsu(battle.matsuId);
				if (matsu == null)
				{
					matsu = new Player.OwnMatsu { id = pl.NextId(), matsuId = battle.matsuId };
					pl.matsus.Add(matsu);
				}
				matsu.rank++;
				pl.targetMatsus.RemoveAll(x => x.id == battle.targetId);
				pl.hwTargets.RemoveAll(x => x.id == battle.targetId);
				pl.favoritePt += CAPTURE_FAVORITE_PT;
				res["own_matsu"] = Player.ToJson(matsu);
				res["favorite_pt_add"] = CAPTURE_FAVORITE_PT;
			}
			res["favorite_pt"] = pl.favoritePt;
			res["own_items"] = items;
			return res;
		}

		private JsonObject JbattleCheckContinue(ApiCall call)
		{
			JsonObject res = Ok();
			res["coin"] = call.player.coin;
			res["continue_coin"] = CONTINUE_COIN;
			res["continue_num"] = call.player.continueNum;
			return res;
		}

		/// <summary>Spends a continue ticket if one is held, else the continue's coins.</summary>
		private JsonObject JbattleDoContinue(ApiCall call)
		{
			Player pl = call.player;
			if (pl.continueNum > 0)
			{
				pl.continueNum--;
			}
			else if (pl.coin < CONTINUE_COIN)
			{
				return Error(ERR_NOT_ENOUGH_COIN, "コインが足りません");
			}
			else
			{
				pl.coin -= CONTINUE_COIN;
			}
			JsonObject res = Ok();
			res["coin"] = pl.coin;
			res["continue_num"] = pl.continueNum;
			return res;
		}
	}
}
