using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Master data: MasterDataManager downloads the tables as DataSetup does (UpdateData, from
/// a small loopback server of the test's own rows), then its lookups answer the ops, dispatch and event
/// screens; GameDataManager sums the skill effects that the ops requests and the dispatch walk use.
/// </summary>
public class MasterDataTests
{
	const int SCENE_COMMON = 100;
	/// <summary>The security key the test player holds.</summary>
	public const string KEY = "0123456789abcdef0123456789abcdef";

	/// <summary>
	/// Answers master_info and each master table with the given rows ("[]" for the others, a null leaves the
	/// table out of master_info), with the k cookie made with KEY.
	/// </summary>
	public sealed class MasterServer : IDisposable
	{
		readonly Dictionary<string, string> m_Bodies = new Dictionary<string, string>();
		readonly NetworkTests.Endpoint m_Endpoint;

		public string baseUrl { get { return m_Endpoint.baseUrl; } }

		public MasterServer(Dictionary<string, string> tables)
		{
			string time = Guid.NewGuid().ToString("N");
			List<string> infos = new List<string>();
			foreach (string name in MasterDataManager.MASTER_TABLE_NAME_LIST)
			{
				if (tables.ContainsKey(name) && tables[name] == null)
				{
					continue;
				}
				infos.Add("{\"master_name\":\"" + name + "\",\"update_time\":\"" + time + "\"}");
				m_Bodies["master/data/" + name] = tables.ContainsKey(name) ? tables[name] : "[]";
			}
			m_Bodies["master/data/master_info"] = "[" + string.Join(",", infos) + "]";
			NetworkCrypto.prm_key = KEY;
			foreach (string api in new List<string>(m_Bodies.Keys))
			{
				string body = "{\"err_no\":0,\"err_msg\":\"\",\"data\":" + m_Bodies[api] + "}";
				m_Bodies[api] = NetworkCrypto.EncryptRJ256(NetworkCrypto.Hash_SHA256(body)) + "\n" + body;
			}
			m_Endpoint = new NetworkTests.Endpoint(context =>
			{
				string[] answer = m_Bodies[context.Request.Url.AbsolutePath.Substring(1)].Split('\n', 2);
				byte[] bytes = Encoding.UTF8.GetBytes(answer[1]);
				context.Response.AppendHeader("Set-Cookie", "k=" + Uri.EscapeDataString(answer[0]) + "; path=/");
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			});
		}

		public void Dispose()
		{
			m_Endpoint.Dispose();
		}
	}

	/// <summary>A scene of CommonObject alone, as the boot scene holds it without going on to the title.</summary>
	internal static void StartCommonObject()
	{
		GameRun.NewDataFolder();
		Host.Reset();
		Host.unpaced = true;
		// A new start of the program: no request is left from the last run.
		NetworkManager.instance.DisposeAll();
		NetworkManager.instance.Update();
		Host.RegisterScene(SCENE_COMMON, typeof(CommonObject));
		Host.LoadScene(SCENE_COMMON);
	}

	/// <summary>Starts CommonObject and runs MasterDataManager.UpdateData against the rows.</summary>
	static MasterDataManager Load(Dictionary<string, string> tables)
	{
		StartCommonObject();
		NetworkManager network = NetworkManager.instance;
		string key = GameDataManager.instance.securityKey;
		using (MasterServer server = new MasterServer(tables))
		{
			network.SetBaseUrl(server.baseUrl);
			GameDataManager.instance.securityKey = KEY;
			bool? result = null;
			try
			{
				MasterDataManager.instance.UpdateData(ok => result = ok);
				GameRun.Until(() => result != null, 10f);
			}
			finally
			{
				network.DisposeAll();
				network.SetBaseUrl(CommonDefaines.API_BASE_URL);
				GameDataManager.instance.securityKey = key;
			}
			Assert.True(result);
		}
		Assert.True(MasterDataManager.instance.isInitialized);
		return MasterDataManager.instance;
	}

	[Fact]
	public void SpeedByRankEventItemsAndTheFastestRowAreLookedUpInTheDownloadedTables()
	{
		MasterDataManager master = Load(new Dictionary<string, string>
		{
			["mst_matsu_speed"] = "[{\"speed_id\":7,\"rank\":30,\"speed\":150},{\"speed_id\":7,\"rank\":10,\"speed\":100},"
				+ "{\"speed_id\":8,\"rank\":1,\"speed\":300},{\"speed_id\":7,\"rank\":50,\"speed\":200}]",
			["mst_event_item"] = "[{\"id\":501,\"event_id\":1,\"matsu_type\":3},{\"id\":502,\"event_id\":2,\"matsu_type\":1},"
				+ "{\"id\":503,\"event_id\":1,\"matsu_type\":1},{\"id\":504,\"event_id\":1,\"matsu_type\":2}]",
		});

		// Between two rows the speed is interpolated and floored: rank 13 of 10..30 is 100 + 7.5.
		Assert.Equal(107, master.GetMatsuSpeedData(7, 13).speed);
		Assert.Equal(175, master.GetMatsuSpeedData(7, 40).speed);
		Assert.Equal(150, master.GetMatsuSpeedData(7, 30).speed);
		// Outside the table the first or last row answers; an unknown id has none.
		Assert.Equal(100, master.GetMatsuSpeedData(7, 1).speed);
		Assert.Equal(200, master.GetMatsuSpeedData(7, 99).speed);
		Assert.Null(master.GetMatsuSpeedData(9, 10));
		Assert.Equal(8, master.GetMaxMatsuSpeedData().speed_id);

		List<int> ids = master.GetEventItemListFromEventId(1).ConvertAll(item => item.id);
		Assert.Equal(new List<int> { 503, 504, 501 }, ids);
		Assert.Equal(502, Assert.Single(master.GetEventItemListFromEventId(2)).id);
		Assert.Empty(master.GetEventItemListFromEventId(3));
	}

	[Fact]
	public void SkillEffectsOfDispatchedMatsusAndActiveSkillsAreSummed()
	{
		Load(new Dictionary<string, string>
		{
			["mst_matsu"] = "[{\"id\":10001,\"type\":1,\"matsu_speed_id\":10001},{\"id\":20001,\"type\":2,\"matsu_speed_id\":20001}]",
			["mst_matsu_speed"] = "[{\"speed_id\":10001,\"rank\":10,\"speed\":100},{\"speed_id\":10001,\"rank\":30,\"speed\":160},"
				+ "{\"speed_id\":20001,\"rank\":10,\"speed\":200},{\"speed_id\":20001,\"rank\":30,\"speed\":260}]",
			["mst_matsu_skill"] = "[{\"matsu_id\":10001,\"rank\":1,\"skill_id\":2},{\"matsu_id\":20001,\"rank\":1,\"skill_id\":1}]",
			// 1: self +20 when 3 or more G cards are held; 2: type-2 matsus +10 with one type-1 matsu out;
			// 4: matsus appear +50; 5: boxes appear +30.
			["mst_skill"] = "[{\"id\":1,\"type\":10000,\"param1\":20,\"condition_id\":2},{\"id\":2,\"type\":11000,\"param1\":10,\"param2\":2,\"condition_id\":1},"
				+ "{\"id\":4,\"type\":40000,\"param1\":50},{\"id\":5,\"type\":20000,\"param1\":30}]",
			["mst_skill_condition"] = "[{\"id\":1,\"type\":10000,\"param1\":1,\"param2\":1},{\"id\":2,\"type\":30000,\"param1\":1,\"param2\":3}]",
		});
		GameDataManager data = GameDataManager.instance;
		data.SetOwnMatsuDataList(new List<OwnMatsuData>
		{
			new OwnMatsuData { id = 501, matsu_id = 10001, rank = 20 },
			new OwnMatsuData { id = 502, matsu_id = 20001, rank = 10 },
		}, true);
		data.SetDispatchMatsuList(new List<DispatchMatsuData>
		{
			new DispatchMatsuData { id = 2, seq = 1, own_matsu_id = 502 },
			new DispatchMatsuData { id = 1, seq = 0, own_matsu_id = 501 },
			new DispatchMatsuData { id = 3, seq = 2 },
		}, true);
		data.SetActiveSkillList(new List<ActiveSkillData>
		{
			new ActiveSkillData { id = 1, skill_id = 4, type = (int)SkillType.MatsuMobOccurUp, life_time = 600 },
			new ActiveSkillData { id = 2, skill_id = 5, type = (int)SkillType.MboxDropUp, life_time = 0 },
		}, true);

		SkillEffectData effect = data.CalcSkillEffect(35.0, 139.0, 2, 0, 0);
		Assert.Equal(130, effect.dispatchMatsuSkillEffectTable[1].baseSpeedRate);
		Assert.Equal(0, effect.dispatchMatsuSkillEffectTable[1].riseSpeedRate);
		Assert.Equal(200, effect.dispatchMatsuSkillEffectTable[2].baseSpeedRate);
		Assert.Equal(10, effect.dispatchMatsuSkillEffectTable[2].riseSpeedRate);
		Assert.Null(effect.dispatchMatsuSkillEffectTable[3].matsu);
		Assert.Equal(50, effect.matsuAppearRiseRate);
		Assert.Equal(0, effect.mboxAppearRiseRate);

		// With 3 G cards the second matsu's own condition holds too.
		effect = data.CalcSkillEffect(35.0, 139.0, 3, 0, 0);
		Assert.Equal(30, effect.dispatchMatsuSkillEffectTable[2].riseSpeedRate);
	}
}
