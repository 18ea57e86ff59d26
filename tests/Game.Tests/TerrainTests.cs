using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TerrainTests
{
	// The mesh that carries the bike: the "Collider" child of the mountains and dunes, WoodTrack's own.
	static Mesh TrackMesh(GameObject terrain)
	{
		Transform track = terrain.transform.Find("Collider");
		return (track != null ? track.gameObject : terrain).GetComponent<MeshFilter>().mesh;
	}

	// Issue 5: each landscape is built around the track line, and a deactivated one is built anew.
	[Fact]
	public void EachTerrainIsBuiltAroundTheTrackAndBuiltAnewAfterDeactivation()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("Ready");
			TerrainControl control = (TerrainControl)UnityEngine.Object.FindObjectOfType(typeof(TerrainControl));
			Vector3[] points = GUISettingss.currentTrackPoints;
			int count = 0;
			for (int index = 0; index < 4; index++)
			{
				GameObject terrain = control.terrains[index];
				for (int build = 0; build < 2; build++)
				{
					control.ActivateTerrain(index);
					Host.Frame();
					Vector3[] vertices = TrackMesh(terrain).vertices;
					foreach (Vector3 p in points)
						Assert.Contains(vertices, v => Math.Abs(v.x - p.x) < 0.5f && Math.Abs(v.y - p.y) < 0.5f);
					Assert.All(control.terrains.Where(t => t != terrain), t => Assert.Equal(0, t.GetComponent<MeshFilter>().mesh.vertexCount));
					// The second build follows a deactivation; the widened grid is set back first.
					if (build == 1) Assert.Equal(count, vertices.Length);
					count = vertices.Length;
					terrain.SendMessage("DeactivateTerrain");
					Assert.Equal(0, TrackMesh(terrain).vertexCount);
				}
			}
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// The terrain grids keep the track's columns and rows: MountainPath's track texture spans the
	// track's width, DesertDunes' first dune column stands beyond the track edge (with no smoothing
	// and width factor 1), and WoodTrack's pillars, with smoothing, stand as many blocks high as
	// their own point's height gives.
	[Fact]
	public void TerrainGridsKeepTheTrackColumnsAndRows()
	{
		using (GameRun run = new GameRun())
		{
			run.UntilScene("Settings");
			run.StartGame();
			run.UntilShown("Ready");
			TerrainControl control = (TerrainControl)UnityEngine.Object.FindObjectOfType(typeof(TerrainControl));
			Vector3[] points = Enumerable.Range(0, 20).Select(j => new Vector3(-1600 + j * 160f, j % 4 == 2 ? 1000f : 200f, 0f)).ToArray();
			GUISettingss.currentTrackPoints = points;

			control.ActivateTerrain(2);
			Host.Frame();
			Assert.Equal(1f, TrackMesh(control.terrains[2]).uv.Max(uv => uv.y), 3);

			DesertDunes dunes = control.terrains[1].GetComponent<DesertDunes>();
			dunes.lineSmoothFactor = 0;
			dunes.mountainWidthFactor = 1;
			control.ActivateTerrain(1);
			Host.Frame();
			Vector3[] vertices = control.terrains[1].GetComponent<MeshFilter>().mesh.vertices;
			Assert.Equal(vertices.Count(v => Math.Abs(v.z + GUISettingss.lineWidth) < 0.01f), vertices.Count(v => Math.Abs(v.z) < 0.01f));

			WoodTrack wood = control.terrains[3].GetComponent<WoodTrack>();
			wood.lineSmoothFactor = 2;
			control.ActivateTerrain(3);
			Host.Frame();
			GameObject[] blocks = Host.SceneObjects.Where(o => o.name == "WoodBlock(Clone)").ToArray();
			for (int i = 2; i < points.Length + 8; i += 4)
			{
				float y = points[Math.Min(Math.Max(i - 5, 0), points.Length - 1)].y;
				float x = points[0].x + (i - 5) * 160f;
				Assert.Equal((int)((y + GUISettingss.maxLineHeight + wood.trackHeightOffset) / GUISettingss.blockSize), blocks.Count(b => Math.Abs(b.transform.position.x - x) < 1));
			}
			Assert.DoesNotContain(run.Printed, l => l.StartsWith("[error]"));
		}
	}

	// n points become n+(n-1)*f, through the originals at every (f+1)-th place, x rising in between.
	[Theory]
	[InlineData(2, 1)]
	[InlineData(5, 3)]
	[InlineData(4, 0)]
	public void SmootherAddsFactorPointsBetweenNeighbours(int n, int factor)
	{
		Vector3[] points = Enumerable.Range(0, n).Select(i => new Vector3(i * 160f, i % 2 == 0 ? 200f : 260f, 0f)).ToArray();
		Vector3[] smooth = Smoother.SmoothArray(points, factor);
		Assert.Equal(n + (n - 1) * factor, smooth.Length);
		for (int i = 0; i < n; i++) Assert.Equal(points[i], smooth[i * (factor + 1)]);
		for (int i = 1; i < smooth.Length; i++)
		{
			Assert.True(smooth[i].x > smooth[i - 1].x, "x rises at " + i);
			Assert.InRange(smooth[i].y, 190f, 270f);
		}
	}
}
