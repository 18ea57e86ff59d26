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
