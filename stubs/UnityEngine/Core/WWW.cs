// Stands in for Unity's UnityEngine.WWW: a real HTTP request (HttpClient) running in the background.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>An HTTP request: GET, or POST when a body is given. Yielded, the coroutine waits until it is done.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler
		{
			ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => true,
			UseCookies = false,
		})
		{
			Timeout = Timeout.InfiniteTimeSpan,
		};

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		string m_Error;
		byte[] m_Bytes;
		Dictionary<string, string> m_ResponseHeaders;

		/// <summary>Starts a GET.</summary>
		public WWW(string url) : this(url, null, null)
		{
		}

		/// <summary>Starts a POST of postData (a GET when it is null) with the request headers.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
			}
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> header in headers)
				{
					if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
					{
						request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
			}
			if (request.Content != null && request.Content.Headers.ContentType == null)
			{
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			Task.Run(() => Send(request));
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token);
					int code = (int)response.StatusCode;
					Dictionary<string, string> headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + response.Version + " " + code + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
					{
						headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					}
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
					{
						headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					}
					m_Bytes = body;
					m_ResponseHeaders = headers;
					if (code >= 400)
					{
						m_Error = code + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_Error = e is OperationCanceledException ? "Request aborted" : e.GetBaseException().Message;
			}
			m_Done = true;
		}

		/// <summary>True once the request has finished (or failed).</summary>
		public bool isDone
		{
			get { return m_Done; }
		}

		/// <summary>Null, or what went wrong (an HTTP status of 400 or above counts as an error).</summary>
		public string error
		{
			get { return m_Done ? m_Error : null; }
		}

		/// <summary>The response body.</summary>
		public byte[] bytes
		{
			get { return m_Done && m_Bytes != null ? m_Bytes : new byte[0]; }
		}

		/// <summary>The response body as UTF-8 text.</summary>
		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>Response headers with upper-case names; "STATUS" holds the status line.</summary>
		public Dictionary<string, string> responseHeaders
		{
			get { return m_Done && m_ResponseHeaders != null ? m_ResponseHeaders : new Dictionary<string, string>(); }
		}

		/// <summary>True while the request runs.</summary>
		public override bool keepWaiting
		{
			get { return !m_Done; }
		}

		/// <summary>Aborts the request if it still runs.</summary>
		public void Dispose()
		{
			m_Cancel.Cancel();
		}

		/// <summary>Escapes a string for a URL (spaces become '+').</summary>
		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
