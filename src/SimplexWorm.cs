using UnityEngine;

/// <summary>
/// Digs one cave through a level grid: it moves a cell per step, turning by simplex noise, and
/// clears the cells under its round brush.
/// </summary>
public class SimplexWorm
{
	public int caveId;
	/// <summary>
	/// Steps left; MoveWorm counts it down, and sets it to 0 once the worm leaves the grid.
	/// </summary>
	public int stepAmount;
	/// <summary>
	/// Grid cell of floatPos, as (column, row).
	/// </summary>
	public Point intPos;
	public Vector2 floatPos;
	/// <summary>
	/// Largest turn in degrees that one step can make.
	/// </summary>
	public float stepMaxTurnAngle;
	/// <summary>
	/// Heading in degrees, 0 along +x.
	/// </summary>
	public float Angle;
	public int seed;
	public int brushSize;
	public int minBrushSize;

	/// <summary>
	/// Distance covered by one step, in cells.
	/// </summary>
	private const float stepLength = 1f;
	/// <summary>
	/// How fast the noise changes along the path; lower gives longer, smoother bends.
	/// </summary>
	private const float turnNoiseFrequency = 0.25f;
	private const float sizeNoiseFrequency = 0.05f;

	/// <summary>
	/// The grid centre, half the grid size.
	/// </summary>
	private Vector2 center;
	private int stepsTaken;
	private int currentBrushSize;

	public SimplexWorm(Vector2 center)
	{
		this.center = center;
	}

	public void MoveWorm()
	{
		// Noise of -1..1 turns by up to stepMaxTurnAngle either way; the seed puts each worm on
		// its own line through the noise.
		float turn = SimplexNoise.Noise(stepsTaken * turnNoiseFrequency, seed);
		Angle += turn * stepMaxTurnAngle;

		floatPos += new Vector2(Mathf.Cos(Angle * Mathf.Deg2Rad), Mathf.Sin(Angle * Mathf.Deg2Rad)) * stepLength;
		intPos = new Point(Mathf.RoundToInt(floatPos.x), Mathf.RoundToInt(floatPos.y));

		// The brush width wanders between minBrushSize and brushSize along the cave.
		float size = (SimplexNoise.Noise(seed, stepsTaken * sizeNoiseFrequency) + 1f) * 0.5f;
		currentBrushSize = Mathf.RoundToInt(Mathf.Lerp(minBrushSize, brushSize, size));

		stepsTaken++;
		stepAmount--;

		// Outside the grid there is nothing left to dig.
		if (floatPos.x < 0f || floatPos.y < 0f || floatPos.x >= center.x * 2f || floatPos.y >= center.y * 2f)
		{
			stepAmount = 0;
		}
	}

	/// <summary>
	/// Stamps the brush (LevelMatrix2.GetBrush) on intPos: rock under its inside becomes CAVEAIR,
	/// rock under its rim becomes CAVE with this cave's id and size. Cells off the grid are skipped.
	/// </summary>
	public void ExcavateWorm(MatrixPoint[,] matrix)
	{
		int[,] brush = LevelMatrix2.GetBrush(currentBrushSize);
		int size = brush.GetLength(0);
		int top = intPos.y - size / 2;
		int left = intPos.x - size / 2;
		int rows = matrix.GetLength(0);
		int columns = matrix.GetLength(1);

		for (int by = 0; by < size; by++)
		{
			int y = top + by;
			if (y < 0 || y >= rows)
			{
				continue;
			}
			for (int bx = 0; bx < size; bx++)
			{
				int x = left + bx;
				if (x < 0 || x >= columns)
				{
					continue;
				}

				int code = brush[by, bx];
				MatrixPointType type = matrix[y, x].type;
				if (code == LevelMatrix2.caveAir)
				{
					if (type != MatrixPointType.AIR)
					{
						matrix[y, x].type = MatrixPointType.CAVEAIR;
					}
				}
				else if (code != LevelMatrix2.none)
				{
					if (type == MatrixPointType.SOLID || type == MatrixPointType.SURFACE)
					{
						matrix[y, x].type = MatrixPointType.CAVE;
						matrix[y, x].caveId = caveId;
						matrix[y, x].caveSize = size;
						matrix[y, x].worm = this;
					}
				}
			}
		}
	}
}
