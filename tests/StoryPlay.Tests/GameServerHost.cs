using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

// Starts the server stand-in (stubs/GameServer) as a process on a free 127.0.0.1 port, answering from a
// folder of response files the test writes; Dispose stops it and removes the folder. Test classes share one
// host through the "GameServer" collection (each start builds the server with `dotnet run`), which also keeps
// them from running at once.
public sealed class GameServerHost : IDisposable
{
	public readonly int Port;
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "gameserver-" + Guid.NewGuid().ToString("N"));
	readonly Process process;

	// "127.0.0.1:<port>", the value for the web, CDN and API domains.
	public string Address { get { return "127.0.0.1:" + Port; } }

	public GameServerHost() {
		Directory.CreateDirectory(Folder);
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { WorkingDirectory = RepositoryRoot(), UseShellExecute = false };
		foreach (string arg in new[] { "run", "--project", "stubs/GameServer", "--", Port.ToString(), Folder }) { info.ArgumentList.Add(arg); }
		process = Process.Start(info);
		for (DateTime end = DateTime.Now.AddMinutes(3); ; Thread.Sleep(200)) {
			if (process.HasExited || DateTime.Now > end) { Dispose(); throw new InvalidOperationException("the server stand-in did not start"); }
			try { using (TcpClient client = new TcpClient("127.0.0.1", Port)) { return; } } catch (SocketException) { }
		}
	}

	// The repository holding this file (the test's own output may be elsewhere, e.g. under --artifacts-path).
	static string RepositoryRoot([CallerFilePath] string file = "") { return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..")); }

	// The answer to API path "/a/b" is the JSON {"status":..,"data":[..],"user":{..}} in <Folder>/a/b.json.
	public void Respond(string apiPath, string json) { Write(apiPath.TrimStart('/') + ".json", json); }

	// A CDN file at URL path "/<relativePath>".
	public void Write(string relativePath, string text) { WriteBytes(relativePath, System.Text.Encoding.UTF8.GetBytes(text)); }

	public void WriteBytes(string relativePath, byte[] bytes) {
		string file = Path.Combine(Folder, relativePath);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllBytes(file, bytes);
	}

	public void Dispose() {
		if (!process.HasExited) { process.Kill(true); process.WaitForExit(); }
		if (Directory.Exists(Folder)) { Directory.Delete(Folder, true); }
	}
}

[CollectionDefinition("GameServer")]
public class GameServerCollection : ICollectionFixture<GameServerHost> { }
