using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Traces outlines of filled cells in a float level grid, with the same clockwise Moore-neighbour
/// tracing MooreNeighbor2 does for MatrixPoint grids. A cell of 0.5 or more counts as filled.
/// </summary>
public static class MooreNeighbor
{
	/// <summary>
	/// Returns one list per outline. Points hold (column, row), i.e. (second index, first index)
	/// of the matrix.
	/// </summary>
	public static List<List<Vector2>> FindBorders(float[,] matrix)
	{
		int width = matrix.GetLength(0);
		int height = matrix.GetLength(1);
		MatrixPoint[,] points = new MatrixPoint[width, height];
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				points[x, y] = new MatrixPoint(x, y);
				if (matrix[x, y] >= 0.5f)
				{
					points[x, y].type = MatrixPointType.SOLID;
				}
			}
		}

		List<List<Vector2>> borders = new List<List<Vector2>>();
		foreach (List<MatrixPoint> border in MooreNeighbor2.FindBorders(null, points))
		{
			List<Vector2> outline = new List<Vector2>();
			foreach (MatrixPoint mp in border)
			{
				outline.Add(new Vector2(mp.posInMatrix.y, mp.posInMatrix.x));
			}
			borders.Add(outline);
		}
		return borders;
	}
}
