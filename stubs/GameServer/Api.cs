// Stand-in for the game server's APIs: every API that the scripts call, answered from a small
// in-memory state per player, in the shape of the Res* classes: err_no 0, or an err_no (NetworkCode)
// and err_msg where the request cannot be met.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// The route table and the handlers, one a route.
	/// </summary>
	public partial class Api
	{
		private const int ERR_NOT_ENOUGH_COIN = 923;
		private const int ERR_NOT_ENOUGH_GACHA_TICKET = 924;
		private const int ERR_SKILL_ALREADY_ACTIVATED = 926;
		private const int ERR_PRESENT_NOT_FOUND = 912;
		private const int ERR_RECEIPT_ALREADY_USED = 903;
		private const int ERR_HIKITSUGI_NOT_FOUND = 983;
		private const int ERR_USER_NOT_FOUND = 984;
		private const int ERR_USER_NOT_FOUND_UUID = 986;
		// Not one of NetworkCode's: the client shows it and returns to the title.
		private const int ERR_USER_MOVED = 987;
		private const int ERR_BAD_REQUEST = 999;

		private const int ITEM_TYPE_COIN = 1;
		private const int ITEM_TYPE_GACHA_TICKET = 2;
		private const int ITEM_TYPE_JANKEN = 3;
		private const int ITEM_TYPE_JIISIKI = 4;
		private const int ITEM_TYPE_SKILL = 5;
		private const int ITEM_TYPE_EXTENSION = 6;
		private const int ITEM_TYPE_EVENT = 7;
		private const int EXTENSION_DISPATCH = 1;
		private const int EXTENSION_ITEM_BOX = 2;
		private const int EXTENSION_DTX = 3;
		private const int RARITY_STAR = 3;

		private const int SKILL_SECONDS = 1800;
		private const int TARGET_LIFE_SECONDS = 600;
		private const int EXPIRE_SECONDS = 300;
		private const int RESCUE_PRICE = 100;
		private const int RESCUE_CARD_NUM = 3;

		private readonly object m_Lock = new object();
		private readonly MasterData m_Master;
		private readonly string m_AppVersion;
		private readonly Random m_Random = new Random();
		private readonly Dictionary<string, Func<ApiCall, JsonObject>> m_Routes = new Dictionary<string, Func<ApiCall, JsonObject>>();
		private readonly HashSet<string> m_NoPlayer = new HashSet<string>();
		private readonly HashSet<string> m_ProtectS2C = new HashSet<string>();
		private readonly Dictionary<int, Player> m_Players = new Dictionary<int, Player>();
		private readonly HashSet<string> m_MovedUuids = new HashSet<string>();
		private int m_NextPlayerId = 1001;

		/// <summary>Builds the route table over the master data; appVersion null answers the client's own version.</summary>
		public Api(MasterData master, string appVersion)
		{
			m_Master = master;
			m_AppVersion = appVersion;

			AddAnonymous("boot/select_server", BootSelectServer);
			AddAnonymous("boot/get_version", BootGetVersion);
			AddAnonymous("user/register_new_user", UserRegisterNewUser);
			AddAnonymous("user/get_player_id", UserGetPlayerId);
			m_Routes["player/get_status"] = PlayerGetStatus;
			m_Routes["player/set_name"] = PlayerSetName;
			m_Routes["player/set_favorite_matsu_type"] = PlayerSetFavoriteMatsuType;
			m_Routes["player/clear_tutorial"] = PlayerClearTutorial;
			m_Routes["player/get_notification"] = PlayerGetNotification;
			m_Routes["player/get_result"] = PlayerGetResult;
			m_Routes["player/get_own_dtxs"] = PlayerGetOwnDtxs;
			m_Routes["player/activate_skill"] = PlayerActivateSkill;
			m_Routes["player/recycle_jiisiki"] = PlayerRecycleJiisiki;
			m_Routes["master/data/master_info"] = MasterInfo;
			foreach (string table in master.tableNames)
			{
				m_Routes["master/data/" + table] = MasterTable;
				m_ProtectS2C.Add("master/data/" + table);
			}
			m_ProtectS2C.Add("master/data/master_info");
			m_ProtectS2C.Add("player/get_status");
			m_Routes["ops/get_target_matsus"] = OpsGetTargetMatsus;
			m_Routes["ops/get_target_mboxs"] = OpsGetTargetMboxs;
			m_Routes["ops/get_spots"] = OpsGetSpots;
			m_Routes["ops/get_mbox"] = OpsGetMbox;
			m_Routes["ops/set_dtx"] = OpsSetDtx;
			m_Routes["ops/open_dtx"] = OpsOpenDtx;
			m_Routes["ops/use_jiisiki"] = OpsUseJiisiki;
			m_Routes["event/get_event_list"] = EventGetEventList;
			m_Routes["gpsinfo/update"] = GpsinfoUpdate;
			m_Routes["hellowalk/get_dispatch_matsus"] = HellowalkGetDispatchMatsus;
			m_Routes["hellowalk/get_hw_targets"] = HellowalkGetHwTargets;
			m_Routes["hellowalk/set_dispatch_matsu"] = HellowalkSetDispatchMatsu;
			m_Routes["hellowalk/start_dispatch_matsu"] = HellowalkStartDispatchMatsu;
			m_Routes["hikitsugi/issue_password"] = HikitsugiIssuePassword;
			AddAnonymous("hikitsugi/issue_uuid", HikitsugiIssueUuid);
			AddAnonymous("hikitsugi/get_player_name", HikitsugiGetPlayerName);
			AddAnonymous("hikitsugi/do_hikitsugi", HikitsugiDoHikitsugi);
			m_Routes["present/list"] = PresentList;
			m_Routes["present/open_present"] = PresentOpenPresent;
			m_Routes["present/open_presents"] = PresentOpenPresents;
			m_Routes["gacha/get_gacha_list"] = GachaGetGachaList;
			m_Routes["gacha/draw_gacha"] = GachaDrawGacha;
			m_Routes["shop/get_item_list"] = ShopGetItemList;
			m_Routes["shop/get_shop_item"] = ShopGetShopItem;
			m_Routes["monetize/get_product_list"] = MonetizeGetProductList;
			m_Routes["monetize/buy_product"] = MonetizeBuyProduct;
			m_Routes["jbattle/buy_rescue_items"] = JbattleBuyRescueItems;
			m_Routes["jbattle/start"] = JbattleStart;
			m_Routes["jbattle/finish"] = JbattleFinish;
			m_Routes["jbattle/check_continue"] = JbattleCheckContinue;
			m_Routes["jbattle/do_continue"] = JbattleDoContinue;
		}

		/// <summary>
		/// Answers one call; null when there is no such API. key is the player's security key when the
		/// API is ATTR_PROTECT_S2C and the answer is err_no 0 (the caller sets the `k` cookie with it).
		/// </summary>
		public JsonObject Handle(string api, string p, string host, string version, out string key)
		{
			key = null;
			Func<ApiCall, JsonObject> handler;
			if (!m_Routes.TryGetValue(api, out handler))
			{
				return null;
			}
			ApiCall call = new ApiCall(api, p, host, version);
			lock (m_Lock)
			{
				if (!m_NoPlayer.Contains(api))
				{
					Player player;
					if (!m_Players.TryGetValue(call.Int("id"), out player))
					{
						return Error(ERR_USER_NOT_FOUND, "ユーザーが見つかりません");
					}
					call.player = player;
				}
				JsonObject res = handler(call);
				if (m_ProtectS2C.Contains(api) && (int)res["err_no"] == 0)
				{
					key = call.player.key;
				}
				return res;
			}
		}

		private void AddAnonymous(string api, Func<ApiCall, JsonObject> handler)
		{
			m_Routes[api] = handler;
			m_NoPlayer.Add(api);
		}

		private static JsonObject Ok()
		{
			return new JsonObject { ["err_no"] = 0, ["err_msg"] = string.Empty };
		}

		private static JsonObject Error(int errNo, string message)
		{
			return new JsonObject { ["err_no"] = errNo, ["err_msg"] = message };
		}

		private static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		//------------------------------------------------------------------
		// boot, user

		private JsonObject BootSelectServer(ApiCall call)
		{
			JsonObject res = Ok();
			res["url_api"] = call.host + "/";
			res["url_ab"] = call.host + "/";
			res["review"] = false;
			return res;
		}

		private JsonObject BootGetVersion(ApiCall call)
		{
			JsonObject res = Ok();
			res["app_version"] = m_AppVersion ?? call.version;
			return res;
		}

		private JsonObject UserRegisterNewUser(ApiCall call)
		{
			Player pl = new Player();
			pl.id = m_NextPlayerId++;
			pl.uuid = Guid.NewGuid().ToString();
			pl.coin = 300;
			pl.gachaTicket = 3;
			foreach (int type in new[] { 1, 2, 3 })
			{
				AddItem(pl, m_Master.ItemId(ITEM_TYPE_JANKEN, type), 5, null);
			}
			AddItem(pl, m_Master.ItemId(ITEM_TYPE_SKILL, 1), 1, null);
			AddItem(pl, m_Master.ItemId(ITEM_TYPE_SKILL, 2), 1, null);
			AddItem(pl, m_Master.ItemId(ITEM_TYPE_JIISIKI, 1), 1, null);
			// The six (star) from the start; the mob and super-mob matsus are met on the map.
			foreach (JsonNode matsu in m_Master.Rows("mst_matsu").Where(m => (int)m["rarity"] == RARITY_STAR))
			{
				pl.matsus.Add(new Player.OwnMatsu { id = pl.NextId(), matsuId = (int)matsu["id"], rank = 1 });
			}
			pl.mboxs.Add(new Player.OwnMbox { id = pl.NextId(), mboxId = 1 });
			pl.dtxs.Add(new Player.OwnDtx { id = pl.NextId(), count = -1 });
			pl.dispatches.Add(new Player.Dispatch { id = pl.NextId(), seq = 0, status = 2 });
			pl.presents.Add(new Player.Present { id = pl.NextId(), itemId = m_Master.ItemId(ITEM_TYPE_COIN, 0), num = 100, messageId = 1 });
			pl.presents.Add(new Player.Present { id = pl.NextId(), itemId = m_Master.ItemId(ITEM_TYPE_GACHA_TICKET, 0), num = 2, messageId = 1 });
			pl.presents.Add(new Player.Present { id = pl.NextId(), itemId = m_Master.ItemId(ITEM_TYPE_EXTENSION, EXTENSION_DTX), num = 1, messageId = 2 });
			m_Players.Add(pl.id, pl);

			JsonObject res = Ok();
			res["uuid"] = pl.uuid;
			res["id"] = pl.id;
			return res;
		}

		private JsonObject UserGetPlayerId(ApiCall call)
		{
			string uuid = call.String("uuid");
			foreach (Player pl in m_Players.Values)
			{
				if (pl.uuid == uuid)
				{
					// 32 characters: NetworkCrypto uses the key's UTF-8 bytes as an AES-256 key.
					pl.key = Guid.NewGuid().ToString("N");
					JsonObject res = Ok();
					res["id"] = pl.id;
					res["key"] = pl.key;
					return res;
				}
			}
			if (m_MovedUuids.Contains(uuid))
			{
				return Error(ERR_USER_MOVED, "このデータは別の端末に引き継がれました");
			}
			return Error(ERR_USER_NOT_FOUND_UUID, "対象UUIDのユーザーが見つかりません");
		}

		//------------------------------------------------------------------
		// player

		private JsonObject PlayerGetStatus(ApiCall call)
		{
			Player pl = call.player;
			JsonArray items = new JsonArray();
			JsonArray eventItems = new JsonArray();
			foreach (Player.OwnItem item in pl.items)
			{
				JsonObject json = new JsonObject { ["id"] = item.id, ["item_id"] = item.itemId, ["num"] = item.num };
				(ItemType(item.itemId) == ITEM_TYPE_EVENT ? eventItems : items).Add(json);
			}
			JsonArray tutorials = new JsonArray();
			foreach (KeyValuePair<int, bool> t in pl.tutorials)
			{
				tutorials.Add(new JsonObject { ["tutorial_id"] = t.Key, ["pregress"] = t.Value });
			}
			JsonArray skills = new JsonArray();
			foreach (Player.ActiveSkill s in pl.skills)
			{
				skills.Add(Player.ToJson(s, Now()));
			}

			JsonObject res = Ok();
			res["name"] = pl.name;
			res["favorite_matsu_type"] = pl.favoriteMatsuType;
			res["favorite_pt"] = pl.favoritePt;
			res["coin"] = pl.coin;
			res["gacha_ticket_num"] = pl.gachaTicket;
			res["change_name_cool_time"] = Math.Max(0, pl.nameCoolEnd - Now());
			res["change_favorite_matsu_cool_time"] = Math.Max(0, pl.favoriteCoolEnd - Now());
			res["max_own_item_num"] = pl.maxOwnItemNum;
			res["own_items"] = items;
			res["own_matsus"] = ToArray(pl.matsus, Player.ToJson);
			res["own_mboxs"] = ToArray(pl.mboxs, Player.ToJson);
			res["own_dtxs"] = ToArray(pl.dtxs, Player.ToJson);
			res["own_event_items"] = eventItems;
			res["tutorials"] = tutorials;
			res["active_skills"] = skills;
			res["dispatch_matsus"] = ToArray(pl.dispatches, Player.ToJson);
			res["is_clear_battle"] = false;
			return res;
		}

		private JsonObject PlayerSetName(ApiCall call)
		{
			string name = call.String("name");
			if (name.Length == 0)
			{
				return Error(ERR_BAD_REQUEST, "名前がありません");
			}
			// The first name (registration) is no change: no cool time.
			if (call.player.name.Length > 0)
			{
				call.player.nameCoolEnd = Now() + CoolTime("change_name");
			}
			call.player.name = name;
			JsonObject res = Ok();
			res["change_name_cool_time"] = Math.Max(0, call.player.nameCoolEnd - Now());
			return res;
		}

		private JsonObject PlayerSetFavoriteMatsuType(ApiCall call)
		{
			int type = call.Int("favorite_matsu_type");
			if (type < 1 || type > 6)
			{
				return Error(ERR_BAD_REQUEST, "マツのタイプが正しくありません");
			}
			if (call.player.favoriteMatsuType != 0)
			{
				call.player.favoriteCoolEnd = Now() + CoolTime("change_favorite_matsu");
			}
			call.player.favoriteMatsuType = type;
			JsonObject res = Ok();
			res["change_favorite_matsu_cool_time"] = Math.Max(0, call.player.favoriteCoolEnd - Now());
			return res;
		}

		private JsonObject PlayerClearTutorial(ApiCall call)
		{
			call.player.tutorials[call.Int("tutorial_id")] = true;
			return Ok();
		}

		private JsonObject PlayerGetNotification(ApiCall call)
		{
			Player pl = call.player;
			JsonObject res = Ok();
			res["present"] = pl.presents.Count > 0;
			res["dtx"] = pl.dtxs.Exists(d => d.ownMboxId != -1 && d.distance >= RequiredDistance(pl, d));
			res["dispatch_matsu"] = pl.dispatches.Exists(d => d.ownMatsuId > 0 && d.dist > 0 && d.curPos >= d.dist);
			return res;
		}

		private JsonObject PlayerGetResult(ApiCall call)
		{
			Player pl = call.player;
			int pay = Math.Min(pl.coinPay, pl.coin);
			JsonObject res = Ok();
			res["dist_sum"] = pl.distSum;
			res["coin_pay"] = pay;
			res["coin_free"] = pl.coin - pay;
			res["continue_num"] = pl.continueNum;
			return res;
		}

		private JsonObject PlayerGetOwnDtxs(ApiCall call)
		{
			JsonObject res = Ok();
			res["own_dtxs"] = ToArray(call.player.dtxs, Player.ToJson);
			return res;
		}

		private JsonObject PlayerActivateSkill(ApiCall call)
		{
			Player pl = call.player;
			Player.OwnItem item = pl.items.Find(x => x.id == call.Int("own_item_id"));
			if (item == null || item.num <= 0 || ItemType(item.itemId) != ITEM_TYPE_SKILL)
			{
				return Error(ERR_BAD_REQUEST, "アイテムがありません");
			}
			int skillId = (int)m_Master.Get("mst_skill_item", (int)m_Master.Get("mst_item", item.itemId)["item_type_id"])["skill_id"];
			if (pl.skills.Exists(s => s.skillId == skillId && s.endTime > Now()))
			{
				return Error(ERR_SKILL_ALREADY_ACTIVATED, "スキルはすでに発動しています");
			}
			pl.skills.RemoveAll(s => s.skillId == skillId);
			Player.ActiveSkill skill = new Player.ActiveSkill
			{
				id = pl.NextId(), skillId = skillId, type = (int)m_Master.Get("mst_skill", skillId)["type"], endTime = Now() + SKILL_SECONDS,
			};
			pl.skills.Add(skill);

			JsonObject res = Ok();
			res["own_item"] = AddItem(pl, item.itemId, -1, null);
			res["active_skill"] = Player.ToJson(skill, Now());
			return res;
		}

		private JsonObject PlayerRecycleJiisiki(ApiCall call)
		{
			Player pl = call.player;
			JsonArray items = new JsonArray();
			int tickets = 0;
			foreach (int ownItemId in call.IntList("own_item_ids"))
			{
				Player.OwnItem item = pl.items.Find(x => x.id == ownItemId);
				if (item == null || ItemType(item.itemId) != ITEM_TYPE_JIISIKI)
				{
					continue;
				}
				// One jiisiki an id listed (the game lists an id once for each one it recycles).
				tickets++;
				items.Add(AddItem(pl, item.itemId, -1, null));
			}
			pl.gachaTicket += tickets;
			JsonObject res = Ok();
			res["own_items"] = items;
			res["gacha_tiket_num"] = pl.gachaTicket;
			return res;
		}

		//------------------------------------------------------------------
		// master data

		private JsonObject MasterInfo(ApiCall call)
		{
			JsonArray list = new JsonArray();
			foreach (string table in m_Master.tableNames)
			{
				list.Add(new JsonObject { ["master_name"] = table, ["update_time"] = m_Master.UpdateTime(table) });
			}
			JsonObject res = Ok();
			res["data"] = list;
			return res;
		}

		private JsonObject MasterTable(ApiCall call)
		{
			JsonObject res = Ok();
			res["data"] = m_Master.Rows(call.api.Substring("master/data/".Length));
			return res;
		}

		//------------------------------------------------------------------
		// ops (the map walk)

		private JsonObject OpsGetTargetMatsus(ApiCall call)
		{
			Player pl = call.player;
			double lat = call.Double("lat");
			double lng = call.Double("lng");
			// reason 1 (Update) asks again for the targets already placed; every other reason places new ones.
			bool placeNew = call.Int("reason") != 1 || pl.targetMatsus.Count == 0;
			if (placeNew)
			{
				pl.targetMatsus.Clear();
				// The tutorials' targets (reasons 4, 5) are of the six (star); the others of every matsu.
				JsonNode[] matsus = m_Master.Rows("mst_matsu").Where(m => call.Int("reason") < 4 || (int)m["rarity"] == RARITY_STAR).ToArray();
				for (int i = 0; i < 3; i++)
				{
					// Beyond the map's camera hide distance, within its capture range.
					Player.Target t = PlaceTarget(pl, lat, lng, 70, 95);
					t.masterId = (int)matsus[m_Random.Next(matsus.Length)]["id"];
					t.type = 1;
					pl.targetMatsus.Add(t);
				}
			}
			JsonArray list = new JsonArray();
			foreach (Player.Target t in pl.targetMatsus)
			{
				list.Add(TargetMatsuJson(t, placeNew));
			}
			JsonObject res = Ok();
			res["expire_time"] = EXPIRE_SECONDS;
			res["target_matsus"] = list;
			return res;
		}

		private JsonObject OpsGetTargetMboxs(ApiCall call)
		{
			Player pl = call.player;
			bool placeNew = call.Int("reason") != 1 || pl.targetMboxs.Count == 0;
			if (placeNew)
			{
				pl.targetMboxs.Clear();
				JsonArray mboxs = m_Master.Rows("mst_mbox");
				for (int i = 0; i < 2; i++)
				{
					Player.Target t = PlaceTarget(pl, call.Double("lat"), call.Double("lng"), 20, 60);
					t.masterId = (int)mboxs[m_Random.Next(mboxs.Count)]["id"];
					pl.targetMboxs.Add(t);
				}
			}
			JsonArray list = new JsonArray();
			foreach (Player.Target t in pl.targetMboxs)
			{
				list.Add(new JsonObject
				{
					["id"] = t.id, ["mbox_id"] = t.masterId, ["lat"] = t.lat, ["lng"] = t.lng,
					["appear_time"] = 0, ["life_time"] = TARGET_LIFE_SECONDS, ["is_new"] = placeNew,
				});
			}
			JsonObject res = Ok();
			res["expire_time"] = EXPIRE_SECONDS;
			res["target_mboxs"] = list;
			return res;
		}

		private JsonObject OpsGetSpots(ApiCall call)
		{
			double lat = call.Double("lat");
			double lng = call.Double("lng");
			JsonObject res = Ok();
			res["spots"] = new JsonArray
			{
				new JsonObject { ["id"] = 1, ["kind_cd"] = 1, ["lat"] = lat + 0.0008, ["lng"] = lng, ["name"] = "赤塚商店", ["text"] = "マツが集まるお店" },
			};
			return res;
		}

		private JsonObject OpsGetMbox(ApiCall call)
		{
			Player pl = call.player;
			Player.Target target = pl.targetMboxs.Find(t => t.id == call.Int("target_mbox_id"));
			if (target == null)
			{
				return Error(ERR_BAD_REQUEST, "箱が見つかりません");
			}
			pl.targetMboxs.Remove(target);
			Player.OwnMbox mbox = new Player.OwnMbox { id = pl.NextId(), mboxId = target.masterId };
			pl.mboxs.Add(mbox);
			JsonObject res = Ok();
			res["own_mbox"] = Player.ToJson(mbox);
			res["own_items"] = new JsonArray
			{
				AddItem(pl, m_Master.ItemId(ITEM_TYPE_COIN, 0), 10, null),
				AddItem(pl, m_Master.ItemId(ITEM_TYPE_JANKEN, 1 + m_Random.Next(3)), 1, null),
			};
			res["own_presents"] = new JsonArray();
			return res;
		}

		private JsonObject OpsSetDtx(ApiCall call)
		{
			Player pl = call.player;
			Player.OwnDtx dtx = pl.dtxs.Find(d => d.id == call.Int("own_dtx_id"));
			int mboxId = call.Int("own_mbox_id");
			if (dtx == null || !pl.mboxs.Exists(m => m.id == mboxId))
			{
				return Error(ERR_BAD_REQUEST, "DTXか箱が見つかりません");
			}
			dtx.ownMboxId = mboxId;
			dtx.distance = 0;
			JsonObject res = Ok();
			res["own_dtx"] = Player.ToJson(dtx);
			return res;
		}

		private JsonObject OpsOpenDtx(ApiCall call)
		{
			Player pl = call.player;
			Player.OwnDtx dtx = pl.dtxs.Find(d => d.id == call.Int("own_dtx_id"));
			if (dtx == null || dtx.ownMboxId == -1)
			{
				return Error(ERR_BAD_REQUEST, "設置したDTXが見つかりません");
			}
			int ownMboxId = dtx.ownMboxId;
			pl.mboxs.RemoveAll(m => m.id == ownMboxId);
			dtx.ownMboxId = -1;
			dtx.distance = 0;
			if (dtx.count > 0)
			{
				dtx.count--;
				if (dtx.count == 0)
				{
					pl.dtxs.Remove(dtx);
				}
			}
			JsonArray matsus = m_Master.Rows("mst_matsu");
			int matsuId = (int)matsus[m_Random.Next(matsus.Count)]["id"];
			Player.OwnMatsu matsu = pl.FindMatsu(matsuId);
			if (matsu == null)
			{
				matsu = new Player.OwnMatsu { id = pl.NextId(), matsuId = matsuId };
				pl.matsus.Add(matsu);
			}
			matsu.rank++;

			JsonObject res = Ok();
			res["own_mbox_id"] = ownMboxId;
			res["own_dtx"] = Player.ToJson(dtx);
			res["own_matsu"] = Player.ToJson(matsu);
			res["own_items"] = new JsonArray { AddItem(pl, m_Master.ItemId(ITEM_TYPE_COIN, 0), 50, null) };
			return res;
		}

		private JsonObject OpsUseJiisiki(ApiCall call)
		{
			Player pl = call.player;
			Player.OwnItem item = pl.items.Find(x => x.id == call.Int("own_item_id"));
			if (item == null || item.num <= 0 || ItemType(item.itemId) != ITEM_TYPE_JIISIKI)
			{
				return Error(ERR_BAD_REQUEST, "じいしきがありません");
			}
			JsonObject jiisiki = m_Master.Get("mst_jiisiki", (int)m_Master.Get("mst_item", item.itemId)["item_type_id"]);
			// A remote jiisiki (type 1) calls its matsu to its own place, a local one to the player.
			bool remote = (int)jiisiki["type"] == 1;
			Player.Target t = PlaceTarget(pl, remote ? (double)jiisiki["lat"] : call.Double("lat"), remote ? (double)jiisiki["lng"] : call.Double("lng"), 0, 0);
			t.masterId = (int)jiisiki["matsu_id"];
			t.type = 3;
			pl.targetMatsus.Add(t);

			JsonObject res = Ok();
			res["own_item"] = AddItem(pl, item.itemId, -1, null);
			res["target_jiisiki"] = TargetMatsuJson(t, true);
			return res;
		}

		private JsonObject EventGetEventList(ApiCall call)
		{
			JsonObject res = Ok();
			res["list"] = m_Master.Rows("event");
			return res;
		}

		private JsonObject GpsinfoUpdate(ApiCall call)
		{
			Player pl = call.player;
			int dist = call.Int("dist");
			int dtxDist = call.Int("own_dtx_dist");
			pl.distSum += dist;
			foreach (Player.OwnDtx dtx in pl.dtxs)
			{
				if (dtx.ownMboxId != -1)
				{
					dtx.distance += dtxDist;
				}
			}
			foreach ((int id, int matsuDist) in call.IdDistList("dispatch_matsu_dists"))
			{
				Player.Dispatch d = pl.dispatches.Find(x => x.id == id);
				if (d != null && d.status == 1)
				{
					d.curPos = Math.Min(d.dist, d.curPos + matsuDist);
					if (d.curPos >= d.dist)
					{
						d.status = 2;
					}
				}
			}
			JsonObject res = Ok();
			res["dist"] = dist;
			res["dispatch_matsus"] = ToArray(pl.dispatches, Player.ToJson);
			return res;
		}

		//------------------------------------------------------------------
		// hellowalk (dispatch)

		private JsonObject HellowalkGetDispatchMatsus(ApiCall call)
		{
			JsonObject res = Ok();
			res["dispatch_matsus"] = ToArray(call.player.dispatches, Player.ToJson);
			return res;
		}

		private JsonObject HellowalkGetHwTargets(ApiCall call)
		{
			Player pl = call.player;
			double slat = call.Double("slat");
			double slng = call.Double("slng");
			double elat = call.Double("elat");
			double elng = call.Double("elng");
			pl.hwTargets.RemoveAll(t => t.lat < slat || t.lat > elat || t.lng < slng || t.lng > elng);
			JsonArray matsus = m_Master.Rows("mst_matsu");
			while (pl.hwTargets.Count < 3)
			{
				Player.Target t = new Player.Target
				{
					id = pl.NextId(), type = 1, masterId = (int)matsus[m_Random.Next(matsus.Count)]["id"],
					lat = slat + (elat - slat) * m_Random.NextDouble(), lng = slng + (elng - slng) * m_Random.NextDouble(),
				};
				pl.hwTargets.Add(t);
			}
			JsonArray list = new JsonArray();
			foreach (Player.Target t in pl.hwTargets)
			{
				list.Add(new JsonObject
				{
					["id"] = t.id, ["type"] = t.type, ["matsu_id"] = t.masterId, ["spot_id"] = 0,
					["lat"] = t.lat, ["lng"] = t.lng, ["life_time"] = TARGET_LIFE_SECONDS,
				});
			}
			JsonObject res = Ok();
			res["expire_time"] = EXPIRE_SECONDS;
			res["targets"] = list;
			return res;
		}

		private JsonObject HellowalkSetDispatchMatsu(ApiCall call)
		{
			Player pl = call.player;
			Player.Dispatch d = pl.dispatches.Find(x => x.id == call.Int("dispatch_matsu_id"));
			int ownMatsuId = call.Int("own_matsu_id");
			if (d == null || d.status == 0 || !pl.matsus.Exists(m => m.id == ownMatsuId))
			{
				return Error(ERR_BAD_REQUEST, "派遣枠かマツが見つかりません");
			}
			d.ownMatsuId = ownMatsuId;
			d.status = 2;
			d.dist = 0;
			d.curPos = 0;
			d.coolEnd = Now() + CoolTime("dispatch_matsu");
			// Placed with no destination (target 0,0) until start_dispatch_matsu sets one.
			d.startLat = call.Double("lat");
			d.startLng = call.Double("lng");
			d.targetLat = 0;
			d.targetLng = 0;
			JsonObject res = Ok();
			res["dispatch_matsu"] = Player.ToJson(d);
			return res;
		}

		private JsonObject HellowalkStartDispatchMatsu(ApiCall call)
		{
			Player pl = call.player;
			Player.Dispatch d = pl.dispatches.Find(x => x.id == call.Int("dispatch_matsu_id"));
			if (d == null || d.ownMatsuId == 0)
			{
				return Error(ERR_BAD_REQUEST, "派遣中のマツが見つかりません");
			}
			d.startLat = call.Double("lat");
			d.startLng = call.Double("lng");
			d.targetLat = call.Double("target_lat");
			d.targetLng = call.Double("target_lng");
			d.dist = (int)Meters(d.startLat, d.startLng, d.targetLat, d.targetLng);
			d.curPos = 0;
			d.status = d.dist > 0 ? 1 : 2;
			JsonObject res = Ok();
			res["dispatch_matsu"] = Player.ToJson(d);
			return res;
		}

		//------------------------------------------------------------------
		// hikitsugi (account migration): a code issued by the old device, then taken over by a new one

		private JsonObject HikitsugiIssuePassword(ApiCall call)
		{
			Player pl = call.player;
			if (call.Bool("issue"))
			{
				pl.password = m_Random.Next(10000000, 100000000).ToString();
			}
			JsonObject res = Ok();
			res["password"] = pl.password;
			return res;
		}

		private JsonObject HikitsugiIssueUuid(ApiCall call)
		{
			Player pl = MigrationPlayer(call);
			if (pl == null)
			{
				return Error(ERR_HIKITSUGI_NOT_FOUND, "引き継ぎコードが見つかりません");
			}
			pl.issuedUuid = Guid.NewGuid().ToString();
			JsonObject res = Ok();
			res["uuid"] = pl.issuedUuid;
			return res;
		}

		private JsonObject HikitsugiGetPlayerName(ApiCall call)
		{
			Player pl = MigrationPlayer(call);
			if (pl == null)
			{
				return Error(ERR_HIKITSUGI_NOT_FOUND, "引き継ぎコードが見つかりません");
			}
			JsonObject res = Ok();
			res["name"] = pl.name;
			return res;
		}

		private JsonObject HikitsugiDoHikitsugi(ApiCall call)
		{
			// Found by the issued uuid and the code: ReqHikitsugiDoHikitsugi declares its own `id`.
			string uuid = call.String("uuid");
			string password = call.String("password");
			Player pl = null;
			foreach (Player x in m_Players.Values)
			{
				if (x.issuedUuid != null && x.issuedUuid == uuid && x.password == password)
				{
					pl = x;
				}
			}
			if (pl == null)
			{
				return Error(ERR_HIKITSUGI_NOT_FOUND, "引き継ぎコードが見つかりません");
			}
			// The old device's uuid stops working; the code is used up.
			m_MovedUuids.Add(pl.uuid);
			pl.uuid = uuid;
			pl.issuedUuid = null;
			pl.password = string.Empty;
			pl.key = null;
			JsonObject res = Ok();
			res["uuid"] = uuid;
			return res;
		}

		private Player MigrationPlayer(ApiCall call)
		{
			Player pl;
			string password = call.String("password");
			if (m_Players.TryGetValue(call.Int("id"), out pl) && password.Length > 0 && pl.password == password)
			{
				return pl;
			}
			return null;
		}

		//------------------------------------------------------------------
		// present

		private JsonObject PresentList(ApiCall call)
		{
			JsonObject res = Ok();
			res["list"] = ToArray(call.player.presents, Player.ToJson);
			return res;
		}

		private JsonObject PresentOpenPresent(ApiCall call)
		{
			Player pl = call.player;
			Player.Present present = pl.presents.Find(p => p.id == call.Int("own_present_id"));
			if (present == null)
			{
				return Error(ERR_PRESENT_NOT_FOUND, "プレゼントは見つからないか受け取り期限が過ぎています");
			}
			JsonArray dtxs = new JsonArray();
			pl.presents.Remove(present);
			JsonObject res = Ok();
			res["item"] = AddItem(pl, present.itemId, present.num, dtxs);
			res["own_dtx"] = dtxs.Count > 0 ? dtxs[0].DeepClone() : new JsonObject { ["id"] = 0, ["own_mbox_id"] = -1, ["count"] = 0, ["distance"] = 0 };
			res["not_opened_id"] = 0;
			// own_present: a present made from collected event items; none here.
			res["own_present"] = Player.ToJson(new Player.Present());
			return res;
		}

		private JsonObject PresentOpenPresents(ApiCall call)
		{
			Player pl = call.player;
			List<int> ids = call.IntList("own_present_ids");
			if (ids.Exists(id => !pl.presents.Exists(p => p.id == id)))
			{
				return Error(ERR_PRESENT_NOT_FOUND, "プレゼントは見つからないか受け取り期限が過ぎています");
			}
			JsonArray items = new JsonArray();
			JsonArray dtxs = new JsonArray();
			foreach (int id in ids)
			{
				Player.Present present = pl.presents.Find(p => p.id == id);
				pl.presents.Remove(present);
				items.Add(AddItem(pl, present.itemId, present.num, dtxs));
			}
			JsonObject res = Ok();
			res["items"] = items;
			res["own_dtxs"] = dtxs;
			res["not_opened_ids"] = new JsonArray();
			res["own_presents"] = new JsonArray();
			return res;
		}

		//------------------------------------------------------------------
		// gacha, shop, monetize, jbattle

		private JsonObject GachaGetGachaList(ApiCall call)
		{
			JsonObject res = Ok();
			res["list"] = m_Master.Rows("gacha");
			return res;
		}

		private JsonObject GachaDrawGacha(ApiCall call)
		{
			Player pl = call.player;
			JsonObject gacha = m_Master.Get("gacha", call.Int("gacha_id"));
			int type = call.Int("gacha_type");
			if (gacha == null || type < 1 || type > 4)
			{
				return Error(ERR_BAD_REQUEST, "ガチャが見つかりません");
			}
			// GachaType: 1 coin single, 2 coin ten, 3 ticket single, 4 ticket ten; ten draws give 11 (GachaManager's LOT).
			bool ten = type == 2 || type == 4;
			int coin = type == 1 ? (int)gacha["price_one"] : type == 2 ? (int)gacha["price_ten"] : 0;
			int tickets = type == 3 ? (int)gacha["ticket_one"] : type == 4 ? (int)gacha["ticket_ten"] : 0;
			if (pl.coin < coin)
			{
				return Error(ERR_NOT_ENOUGH_COIN, "コインが足りません");
			}
			if (pl.gachaTicket < tickets)
			{
				return Error(ERR_NOT_ENOUGH_GACHA_TICKET, "ガチャ券が足りません");
			}
			pl.coin -= coin;
			pl.gachaTicket -= tickets;
			// A gacha that names an item draws only that one; the others draw any jiisiki.
			List<JsonObject> jiisiki = gacha["item_id"] != null ? new List<JsonObject> { m_Master.Get("mst_item", (int)gacha["item_id"]) } : m_Master.FindAll("mst_item", "item_type", ITEM_TYPE_JIISIKI);
			JsonArray items = new JsonArray();
			for (int i = 0; i < (ten ? 11 : 1); i++)
			{
				items.Add(AddItem(pl, (int)jiisiki[m_Random.Next(jiisiki.Count)]["id"], 1, null));
			}
			JsonObject res = Ok();
			res["own_items"] = items;
			res["own_bonus_presents"] = new JsonArray();
			res["coin"] = pl.coin;
			res["sub_coin"] = coin;
			res["gacha_ticket_num"] = pl.gachaTicket;
			res["sub_gacha_ticket_num"] = tickets;
			return res;
		}

		private JsonObject ShopGetItemList(ApiCall call)
		{
			JsonObject res = Ok();
			res["list"] = m_Master.Rows("shop");
			return res;
		}

		private JsonObject ShopGetShopItem(ApiCall call)
		{
			Player pl = call.player;
			JsonObject shop = m_Master.Get("shop", call.Int("shop_item_id"));
			if (shop == null)
			{
				return Error(ERR_BAD_REQUEST, "商品が見つかりません");
			}
			int price = (int)shop["price"];
			if (pl.coin < price)
			{
				return Error(ERR_NOT_ENOUGH_COIN, "コインが足りません");
			}
			pl.coin -= price;
			JsonArray dtxs = new JsonArray();
			JsonObject res = Ok();
			res["own_item"] = AddItem(pl, (int)shop["item_id"], (int)shop["item_num"], dtxs);
			res["own_dtxs"] = dtxs;
			res["coin"] = pl.coin;
			res["sub_coin"] = price;
			return res;
		}

		private JsonObject MonetizeGetProductList(ApiCall call)
		{
			JsonObject res = Ok();
			res["list"] = m_Master.Rows("mst_product");
			return res;
		}

		private JsonObject MonetizeBuyProduct(ApiCall call)
		{
			Player pl = call.player;
			JsonObject product = m_Master.Get("mst_product", call.Int("product_id"));
			string receipt = call.String("receipt");
			// Only a purchase that the billing stand-in approved has a receipt to send.
			if (product == null || receipt.Length == 0)
			{
				return Error(ERR_BAD_REQUEST, "レシートがありません");
			}
			if (!pl.receipts.Add(receipt))
			{
				return Error(ERR_RECEIPT_ALREADY_USED, "レシートは処理済みです");
			}
			int itemId = (int)product["item_id"];
			int num = (int)product["item_num"];
			if (ItemType(itemId) == ITEM_TYPE_COIN)
			{
				pl.coinPay += num;
			}
			JsonObject res = Ok();
			res["own_item"] = AddItem(pl, itemId, num, null);
			return res;
		}

		private JsonObject JbattleBuyRescueItems(ApiCall call)
		{
			Player pl = call.player;
			if (pl.coin < RESCUE_PRICE)
			{
				return Error(ERR_NOT_ENOUGH_COIN, "コインが足りません");
			}
			pl.coin -= RESCUE_PRICE;
			JsonArray items = new JsonArray();
			foreach (int type in new[] { 1, 2, 3 })
			{
				items.Add(AddItem(pl, m_Master.ItemId(ITEM_TYPE_JANKEN, type), RESCUE_CARD_NUM, null));
			}
			JsonObject res = Ok();
			res["coin"] = pl.coin;
			res["sub_coin"] = RESCUE_PRICE;
			res["own_items"] = items;
			return res;
		}

		//------------------------------------------------------------------
		// helpers

		/// <summary>
		/// Adds (or, with a negative add, takes) items and answers an OwnItemGetData. Coins, gacha
		/// tickets and extensions answer with id 0 and the new total; a DTX item makes DTXs, put in dtxs.
		/// </summary>
		private JsonObject AddItem(Player pl, int itemId, int add, JsonArray dtxs)
		{
			int ownId = 0;
			int num;
			switch (ItemType(itemId))
			{
				case ITEM_TYPE_COIN:
					pl.coin += add;
					num = pl.coin;
					break;
				case ITEM_TYPE_GACHA_TICKET:
					pl.gachaTicket += add;
					num = pl.gachaTicket;
					break;
				case ITEM_TYPE_EXTENSION:
					// add_num counts what is extended (extension_num each), as the present box reads it.
					JsonObject ext = m_Master.Get("mst_extension_item", (int)m_Master.Get("mst_item", itemId)["item_type_id"]);
					add *= (int)ext["extension_num"];
					num = AddExtension(pl, (int)ext["type"], add, dtxs);
					break;
				default:
					Player.OwnItem item = pl.FindItem(itemId);
					if (item == null)
					{
						item = new Player.OwnItem { id = pl.NextId(), itemId = itemId };
						pl.items.Add(item);
					}
					item.num = Math.Max(0, item.num + add);
					if (item.num == 0)
					{
						pl.items.Remove(item);
					}
					ownId = item.id;
					num = item.num;
					break;
			}
			return new JsonObject
			{
				["id"] = ownId, ["item_id"] = itemId, ["num"] = num,
				["add_num"] = Math.Max(0, add), ["sub_num"] = Math.Max(0, -add),
			};
		}

		private int AddExtension(Player pl, int type, int add, JsonArray dtxs)
		{
			switch (type)
			{
				case EXTENSION_DISPATCH:
					for (int i = 0; i < add; i++)
					{
						pl.dispatches.Add(new Player.Dispatch { id = pl.NextId(), seq = pl.dispatches.Count, status = 2 });
					}
					return pl.dispatches.Count - 1;
				case EXTENSION_ITEM_BOX:
					pl.maxOwnItemNum += add;
					return pl.maxOwnItemNum;
				default:
					for (int i = 0; i < add; i++)
					{
						Player.OwnDtx dtx = new Player.OwnDtx { id = pl.NextId(), count = 1 };
						pl.dtxs.Add(dtx);
						if (dtxs != null)
						{
							dtxs.Add(Player.ToJson(dtx));
						}
					}
					return pl.dtxs.Count;
			}
		}

		/// <summary>Seconds of a cool time (ServerData/cool_time.json).</summary>
		private int CoolTime(string name)
		{
			return (int)m_Master.Rows("cool_time")[0][name];
		}

		private int ItemType(int itemId)
		{
			JsonObject item = m_Master.Get("mst_item", itemId);
			return item == null ? 0 : (int)item["item_type"];
		}

		private int RequiredDistance(Player pl, Player.OwnDtx dtx)
		{
			Player.OwnMbox mbox = pl.mboxs.Find(m => m.id == dtx.ownMboxId);
			JsonObject data = mbox == null ? null : m_Master.Get("mst_mbox", mbox.mboxId);
			return data == null ? int.MaxValue : m_Master.ConfigInt("MboxRequiredDistance_" + (int)data["rarity"]);
		}

		/// <summary>A new target at a random spot minMeters..maxMeters away from lat/lng.</summary>
		private Player.Target PlaceTarget(Player pl, double lat, double lng, double minMeters, double maxMeters)
		{
			double meters = minMeters + (maxMeters - minMeters) * m_Random.NextDouble();
			double angle = m_Random.NextDouble() * Math.PI * 2;
			return new Player.Target
			{
				id = pl.NextId(),
				lat = lat + meters * Math.Sin(angle) / 111320.0,
				lng = lng + meters * Math.Cos(angle) / (111320.0 * Math.Cos(lat * Math.PI / 180)),
			};
		}

		private static JsonObject TargetMatsuJson(Player.Target t, bool isNew)
		{
			return new JsonObject
			{
				["id"] = t.id, ["matsu_id"] = t.masterId, ["type"] = t.type, ["lat"] = t.lat, ["lng"] = t.lng,
				["appear_time"] = 0, ["life_time"] = TARGET_LIFE_SECONDS, ["is_new"] = isNew,
			};
		}

		private static double Meters(double lat1, double lng1, double lat2, double lng2)
		{
			double r = Math.PI / 180;
			double a = Math.Pow(Math.Sin((lat2 - lat1) * r / 2), 2)
				+ Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin((lng2 - lng1) * r / 2), 2);
			return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
		}

		private static JsonArray ToArray<T>(List<T> list, Func<T, JsonObject> toJson)
		{
			JsonArray array = new JsonArray();
			foreach (T x in list)
			{
				array.Add(toJson(x));
			}
			return array;
		}
	}
}
