using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ear clipping of a simple polygon given as an outline, in x and y; z is ignored. The triangles
/// come out clockwise in x,y, so they face -z as AsteroidComponentUtils builds its fills.
/// </summary>
public class Triangulator
{
	private Vector3[] points;

	public Triangulator(Vector3[] points)
	{
		this.points = points;
	}

	/// <summary>
	/// Returns three indices into the given points per triangle, n - 2 triangles for n points.
	/// </summary>
	public int[] Triangulate()
	{
		List<int> indices = new List<int>();

		int n = points.Length;
		if (n < 3)
		{
			return indices.ToArray();
		}

		// The outline is walked counter-clockwise, whichever way it was given.
		List<int> polygon = new List<int>();
		if (Area() > 0f)
		{
			for (int v = 0; v < n; v++)
			{
				polygon.Add(v);
			}
		}
		else
		{
			for (int v = n - 1; v >= 0; v--)
			{
				polygon.Add(v);
			}
		}

		int misses = 0;
		int current = 0;
		while (polygon.Count > 3)
		{
			int count = polygon.Count;
			int prev = (current + count - 1) % count;
			int next = (current + 1) % count;

			// After a full round without an ear (a self-touching or degenerate outline) the
			// current corner is cut anyway, so the loop always ends.
			if (misses >= count || IsEar(polygon, prev, current, next))
			{
				indices.Add(polygon[prev]);
				indices.Add(polygon[next]);
				indices.Add(polygon[current]);
				polygon.RemoveAt(current);
				misses = 0;
				if (current >= polygon.Count)
				{
					current = 0;
				}
			}
			else
			{
				misses++;
				current = next;
			}
		}

		indices.Add(polygon[0]);
		indices.Add(polygon[2]);
		indices.Add(polygon[1]);

		return indices.ToArray();
	}

	/// <summary>
	/// Twice the signed area in x,y; positive for a counter-clockwise outline.
	/// </summary>
	private float Area()
	{
		float area = 0f;
		for (int p = points.Length - 1, q = 0; q < points.Length; p = q++)
		{
			area += points[p].x * points[q].y - points[q].x * points[p].y;
		}
		return area;
	}

	/// <summary>
	/// A corner is an ear when it turns left and no other corner of the outline lies inside it.
	/// </summary>
	private bool IsEar(List<int> polygon, int prev, int current, int next)
	{
		Vector3 a = points[polygon[prev]];
		Vector3 b = points[polygon[current]];
		Vector3 c = points[polygon[next]];

		if (Cross(a, b, c) <= Mathf.Epsilon)
		{
			return false;
		}

		for (int i = 0; i < polygon.Count; i++)
		{
			if (i == prev || i == current || i == next)
			{
				continue;
			}
			if (InsideTriangle(a, b, c, points[polygon[i]]))
			{
				return false;
			}
		}
		return true;
	}

	private static float Cross(Vector3 a, Vector3 b, Vector3 c)
	{
		return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
	}

	/// <summary>
	/// True when p lies inside the counter-clockwise triangle abc or on its edges.
	/// </summary>
	private static bool InsideTriangle(Vector3 a, Vector3 b, Vector3 c, Vector3 p)
	{
		return Cross(a, b, p) >= 0f && Cross(b, c, p) >= 0f && Cross(c, a, p) >= 0f;
	}
}
