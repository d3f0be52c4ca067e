/*
 * Static mesh builders used by AsteroidBehaviour, each taking nodes as an ordered closed outline
 * whose last node joins back to the first. RebuildCollider writes a band of side walls into a
 * collider's existing mesh, and RebuildFillMesh triangulates a flat outline into a MeshFilter's
 * mesh. Both return false, changing nothing, when given fewer than 3 nodes or a null component,
 * and RebuildCollider also rejects a depth that is not positive. Extrude2DShape returns a new
 * closed prism mesh and has no such check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Class AsteroidComponentUtils, Utils for Unity Components
/// More or less bunch of static methods only
/// Especially used for customizable asteroids
/// </summary>
public static class AsteroidComponentUtils
{
    /// <summary>
    /// Rebuild the collider mesh
    /// Depth must be > 0.0f
    /// </summary>
    public static bool RebuildCollider(List<Vector3> nodes, float depth, MeshCollider collider)
    {
        // collider.sharedMesh itself is not checked; it must already be set because it is written
        // into below.
        if (nodes.Count < 3 || depth <= 0.0f || collider == null)
            return false;

        // Two vertices and two triangles per node; e.g. 4 nodes give 8 vertices and 24 indices.
        Vector3[] vertices = new Vector3[2 * nodes.Count];
        Vector3[] normals = new Vector3[vertices.Length];
        int[] triangles = new int[3 * vertices.Length];

        for (int i = 0; i < nodes.Count; ++i)
        {
            int itr = 2 * i;	// iterator

            // prepare vertex data
            vertices[itr] = new Vector3(nodes[i].x, nodes[i].y, nodes[i].z-depth);
            vertices[itr + 1] = new Vector3(nodes[i].x, nodes[i].y, nodes[i].z+depth);

            // fitting normales for lightning calculations
            int l = i - 1;
            if (l < 0) l += nodes.Count;
            int r = i + 1;
            if (r >= nodes.Count) r -= nodes.Count;

            // Each edge direction is turned a quarter turn clockwise, which points outward for
            // counter-clockwise nodes; the average smooths the corner, and if the two cancel,
            // Normalize yields a zero vector.
            var vl = new Vector2(nodes[i].y - nodes[l].y, nodes[l].x - nodes[i].x);
            var vr1 = new Vector2(nodes[r].y - nodes[i].y, nodes[i].x - nodes[r].x);
            var node = (Vector3)(0.5f * (vl + vr1));
            node.Normalize();
            normals[itr] = node;
            normals[itr + 1] = node;

            // prepare triangle data
            int triStart = 6 * i;
            // Each quad joins node i's two vertices to node i+1's; the modulo wraps the last quad,
            // e.g. with 8 vertices it uses 6, 7, 0 and 1.
            triangles[triStart] = (itr) % vertices.Length;
            triangles[triStart + 1] = (itr + 1) % vertices.Length;
            triangles[triStart + 2] = (itr + 2) % vertices.Length;
            triangles[triStart + 3] = (itr + 2) % vertices.Length;
            triangles[triStart + 4] = (itr + 1) % vertices.Length;
            triangles[triStart + 5] = (itr + 3) % vertices.Length;
        }

        // assigning data
        collider.sharedMesh.Clear();
        collider.sharedMesh.vertices = vertices;
        collider.sharedMesh.triangles = triangles;
        collider.sharedMesh.normals = normals;
        collider.sharedMesh.Optimize();

        return true;
    }

    public static bool RebuildFillMesh(List<Vector3> nodes, MeshFilter filter)
    {
        if (nodes.Count < 3 || filter == null)
            return false;

        // Triangulator indices refer to positions in nodes, so vertices keep that order.
        var triangulator = new Triangulator(nodes.ToArray());
        int[] polygonIndices = triangulator.Triangulate();
        Vector3[] vertices = new Vector3[nodes.Count];
        Vector3[] normals = new Vector3[vertices.Length];
        Vector2[] uvs = new Vector2[vertices.Length];

        for (int i = 0; i < nodes.Count; ++i)
        {
            vertices[i] = nodes[i];
            normals[i] = Vector3.back;
            // UVs are the x,y coordinates, so the texture repeats once per unit; z is ignored.
            uvs[i] = new Vector2(nodes[i].x, nodes[i].y);
        }
        filter.mesh.Clear();
        filter.mesh.vertices = vertices;
        filter.mesh.normals = normals;
        filter.mesh.uv = uvs;
        filter.mesh.triangles = polygonIndices;
        filter.mesh.Optimize();

        return true;
    }

    /// <summary>
    /// Extrudes a 2d object to 3d
    /// </summary>
    /// <param name="vertices3D"> shape to be extruded </param>
    /// <param name="zValue"> extrusion height both positive and negative </param>
    /// <returns> extruded mesh </returns>
    public static Mesh Extrude2DShape(List<Vector3> vertices3D, float zValue) 
	{
	    // Indices 0..n-1 become the bottom ring at z - zValue and the clone the top ring at z +
	    // zValue; e.g. zValue 5 with z 0 gives -5 and 5.
	    List<Vector3> VerticesPolyline = new List<Vector3>(vertices3D);
	    List<Vector3> VerticesPolylineClone = new List<Vector3>();
        List<int> trisList = new List<int>();

        for (int i = 0; i < VerticesPolyline.Count; i++)
        {
            VerticesPolylineClone.Add(new Vector3(VerticesPolyline[i].x, VerticesPolyline[i].y, VerticesPolyline[i].z + zValue));
            VerticesPolyline[i] = new Vector3(VerticesPolyline[i].x, VerticesPolyline[i].y, VerticesPolyline[i].z - zValue);
        }

	    // The bottom cap is triangulated from the unshifted input; only z differs, so its indices
	    // fit the bottom ring.
	    Triangulator bottomTriangulator = new Triangulator(vertices3D.ToArray());
	    int[] bottomTris = bottomTriangulator.Triangulate();

	    Triangulator topTriangulator = new Triangulator(VerticesPolylineClone.ToArray());
	    int[] topTris = topTriangulator.Triangulate();
	    // Reverse the top cap's winding so it faces away from the bottom cap.
	    Array.Reverse(topTris);
		
		// Shifting by n makes the top cap address the clone ring appended after the bottom one.
		for (int i = 0; i < topTris.Length; ++i)
        {
            topTris[i] += vertices3D.Count;
        }

        VerticesPolyline.AddRange(VerticesPolylineClone);

        // Two wall triangles per node, wrapping at the end: with 4 nodes, i 3 uses bottom 3 and 0
        // and top 7 and 4.
        for (int i = 0; i < vertices3D.Count; ++i)
		{
			int vertCount = vertices3D.Count;
			int bottomLeft = i;
			int bottomRight = (bottomLeft + 1) % vertCount;
			int topLeft = bottomLeft + vertCount;
			int topRight = bottomRight + vertCount;
			
			trisList.Add(bottomLeft);
			trisList.Add(topLeft);
			trisList.Add(topRight);
			
			trisList.Add(bottomLeft);
			trisList.Add(topRight);
			trisList.Add(bottomRight);
        }

        trisList.AddRange(bottomTris);
        trisList.AddRange(topTris);

        Mesh mesh = new Mesh();
        mesh.Clear();
        mesh.vertices = VerticesPolyline.ToArray();
        mesh.triangles = trisList.ToArray();
        // Walls and caps share vertices, so RecalculateNormals averages normals across them.
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }
}
