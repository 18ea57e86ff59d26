using System.IO;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class LevelTests
{
	static string TimeShown()
	{
		return Host.Screen.First(c => c.Text != null && c.Text.StartsWith("Time: ")).Text.Substring(6);
	}

	static Vector3 Bike()
	{
		return GameObject.Find("Moto(Clone)").transform.position;
	}

	static GameGUI Manager()
	{
		return GameObject.Find("Manager").GetComponent<GameGUI>();
	}

	static void RideToTheGoal(GameRun run)
	{
		Vector3 goal = GameObject.Find("EndGoal").transform.position;
		Assert.Equal(GameObject.Find("EndPoint").transform.position.x + 100, goal.x);
		run.RideToTheGoal();
	}

	// Issue 6: choose a track, ride it to the end, then Replay, Restart and Next Track.
	[Fact]
	public void ChosenTrackIsRiddenToTheEndReplayedRestartedAndFollowedByTheNext()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.UntilShown("01 - Basics Bumps");
			run.Do("click 632 360");
			run.UntilShown("02 - Basics Hills");
			run.StartGame();
			run.UntilShown("Ready");
			GameObject terrain = ((TerrainControl)Object.FindObjectOfType(typeof(TerrainControl))).terrains[GUISettingss.selectedTerrain];
			Assert.True(terrain.GetComponent<MeshFilter>().mesh.vertexCount > 0, terrain.name);
			Vector3 start = GameObject.Find("StartPoint").transform.position;
			Assert.Equal(start, Bike());
			run.UntilShown("GO");
			run.Do("hold x", "frames 30");
			string early = TimeShown();
			run.Do("frames 30");
			Assert.True(string.CompareOrdinal(TimeShown(), early) > 0, early + " then " + TimeShown());
			Assert.Contains("[audio] Moto(Clone): play BikeStart", run.Printed);
			run.Do("place Moto(Clone) 0 300 0", "frames 30");

			RideToTheGoal(run);
			run.UntilShown("New best time");
			string time = TimeShown();
			Assert.True(run.Shows("Track Completed\n\nNew best time: " + time), run.Screen());
			string kept = (string)GUISettingss.trackTimeList[0];
			Assert.Equal("02 - Basics Hills", kept.Split('|')[0]);
			Assert.Equal(time, Manager().FormatTime(float.Parse(kept.Split('|')[1])));

			// The replay puts the bike back on its recorded poses, from the start line to where it was
			// carried mid-track (the goal is reached within the frame that stops recording), and
			// plays its engine sounds again.
			int before = run.Printed.Count;
			run.ClickOn("Replay");
			run.Do("frames 20");
			Assert.True(Vector3.Distance(start, Bike()) < 1, Bike().ToString());
			for (int i = 0; i < 600 && !Recorder.Instance.IsPlaybackEnded; i++) Host.Frame();
			Assert.True(Vector3.Distance(new Vector3(0, 300, 0), Bike()) < 1, Bike().ToString());
			Assert.Contains("[audio] Moto(Clone): play BikeStart", run.Printed.Skip(before));

			run.ClickOn("Restart");
			run.Do("frames 5");
			Assert.Equal(start, Bike());
			Assert.False(run.Shows("Track Completed"));
			Assert.StartsWith("00:00:", TimeShown());
			RideToTheGoal(run);

			run.ClickOn("Next Track");
			run.UntilShown("03 - Jumps Steps");
			run.UntilShown("Ready");
			Assert.Equal("Game", Application.loadedLevelName);
			Assert.Equal(GameObject.Find("StartPoint").transform.position, Bike());
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// Issue 13: Save Video replays the ride without the HUD and the bar, then offers the upload
	// sites; Restart starts the ride again.
	[Fact]
	public void SavedVideoEndsWithTheUploadSites()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("GO");
			run.Do("frames 30");
			run.RideToTheGoal();
			run.ClickOn("Save Video");
			run.Do("frames 5");
			Assert.False(run.Shows("Time: ") || run.Shows("New Game"), run.Screen());
			run.UntilShown("Upload Video Sites");
			Assert.True(run.Shows("Facebook") && run.Shows("Next Track") && run.Shows("New Game"), run.Screen());
			run.ClickOn("YouTube");
			Assert.Contains("[url] http://upload.youtube.com/my_videos_upload", run.Printed);
			run.ClickOn("Restart");
			run.Do("frames 5");
			Assert.Equal(GameObject.Find("StartPoint").transform.position, Bike());
			Assert.StartsWith("00:00:", TimeShown());
			Assert.False(run.Shows("Upload Video Sites"));
		}
	}

	// LevelControl: a track file of a newer version stops the level with the "requires a new
	// version" line; a track whose file is gone sends the game back to Settings.
	[Fact]
	public void NewerOrMissingTrackDoesNotStartTheRide()
	{
		using (GameRun run = new GameRun())
		{
			string custom = Path.Combine(run.DataDir, "persistent", "Custom");
			Directory.CreateDirectory(custom);
			string original = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Tracks", "01_-_Basics_Bumps.trk"));
			File.WriteAllText(Path.Combine(custom, "Newer_Track.trk"), original.Replace("version=1", "version=2"));
			run.UntilScene("Settings");
			run.UntilShown("Custom");
			run.ClickOn("Custom");
			run.UntilShown("Newer Track");
			run.StartGame();
			run.UntilShown("requires a new version");
			Assert.True(GUISettingss.isTrackOfNewVersion);
			Assert.Null(GameObject.Find("Moto(Clone)"));

			run.ClickOn("Settings");
			run.UntilScene("Settings");
			run.UntilShown("Original");
			run.ClickOn("Original");
			run.UntilShown("01 - Basics Bumps");
			File.Delete(Path.Combine(run.DataDir, "persistent", "Tracks", "01_-_Basics_Bumps.trk"));
			run.StartGame();
			run.UntilScene("Settings");
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	static string Kept()
	{
		return (string)GUISettingss.trackTimeList[GUISettingss.trackTimeList.length - 1];
	}

	// GameGUI: times read minutes:seconds:hundredths, a track without a kept time counts as 6000,
	// and the kept best time is replaced only by a faster one.
	[Fact]
	public void BestTimeIsKeptUntilBeaten()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("GO");
			Assert.Equal("02:05:50", Manager().FormatTime(125.5f));
			Assert.Equal("00:00:00", Manager().FormatTime(0));
			GUISettingss.trackTimeList.Add("02 - Basics Hills|12");
			Assert.Equal(6000, Manager().GetTrackTime());

			run.Do("frames 60");
			RideToTheGoal(run);
			run.UntilShown("New best time");
			string best = Kept();
			Assert.StartsWith("01 - Basics Bumps|", best);

			run.ClickOn("Restart");
			run.Do("frames 120");
			RideToTheGoal(run);
			run.Do("frames 2");
			Assert.False(run.Shows("New best time"), run.Screen());
			Assert.Equal(best, Kept());

			run.ClickOn("Restart");
			run.Do("frames 5");
			RideToTheGoal(run);
			run.UntilShown("New best time");
			Assert.True(float.Parse(Kept().Split('|')[1]) < float.Parse(best.Split('|')[1]), Kept());
			Assert.Equal(2, GUISettingss.trackTimeList.length);
		}
	}

	// EndSensor: only a bike ends the track; the first bike to arrive wins and a later one does
	// not change the winner.
	[Fact]
	public void FirstBikeIntoTheGoalWins()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("GO");
			Vector3 goal = GameObject.Find("EndGoal").transform.position;
			string at = " " + goal.x + " " + goal.y + " 0";
			run.Do("place Rock" + at, "frames 2");
			Assert.False(GUISettingss.isEndReached);

			GameObject second = new GameObject("Moto2");
			second.AddComponent<BoxCollider>();
			second.AddComponent<Rigidbody>();
			run.Do("place Moto2" + at, "frames 2");
			Assert.Equal(2, EndSensor.winner);
			Assert.True(GUISettingss.isEndReached);
			Assert.False(Recorder.Instance.IsRecording);
			run.Do("place Moto(Clone)" + at, "frames 2");
			Assert.Equal(2, EndSensor.winner);
		}
	}

	// Moto2: player 2's bike counts a flip by its own wheels in the air, not by player 1's.
	[Fact]
	public void SecondPlayersFlipCountsByItsOwnWheels()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("GO");
			LevelControl level = (LevelControl)Object.FindObjectOfType(typeof(LevelControl));
			GameObject second = (GameObject)Object.Instantiate(level.bike, new Vector3(0, 600, 0), Quaternion.identity);
			second.name = "Moto2";
			run.Do("frames 2");
			GUISettingss.isCameraReady2 = true;
			Moto2.isFrontOnAir = Moto2.isRearOnAir = false;
			Moto2.isFrontOnAir2 = Moto2.isRearOnAir2 = true;
			for (int angle = 10; angle < 360; angle += 10)
			{
				second.transform.rotation = Quaternion.Euler(0, 0, angle);
				second.rigidbody.angularVelocity = new Vector3(0, 0, 0.5f);
				Host.Frame();
			}
			Assert.Equal(1, second.GetComponent<Moto2>().flipCounter);
		}
	}

	// A crashed bike (MotoSound with isCrashedBike) keeps no sound list, and a restart leaves it be.
	[Fact]
	public void RestartWithACrashedBikeInTheScene()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("GO");
			GameObject crashed = new GameObject("Moto_Crashed");
			crashed.AddComponent<Rigidbody>();
			crashed.AddComponent<AudioSource>().clip = Host.CreateClip("Crash", 1);
			GameObject trial = new GameObject("TRIAL");
			trial.transform.parent = crashed.transform;
			GameObject smoke = new GameObject("Smoke");
			smoke.transform.parent = trial.transform;
			smoke.AddComponent<ParticleEmitter>();
			MotoSound sound = crashed.AddComponent<MotoSound>();
			sound.isCrashedBike = true;
			sound.kickSound = sound.sndIdleExplodBike = Host.CreateClip("Kick", 1);
			run.Do("frames 60");
			run.RideToTheGoal();
			run.ClickOn("Restart");
			run.Do("frames 5");
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// VideoControl's Shell: a child that writes much to its error stream still ends and its output is read.
	[Fact]
	public async Task ShellReadsTheOutputOfAChildThatFillsItsErrorStream()
	{
		Task<string> shell = Task.Run(() => Shell.shell("/bin/sh", "-c \"head -c 300000 /dev/zero >&2; echo done\""));
		Assert.Same(shell, await Task.WhenAny(shell, Task.Delay(20000)));
		Assert.Equal("done\n", await shell);
	}
}
