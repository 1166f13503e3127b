// Stand-in for the game server's store of one player: what the real server keeps in its database is
// kept here in memory, for as long as the program runs.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// One player's state: account, coins, owned items, matsus, boxes, DTXs, skills, dispatches and presents.
	/// </summary>
	public class Player
	{
		/// <summary>An owned item (OwnItemData): coins and gacha tickets are kept apart, in Coin and GachaTicket.</summary>
		public class OwnItem
		{
			public int id;
			public int itemId;
			public int num;
		}

		/// <summary>An owned matsu (OwnMatsuData).</summary>
		public class OwnMatsu
		{
			public int id;
			public int matsuId;
			public int rank;
		}

		/// <summary>An owned box (OwnMboxData).</summary>
		public class OwnMbox
		{
			public int id;
			public int mboxId;
		}

		/// <summary>An owned DTX (OwnDtxData): ownMboxId -1 while not set, count -1 for one that is never used up.</summary>
		public class OwnDtx
		{
			public int id;
			public int ownMboxId = -1;
			public int count;
			public int distance;
		}

		/// <summary>A skill in effect (ActiveSkillData), ending at endTime (seconds of the server clock).</summary>
		public class ActiveSkill
		{
			public int id;
			public int skillId;
			public int type;
			public long endTime;
		}

		/// <summary>A dispatch slot (DispatchMatsuData): status 0 locked, 1 walking, 2 waiting.</summary>
		public class Dispatch
		{
			public int id;
			public int seq;
			public int status;
			public int ownMatsuId;
			public int dist;
			public int curPos;
			public double startLat;
			public double startLng;
			public double targetLat;
			public double targetLng;
			public long coolEnd;
		}

		/// <summary>A present not yet opened (OwnPresentData).</summary>
		public class Present
		{
			public int id;
			public int itemId;
			public int num;
			public int messageId;
		}

		/// <summary>A matsu, box or Hello Walk target placed on the map for this player.</summary>
		public class Target
		{
			public int id;
			public int masterId;
			public int type;
			public double lat;
			public double lng;
		}

		/// <summary>The battle under way, from jbattle/start to jbattle/finish.</summary>
		public class Battle
		{
			public int id;
			public int matsuId;
			public int targetId;
		}

		public int id;
		public string uuid;
		public string key;
		public string name = string.Empty;
		public int favoriteMatsuType;
		public int favoritePt;
		public long nameCoolEnd;
		public long favoriteCoolEnd;
		public int coin;
		public int coinPay;
		public int gachaTicket;
		public int maxOwnItemNum = 100;
		public int distSum;
		public int continueNum;
		public string password = string.Empty;
		public string issuedUuid;
		public HashSet<string> receipts = new HashSet<string>();
		public List<OwnItem> items = new List<OwnItem>();
		public List<OwnMatsu> matsus = new List<OwnMatsu>();
		public List<OwnMbox> mboxs = new List<OwnMbox>();
		public List<OwnDtx> dtxs = new List<OwnDtx>();
		public Dictionary<int, bool> tutorials = new Dictionary<int, bool>();
		public List<ActiveSkill> skills = new List<ActiveSkill>();
		public List<Dispatch> dispatches = new List<Dispatch>();
		public List<Present> presents = new List<Present>();
		public List<Target> targetMatsus = new List<Target>();
		public List<Target> targetMboxs = new List<Target>();
		public List<Target> hwTargets = new List<Target>();
		public Battle battle;

		private int m_NextId = 1;

		/// <summary>A new id for an owned record or a target of this player.</summary>
		public int NextId()
		{
			return m_NextId++;
		}

		/// <summary>The owned item of a master item id, or null.</summary>
		public OwnItem FindItem(int itemId)
		{
			return items.Find(x => x.itemId == itemId);
		}

		/// <summary>The owned matsu of a master matsu id, or null.</summary>
		public OwnMatsu FindMatsu(int matsuId)
		{
			return matsus.Find(x => x.matsuId == matsuId);
		}

		/// <summary>OwnMatsuData JSON.</summary>
		public static JsonObject ToJson(OwnMatsu m)
		{
			return new JsonObject { ["id"] = m.id, ["matsu_id"] = m.matsuId, ["rank"] = m.rank };
		}

		/// <summary>OwnMboxData JSON.</summary>
		public static JsonObject ToJson(OwnMbox m)
		{
			return new JsonObject { ["id"] = m.id, ["mbox_id"] = m.mboxId };
		}

		/// <summary>OwnDtxData JSON.</summary>
		public static JsonObject ToJson(OwnDtx d)
		{
			return new JsonObject { ["id"] = d.id, ["own_mbox_id"] = d.ownMboxId, ["count"] = d.count, ["distance"] = d.distance };
		}

		/// <summary>DispatchMatsuData JSON; cool_time is the seconds left until coolEnd (server clock).</summary>
		public static JsonObject ToJson(Dispatch d)
		{
			return new JsonObject
			{
				["id"] = d.id, ["seq"] = d.seq, ["status"] = d.status, ["own_matsu_id"] = d.ownMatsuId,
				["dist"] = d.dist, ["cur_pos"] = d.curPos, ["cool_time"] = System.Math.Max(0, d.coolEnd - System.DateTimeOffset.UtcNow.ToUnixTimeSeconds()),
				["start_lat"] = d.startLat, ["start_lng"] = d.startLng, ["target_lat"] = d.targetLat, ["target_lng"] = d.targetLng,
			};
		}

		/// <summary>OwnPresentData JSON; the message comes from mst_message, so message is empty.</summary>
		public static JsonObject ToJson(Present p)
		{
			return new JsonObject { ["id"] = p.id, ["item_id"] = p.itemId, ["num"] = p.num, ["message"] = string.Empty, ["message_id"] = p.messageId };
		}

		/// <summary>ActiveSkillData JSON, with the seconds left at now.</summary>
		public static JsonObject ToJson(ActiveSkill s, long now)
		{
			long rest = System.Math.Max(0, s.endTime - now);
			return new JsonObject { ["id"] = s.id, ["skill_id"] = s.skillId, ["type"] = s.type, ["life_time"] = rest, ["rest_time"] = rest };
		}
	}
}
