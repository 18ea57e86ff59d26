using System;

// 2-D gradient noise: a random unit gradient at every integer lattice point, the dot products
// with the offsets to the four corners of the cell blended by a quintic fade curve. Values lie
// in about -0.7..0.7 and are 0 at every lattice point. The lattice repeats every 256 units and
// is built from a fixed seed, so the same coordinates always give the same value.
public class Perlin {

	private const int SIZE = 256;
	private const int MASK = SIZE - 1;

	private int[] perm = new int[SIZE * 2];
	private float[] gradX = new float[SIZE];
	private float[] gradY = new float[SIZE];

	public Perlin() {
		System.Random random = new System.Random(SIZE);
		for (int i = 0; i < SIZE; i++) {
			double angle = random.NextDouble() * 2.0 * Math.PI;
			gradX[i] = (float)Math.Cos(angle);
			gradY[i] = (float)Math.Sin(angle);
			perm[i] = i;
		}
		for (int i = SIZE - 1; i > 0; i--) {
			int j = random.Next(i + 1);
			int tmp = perm[i];
			perm[i] = perm[j];
			perm[j] = tmp;
		}
		for (int i = 0; i < SIZE; i++) perm[SIZE + i] = perm[i];
	}

	public float Noise(float x, float y) {
		float fx = (float)Math.Floor(x);
		float fy = (float)Math.Floor(y);
		int ix = (int)((long)fx & MASK);
		int iy = (int)((long)fy & MASK);
		float dx = x - fx;
		float dy = y - fy;

		float n00 = Corner(ix, iy, dx, dy);
		float n10 = Corner(ix + 1, iy, dx - 1f, dy);
		float n01 = Corner(ix, iy + 1, dx, dy - 1f);
		float n11 = Corner(ix + 1, iy + 1, dx - 1f, dy - 1f);

		float u = Fade(dx);
		float v = Fade(dy);
		float nx0 = n00 + u * (n10 - n00);
		float nx1 = n01 + u * (n11 - n01);
		return nx0 + v * (nx1 - nx0);
	}

	// The gradient of lattice point (ix, iy) dotted with the offset (dx, dy) from it.
	private float Corner(int ix, int iy, float dx, float dy) {
		int g = perm[perm[ix] + iy];
		return gradX[g] * dx + gradY[g] * dy;
	}

	// 6t^5 - 15t^4 + 10t^3: zero first and second derivatives at 0 and 1.
	private static float Fade(float t) {
		return t * t * t * (t * (t * 6f - 15f) + 10f);
	}
}
