using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ReplayTests
{
	const string Engine = "[audio] Moto(Clone): ";

	static void ClickOnTexture(GameRun run, string texture)
	{
		GUIControl control = Host.Screen.First(c => c.Texture == texture);
		run.Do("click " + (control.Rect.x + 2).ToString(CultureInfo.InvariantCulture) + " " + (control.Rect.y + 2).ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>Runs frames one by one and returns the bike's engine lines with the replay time at which each was printed.</summary>
	static List<KeyValuePair<float, string>> EngineLines(GameRun run, int frames)
	{
		List<KeyValuePair<float, string>> lines = new List<KeyValuePair<float, string>>();
		for (int i = 0; i < frames; i++)
		{
			int before = run.Printed.Count;
			Host.Frame();
			foreach (string line in run.Printed.Skip(before).Where(l => l.StartsWith(Engine)))
				lines.Add(new KeyValuePair<float, string>(Time.time - Recorder.Instance.StartTime, line.Substring(Engine.Length)));
		}
		return lines;
	}

	// Issue 7: the engine sounds of a ride are played again at their recorded times in the replay;
	// pausing or stopping the replay silences them.
	[Fact]
	public void ReplayPlaysTheRecordedEngineSoundsAtTheirTimes()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("GO");
			run.Do("hold x", "frames 60", "release x", "frames 20", "hold x", "frames 40");
			run.RideToTheGoal();
			string[] clips = { "BikeStart", "BikeRunning", "BikeFade" };
			List<MotoSoundData> played = Recorder.Instance.Sounds.Where(s => s.isPlaying).ToList();
			Assert.True(played.Count >= 4, string.Join(",", Recorder.Instance.Sounds.Select(s => s.timefr + ":" + s.clip)));

			run.ClickOn("Replay");
			Assert.Equal(new[] { "play BikeStart", "play BikeRunning" }, EngineLines(run, 40).Select(l => l.Value));
			int before = run.Printed.Count;
			ClickOnTexture(run, "Pause");
			Assert.Empty(EngineLines(run, 60));
			ClickOnTexture(run, "Play");
			ClickOnTexture(run, "Stop");
			Assert.Empty(EngineLines(run, 60));
			Assert.Equal(new[] { "pause", "play BikeRunning", "stop" }, run.Printed.Skip(before).Where(l => l.StartsWith(Engine)).Select(l => l.Substring(Engine.Length)));

			// Played from the start again, every recorded sound plays within a frame of its time.
			ClickOnTexture(run, "Play");
			List<KeyValuePair<float, string>> replayed = EngineLines(run, 150).Where(l => l.Value.StartsWith("play ")).ToList();
			Assert.Equal(played.Select(s => "play " + clips[s.clip]), replayed.Select(l => l.Value));
			for (int i = 0; i < played.Count; i++)
			{
				Assert.InRange(replayed[i].Key, played[i].timefr, played[i].timefr + Time.deltaTime + 0.001f);
			}
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	/// <summary>Runs frames one by one and returns the times (since the recorder's start) at which the bike's idle bursts sounded.</summary>
	static List<float> Bursts(GameRun run, int frames)
	{
		List<float> times = new List<float>();
		for (int i = 0; i < frames; i++)
		{
			int before = run.Printed.Count;
			Host.Frame();
			if (run.Printed.Skip(before).Contains("[audio] TRIAL: oneshot BikeIdleBurst")) times.Add(Time.time - Recorder.Instance.StartTime);
		}
		return times;
	}

	// MotoSound trims entries older than the recorder's window (Recorder.ElliminateOldies) one at a
	// time, comparing entry [1]; a copy that compared [0] dropped sounds inside the window. The
	// window is made short until trimming starts, then long, so every sound after that is kept.
	[Fact]
	public void TrimmedRecordingStillReplaysEveryIdleSoundInsideTheWindow()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("GO");
			Recorder.Instance.timeLimit = 0.01f;
			run.Do("frames 5");
			Recorder.Instance.timeLimit = 1000;
			float windowStart = Recorder.Instance.NewStartTime;
			Assert.True(Recorder.Instance.ElliminateOldies && windowStart > 0);
			List<float> ridden = Bursts(run, 300);
			run.RideToTheGoal();

			run.ClickOn("Replay");
			List<float> replayed = Bursts(run, 320);
			Assert.True(ridden.Count >= 5, ridden.Count.ToString());
			foreach (float t in ridden)
			{
				Assert.Contains(replayed, r => r >= t - 0.001f && r <= t + 2 * Time.deltaTime + 0.001f);
			}
		}
	}

	// RecordMotoSound plays back like its Recorded* siblings: its first entry is a sentinel that is
	// never played, and at most one entry a frame, in recorded order, so two changes recorded in one
	// frame sound one frame apart.
	[Fact]
	public void EngineSoundsReplayOneAFrameInOrderWithoutTheSentinel()
	{
		using (GameRun run = new GameRun())
		{
			Host.RegisterScene("Empty", () => { });
			Application.LoadLevel("Empty");
			Host.Frame();
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<AudioSource>().clip = Host.CreateClip("Music", 10);
			Recorder recorder = new GameObject("Recorder").AddComponent<Recorder>();
			GameObject bike = new GameObject("Moto(Clone)");
			bike.AddComponent<AudioSource>();
			RecordMotoSound sound = bike.AddComponent<RecordMotoSound>();
			sound.InitScript(Host.CreateClip("Start", 5), Host.CreateClip("Running", 5), Host.CreateClip("Fade", 5), 1);
			Host.Frame();

			recorder.StartRecording();
			sound.AddFrameData(true, 0, 0);
			sound.AddFrameData(true, 1, 0);
			Host.Frames(5);
			sound.AddFrameData(true, 2, 0);
			recorder.StopRecording();
			recorder.StartPlayback(true);
			List<string> frames = new List<string>();
			for (int i = 0; i < 8; i++)
			{
				int before = run.Printed.Count;
				Host.Frame();
				frames.Add(string.Join(",", run.Printed.Skip(before).Where(l => l.StartsWith(Engine)).Select(l => l.Substring(Engine.Length))));
			}
			Assert.Equal(new[] { "play Start", "play Running", "", "" }, frames.Take(4));
			Assert.Equal(new[] { "play Fade" }, frames.Skip(4).Where(f => f.Length > 0));
		}
	}
}
