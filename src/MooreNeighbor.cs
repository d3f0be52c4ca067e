using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Traces outlines of filled cells in a float level grid with clockwise Moore-neighbour tracing,
/// as MooreNeighbor2 does for MatrixPoint grids. A cell of 0.5 or more counts as filled.
/// </summary>
public static class MooreNeighbor
{
	/// <summary>
	/// Maps the offset of the previously examined neighbour to the next neighbour clockwise around
	/// a cell.
	/// </summary>
	private static readonly Dictionary<Point, Point> clockwiseOffset = new Dictionary<Point, Point>
	{
		{ new Point(1, 0), new Point(1, -1) },
		{ new Point(1, -1), new Point(0, -1) },
		{ new Point(0, -1), new Point(-1, -1) },
		{ new Point(-1, -1), new Point(-1, 0) },
		{ new Point(-1, 0), new Point(-1, 1) },
		{ new Point(-1, 1), new Point(0, 1) },
		{ new Point(0, 1), new Point(1, 1) },
		{ new Point(1, 1), new Point(1, 0) }
	};

	/// <summary>
	/// Shared between FindBorders and TraceBorder, so tracing is not reentrant.
	/// </summary>
	private static bool[,] checkedPixels;
	private static int[,] traceCounts;

	/// <summary>
	/// Returns one list per outline. Points hold (column, row), i.e. (second index, first index)
	/// of the matrix.
	/// </summary>
	public static List<List<Vector2>> FindBorders(float[,] matrix)
	{
		List<List<Vector2>> borders = new List<List<Vector2>>();

		int width = matrix.GetLength(0);
		int height = matrix.GetLength(1);

		// if the very first pixel is a border, there is a special case for traceing it.
		bool lastWasBorder = IsFilled(matrix[0, 0]);

		checkedPixels = new bool[width, height];
		traceCounts = new int[width, height];

		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				if (IsFilled(matrix[x, y]))
				{
					if (!lastWasBorder && !checkedPixels[x, y])
					{
						// Points hold (row, column); the backtrack cell is the one scanning came
						// from.
						List<Point> border = TraceBorder(matrix, new Point(y, x), new Point(y, x - 1));
						if (border != null)
						{
							List<Vector2> line = new List<Vector2>();
							foreach (Point p in border)
							{
								line.Add(new Vector2(p.x, p.y));
							}
							borders.Add(line);
						}
					}
					lastWasBorder = true;
				}
				else
				{
					lastWasBorder = false;
				}
			}
		}

		return borders;
	}

	private static bool IsFilled(float value)
	{
		return value >= 0.5f;
	}

	/// <summary>
	/// Traces one outline clockwise from startPixel. A cell reached twice is a one-cell spur: it
	/// is emptied and the trace backs up to before its first visit. Null when it backs up past the
	/// start.
	/// </summary>
	private static List<Point> TraceBorder(float[,] matrix, Point startPixel, Point preStartPixel)
	{
		int width = matrix.GetLength(0);
		int height = matrix.GetLength(1);
		List<Point> points = new List<Point>();
		points.Add(startPixel);
		checkedPixels[startPixel.y, startPixel.x] = true;

		Point startPos = preStartPixel;
		Point currentPixel = startPixel;
		Point nextPixel = NextPixelClockwise(currentPixel, startPos);

		int radarAtempts = 0;

		// until we get back to the start pixel
		while (nextPixel != startPixel && radarAtempts < 9)
		{
			if (nextPixel.x < height && nextPixel.x >= 0 && nextPixel.y < width && nextPixel.y >= 0)
			{
				if (IsFilled(matrix[nextPixel.y, nextPixel.x]))
				{
					traceCounts[nextPixel.y, nextPixel.x]++;

					if (traceCounts[nextPixel.y, nextPixel.x] >= 2)
					{
						matrix[nextPixel.y, nextPixel.x] = 0f;
						int nextPos = points.IndexOf(nextPixel) - 1;

						for (int i = points.Count - 1; i > nextPos && i >= 0; i--)
						{
							traceCounts[points[i].y, points[i].x] = 0;
							checkedPixels[points[i].y, points[i].x] = false;
							points.RemoveAt(i);
						}

						if (nextPos >= 0)
						{
							currentPixel = points[nextPos];

							if (nextPos == 0)
							{
								startPos = preStartPixel;
							}
							else
							{
								startPos = points[nextPos - 1];
							}
							nextPixel = NextPixelClockwise(currentPixel, startPos);
							radarAtempts = 1;
						}
						else
						{
							return null;
						}
					}
					else
					{
						points.Add(nextPixel);
						checkedPixels[nextPixel.y, nextPixel.x] = true;
						startPos = currentPixel;
						currentPixel = nextPixel;
						nextPixel = NextPixelClockwise(currentPixel, startPos);
						radarAtempts = 1;
					}

					continue;
				}
			}

			// An empty or out-of-grid neighbour becomes the new backtrack.
			startPos = nextPixel;
			nextPixel = NextPixelClockwise(currentPixel, startPos);
			radarAtempts++;
		}

		return points;
	}

	private static Point NextPixelClockwise(Point targetPixel, Point previousPixel)
	{
		return clockwiseOffset[previousPixel - targetPixel] + targetPixel;
	}
}
