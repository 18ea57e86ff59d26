using System;

// Fractal sums of Perlin noise. HybridMultifractal is the hybrid multifractal: each octave adds
// (noise + offset) * frequency^-h, weighted by the running product of the earlier octaves'
// signals (capped at 1), so rough detail gathers where the terrain is already high and smooth
// valleys stay smooth. The frequency grows by lacunarity per octave, and a fractional last
// octave adds its noise scaled by the fraction.
public class FractalNoise {

	private Perlin noise;
	private float lacunarity;
	private float octaves;
	private float[] exponents;

	public FractalNoise(float inH, float inLacunarity, float inOctaves, Perlin noise) {
		this.noise = noise;
		lacunarity = inLacunarity;
		octaves = inOctaves;

		exponents = new float[(int)inOctaves + 1];
		float frequency = 1f;
		for (int i = 0; i < exponents.Length; i++) {
			exponents[i] = (float)Math.Pow(frequency, -inH);
			frequency *= inLacunarity;
		}
	}

	public float HybridMultifractal(float x, float y, float offset) {
		float result = (noise.Noise(x, y) + offset) * exponents[0];
		float weight = result;
		x *= lacunarity;
		y *= lacunarity;

		int i;
		for (i = 1; weight > 0.001f && i < (int)octaves; i++) {
			if (weight > 1f) weight = 1f;
			float signal = (noise.Noise(x, y) + offset) * exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity;
			y *= lacunarity;
		}

		float remainder = octaves - (int)octaves;
		if (remainder > 0f) result += remainder * noise.Noise(x, y) * exponents[i];
		return result;
	}
}
