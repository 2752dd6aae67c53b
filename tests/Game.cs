// Test helpers: the server stand-in on a free port in this process, and the start (Player) run in a load context of
// its own, so each run begins with the game's static state fresh, as a new launch of the app does.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using Title_Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Server : IDisposable
{
	public readonly TitleServer Title;
	public string Url => Title.Url;

	public Server(bool admin = false)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Title = TitleServer.Start($"http://127.0.0.1:{port}/", admin);
	}

	public void Dispose() => Title.Stop();
}

public static class Game
{
	sealed class Launch : AssemblyLoadContext
	{
		public Launch() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return name.Name is "Player" or "Assembly-CSharp" or "UnityEngine" or "Plugins" or "Title_Server" or "Idiom_Site"
				? LoadFromAssemblyPath(path) : null;
		}
	}

	public static string New_Device()
	{
		string dir = Path.Combine(Path.GetTempPath(), "oilpipes-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	// The commands as the start reads them. A line "ad ready" is the test's own call that makes the ad stand-in ready
	// inside the launch (Advertisement.MakeReadyForTest(true)); the start never sees it.
	sealed class Commands : StringReader
	{
		readonly Launch FLaunch;

		public Commands(Launch launch, string commands) : base(commands) { FLaunch = launch; }

		public override string ReadLine()
		{
			string line = base.ReadLine();
			if (line?.Trim() != "ad ready") return line;
			FLaunch.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.Advertisements.Advertisement")
				.GetMethod("MakeReadyForTest").Invoke(null, new object[] { true });
			return ReadLine();
		}
	}

	// Plays the commands (one a line) on a device (data root) against a server (null: none, as for Tools); returns
	// what the start printed.
	public static string Play(Server server, string device, string commands, params string[] args)
	{
		var launch = new Launch();
		var run = launch.LoadFromAssemblyName(new AssemblyName("Player")).GetType("Player.Program").GetMethod("Run");
		var output = new StringWriter();
		string[] all = server == null ? new[] { "--data", device } : new[] { "--data", device, "--server", server.Url };
		Array.Resize(ref all, all.Length + args.Length);
		args.CopyTo(all, all.Length - args.Length);
		int code = (int)run.Invoke(null, new object[] { all, new Commands(launch, commands), output });
		launch.Unload();
		Assert.Equal(0, code);
		return output.ToString();
	}

	// What the screen shows from the last time the window was printed.
	public static string Last(string screen, string window) => screen.Substring(screen.LastIndexOf("[" + window + "]"));

	// The parts stand on the screen in this order.
	public static void In_Order(string screen, params string[] parts)
	{
		int at = 0;
		foreach (string part in parts)
		{
			at = screen.IndexOf(part, at);
			Assert.True(at >= 0, "missing in order: " + part);
			at += part.Length;
		}
	}
}

public static class Scene
{
	// The "Title" scene as the start builds it, in this process, before its first frame (every Awake has run).
	public static void Title()
	{
		UnityEngine.Engine.Reset(Game.New_Device());
		Player.Scenes.Register();
		UnityEngine.Engine.LoadScene("Title");
	}

	// The Title scene in this process, signed in to the server, the title data in.
	public static void Title(Server server)
	{
		Title();
		UnityEngine.PlayerPrefs.SetString("Server_Url", server.Url);
		UnityEngine.Engine.Run(3);
	}

	// A level's INI text, as Get_Level_Data writes it, whose edit map, answer and dealt board are these rows
	// (y = 0.., "," between cells), nothing locked.
	public static string Level(params string[] rows)
	{
		string text = $"[Data]\nCX={rows[0].Split(',').Length}\nCY={rows.Length}\n";
		foreach (string section in new[] { "Data0", "Data1", "Data2", "Locked" })
		{
			text += "[" + section + "]\n";
			for (int y = 0; y < rows.Length; y++)
				text += $"D{y:00}=" + (section == "Locked" ? System.Text.RegularExpressions.Regex.Replace(rows[y], "\\d+", "0") : rows[y]) + "\n";
		}
		return text;
	}
}
