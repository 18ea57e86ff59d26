using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Rules of the settings menu that the track list, the best times and the online ratings rest on.
public class SettingsTests
{
	static object Field(GUISettingss settings, string name)
	{
		return typeof(GUISettingss).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(settings);
	}

	static GUISettingss Settings(GameRun run)
	{
		run.UntilScene("Settings");
		Host.Frame();
		return (GUISettingss)Object.FindObjectOfType(typeof(GUISettingss));
	}

	// The first letter of an online name stands for a number: 'A' is 1, 'C' is 3; digits stay.
	[Theory]
	[InlineData("C_Hill_Steps", "3_Hill_Steps")]
	[InlineData("A", "1")]
	[InlineData("01 - Basics Bumps", "01 - Basics Bumps")]
	[InlineData("@x", "@x")]
	public void FixTrackNameMapsTheFirstLetter(string name, string shown)
	{
		using (GameRun run = new GameRun())
		{
			GUISettingss settings = Settings(run);
			GUISettingss.trackName = name;
			settings.FixTrackName();
			Assert.Equal(shown, Field(settings, "trackName2"));
		}
	}

	// An entry "name|time" marks its track completed by the whole name; a reset removes one entry.
	[Fact]
	public void CompletedTracksAreMatchedByTheWholeName()
	{
		using (GameRun run = new GameRun())
		{
			GUISettingss settings = Settings(run);
			GUISettingss.trackTimeList = new UnityScript.Lang.Array();
			foreach (string entry in new[] { "02 - Basics Hills|5.5", "Hills|3", "02 - Basics Hills|4" }) GUISettingss.trackTimeList.Add(entry);
			GUISettingss.trackName = "02 - Basics";
			Assert.False(settings.IsTrackCompleted());
			GUISettingss.trackName = "02 - Basics Hills";
			Assert.True(settings.IsTrackCompleted());
			settings.ResetCompletedTrack();
			Assert.Equal(new[] { "Hills|3", "02 - Basics Hills|4" }, System.Linq.Enumerable.Cast<string>(GUISettingss.trackTimeList));
			GUISettingss.trackName = "Basics";
			settings.ResetCompletedTrack();
			Assert.Equal(2, GUISettingss.trackTimeList.length);
		}
	}

	// Star i is full above i-0.25 and half above i-0.75.
	[Theory]
	[InlineData(0.25f, "EEEEE")]
	[InlineData(0.26f, "HEEEE")]
	[InlineData(3.4f, "FFFHE")]
	[InlineData(4.75f, "FFFFH")]
	[InlineData(4.76f, "FFFFF")]
	public void RatingToStarsThresholds(float rating, string stars)
	{
		using (GameRun run = new GameRun())
		{
			GUISettingss settings = Settings(run);
			typeof(GUISettingss).GetField("rating", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(settings, rating);
			settings.RatingToStars();
			string shown = "";
			foreach (Texture2D star in settings.stars) shown += star == settings.fullstar ? "F" : star == settings.halfstar ? "H" : "E";
			Assert.Equal(stars, shown);
		}
	}

	// A listed track whose file no longer loads does not stop the arrows: the next one still shows.
	[Fact]
	public void ArrowsMoveOnPastATrackThatNoLongerLoads()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.UntilShown("01 - Basics Bumps");
			File.Delete(Path.Combine(run.DataDir, "persistent", "Tracks", "02_-_Basics_Hills.trk"));
			run.Do("click 632 360");
			run.UntilShown("02 - Basics Hills");
			run.Do("frames 2", "click 632 360");
			run.UntilShown("03 - Jumps Steps", 200);
		}
	}

	// The Hash parameter of the web requests: the lowercase hex MD5 of the UTF-8 text.
	[Theory]
	[InlineData("", "d41d8cd98f00b204e9800998ecf8427e")]
	[InlineData("The quick brown fox jumps over the lazy dog", "9e107d9d372bb6826bd81d3542a419d6")]
	public void Md5SumIsLowercaseHex(string text, string hash)
	{
		Assert.Equal(hash, Md5.Md5Sum(text));
	}
}
