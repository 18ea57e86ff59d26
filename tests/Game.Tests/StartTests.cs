using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	const string Purchase = "please purchase the full version";

	// Issue 9: the splash leads to the menu; the bar moves between the screens; About cycles its
	// logo and credits every 12 s (2 s of frames at the game's 6x time scale) and never unlocks.
	[Fact]
	public void SplashLeadsToTheMenuAndTheBarMovesBetweenTheScreens()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.UntilShown("About");
			run.ClickOn("About");
			run.UntilScene("About");
			run.UntilShown(Purchase);
			Host.Frames(60);
			foreach (string step in new[] { "GameLogo", "Created by", "StudioLogo", "GameLogo" })
			{
				Assert.True(Host.Screen.Any(c => c.Texture == step || c.Text == step), step + "\n" + run.Screen());
				Assert.True(run.Shows(Purchase));
				Host.Frames(120);
			}
			Assert.False(run.Shows("Thank you"));
			foreach (string screen in new[] { "Editor", "Settings", "Game" })
			{
				run.ClickOn(screen);
				run.UntilScene(screen);
				run.UntilShown("About");
			}
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// Issue 13: started full screen, the bar's Windowed Mode button (shown with the mouse at the
	// bottom) makes the screen 960x540 and windowed, and is then gone.
	[Fact]
	public void WindowedModeButtonLeavesFullScreen()
	{
		System.Environment.SetEnvironmentVariable("UNITY_SCREEN", "1280x720 fullscreen");
		try
		{
			using (GameRun run = new GameRun())
			{
				run.UntilScene("Settings");
				run.Do("mouse 640 710", "frames 2");
				run.ClickOn("Windowed Mode");
				Assert.Equal(960, Screen.width);
				Assert.Equal(540, Screen.height);
				Assert.False(Screen.fullScreen);
				Assert.False(run.Shows("Windowed Mode"));
			}
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("UNITY_SCREEN", null);
		}
	}

	// GUINavegation: while a track is loading the bar's buttons wait for it, but the Windowed Mode
	// button below them still answers.
	[Fact]
	public void WindowedModeAnswersWhileATrackIsLoading()
	{
		System.Environment.SetEnvironmentVariable("UNITY_SCREEN", "1280x720 fullscreen");
		try
		{
			using (GameRun run = new GameRun())
			{
				run.UntilScene("Settings");
				GUISettingss.isOnlineTrackLoaded = false;
				run.Do("mouse 640 710", "frames 2");
				Assert.False(Host.Screen.First(c => c.Text == "Settings").Enabled);
				run.ClickOn("Windowed Mode");
				Assert.False(Screen.fullScreen);
			}
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("UNITY_SCREEN", null);
		}
	}

	// Issue 9: no music during the splash; then each round of three songs plays every song once.
	[Fact]
	public void MusicPlaysEverySongOnceARoundAfterTheSplash()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			string[] songs = { };
			for (int i = 0; i < 6000 && songs.Length < 6; i++)
			{
				Host.Frame();
				songs = run.Printed.Where(l => l.StartsWith("[audio] BackgroundMusic: play ")).Select(l => l.Substring(30)).ToArray();
			}
			Assert.Equal(new[] { "Song1", "Song2", "Song3" }, songs.Take(3).OrderBy(s => s));
			Assert.Equal(new[] { "Song1", "Song2", "Song3" }, songs.Skip(3).OrderBy(s => s));
			Assert.True(run.Printed.IndexOf("[scene] Settings") < run.Printed.FindIndex(l => l.StartsWith("[audio] BackgroundMusic")));
		}
	}

	// Issue 9: quitting saves the preferences, also what changed since the last scene start.
	[Fact]
	public void QuittingSavesThePreferences()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.UntilShown("Options");
			run.ClickOn("Options");
			run.Do("frames 30");
			run.ClickOn("Show Instructions");
			Assert.False(GUISettingss.showInstructions);
			run.Do("quit");
			string prefs = File.ReadAllText(Path.Combine(run.DataDir, "persistent", "PlayerPrefs.txt"));
			Assert.Contains("ShowInstructions\t0", prefs);
		}
	}
}
