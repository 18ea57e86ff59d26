using System.Linq;
using UnityEngine;
using Xunit;

public class PreferencesTests
{
	static string Value(string owner, string kind, int index)
	{
		return Host.Screen.Where(c => c.Owner == owner && c.Kind == kind).ElementAt(index).Value;
	}

	// Issue 10: the splash goes on to Settings by itself; the volume, the track and the best time
	// chosen in one run are there in the next.
	[Fact]
	public void ChoicesAndBestTimeSurviveARestart()
	{
		string data;
		using (GameRun run = new GameRun())
		{
			data = run.DataDir;
			run.UntilScene("Settings");
			run.UntilShown("01 - Basics Bumps");
			run.Do("click 632 400");
			run.UntilShown("02 - Basics Hills");
			run.ClickOn("Options");
			run.Do("frames 30");
			// The sounds volume slider is the second slider; a click a quarter along it sets 0.25.
			GUIControl slider = Host.Screen.Where(c => c.Kind == "HorizontalSlider").ElementAt(1);
			run.Do("click " + (slider.Rect.x + slider.Rect.width / 4) + " " + (slider.Rect.y + 5));
			Assert.Equal(0.25f, GUISettingss.volumeFX);
			// A completed run keeps "name|time" (LevelTests rides it; here it is only kept).
			GUISettingss.trackTimeList.Add("02 - Basics Hills|5.5");
			run.Do("quit");
		}
		using (GameRun run = new GameRun(dataDir: data))
		{
			run.UntilScene("Settings");
			run.UntilShown("02 - Basics Hills");
			// Sliders: track position, sounds volume, music volume.
			Assert.Equal("1", Value("GUISettingss", "HorizontalSlider", 0));
			Assert.Equal("0.25", Value("GUISettingss", "HorizontalSlider", 1));
			Assert.Equal(new[] { "02 - Basics Hills|5.5" }, GUISettingss.trackTimeList.Cast<string>());
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// Issue 10: a click on the track slider selects the track at that place, its name and landscape.
	[Fact]
	public void TrackSliderSelectsTheTrackAtItsPosition()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.UntilShown("01 - Basics Bumps");
			GUIControl slider = Host.Screen.First(c => c.Kind == "HorizontalSlider");
			run.Do("click " + (slider.Rect.x + slider.Rect.width * 2 / 3) + " " + (slider.Rect.y + 5), "frames 3");
			Assert.True(run.Shows("03 - Jumps Steps"), run.Screen());
			Assert.Equal("03 - Jumps Steps", GUISettingss.trackName);
			Assert.Equal("2", Host.Screen.First(c => c.Text == "Spring").Value);
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}
}
