/*
 * Runs HTTP API calls one at a time through a queue. NetworkManager keeps per-API flags that
 * choose https, GET or POST and the k-value checks in each direction, and on each Update it drives
 * only the queue head until that operation finishes. Each NetworkOperation creates its client
 * lazily and parses the JSON reply. When required, it verifies the reply against a cookie k value
 * and lets the shared check delegate ask for a retry or an abort. Otherwise it delivers the result
 * once through its callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using calvonor;

public class NetworkManager : Singleton<NetworkManager>
{
	/// <summary>
	/// Bit flags are combined per API; an API with no entry gets 0, which means http, GET and no
	/// checks.
	/// </summary>
	public static readonly int ATTR_SSL				= 0x01 << 0;
	public static readonly int ATTR_PROTECT_S2C		= 0x01 << 1;
	public static readonly int ATTR_PROTECT_C2S		= 0x01 << 2;
	public static readonly int ATTR_POST			= 0x01 << 3;

	NetworkOperationCheckResponseDelegate m_CheckResponseDelegate;
	string m_BaseUrl = string.Empty;
	Dictionary<string, int> m_ApiAttributeTable = new Dictionary<string, int>();
	List<INetworkOperation> m_Operations = new List<INetworkOperation>();

	public void SetBaseUrl(string baseUrl)
	{
		m_BaseUrl = baseUrl;
	}

	public void SetApiAttribute(string api, int attr)
	{
		if( m_ApiAttributeTable.ContainsKey(api) == true )
		{
			// Repeated calls add flags and never clear any flag already set.
			m_ApiAttributeTable[api] |= attr;
		}
		else
		{
			m_ApiAttributeTable.Add(api, attr);
		}
	}

	public int GetApiAttribute(string api)
	{
		int attr = 0;
		if( m_ApiAttributeTable.TryGetValue(api, out attr) == false )
		{
			attr = 0;
		}
		return (attr);
	}

	public void SetCheckResponseDelegate(NetworkOperationCheckResponseDelegate func)
	{
		m_CheckResponseDelegate = func;
	}

	public NetworkOperation<T> Request<T>(string api, ReqBase request, System.Action<NetworkClient.Result, string, T> onNotice, bool bInterrupt = false)
		where T :ResBase
	{
		int attr = GetApiAttribute(api);
		string schema = ((attr & ATTR_SSL) == 0) ? "http://" : "https://";
		NetworkOperation<T> operation = new NetworkOperation<T>(schema + m_BaseUrl + api, request, onNotice, attr);
		operation.checkResponseDelegate = m_CheckResponseDelegate;
		if( bInterrupt == true )
		{
			// An interrupting request runs next; the operation it displaces keeps its client but
			// is not updated until it is back at the head.
			m_Operations.Insert(0, operation);
		}
		else
		{
			m_Operations.Add(operation);
		}
		return (operation);
	}

	public void DisposeAll()
	{
		// Operations stay in the queue; once disposed, they report done, so the next Update
		// removes them without calling their callbacks.
		foreach( INetworkOperation operation in m_Operations )
		{
			operation.Dispose();
		}
	}

	public void Update()
	{
		// A true return means the head is still waiting, so everything behind it waits too; a
		// finished head is removed, and the next one starts in the same frame.
		while( 0 < m_Operations.Count )
		{
			INetworkOperation operation = m_Operations[0];
			if( operation.Update() == true )
			{
				break;
			}
			m_Operations.Remove(operation);
		}
	}
}

public class NetworkOperation<T> : IEnumerator, INetworkOperation
	where T : ResBase
{

	private ReqBase m_Request;
	private T       m_Response;
	private string  m_Url;
	private bool    m_ProtectS2C;
	private bool    m_ProtectC2S;
	private bool m_Disposed;
	private bool m_IsPost;
	private NetworkClient m_Client;
	private System.Action<NetworkClient.Result, string, T> m_Notice;
	private NetworkOperationCheckResponseDelegate m_CheckResponseDelegate;


	public NetworkOperation(
		string url, 
		ReqBase request,
		System.Action<NetworkClient.Result, string, T> onNotice,
		int attr)
	{
		m_Url      = url;
		m_Request  = CloneObject.clone(request);
		m_Notice   = onNotice;
		m_ProtectS2C = ((attr & NetworkManager.ATTR_PROTECT_S2C) != 0);
		m_ProtectC2S = ((attr & NetworkManager.ATTR_PROTECT_C2S) != 0);
		m_IsPost = ((attr & NetworkManager.ATTR_POST) != 0);
	}

	public ResBase response
	{
		get
		{
			return (m_Response);
		}
	}

	public bool isValidResponse
	{
		get;
		private set;
	}

	public bool isDisposed
	{
		get
		{
			return (m_Disposed);
		}
	}

	public NetworkOperationCheckResponseDelegate checkResponseDelegate
	{
		set
		{
			m_CheckResponseDelegate = value;
		}
	}

	public virtual bool Update()
	{
		// A finished or disposed operation returns false so the manager drops it.
		if( IsDone() == true )
		{
			return (false);
		}

		if( m_Client == null )
		{
			m_Client = CreateClient();
			m_Client.Request();
		}

		if( m_Client.Update() == true )
		{
			return (true);
		}

		// Only a successful transfer is parsed; otherwise isValidResponse keeps its previous
		// value, which is false on the first attempt.
		if( m_Client.result == NetworkClient.Result.Success )
		{
			BuildResponseData(m_Client.text);
		}

		if( m_CheckResponseDelegate != null )
		{
			// Retry drops the client and reply and returns true, so the operation stays at the
			// head and sends a fresh request on the next update. Unrecoverable ends the operation
			// without invoking the callback, and any other result falls through to Notice.
			NetworkOperationCheckResponseResult result = NetworkOperationCheckResponseResult.Unrecoverable;
			if( isValidResponse == true )
			{
				result = m_CheckResponseDelegate(m_Client.result, m_Client.GetHttpCode(), string.Empty, m_Response);
			}
			else
			{
				result = m_CheckResponseDelegate(m_Client.result, m_Client.GetHttpCode(), m_Client.error, null);
			}
			if( result == NetworkOperationCheckResponseResult.Retry )
			{
				m_Response = null;
				m_Client = null;
				return (true);
			}
			if( result == NetworkOperationCheckResponseResult.Unrecoverable )
			{
				return (false);
			}
		}

		Notice();
		return (false);
	}

	public virtual void Dispose()
	{
		if( IsDone() == true )
		{
			return;
		}

		if( m_Disposed == true )
		{
			return;
		}

		if( m_Client != null )
		{
			m_Client.Dispose();
		}

		m_Disposed = true;
	}

	/// <summary>
	/// Builds url?v=&lt;escaped app version&gt; and writes the player id into the request. GET
	/// carries the JSON in p, plus k when C2S protection is on, while POST sends the JSON as form
	/// field p with no k.
	/// </summary>
	protected NetworkClient CreateClient()
	{
		StringBuilder urlBuilder = new StringBuilder();
		StringBuilder debugStrBuilder = new StringBuilder();
		urlBuilder.Append(m_Url);
		urlBuilder.AppendFormat("?v={0}", WWW.EscapeURL(Application.version));

		debugStrBuilder.Append("---- REQUEST ----\n");
		debugStrBuilder.Append(m_Url);
		string reqStr = null;
		if( m_Request != null )
		{
			m_Request.id = GameDataManager.instance.playerId;
			reqStr = JsonUtility.ToJson(m_Request);
			debugStrBuilder.AppendLine();
			debugStrBuilder.Append(reqStr);
			if( m_IsPost == false )
			{
				urlBuilder.AppendFormat("&p={0}", CorrectRequestJson(reqStr));
			}
		}

		NetworkClient client = new NetworkClient(urlBuilder.ToString());
		if( m_IsPost == true && reqStr != null )
		{
			client.AddData("p", reqStr);
		}
		Debug.Log(debugStrBuilder);
		return (client);
	}

	/// <summary>
	/// A reply with a nonzero err_no is accepted without the k check, so the callback still sees
	/// the server error; a reply with zero err_no that fails the check is discarded.
	/// </summary>
	protected void BuildResponseData(string jsonData)
	{
		Debug.Log("---- RESPONSE ----\n" + jsonData);
		m_Response = JsonUtility.FromJson<T>(jsonData);
		if( m_Response == null )
		{
			isValidResponse = false;
			return;
		}

		if( m_Response.err_no != 0 )
		{
			isValidResponse = true;
			return;
		}

		isValidResponse = CheckResponseJson(jsonData);
		if( isValidResponse == false )
		{
			m_Response = null;
		}
	}

	public virtual void Notice()
	{
		if( m_Notice == null )
		{
			return;
		}

		if( m_Response != null )
		{
			m_Notice( m_Client.result, m_Response.err_msg, m_Response );
		}
		else
		{
			m_Notice( m_Client.result, m_Client.error, null );
		}

		// Clearing the callback makes it fire at most once, and this is what lets IsDone report
		// true.
		m_Notice = null;
	}

	/// <summary>
	/// Done means disposed, or a client that has a result whose callback has already been
	/// delivered.
	/// </summary>
	public virtual bool IsDone()
	{
		if( m_Disposed == true )
		{
			return (true);
		}

		if( m_Client == null )
		{
			return (false);
		}

		if( m_Client.result == NetworkClient.Result.None )
		{
			return (false);
		}

		if( m_Notice != null )
		{
			return (false);
		}

		return (true);
	}

	private string CorrectRequestJson(string json)
	{
		string result;
		try
		{
			result = Uri.EscapeDataString(json);
		}
		catch( Exception e )
		{
			Debug.LogWarning(e);
			return (json);
		}

		if( m_ProtectC2S == true )
		{
			result += "&k=" + Uri.EscapeDataString(GetEncryptedStr(json));
		}
		return (result);
	}

	private bool CheckResponseJson(string json)
	{
		if( m_ProtectS2C == false )
		{
			return (true);
		}

		Dictionary<string, string> headers = m_Client.responseHeaders;
		if( headers == null )
		{
			return (false);
		}

		string cookie = null;
		if( headers.TryGetValue("SET-COOKIE", out cookie) == false )
		{
			return (false);
		}

		string k = null;
		// Takes the first cookie segment that starts exactly with k=, unescapes it and compares it
		// with the value computed from the response body.
		string[] attrs = cookie.Split(';');
		foreach( var attr in attrs )
		{
			if( attr.StartsWith("k=") == true )
			{
				k = attr.Substring(2);
				k = Uri.UnescapeDataString(k);
				break;
			}
		}

		if( k == null )
		{
			return (false);
		}

		string encryptedStr = GetEncryptedStr(json);
		if( k != encryptedStr )
		{
			Debug.LogWarning("k値が合致しません");
			return (false);
		}

		Debug.Log("k値が合致しました");
		return (true);
	}

	private string GetEncryptedStr(string json)
	{
		// The key is refreshed from game data on every call; with no key, an empty string is
		// returned and nothing is hashed.
		NetworkCrypto.prm_key = GameDataManager.instance.securityKey;
		if( string.IsNullOrEmpty(NetworkCrypto.prm_key) == true )
		{
			Debug.LogWarning("Non security key");
			return (string.Empty);
		}
		string hash = NetworkCrypto.Hash_SHA256(json);
		string encrypt = NetworkCrypto.EncryptRJ256(hash);
		Debug.LogFormat("APIメッセージ暗号化\njson = {0}\nhash = {1}\nk = {2}", 
			json, hash, encrypt);
		return (encrypt);
	}

	public object    Current { get{ return null; } }
	/// <summary>
	/// Lets a coroutine yield on this operation, waiting one frame per step until IsDone.
	/// </summary>
	public bool MoveNext(){ return !IsDone(); }
	public void    Reset(){}
}
