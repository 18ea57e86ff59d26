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
			Recorder recorder = EmptyScene();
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

	/// <summary>An empty scene with the main camera (with its music) and the recorder.</summary>
	static Recorder EmptyScene()
	{
		Host.RegisterScene("Empty", () => { });
		Application.LoadLevel("Empty");
		Host.Frame();
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>().clip = Host.CreateClip("Music", 10);
		return new GameObject("Recorder").AddComponent<Recorder>();
	}

	// RecordedObject: a restart hands the object back to its script and physics, and every replay
	// after it takes control again.
	[Fact]
	public void EveryReplayAfterARestartTakesControlOfARecordedObject()
	{
		using (GameRun run = new GameRun())
		{
			Recorder recorder = EmptyScene();
			GameObject crate = new GameObject("Crate");
			crate.AddComponent<Rigidbody>();
			Crate script = crate.AddComponent<Crate>();
			Host.Frame();
			recorder.RegisterRecordedObject(crate.transform, "Crate", false, true);
			for (int replay = 0; replay < 2; replay++)
			{
				recorder.StartRecording();
				Host.Frames(30);
				recorder.StopRecording();
				recorder.StartPlayback(false);
				Host.Frames(2);
				Assert.False(script.enabled, "replay " + replay);
				Assert.True(crate.rigidbody.isKinematic);
				recorder.SetRestart();
				Host.Frames(2);
				Assert.True(script.enabled);
				Assert.False(crate.rigidbody.isKinematic);
			}
		}
	}

	// RecorderRollerSound eases the replayed pitch from one sample toward the next.
	[Fact]
	public void ReplayedRollerPitchEasesBetweenSamples()
	{
		using (GameRun run = new GameRun())
		{
			Recorder recorder = EmptyScene();
			GameObject roller = new GameObject("Roller");
			AudioSource source = roller.AddComponent<AudioSource>();
			source.clip = Host.CreateClip("Roll", 100);
			RecorderRollerSound sound = roller.AddComponent<RecorderRollerSound>();
			sound.InitScript(1);
			Host.Frame();
			recorder.StartRecording();
			source.Play();
			source.pitch = 1;
			Host.Frames(40);
			source.pitch = 2;
			Host.Frames(40);
			recorder.StopRecording();
			source.pitch = 1;
			recorder.StartPlayback(true);
			List<float> pitches = new List<float>();
			for (int i = 0; i < 80; i++)
			{
				Host.Frame();
				pitches.Add(source.pitch);
			}
			Assert.Contains(pitches, p => p > 1.05f && p < 1.95f);
			Assert.InRange(pitches.Last(), 1.95f, 2.05f);
		}
	}

	// A replay right after a restart, before the bike's smoke (RecordedParticle) was sampled,
	// plays and stops without errors.
	[Fact]
	public void ReplayRightAfterARestartBeforeAnySmokeSample()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("GO");
			run.Do("frames 30");
			run.RideToTheGoal();
			run.ClickOn("Restart");
			run.Do("frames 2");
			run.RideToTheGoal();
			run.ClickOn("Replay");
			run.Do("frames 10");
			ClickOnTexture(run, "Stop");
			run.Do("frames 10");
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// Recorder: a rider's removal takes away that rider's replay bike and parts; the other rider's
	// bike keeps its wheels.
	[Fact]
	public void RemovingOneRidersReplayBikeLeavesTheOthersParts()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("GO");
			Recorder recorder = Recorder.Instance;
			run.Do("frames 5");
			recorder.RegisterBike2(true, 0, new Vector3(0, 300, 0), Quaternion.identity, false);
			run.Do("frames 5");
			recorder.RegisterBike(true, 0, new Vector3(200, 300, 0), Quaternion.identity, false);
			run.Do("frames 5");
			recorder.KillBike();
			run.Do("frames 30");
			run.RideToTheGoal();
			run.ClickOn("Replay");
			run.Do("frames 60");
			GameObject second = GameObject.Find("Moto_Static(Clone)2");
			Assert.NotNull(second.transform.Find("S_FrontWheel"));
			Assert.NotNull(second.transform.Find("S_RearWheel"));
			Assert.Null(GameObject.Find("Moto_Static(Clone)"));
		}
	}
}

/// <summary>A script that a recorded object's replay turns off and a restart turns on again.</summary>
public class Crate : MonoBehaviour
{
}
