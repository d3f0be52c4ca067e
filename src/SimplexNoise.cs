using UnityEngine;

/// <summary>
/// 2D simplex noise in the range -1..1. The permutation is fixed, so the same coordinates always
/// give the same value and a level seed rebuilds the same asteroid.
/// </summary>
public static class SimplexNoise
{
	/// <summary>
	/// Skew and unskew factors between the square grid and the triangle grid.
	/// </summary>
	private const float F2 = 0.366025403784f;
	private const float G2 = 0.211324865405f;

	/// <summary>
	/// Twelve gradient directions; only their x and y are used in 2D.
	/// </summary>
	private static readonly int[,] grad3 = new int[,]
	{
		{ 1, 1 }, { -1, 1 }, { 1, -1 }, { -1, -1 },
		{ 1, 0 }, { -1, 0 }, { 1, 0 }, { -1, 0 },
		{ 0, 1 }, { 0, -1 }, { 0, 1 }, { 0, -1 }
	};

	/// <summary>
	/// 0..255 shuffled by a fixed generator and repeated once, so perm[i + perm[j]] never needs a
	/// wrap.
	/// </summary>
	private static readonly int[] perm = BuildPermutation();

	private static int[] BuildPermutation()
	{
		int[] p = new int[256];
		for (int i = 0; i < 256; i++)
		{
			p[i] = i;
		}
		uint state = 1234567u;
		for (int i = 255; i > 0; i--)
		{
			// A fixed linear congruential sequence, independent of UnityEngine.Random, so the
			// table is the same on every run.
			state = state * 1664525u + 1013904223u;
			int j = (int)((state >> 8) % (uint)(i + 1));
			int t = p[i];
			p[i] = p[j];
			p[j] = t;
		}
		int[] result = new int[512];
		for (int i = 0; i < 512; i++)
		{
			result[i] = p[i & 255];
		}
		return result;
	}

	public static float Noise(float xin, float yin)
	{
		// Skew the input to find the triangle-grid cell.
		float s = (xin + yin) * F2;
		int i = Mathf.FloorToInt(xin + s);
		int j = Mathf.FloorToInt(yin + s);
		float t = (i + j) * G2;
		// Distances from the cell origin, back in unskewed space.
		float x0 = xin - (i - t);
		float y0 = yin - (j - t);

		// The cell is two triangles; the lower one when x0 > y0.
		int i1, j1;
		if (x0 > y0)
		{
			i1 = 1;
			j1 = 0;
		}
		else
		{
			i1 = 0;
			j1 = 1;
		}

		float x1 = x0 - i1 + G2;
		float y1 = y0 - j1 + G2;
		float x2 = x0 - 1f + 2f * G2;
		float y2 = y0 - 1f + 2f * G2;

		int ii = i & 255;
		int jj = j & 255;
		int gi0 = perm[ii + perm[jj]] % 12;
		int gi1 = perm[ii + i1 + perm[jj + j1]] % 12;
		int gi2 = perm[ii + 1 + perm[jj + 1]] % 12;

		float n0 = Corner(gi0, x0, y0);
		float n1 = Corner(gi1, x1, y1);
		float n2 = Corner(gi2, x2, y2);

		// Scaled so the result spans about -1..1.
		return 70f * (n0 + n1 + n2);
	}

	/// <summary>
	/// Contribution of one triangle corner: its gradient dotted with the offset, faded out by
	/// distance so it is zero beyond a radius of sqrt(0.5).
	/// </summary>
	private static float Corner(int gi, float x, float y)
	{
		float t = 0.5f - x * x - y * y;
		if (t < 0f)
		{
			return 0f;
		}
		t *= t;
		return t * t * (grad3[gi, 0] * x + grad3[gi, 1] * y);
	}
}
