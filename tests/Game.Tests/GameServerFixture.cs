using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>
/// Runs the game server stand-in (stubs/GameServer) on this machine's loopback, ports 80 and 443, as
/// CommonDefaines.API_BASE_URL names it, for the tests that talk to the server.
/// </summary>
public sealed class GameServerFixture : IDisposable
{
	Process m_Process;

	public GameServerFixture()
	{
		Start();
	}

	/// <summary>Starts the server and waits until it accepts connections.</summary>
	public void Start()
	{
		// The server is built beside the tests, in the same configuration (bin/<config>/net10.0).
		DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
		string root = bin.FullName;
		while (!File.Exists(Path.Combine(root, "Game.slnx")))
		{
			root = Path.GetDirectoryName(root);
		}
		string dll = Path.Combine(root, "stubs", "GameServer", "bin", bin.Parent.Name, bin.Name, "GameServer.dll");
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\"");
		info.RedirectStandardOutput = true;
		info.UseShellExecute = false;
		m_Process = Process.Start(info);
		m_Process.OutputDataReceived += (sender, e) => { };
		m_Process.BeginOutputReadLine();
		DateTime end = DateTime.Now.AddSeconds(30);
		while (DateTime.Now < end)
		{
			try
			{
				using (TcpClient client = new TcpClient("127.0.0.1", 443))
				{
					return;
				}
			}
			catch (SocketException)
			{
				Thread.Sleep(100);
			}
		}
		throw new InvalidOperationException("the game server stand-in did not start: " + dll);
	}

	/// <summary>Stops the server (a test may do so to see the game without it).</summary>
	public void Stop()
	{
		if (m_Process != null && !m_Process.HasExited)
		{
			m_Process.Kill(true);
			m_Process.WaitForExit();
		}
		m_Process = null;
	}

	public void Dispose()
	{
		Stop();
	}
}

[CollectionDefinition("Server")]
public class ServerCollection : ICollectionFixture<GameServerFixture>
{
}
