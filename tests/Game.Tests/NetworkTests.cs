using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The network layer: NetworkManager sends a request through NetworkClient and WWW, and hands
/// the parsed answer to its callback; NetworkClient reads the HTTP code from the status line.
/// </summary>
public class NetworkTests
{
	/// <summary>A loopback endpoint of the test's own that answers every request as it is told.</summary>
	public sealed class Endpoint : IDisposable
	{
		readonly HttpListener m_Listener = new HttpListener();
		public readonly List<string> requests = new List<string>();
		public readonly string baseUrl;

		/// <summary>Answers every request with the given status and body.</summary>
		public Endpoint(int status, string body) : this(context =>
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		})
		{
		}

		public Endpoint(Action<HttpListenerContext> answer)
		{
			int port = FreePort();
			baseUrl = "localhost:" + port + "/";
			m_Listener.Prefixes.Add("http://localhost:" + port + "/");
			m_Listener.Start();
			Task.Run(() =>
			{
				while (m_Listener.IsListening)
				{
					HttpListenerContext context;
					try { context = m_Listener.GetContext(); } catch { return; }
					lock (requests) { requests.Add(context.Request.Url.PathAndQuery); }
					answer(context);
					context.Response.Close();
				}
			});
		}

		public void Dispose()
		{
			m_Listener.Stop();
		}
	}

	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	static void Wait(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!done() && DateTime.Now < end)
		{
			Thread.Sleep(5);
		}
	}

	[Fact]
	public void RequestIsSentAndItsAnswerParsedIntoTheResClass()
	{
		using (Endpoint endpoint = new Endpoint(200, "{\"err_no\":0,\"err_msg\":\"\",\"app_version\":\"9.8.7\"}"))
		{
			// The request is alone in the queue, as at a program's start, and its API has no attribute
			// (CommonObject, once booted by another test, names boot/get_version as SSL).
			UnityEngine.Host.Reset();
			NetworkManager manager = calvonor.Singleton<NetworkManager>.instance;
			manager.DisposeAll();
			manager.Update();
			manager.SetCheckResponseDelegate(null);
			manager.SetBaseUrl(endpoint.baseUrl);
			ReqBootGetVersion req = new ReqBootGetVersion();
			req.os_cd = 2;
			NetworkClient.Result result = NetworkClient.Result.None;
			ResBootGetVersion res = null;
			manager.Request<ResBootGetVersion>("test/get_version", req, (r, error, answer) => { result = r; res = answer; });
			Wait(() => { manager.Update(); return res != null; });

			Assert.Equal(NetworkClient.Result.Success, result);
			Assert.Equal("9.8.7", res.app_version);
			string sent = Uri.UnescapeDataString(endpoint.requests[0]);
			Assert.StartsWith("/test/get_version?v=", sent);
			Assert.Contains("\"os_cd\":2", sent);
		}
	}

	[Fact]
	public void HttpCodeIsReadFromTheStatusLineAndUnknownWithoutOne()
	{
		using (Endpoint endpoint = new Endpoint(404, "missing"))
		{
			NetworkClient client = new NetworkClient("http://" + endpoint.baseUrl + "none");
			Assert.Equal(NetworkClient.UNKNOWN_HTTP_CODE, client.GetHttpCode());
			client.Request();
			Wait(() => !client.Update());
			Assert.Equal(NetworkClient.Result.Failure, client.result);
			Assert.Equal(404, client.GetHttpCode());
		}

		// Nothing listens: the transfer fails and no status line comes back.
		NetworkClient refused = new NetworkClient("http://localhost:" + FreePort() + "/");
		refused.Request();
		Wait(() => !refused.Update());
		Assert.Equal(NetworkClient.Result.Failure, refused.result);
		Assert.Equal(NetworkClient.UNKNOWN_HTTP_CODE, refused.GetHttpCode());
	}
}
