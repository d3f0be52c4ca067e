using UnityEngine;

/// <summary>
/// Fractal sums of simplex noise. Each octave raises the frequency and halves the weight, and the
/// sum is divided by the total weight, so the result stays within -amp..amp.
/// </summary>
public static class NoiseHelper
{
	/// <summary>
	/// Samples 2D noise at (x, y). Each octave multiplies the frequency by lacunarity, e.g.
	/// freq 0.4 and lacunarity 3 sample the octaves at 0.4, 1.2, 3.6 and so on.
	/// </summary>
	public static float Sample2DSimplex(float x, float y, int octaves, float freq, float amp, float lacunarity)
	{
		float sum = 0f;
		float totalWeight = 0f;
		float weight = 1f;
		float frequency = freq;
		for (int i = 0; i < octaves; i++)
		{
			sum += SimplexNoise.Noise(x * frequency, y * frequency) * weight;
			totalWeight += weight;
			weight *= 0.5f;
			frequency *= lacunarity;
		}
		return (sum / totalWeight) * amp;
	}

	/// <summary>
	/// Samples noise along a circle freq units around, so t = 0 and t = 1 meet without a seam;
	/// each octave doubles freq. seed moves the circle elsewhere in the noise.
	/// </summary>
	public static float SampleLooping1DSimplex(float t, float freq, float amp, int octaves, float seed)
	{
		float angle = t * Mathf.PI * 2f;
		float cos = Mathf.Cos(angle);
		float sin = Mathf.Sin(angle);
		float sum = 0f;
		float totalWeight = 0f;
		float weight = 1f;
		float radius = freq / (Mathf.PI * 2f);
		for (int i = 0; i < octaves; i++)
		{
			sum += SimplexNoise.Noise(seed + cos * radius, seed + sin * radius) * weight;
			totalWeight += weight;
			weight *= 0.5f;
			radius *= 2f;
		}
		return (sum / totalWeight) * amp;
	}
}
