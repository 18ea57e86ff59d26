using UnityEngine;

// Smooths a track line: n points become n+(n-1)*factor, with factor points between each pair of
// neighbours on a Catmull-Rom curve that passes through every original point. The ends are
// extended by mirroring the neighbour (p[-1] = 2*p[0]-p[1]), so evenly spaced x stays evenly
// spaced, which the terrains need (they take one x step for the whole line).
public class Smoother {

	public static Vector3[] SmoothArray(Vector3[] points, int factor) {
		if (points.Length < 2 || factor < 1) return (Vector3[])points.Clone();

		int n = points.Length;
		Vector3[] result = new Vector3[n + (n - 1) * factor];
		int k = 0;
		for (int i = 0; i < n - 1; i++) {
			Vector3 p0 = (i > 0) ? points[i - 1] : 2f * points[0] - points[1];
			Vector3 p1 = points[i];
			Vector3 p2 = points[i + 1];
			Vector3 p3 = (i + 2 < n) ? points[i + 2] : 2f * points[n - 1] - points[n - 2];
			result[k++] = p1;
			for (int s = 1; s <= factor; s++) {
				result[k++] = CatmullRom(p0, p1, p2, p3, (float)s / (factor + 1));
			}
		}
		result[k] = points[n - 1];
		return result;
	}

	// The point at t (0..1) of the segment p1..p2 of a uniform Catmull-Rom spline.
	private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * ((2f * p1)
			+ (p2 - p0) * t
			+ (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2
			+ (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}
}
