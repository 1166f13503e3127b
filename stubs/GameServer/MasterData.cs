// Stand-in for the game server's master data store: the tables are small JSON files shipped beside
// the program (MasterData/mst_*.json, one array a table, served as they are), and the server's own
// lists (ServerData/: shop items, gachas, events).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// The master tables and the server's lists, read once at start.
	/// </summary>
	public class MasterData
	{
		private Dictionary<string, JsonArray> m_Tables = new Dictionary<string, JsonArray>();
		private Dictionary<string, string> m_UpdateTimes = new Dictionary<string, string>();

		/// <summary>Table names in file order (mst_*).</summary>
		public List<string> tableNames { get; } = new List<string>();

		/// <summary>Reads every JSON file of the two folders; a table's update time is its file's time.</summary>
		public static MasterData Load(string masterDir, string serverDir)
		{
			MasterData data = new MasterData();
			foreach (string dir in new[] { masterDir, serverDir })
			{
				string[] files = Directory.GetFiles(dir, "*.json");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					string name = Path.GetFileNameWithoutExtension(file);
					data.m_Tables[name] = JsonNode.Parse(File.ReadAllText(file)).AsArray();
					data.m_UpdateTimes[name] = File.GetLastWriteTimeUtc(file).ToString("yyyy-MM-dd HH:mm:ss");
					if (dir == masterDir)
					{
						data.tableNames.Add(name);
					}
				}
			}
			return data;
		}

		/// <summary>The rows of a table or list (a copy, ready to be put in a response), or null.</summary>
		public JsonArray Rows(string name)
		{
			JsonArray rows;
			return m_Tables.TryGetValue(name, out rows) ? (JsonArray)rows.DeepClone() : null;
		}

		/// <summary>The update time of a master table.</summary>
		public string UpdateTime(string name)
		{
			return m_UpdateTimes[name];
		}

		/// <summary>The first row whose field has the value, or null.</summary>
		public JsonObject Find(string name, string field, int value)
		{
			foreach (JsonNode row in m_Tables[name])
			{
				if ((int)row[field] == value)
				{
					return row.AsObject();
				}
			}
			return null;
		}

		/// <summary>Every row whose field has the value.</summary>
		public List<JsonObject> FindAll(string name, string field, int value)
		{
			List<JsonObject> list = new List<JsonObject>();
			foreach (JsonNode row in m_Tables[name])
			{
				if ((int)row[field] == value)
				{
					list.Add(row.AsObject());
				}
			}
			return list;
		}

		/// <summary>The row of a table by id, or null.</summary>
		public JsonObject Get(string name, int id)
		{
			return Find(name, "id", id);
		}

		/// <summary>The master item id of an item type and its id within the type (0 when there is none).</summary>
		public int ItemId(int itemType, int itemTypeId)
		{
			foreach (JsonNode row in m_Tables["mst_item"])
			{
				if ((int)row["item_type"] == itemType && (itemTypeId == 0 || (int)row["item_type_id"] == itemTypeId))
				{
					return (int)row["id"];
				}
			}
			return 0;
		}

		/// <summary>An int value of mst_config.</summary>
		public int ConfigInt(string name)
		{
			foreach (JsonNode row in m_Tables["mst_config"])
			{
				if ((string)row["name"] == name)
				{
					return (int)double.Parse((string)row["value"], System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			return 0;
		}
	}
}
