// The example player: does Unity's part for the game's scripts on the stand-in engine. It builds the
// scenes in code, starts "Splash" and reads commands from standard input, one a line (see Commands).
// With --server it first starts the stand-in game server on a free 127.0.0.1 port and points the
// engine's UNITY_SERVER setting at it.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;

		bool withServer = false;
		foreach (string arg in args)
		{
			if (arg == "--server") withServer = true;
			else
			{
				Console.Error.WriteLine("usage: Player [--server]   (then commands on standard input)");
				Console.Error.WriteLine(Commands.Usage);
				return 2;
			}
		}

		GameServer server = null;
		if (withServer)
		{
			string dataRoot = Environment.GetEnvironmentVariable("UNITY_DATA");
			if (string.IsNullOrEmpty(dataRoot)) dataRoot = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
			Directory.CreateDirectory(dataRoot);
			server = GameServer.Start(0, null, Path.Combine(dataRoot, "server-state.txt"));
			Environment.SetEnvironmentVariable("UNITY_SERVER", server.Url);
			Console.WriteLine("[server] " + server.Url);
		}

		try
		{
			Host.Reset();
			Scenes.RegisterAll(Path.Combine(AppContext.BaseDirectory, "Tracks"));
			Application.LoadLevel("Splash");
			Host.Frame();

			bool running = true;
			string line;
			while (running && (line = Console.ReadLine()) != null)
			{
				running = Commands.Run(line, Console.Out);
			}
			// The end of the input quits the application as the quit command does.
			if (running) Host.Quit();
		}
		finally
		{
			if (server != null) server.Dispose();
		}
		return 0;
	}
}
