/*
 * Tests for installing and loading tracks, run through a GameRun harness. Each test writes .trk
 * files of key=value lines into the run's persistent Custom folder. It then drives the game to the
 * Settings scene, or calls LoadCustomTrack directly, and checks the track lists, the preview on
 * screen, or the fields of a Track. Every GameRun is disposed by using, and several tests assert
 * that no printed line starts with "[error]".
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests
{
	/// <summary>
	/// Kept as a const so that InlineData attributes, which need compile-time constants, can name
	/// it.
	/// </summary>
	const string Image = "image=iVBORw0KGgo=";
	/// <summary>
	/// A complete valid file; the theory below swaps or drops one entry by whole-line equality, so
	/// each entry must be unique.
	/// </summary>
	static readonly string[] Good = { "version=1", "author=Someone", "terrain=2", "point=-2000,200,0", "point=2000,260,0", "obstacle=Rock|0|true|100,50,0|0,0,15|50", Image };

	static string CustomFolder(GameRun run)
	{
		// CreateDirectory does nothing when the folder exists, so a test can call this more than
		// once.
		string folder = Path.Combine(run.DataDir, "persistent", "Custom");
		Directory.CreateDirectory(folder);
		return folder;
	}

	// Issue 4: the splash installs the bundled tracks and fills the original, online and custom lists.
	[Fact]
	public void SplashInstallsTheOriginalsAndFillsTheThreeLists()
	{
		using (GameRun run = new GameRun(withServer: true))
		{
			// Written before the Settings scene is reached, so the splash sees it when it fills
			// the custom list.
			File.WriteAllLines(Path.Combine(CustomFolder(run), "My_Track.trk"), Good);
			run.UntilScene("Settings");
			// Both arrays are sorted so that Assert.Equal compares them in the same order whatever
			// order the directories list them in.
			string[] bundled = Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Tracks")).Select(Path.GetFileName).OrderBy(n => n).ToArray();
			string[] installed = Directory.GetFiles(new Track().GetDirectoryPath()).Select(Path.GetFileName).OrderBy(n => n).ToArray();
			Assert.Equal(bundled, installed);
			Assert.Equal(bundled.Select(n => Path.GetFileNameWithoutExtension(n).Replace("_", " ")), GUISettingss.trackList);
			Assert.Contains("A_Desert_Run", GUISettingss.onlineTrackList);
			Assert.Equal(new[] { "My Track" }, GUISettingss.customTrackList);
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// Issue 4: the arrow beside the preview steps through the originals with name, author and landscape.
	[Fact]
	public void ArrowStepsThroughTheOriginalTracks()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.UntilShown("01 - Basics Bumps");
			foreach (string name in GUISettingss.trackList)
			{
				// Reverses the display transform to get the file name back.
				Track track = new Track(name.Replace(" ", "_"), Track.ORIGINAL_TYPE);
				Assert.True(track.LoadTrack(), name);
				run.UntilShown(name);
				Assert.True(run.Shows("by: " + track.author), run.Screen());
				// The "Spring" cell's value is the selected landscape index.
				Assert.Equal(track.terrainIndex.ToString(), Host.Screen.First(c => c.Text == "Spring").Value);
				// Advances the preview; the three frames let the screen update before the next
				// name is checked.
				run.Do("click 632 400", "frames 3");
			}
			// After the final click the last track is still shown, so stepping does not wrap to
			// the first.
			Assert.True(run.Shows(GUISettingss.trackList.Last()), "the last track stays");
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// Issue 4: a custom track shows under Custom; one that does not parse does not load, is not
	// offered, and the menu (track types, navigation bar) stays usable.
	[Fact]
	public void CustomTrackAppearsUnderCustomAndABrokenOneLeavesTheMenuUsable()
	{
		using (GameRun run = new GameRun())
		{
			string folder = CustomFolder(run);
			File.WriteAllLines(Path.Combine(folder, "My_Track.trk"), Good);
			// Take(4) keeps version, author, terrain and the first point, dropping the second
			// point, the obstacle and the image.
			File.WriteAllLines(Path.Combine(folder, "Broken.trk"), Good.Take(4));
			run.UntilScene("Settings");
			Assert.False(new Track("Broken", Track.CUSTOM_TYPE).LoadCustomTrack());
			run.UntilShown("Custom");
			run.ClickOn("Custom");
			run.UntilShown("My Track");
			Assert.True(run.Shows("by: Someone"), run.Screen());
			run.ClickOn("Original");
			run.UntilShown("01 - Basics Bumps");
			run.ClickOn("About");
			run.UntilScene("About");
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// Malformed files do not load and leave the track as it was; a newer version still loads.
	[Theory]
	[InlineData("version=1", null)]
	[InlineData("version=1", "version=0")]
	[InlineData("version=1", "version=x")]
	[InlineData("author=Someone", null)]
	[InlineData("terrain=2", "terrain=4")]
	[InlineData("terrain=2", null)]
	[InlineData("point=2000,260,0", null)]
	[InlineData("point=2000,260,0", "point=2000,260")]
	[InlineData("point=2000,260,0", "point=2000,1e40,0")]
	[InlineData("point=2000,260,0", "point=2000,26O,0")]
	[InlineData("obstacle=Rock|0|true|100,50,0|0,0,15|50", "obstacle=Rock|0|yes|100,50,0|0,0,15|50")]
	[InlineData("obstacle=Rock|0|true|100,50,0|0,0,15|50", "obstacle=Rock|-1|true|100,50,0|0,0,15|50")]
	[InlineData("obstacle=Rock|0|true|100,50,0|0,0,15|50", "obstacle=Rock|0|true|100,50,0|0,0,15")]
	[InlineData(Image, "image=not base64!")]
	[InlineData(Image, "image=")]
	[InlineData(Image, null)]
	[InlineData("author=Someone", "no equals sign")]
	public void MalformedTrackDoesNotLoadAndLeavesNothingHalfSet(string line, string replacement)
	{
		using (GameRun run = new GameRun())
		{
			string folder = CustomFolder(run);
			File.WriteAllText(Path.Combine(folder, "Old.trk"), "version=1\r\n\r\nauthor=Old\r\nterrain=1\r\nunknown=skipped\r\npoint=0,1,0\r\npoint=10,2,0\r\n" + Image + "\r\n");
			// A null replacement drops the line, otherwise it takes its place; ("terrain=2",
			// "terrain=4") gives a file with terrain=4.
			File.WriteAllLines(Path.Combine(folder, "Bad.trk"), Good.Select(l => l == line ? replacement : l).Where(l => l != null));
			Track track = new Track("Old", Track.CUSTOM_TYPE);
			Assert.True(track.LoadCustomTrack());
			// The same Track is reused, so the checks below show that a failed load keeps every
			// field from Old.
			track.trackName = "Bad";
			Assert.False(track.LoadCustomTrack());
			Assert.Equal("Old", track.author);
			Assert.Equal(1, track.terrainIndex);
			Assert.Equal(new[] { new Vector3(0, 1, 0), new Vector3(10, 2, 0) }, track.points);
			// Old has no obstacles, so any obstacle kept from a partial parse of Bad would fail
			// here.
			Assert.Empty(track.obstacles);
		}
	}

	[Fact]
	public void NewerVersionStillLoads()
	{
		using (GameRun run = new GameRun())
		{
			// Only the version changes, so the loader must accept a version above 1.
			File.WriteAllLines(Path.Combine(CustomFolder(run), "New.trk"), Good.Select(l => l == "version=1" ? "version=2" : l));
			Track track = new Track("New", Track.CUSTOM_TYPE);
			Assert.True(track.LoadCustomTrack());
			Assert.Equal(2, track.version);
			Assert.Equal(new Vector3(2000, 260, 0), track.points[1]);
			// The obstacle line's last field, 50, is read as its scale.
			Assert.Equal(50f, track.obstacles.Single().scale);
		}
	}
}
