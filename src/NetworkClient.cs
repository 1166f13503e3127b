/*
 * Wraps one UnityEngine.WWW request. The caller collects headers and form fields, calls Request,
 * then polls Update each frame until it returns false, and finally reads result, text, bytes or
 * GetHttpCode. A result that has left None is never changed again by Update or Dispose. It becomes
 * Success, Failure, Timeout or Dispose. Before Request, the response accessors return null and
 * Update returns false with result still None.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// WWWの追加データ、返答データ、ヘッダーを取り扱うクラス.
/// </summary>
public class NetworkClient
{
	// Unknownの場合のHttpコード
	public static readonly int UNKNOWN_HTTP_CODE = 999;

	/// <summary> 接続先URL </summary>
	string m_Url;

	/// <summary> WWW </summary>
	UnityEngine.WWW m_WWW;
	/// <summary> 追加リクエストデータのフォーム </summary>
	WWWForm m_Form;
	/// <summary> ヘッダー</summary>
	Dictionary<string, string> m_Headers;

	/// <summary> リクエスト開始送信時間 </summary>
	float m_StartTime = 0.0f;

	/// <summary> タイムアウト</summary>
	float m_Timeout = -1f;

	/// <summary> 結果 </summary>

	Result m_Result = Result.None;

	/// <summary>
	/// The setter swaps the whole dictionary, and Request later writes the form headers into
	/// whatever dictionary is set here.
	/// </summary>
	public Dictionary<string, string> headers
	{
		get { return m_Headers; }
		set { m_Headers = value; }
	}

	/// <summary>
	/// Values of 0 or less turn off the timeout check in Update. The check compares against
	/// Time.time, which follows Time.timeScale.
	/// </summary>
	public float timeout
	{
		get { return m_Timeout; }
		set { m_Timeout = value; }
	}

	public Result result { get { return m_Result; } }


	public string error { get { return m_WWW == null ? null : m_WWW.error; } }
	public byte[] bytes { get { return m_WWW == null ? null : m_WWW.bytes; } }
	public string text { get { return m_WWW == null ? null : m_WWW.text; } }
	/// <summary> Get responseHeaders.</summary>
	public Dictionary<string, string> responseHeaders { get { return m_WWW == null ? null : m_WWW.responseHeaders; } }


	/// <summary> コンストラクタ.</summary>
	public NetworkClient(string url)
	{
		m_Url = url;
		m_Headers = new Dictionary<string, string>();
		m_Form = new WWWForm();

		// デフォルトをタイムアウト無しにする
		m_Timeout = -1f;
	}

	/// <summary> 接続先のHeaderを設定.</summary>
	public void AddHeader(string headerName, string value)
	{
		// Dictionary.Add throws if the header name is already present.
		m_Headers.Add(headerName, value);
	}

	/// <summary> 追加データを設定.</summary>
	public void AddData(string fieldName, string value)
	{
		m_Form.AddField(fieldName, value);
	}

	/// <summary> バイナリ―データを設定.</summary>
	public void AddBinaryData(string fieldName, byte[] contents)
	{
		m_Form.AddBinaryData(fieldName, contents);
	}

	/// <summary> バイナリ―データを設定.</summary>
	public void AddBinaryData(string fieldName, byte[] contents, string fileName)
	{
		m_Form.AddBinaryData(fieldName, contents, fileName);
	}

	/// <summary> バイナリ―データを設定.</summary>
	public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
	{
		m_Form.AddBinaryData(fieldName, contents, fileName, mimeType);
	}

	/// <summary>httpのコードを取得 .</summary>
	public int GetHttpCode()
	{
		// Parses the STATUS response entry. For example, "HTTP/1.1 404 Not Found" splits into
		// tokens and returns 404. A missing entry, a missing HTTP prefix, a missing second token
		// or a non-number each give UNKNOWN_HTTP_CODE.
		if (responseHeaders == null)
			return UNKNOWN_HTTP_CODE;

		string statuscode = string.Empty;
		if (!responseHeaders.TryGetValue( "STATUS", out statuscode ))
			return UNKNOWN_HTTP_CODE;

		if (!statuscode.StartsWith( "HTTP" ))
			return UNKNOWN_HTTP_CODE;

		string[] tmp = statuscode.Split( ' ' );
		if (tmp == null || tmp.Length < 2)
			return UNKNOWN_HTTP_CODE;

		int code = 0;
		if (!int.TryParse( tmp[1], out code ))
			return UNKNOWN_HTTP_CODE;

		return code;
	}

	/// <summary> リクエスト送信開始 .</summary>
	public void Request()
	{
		// 通信開始時間取得
		m_StartTime = Time.time;

		// 通信処理開始
		if (0 < m_Form.data.Length)
		{
			// Formの中のヘッダを所定のリストに追加
			foreach (KeyValuePair<string, string> pair in m_Form.headers)
			{
				// Form headers overwrite same-named entries added through AddHeader, because the
				// indexer is used here rather than Add.
				m_Headers[System.Convert.ToString(pair.Key)] = System.Convert.ToString(pair.Value);
			}

			m_WWW = new WWW(m_Url, m_Form.data, m_Headers);
		}
		else
		{
			// With no form fields, the request is sent without a body.
			m_WWW = new WWW(m_Url, null, m_Headers);
		}
	}

	/// <summary> リクエスト停止 .</summary>
	public void Dispose()
	{
		// Only an unsettled request is aborted; once Update has set a result, Dispose changes
		// nothing.
		if (m_WWW != null && m_Result == Result.None)
		{
			// リクエスト停止
			m_WWW.Dispose();

			m_Result = Result.Dispose;
		}
	}

	/// <summary>
	/// リクエスト通信中なら trueを返す.
	/// </summary>
	public bool Update()
	{
		if (m_WWW == null)
		{
			return false;
		}

		if (m_Result != Result.None)
		{
			return false;
		}

		// 通信エラー
		if (!string.IsNullOrEmpty(m_WWW.error))
		{
			// The error is checked before isDone, so a request that ends with an error counts as
			// Failure, not Success.
			m_Result =  Result.Failure;
			return false;
		}

		if (m_WWW.isDone)
		{
			// 通信成功
			m_Result =  Result.Success;
			return false;
		}

		// タイムアウトチェック
		if ((m_Timeout > 0.0f) && ((Time.time - m_StartTime) >= m_Timeout))
		{
			// Dispose sets Result.Dispose, and the next line replaces it with Timeout so that
			// callers can tell the two apart.
			Dispose();
			m_Result = Result.Timeout;
			return false;
		}

		return true;
    }

	/// <summary>
	/// None marks a request that is not yet settled, and every other value is final.
	/// </summary>
	public enum Result
	{
		None = -1,

		Success,
		Failure,
		Timeout,
		Dispose,
	}
}
