using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	static Texture Ad()
	{
		return GameObject.Find("AdBoard").renderer.materials[1].mainTexture;
	}

	static int Shown(string texture)
	{
		return Host.Screen.Count(c => c.Texture == texture);
	}

	static void RideToTheGoal(GameRun run)
	{
		run.RideToTheGoal();
		run.Do("frames 2");
	}

	static void StartGame(GameRun run)
	{
		run.StartGame();
		run.UntilShown("GO");
	}

	static string TimeShown()
	{
		return Host.Screen.First(c => c.Text != null && c.Text.StartsWith("Time: ")).Text.Substring(6);
	}

	// Issue 8, with the server: online tracks, ads, ratings and the best time of all players.
	[Fact]
	public void OnlineTracksAdsRatingsAndBestTimesComeFromTheServer()
	{
		using (GameRun run = new GameRun(withServer: true))
		{
			run.UntilScene("Settings");
			Host.Frames(5);
			Assert.NotNull(Ad());
			Assert.NotEmpty(Directory.GetFiles(Path.Combine(run.DataDir, "data", "Ads"), "*.jpg"));

			run.ClickOn("Online");
			run.UntilShown("by: rider42");
			Assert.True(run.Shows("1_Desert_Run"), run.Screen());
			string saved = Path.Combine(run.DataDir, "persistent", "Online", "A_Desert_Run.trk");
			for (int i = 0; i < 100 && !File.Exists(saved); i++) Host.Frame();
			File.WriteAllText(saved, File.ReadAllText(saved).Replace("author=rider42", "author=saved copy"));
			run.Do("click 632 360");
			run.UntilShown("2_Wood_Loop");
			run.UntilShown("by: quabeTix");
			run.Do("frames 20", "click 392 360");
			run.UntilShown("by: saved copy");

			StartGame(run);
			RideToTheGoal(run);
			string best = TimeShown();
			Assert.True(run.Shows("Rate this Track"), run.Screen());
			Assert.Equal(5, Shown("EmptyStar"));
			GUIControl fourth = Host.Screen.Where(c => c.Kind == "Box" && c.Texture == "EmptyStar").ElementAt(3);
			run.Do("click " + (fourth.Rect.x + 5) + " " + (fourth.Rect.y + 5));
			run.Do("frames 2");
			Assert.Equal(4, Shown("FullStar"));
			Assert.False(run.Shows("Rate this Track"));
			Assert.Contains("rating A_Desert_Run 1 4", File.ReadAllLines(Path.Combine(run.DataDir, "server-state.txt")));

			run.ClickOn("Restart");
			run.Do("frames 30");
			RideToTheGoal(run);
			Assert.True(run.Shows("Track Completed\n\nAll Players Best: " + best), run.Screen());

			run.ClickOn("Settings");
			run.UntilScene("Settings");
			run.UntilShown("by: saved copy");
			for (int i = 0; i < 100 && Shown("FullStar") < 4; i++) Host.Frame();
			Assert.Equal(4, Shown("FullStar"));
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// Issue 8, with the server stopped: a second run over the same data folder, where an online track
	// was chosen before, fails quietly: the cached ad, the online type disabled (the choice falls back
	// to the originals), no stars, no online best.
	[Fact]
	public void WithoutTheServerOnlineServicesFailQuietly()
	{
		string dataDir;
		using (GameRun first = new GameRun(withServer: true))
		{
			dataDir = first.DataDir;
			first.UntilScene("Settings");
			Host.Frames(5);
			first.ClickOn("Online");
			first.UntilShown("by: rider42");
			first.Do("quit");
		}
		using (GameRun run = new GameRun(dataDir: dataDir))
		{
			run.UntilScene("Settings");
			run.UntilShown("01 - Basics Bumps");
			for (int i = 0; i < 100 && Ad() == null; i++) Host.Frame();
			Assert.NotNull(Ad());
			Assert.False(Host.Screen.First(c => c.Text == "Online").Enabled);

			StartGame(run);
			RideToTheGoal(run);
			run.ClickOn("Restart");
			run.Do("frames 200");
			RideToTheGoal(run);
			Assert.True(run.Shows("Track Completed"), run.Screen());
			Assert.False(run.Shows("New best time"));
			Assert.False(run.Shows("All Players Best"));
			Assert.False(run.Shows("Rate this Track"));
			Assert.Equal(0, Shown("EmptyStar") + Shown("FullStar"));
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// AdLoader: an image name from the server's ad list must stay inside the ad folder; a list
	// naming "../x.jpg" does not show the file of that name beside the folder.
	[Fact]
	public void AdImageNameFromTheServerStaysInsideTheAdFolder()
	{
		string serverData = Path.Combine(Path.GetTempPath(), "gametest-ads-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(serverData, "ads"));
		File.WriteAllText(Path.Combine(serverData, "ads", "adsouya.txt"), "../x.jpg|http://www.gamesite.example/Motorbike/");
		using (GameRun run = new GameRun(withServer: true, serverData: serverData))
		{
			Directory.CreateDirectory(Path.Combine(run.DataDir, "data"));
			File.Copy(Path.Combine(GameServer.DefaultDataDir(), "ads", "ad_one.jpg"), Path.Combine(run.DataDir, "data", "x.jpg"));
			run.UntilScene("Settings");
			Host.Frames(10);
			Assert.True(File.Exists(Path.Combine(run.DataDir, "data", "Ads", "ads.txt")));
			Assert.Null(Ad());
		}
		Directory.Delete(serverData, true);
	}

	/// <summary>A data folder for the stand-in server holding the named files of its own data folder.</summary>
	static string ServerData(params string[] files)
	{
		string serverData = Path.Combine(Path.GetTempPath(), "gametest-server-" + Guid.NewGuid().ToString("N"));
		foreach (string file in files)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(serverData, file)));
			File.Copy(Path.Combine(GameServer.DefaultDataDir(), file), Path.Combine(serverData, file));
		}
		return serverData;
	}

	// AdLoader: an ad list whose last lines are empty still shows its ad.
	[Fact]
	public void AdListEndingWithEmptyLinesShowsItsAd()
	{
		string serverData = ServerData("ads/ad_one.jpg");
		File.WriteAllText(Path.Combine(serverData, "ads", "adsouya.txt"), "ad_one.jpg|http://www.gamesite.example/Motorbike/\n\n");
		using (GameRun run = new GameRun(withServer: true, serverData: serverData))
		{
			run.UntilScene("Settings");
			Host.Frames(10);
			Assert.NotNull(Ad());
		}
		Directory.Delete(serverData, true);
	}

	// An online track whose downloaded file does not load ends its download: no image, and the
	// menu is no longer waiting for it.
	[Fact]
	public void OnlineTrackThatDoesNotLoadEndsItsDownload()
	{
		string serverData = ServerData("tracks/A_Desert_Run.trk");
		File.WriteAllText(Path.Combine(serverData, "tracks", "B_Broken.trk"), "version=1\nauthor=someone\n");
		using (GameRun run = new GameRun(withServer: true, serverData: serverData))
		{
			run.UntilScene("Settings");
			Host.Frames(5);
			run.ClickOn("Online");
			run.UntilShown("by: rider42");
			for (int i = 0; i < 100 && !GUISettingss.isOnlineTrackLoaded; i++) Host.Frame();
			run.Do("click 632 360");
			run.UntilShown("2_Broken");
			for (int i = 0; i < 300 && Shown("NoImage(Clone)") == 0; i++) Host.Frame();
			Assert.Equal(1, Shown("NoImage(Clone)"));
			Assert.True(GUISettingss.isOnlineTrackLoaded);
		}
		Directory.Delete(serverData, true);
	}
}
