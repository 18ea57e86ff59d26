using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game as the example player starts it: its own data folder, the game's statics back at
/// their first values, the scenes of examples/Player registered and "Splash" loaded. With a server, the
/// stand-in game server answers the game's web requests.
/// </summary>
public sealed class GameRun : IDisposable
{
	static Dictionary<FieldInfo, object> firstStatics;

	public readonly string DataDir;
	public readonly List<string> Printed = new List<string>();
	public GameServer Server;
	readonly StringWriter output = new StringWriter();

	public GameRun(bool withServer = false, string dataDir = null, string serverData = null)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		RestoreStatics();
		DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_DATA", DataDir);
		Environment.SetEnvironmentVariable("UNITY_SEED", "7");
		Environment.SetEnvironmentVariable("UNITY_SERVER", null);
		if (withServer) StartServer(serverData);
		Host.Reset();
		Host.Print = line => Printed.Add(line);
		Scenes.RegisterAll(Path.Combine(AppContext.BaseDirectory, "Tracks"));
		Application.LoadLevel("Splash");
	}

	/// <summary>Starts the stand-in server, on its own data folder unless serverData names another.</summary>
	public void StartServer(string serverData = null)
	{
		Server = GameServer.Start(0, serverData, Path.Combine(DataDir, "server-state.txt"));
		Environment.SetEnvironmentVariable("UNITY_SERVER", Server.Url);
		Host.Reset();
	}

	/// <summary>Runs frames until the scene is loaded, at most limit frames.</summary>
	public void UntilScene(string scene, int limit = 2000)
	{
		for (int i = 0; i < limit && Application.loadedLevelName != scene; i++) Host.Frame();
		Assert.Equal(scene, Application.loadedLevelName);
	}

	/// <summary>Runs frames until the screen shows the text, at most limit frames.</summary>
	public void UntilShown(string text, int limit = 2000)
	{
		for (int i = 0; i < limit && !Shows(text); i++) Host.Frame();
		Assert.True(Shows(text), "not shown: " + text + "\n" + Screen());
	}

	/// <summary>Starts the game with the navigation bar's Game button once it answers (the selected track has loaded).</summary>
	public void StartGame()
	{
		for (int i = 0; i < 200 && !Host.Screen.Any(c => c.Text == "Game" && c.Enabled); i++) Host.Frame();
		ClickOn("Game");
		UntilScene("Game");
	}

	/// <summary>Carries the bike into the end goal (the stand-in for physics) and waits for the end menu.</summary>
	public void RideToTheGoal()
	{
		Vector3 goal = GameObject.Find("EndGoal").transform.position;
		Do("place Moto(Clone) " + goal.x + " " + goal.y + " 0");
		UntilShown("Track Completed");
	}

	public void Do(params string[] commands)
	{
		foreach (string command in commands) Commands.Run(command, output);
	}

	/// <summary>Clicks the first control drawn in the last frame whose text is the given one.</summary>
	public void ClickOn(string text)
	{
		GUIControl control = Host.Screen.First(c => c.Text == text);
		Do("click " + (control.Rect.x + 2).ToString(CultureInfo.InvariantCulture) + " " + (control.Rect.y + 2).ToString(CultureInfo.InvariantCulture));
	}

	public string Screen()
	{
		StringWriter writer = new StringWriter();
		Commands.PrintScreen(writer);
		return writer.ToString();
	}

	public bool Shows(string text)
	{
		return Host.Screen.Any(c => c.Text != null && c.Text.Contains(text));
	}

	public void Dispose()
	{
		Host.Reset();
		Host.Print = Console.WriteLine;
		if (Server != null) Server.Dispose();
		Environment.SetEnvironmentVariable("UNITY_SERVER", null);
	}

	/// <summary>
	/// The game keeps its state in statics, as Unity scripts do; each run starts from their first values.
	/// </summary>
	static void RestoreStatics()
	{
		IEnumerable<FieldInfo> fields = typeof(GUISettingss).Assembly.GetTypes()
			.Where(t => !t.IsGenericTypeDefinition)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.IsInitOnly);
		if (firstStatics == null)
		{
			firstStatics = new Dictionary<FieldInfo, object>();
			foreach (FieldInfo field in fields) firstStatics[field] = Copy(field.GetValue(null));
		}
		foreach (KeyValuePair<FieldInfo, object> pair in firstStatics) pair.Key.SetValue(null, Copy(pair.Value));
	}

	static object Copy(object value)
	{
		if (value is System.Array array) return array.Clone();
		if (value is UnityScript.Lang.Array list)
		{
			UnityScript.Lang.Array copy = new UnityScript.Lang.Array();
			foreach (object item in list) copy.Add(item);
			return copy;
		}
		return value;
	}
}
