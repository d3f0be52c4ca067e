/*
 * Builds the surface of a closed 2D outline given as a node list, in which the last node joins
 * back to the first. CreateSurfaceSpriteArray spaces randomly chosen batched sprites evenly along
 * that perimeter, each turned to match its edge. RebuildCurveMesh writes a textured strip into a
 * MeshFilter, pairing each node with an offset vertex from SolveStripeVertices.
 * SolveStripeVertices moves every node one unit along its averaged edge normal and collapses
 * crossing offset edges onto their crossing point. SegmentsIntersect and PointInTriangle are the
 * 2D tests behind those steps, and only x and y take part in them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class AsteroidCurveMesh
{
	
	
	/// <summary>
	/// Returns the sprites in walk order around the outline; step is the wanted spacing, and it is
	/// adjusted so the spacing divides the perimeter exactly.
	/// </summary>
	public static tk2dBatchedSprite[] CreateSurfaceSpriteArray(List<Vector3> nodes, tk2dSpriteCollectionData spriteCollection, string spriteName, float step)
	{
		List<tk2dBatchedSprite> spriteArray = new List<tk2dBatchedSprite>();
		Vector3 position = new Vector3();
		Vector3 normal = new Vector3();
				
		float tmpDistance = 0;
		// The first pass sums the closed perimeter in x and y only, with the last node's edge
		// running back to node 0.
		for(int i = 0; i < nodes.Count; i++)
		{
			Vector3 segment = new Vector3();
			if(i< nodes.Count -1)
			{
				
				segment.x = nodes[i+1].x-nodes[i].x;
				segment.y = nodes[i+1].y-nodes[i].y;
				
			} else {
				
				segment.x = nodes[0].x-nodes[i].x;
				segment.y = nodes[0].y-nodes[i].y;
				
			}
			tmpDistance += segment.magnitude;
		}
		// Rounding the step count and then recomputing step spaces the sprites evenly with no gap
		// at the seam: a perimeter of 10 with step 3 gives 3 steps of 3.333.
		int totalStepCount = Mathf.RoundToInt(tmpDistance/step);
		step = tmpDistance/totalStepCount;
		
		// Holds the distance into the current edge where the next sprite goes; it carries over
		// between edges so spacing stays even across corners.
		float cumulativeSegmentLength = 0;
		for(int i = 0; i < nodes.Count; i++)
		{
			Vector3 segment = new Vector3();
			if(i< nodes.Count -1)
			{
				
				segment.x = nodes[i+1].x-nodes[i].x;
				segment.y = nodes[i+1].y-nodes[i].y;
				
			} else
			{
				
				segment.x = nodes[0].x-nodes[i].x;
				segment.y = nodes[0].y-nodes[i].y;
				
			}
			// The edge direction turned 90 degrees clockwise, to the right of the walk.
			normal.x = segment.y;
			normal.y = -segment.x;
			
			for(; cumulativeSegmentLength < segment.magnitude; cumulativeSegmentLength+=step)
			{
				
				tk2dBatchedSprite tmpSprite = new tk2dBatchedSprite();
				tmpSprite.spriteCollection = spriteCollection;
				// Random.Range with ints excludes the upper bound, so the name gets a suffix from
				// 1 to 4 and the collection needs sprites with those names.
				tmpSprite.spriteId = spriteCollection.GetSpriteIdByName(spriteName + Random.Range(1,5));
				
				// Position keeps nodes[i].z because segment has z zero.
				position = nodes[i] + segment.normalized * cumulativeSegmentLength;
				
				// The constant converts the Atan2 radians to degrees; turning by the normal's
				// angle plus 90 lines the sprite's x axis up with the edge direction.
				tmpSprite.relativeMatrix.SetTRS(position, Quaternion.Euler(new Vector3(0, 0, 57.2957795F * Mathf.Atan2(normal.y, normal.x) + 90)), Vector3.one);
				
				spriteArray.Add(tmpSprite);
			}
			// Subtracting this edge's length turns the overshoot into the start distance on the
			// next edge: an edge of 5 with step 2 places sprites at 0, 2 and 4, and the next edge
			// starts at 1.
			cumulativeSegmentLength -= segment.magnitude;
		}
		
		return spriteArray.ToArray();
	}
	
	
	/// <summary>
	/// Returns false without touching the mesh when there are fewer than three nodes or no filter.
	/// </summary>
	public static bool RebuildCurveMesh(List<Vector3> nodes, MeshFilter filter)
	{
		
		if(nodes.Count < 3 || filter == null)
		{
			return false;
		}
		
		// Two vertices per node plus one extra pair that repeats node 0 and its offset vertex, so
		// the closing edge can carry the full u value instead of wrapping to 0; six triangle
		// indices give one quad per edge.
		Vector3[] vertices = new Vector3[nodes.Count*2+2];
		Vector3[] normals = new Vector3[vertices.Length];
		Vector2[] uvs = new Vector2[vertices.Length];
		int[] tris = new int[(nodes.Count)*2*3];
		List<Vector3> curvatureVertices;
		
		curvatureVertices = SolveStripeVertices(nodes);
		
		
		// Even indices hold the outline nodes with v = 1, and odd indices hold their offset
		// vertices with v = 0.
		vertices[0] = nodes[0];
		vertices[1] = curvatureVertices[0];
		
		normals[0] = Vector3.back;
		normals[1] = Vector3.back;
		
		uvs[0] = new Vector2(0, 0);
		uvs[1] = new Vector2(0, 0);
		
		float segmentLength = 0;
		float cumulativeSegmentLength = 0;
		float multiplier = 0;
		
		for(int i = 1; i <= nodes.Count; i++)
		{
			if(i < nodes.Count)
			{
				segmentLength+= (nodes[i]-nodes[i-1]).magnitude;
			}
			else
			{
				segmentLength+= (nodes[0]-nodes[nodes.Count-1]).magnitude; 
			}
		}
		// visibleDetail is the perimeter rounded to an even whole number, and multiplier rescales
		// distance so u ends exactly on it and the texture repeats a whole number of times: a
		// perimeter of 12.6 gives 6 times 2 = 12, and u climbs from 0 to 12.
		int visibleDetail = Mathf.RoundToInt(segmentLength/2)*2;
		multiplier = visibleDetail/segmentLength;
		
		segmentLength = 0;

		uvs[0] = new Vector2(0, 1);
		uvs[1] = new Vector2(0, 0);
		
		// Each pass adds the pair for node i, or node 0 again when i equals nodes.Count, and the
		// quad joining it to the previous pair at index-2 and index-1.
		for (int i = 1; i <= nodes.Count; i++) 
		{
			int actualIndex = i;
			int index = 2 * actualIndex;
			int triStart = 6 * (i-1);
			
			segmentLength = 0;
			
			Vector3 normal = Vector3.back;

			if(i < nodes.Count)
			{
				segmentLength = (nodes[i]-nodes[i-1]).magnitude;
				cumulativeSegmentLength+= segmentLength*multiplier;
				
				vertices[index] = nodes[actualIndex];
				normals[index] = normal;
				uvs[index] = new Vector2(cumulativeSegmentLength, 1);
				
				vertices[index+1] = curvatureVertices[i];
				normals[index+1] = normal;
				uvs[index+1] = new Vector2(cumulativeSegmentLength, 0);
			} else
			{
				
				segmentLength = (nodes[0]-nodes[nodes.Count-1]).magnitude;
				cumulativeSegmentLength += segmentLength*multiplier;
				
				vertices[index] = nodes[0];
				normals[index] = normal;
				uvs[index] = new Vector2(cumulativeSegmentLength, 1);
				
				vertices[index+1] = curvatureVertices[0];
				normals[index+1] = normal;
				uvs[index+1] = new Vector2(cumulativeSegmentLength, 0);
				
			}
			// When the new offset vertex lies inside the triangle of the previous node, the
			// current node and the previous offset vertex, the quad is split along the other
			// diagonal so its two triangles do not overlap; the vertices drop to x and y for this
			// test.
			if(PointInTriangle(vertices[index+1], vertices[index-2], vertices[index], vertices[index-1]))
			{
				tris[triStart] = index - 2;
				tris[triStart + 1] = index + 1;
				tris[triStart+2] = index-1;
				tris[triStart+3] = index - 2;	
				tris[triStart+4] = index;
				tris[triStart+5] = index + 1;
			} else
			{
				tris[triStart] = index - 2;
				tris[triStart + 1] = index;
				tris[triStart+2] = index-1;
				tris[triStart+3] = index - 1;	
				tris[triStart+4] = index;
				tris[triStart+5] = index+1;
			}
		}
		
		// Clearing first lets vertex arrays of a new length be assigned without the old triangle
		// indices pointing past them.
		filter.mesh.Clear();
		filter.mesh.vertices = vertices;
		filter.mesh.normals = normals;
		filter.mesh.uv = uvs;
		filter.mesh.triangles = tris;
		
		filter.sharedMesh.Optimize();
				
		return true;
		
	}
	
	/* Solves a list of second vertices for the shape curve strip, flattens the curve points in case of intersection */
	static List<Vector3> SolveStripeVertices(List<Vector3> nodes)
	{
		// path keeps the raw offset points for every crossing test, while solution takes the
		// collapsed points, so an earlier collapse never changes a later test.
		List<Vector3> path = new List<Vector3>();
		List<Vector3> solution = new List<Vector3>();
		for(int i  = 0; i < nodes.Count; i++)
		{
			path.Add(SolveStripeVertex(nodes, i, 1f));
			solution.Add(SolveStripeVertex(nodes, i, 1f));
		}
	
		for(int i = 0; i < path.Count-1; i++)
		{
			// j starts two edges on so that neighbouring edges, which share a point, are skipped;
			// the edge from the last offset point back to the first is not among those tested.
			for(int j = i+2; j < path.Count-1; j++)
			{
				Vector2 tmpIntersection;
				if(SegmentsIntersect(path[i], path[i+1], path[j], path[j+1], out tmpIntersection))
				{
					
					Debug.DrawLine(path[i], path[i+1], Color.white, 10f);
					Debug.DrawLine(path[j], path[j+1], Color.white, 10f);
					// All four ends of the two crossing edges move to the crossing point, with z
					// taken from node 0, so the strip pinches there instead of folding over
					// itself; after the first crossing found for edge i the search moves on to the
					// next i.
					solution[i] = new Vector3(tmpIntersection.x, tmpIntersection.y, nodes[0].z);
					solution[i+1] = new Vector3(tmpIntersection.x, tmpIntersection.y, nodes[0].z);
					solution[j] = new Vector3(tmpIntersection.x, tmpIntersection.y, nodes[0].z);
					solution[j+1] = new Vector3(tmpIntersection.x, tmpIntersection.y, nodes[0].z);
					
					break;
				}
			}
		}
		return solution;
	}
	/// <summary>
	/// Offsets one node by normalMove along the normalized sum of the unit normals of its two
	/// edges, wrapping to the last node for index 0 and to node 0 for the last index. With
	/// normalMove 1 the result is 1 unit from the node whatever the corner angle. If the two
	/// normals cancel, the sum normalizes to zero and the node itself comes back.
	/// </summary>
	public static Vector3 SolveStripeVertex(List<Vector3> nodes, int index, float normalMove)
	{
		Vector3 previousSegment,
				nextSegment,
				normalDirection,
				movedVertex = Vector3.zero;
		if(index == 0)
		{
			previousSegment = nodes[index]-nodes[nodes.Count-1];
			nextSegment = nodes[index+1]-nodes[index];
		}
		else if(index == nodes.Count-1)
		{
			previousSegment = nodes[index]-nodes[index-1];
			nextSegment = nodes[0]-nodes[index];
		}
		else
		{
			previousSegment = nodes[index]-nodes[index-1];
			nextSegment = nodes[index+1]-nodes[index];
		}
		
		// Going through Vector2 drops z, so the result keeps the z of nodes[index].
		Vector3 previousNormal = (Vector3)new Vector2(previousSegment.y, -previousSegment.x).normalized;
		Vector3 nextNormal = (Vector3)new Vector2(nextSegment.y, -nextSegment.x).normalized;
		
		normalDirection = (previousNormal + nextNormal).normalized;
		
		movedVertex = normalMove * normalDirection;
		return nodes[index] + movedVertex;
	}
	/// <summary>
	/// Makes the same offset as the overload above and also returns the unit offset direction
	/// through direction.
	/// </summary>
	public static void SolveStripeVertex(List<Vector3> nodes, int index, float normalMove, out Vector3 vertex, out Vector3 direction)
	{
		Vector3 previousSegment,
				nextSegment,
				movedVertex = Vector3.zero;
		if(index == 0)
		{
			previousSegment = nodes[index]-nodes[nodes.Count-1];
			nextSegment = nodes[index+1]-nodes[index];
		}
		else if(index == nodes.Count-1)
		{
			previousSegment = nodes[index]-nodes[index-1];
			nextSegment = nodes[0]-nodes[index];
		}
		else
		{
			previousSegment = nodes[index]-nodes[index-1];
			nextSegment = nodes[index+1]-nodes[index];
		}
		
		Vector3	previousNormal = (Vector3)new Vector2(previousSegment.y, -previousSegment.x).normalized;
		Vector3 nextNormal = (Vector3)new Vector2(nextSegment.y, -nextSegment.x).normalized;
		
		direction = (previousNormal + nextNormal).normalized;
		
		movedVertex = normalMove * direction;
		vertex = nodes[index] + movedVertex;
	}
	
	// Returns true if the segments intersect; the intersection point is stored in intersection.
    static bool SegmentsIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 intersection)
    {
        intersection = Vector2.zero;
    
        // The determinant of the two direction vectors; near zero means the lines are parallel,
        // and returning false here leaves intersection at zero.
        float denominator = ((a.x - b.x)*(c.y - d.y)) - ((a.y - b.y)*(c.x - d.x));

        if (Mathf.Abs(denominator) <= Mathf.Epsilon)
        {
            return false;
        }

        // Crossing point of the two infinite lines: a (0,0), b (2,0), c (1,-1) and d (1,1) give
        // denominator 4 and intersection (1,0).
        intersection.x = ( ((c.x - d.x)*((a.x*b.y) - (a.y*b.x))) - ((a.x - b.x)*((c.x*d.y) - (c.y*d.x))) ) / denominator;
        intersection.y = ( ((c.y - d.y)*((a.x*b.y) - (a.y*b.x))) - ((a.y - b.y)*((c.x*d.y) - (c.y*d.x))) ) / denominator;

		/* Solve precision issues */
		float toleranceAB = 0.0f;
		// An edge that is flat in x or y has a bounding box of zero width, which rounding in the
		// crossing point could miss, so it gets 0.01 of slack; in the example both edges get it.
		// On a false return from these box checks, intersection still holds the line crossing.
		if(Mathf.Abs(a.x-b.x) <= Mathf.Epsilon || Mathf.Abs(a.y-b.y) <= float.Epsilon)
			toleranceAB = 0.01f;
		if(intersection.x < Mathf.Min(a.x, b.x) - toleranceAB || intersection.x > Mathf.Max(a.x , b.x) + toleranceAB)
			return false;
		if(intersection.y < Mathf.Min(a.y, b.y) - toleranceAB || intersection.y > Mathf.Max(a.y , b.y) + toleranceAB)
			return false;
		float toleranceCD = 0.0f;
		if(Mathf.Abs(c.x-d.x) <= Mathf.Epsilon || Mathf.Abs(c.y-d.y) <= float.Epsilon)
			toleranceCD = 0.01f;
		if(intersection.x < Mathf.Min(c.x, d.x) - toleranceCD || intersection.x > Mathf.Max(c.x , d.x) + toleranceCD)
			return false;
		if(intersection.y < Mathf.Min(c.y, d.y) - toleranceCD || intersection.y > Mathf.Max(c.y , d.y) + toleranceCD)
			return false;
		return true;
    }
	
	
	/// <summary>
	/// Barycentric test; the strict comparisons mean a point on an edge or a corner counts as
	/// outside.
	/// </summary>
	static bool PointInTriangle (Vector2 P, Vector2 A, Vector2 B, Vector2 C)
    {
	    // Compute vectors        
	    Vector2 v0 = C - A;
	    Vector2 v1 = B - A;
	    Vector2 v2 = P - A;
		
	    // Compute dot products
	    float dot00 = Vector2.Dot(v0, v0);
	    float dot01 = Vector2.Dot(v0, v1);
	    float dot02 = Vector2.Dot(v0, v2);
	    float dot11 = Vector2.Dot(v1, v1);
	    float dot12 = Vector2.Dot(v1, v2);
		
	    // Compute barycentric coordinates
	    float invDenom = 1 / (dot00 * dot11 - dot01 * dot01);
	    float u = (dot11 * dot02 - dot01 * dot12) * invDenom;
	    float v = (dot00 * dot12 - dot01 * dot02) * invDenom;
		
	    // Check if point is in triangle
	    if(u > 0 && v > 0 && (u+v) < 1 ) return true;
		
	    return false;
    }
	
}
