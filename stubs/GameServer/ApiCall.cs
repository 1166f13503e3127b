// Stand-in for the game server's request reader: one API call as NetworkOperation sends it, the
// request JSON (JsonUtility of a Req* class) in the `p` query or form field, with `id` the player id.
using System.Collections.Generic;
using System.Text.Json;

namespace GameServer
{
	/// <summary>
	/// One API call: its name, the request JSON, the host it was asked on and the player it names.
	/// </summary>
	public class ApiCall
	{
		private JsonElement m_Request;

		/// <summary>The API name, e.g. "player/get_status".</summary>
		public string api { get; }

		/// <summary>The Host header the call came with (e.g. "localhost").</summary>
		public string host { get; }

		/// <summary>The client's version (the `v` query field).</summary>
		public string version { get; }

		/// <summary>The player that `id` names, once the server has looked it up.</summary>
		public Player player { get; set; }

		/// <summary>Reads the request JSON; an absent or empty `p` reads as {}.</summary>
		public ApiCall(string api, string p, string host, string version)
		{
			this.api = api;
			this.host = host;
			this.version = version;
			m_Request = JsonDocument.Parse(string.IsNullOrEmpty(p) ? "{}" : p).RootElement;
		}

		/// <summary>An int field (0 when absent).</summary>
		public int Int(string name)
		{
			JsonElement e;
			return m_Request.TryGetProperty(name, out e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : 0;
		}

		/// <summary>A number field (0 when absent).</summary>
		public double Double(string name)
		{
			JsonElement e;
			return m_Request.TryGetProperty(name, out e) && e.ValueKind == JsonValueKind.Number ? e.GetDouble() : 0;
		}

		/// <summary>A string field (empty when absent).</summary>
		public string String(string name)
		{
			JsonElement e;
			return m_Request.TryGetProperty(name, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : string.Empty;
		}

		/// <summary>A bool field (false when absent).</summary>
		public bool Bool(string name)
		{
			JsonElement e;
			return m_Request.TryGetProperty(name, out e) && e.ValueKind == JsonValueKind.True;
		}

		/// <summary>A list of ints (empty when absent).</summary>
		public List<int> IntList(string name)
		{
			List<int> list = new List<int>();
			JsonElement e;
			if (m_Request.TryGetProperty(name, out e) && e.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement x in e.EnumerateArray())
				{
					list.Add((int)x.GetDouble());
				}
			}
			return list;
		}

		/// <summary>The (id, dist) pairs of a list of DispatchMatsuDistData (empty when absent).</summary>
		public List<(int id, int dist)> IdDistList(string name)
		{
			List<(int, int)> list = new List<(int, int)>();
			JsonElement e;
			if (m_Request.TryGetProperty(name, out e) && e.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement x in e.EnumerateArray())
				{
					list.Add(((int)x.GetProperty("id").GetDouble(), (int)x.GetProperty("dist").GetDouble()));
				}
			}
			return list;
		}
	}
}
