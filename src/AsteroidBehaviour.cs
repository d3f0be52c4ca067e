/*
 * Builds the visible and physical pieces of an asteroid as child GameObjects of this object.
 * CreateAsteroidMeshes (from PolygonShape lists) and CreateAsteroidMeshesBlueprint (from a
 * LevelBlueprint) follow the same path for each shape. Each turns 2D outline points into Vector3
 * nodes and derives stripe vertices with AsteroidCurveMesh.SolveStripeVertex. From these it builds
 * a fill mesh, a tk2d sprite-batched surface through CreateAsteroidSurface and a MeshCollider,
 * using the AsteroidComponentUtils helpers. Foreground shapes are placed at z 0 and background
 * shapes at z 11, and each build call replaces the foreground and background arrays that record
 * the created fill objects and surfaces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AsteroidBehaviour : MonoBehaviour
{
    internal float spaceRangeMin;
    internal float spaceRangeMax;

    private List<Vector3> surfaceVertices;

    /// <summary>
    /// Sorting order for foreground fill and surface renderers; only CreateAsteroidMeshesBlueprint
    /// reads it, while CreateAsteroidMeshes uses fixed values.
    /// </summary>
    public int foregroundSortingOrder;
    /// <summary>
    /// One entry per foreground shape, at the same index as the shape in the input list; null until
    /// a build method runs.
    /// </summary>
    internal FillMeshDataSet[] foregroundFillMeshes;
    internal GameObject[] foregroundSurfaces;
	
	/// <summary>
	/// Same layout as the foreground arrays, filled from the background shape list.
	/// </summary>
	internal FillMeshDataSet[] backgroundFillMeshes;
	internal GameObject[] backgroundSurfaces;
	
	/// <summary>
	/// Sprite collection handed to CreateAsteroidSurface for every surface built by either build
	/// method.
	/// </summary>
	public tk2dSpriteCollectionData collection;
	/// <summary>
	/// Sorting layers and background order used only by CreateAsteroidMeshesBlueprint; being
	/// public, they can be set in the Inspector.
	/// </summary>
	public String foregroundSortingLayer = "Foreground";
	public String backgroundSortingLayer = "Background";
	public int backgroundSortingOrder = 5;


    /// <summary>
    /// Child names; the build methods append the shape index, e.g. shape 2 gives "fillMesh2" and
    /// "colliderMesh2", while EnsureCriticalObjectsExists looks for the bare names.
    /// </summary>
    public static readonly string FILL_MESH_NAME = "fillMesh";
    public static readonly string CURVE_MESH_NAME = "curveMesh";
    public static readonly string COLLIDER_MESH_NAME = "colliderMesh";


    /// <summary>
    /// Returns the list reference stored by CreateAsteroid, not a copy; null before that call.
    /// </summary>
    public List<Vector3> SurfaceVertices
    {
        get
        {
            return surfaceVertices;
        }
    }

    // Use this for initialization
    void Start ()
    {
        
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void FixedUpdate()
    {

    }

    /// <summary>
    /// Adds only what is missing, so repeated calls do not duplicate the two named children, the
    /// MeshCollider or the Rigidbody.
    /// </summary>
    public void EnsureCriticalObjectsExists()
    {
        // adding a fill mesh object
        if (!transform.FindChild(FILL_MESH_NAME))
        {
            var fillObject = new GameObject(FILL_MESH_NAME);
            // Assigning the parent keeps the new object's world position at the origin, so its
            // local position depends on this object's transform.
            fillObject.transform.parent = this.transform;
            fillObject.AddComponent<MeshFilter>();
            fillObject.AddComponent<MeshRenderer>();
        }

        // adding a curved object
        if (!transform.FindChild(CURVE_MESH_NAME))
        {
            var fillObject = new GameObject(CURVE_MESH_NAME);
            fillObject.transform.parent = this.transform;
            fillObject.AddComponent<MeshFilter>();
            fillObject.AddComponent<MeshRenderer>();
        }

        // adding asteroid collider
        if (!GetComponent<MeshCollider>())
        {
            gameObject.AddComponent<MeshCollider>();
        }

        if (!GetComponent<Rigidbody>())
        {
            // The settings below apply only when the Rigidbody is first added; an existing one
            // keeps its own. Kinematic with gravity off means physics never moves it on its own,
            // and the constraints keep motion in the XY plane with rotation only about Z.
            gameObject.AddComponent<Rigidbody>();
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        }
    }

    public void CreateAsteroid(List<Vector3> asteroidSurface, float spinSpeed, Material fillMaterial, Material curveMaterial)
    {
        // Makes sure the named children and physics components exist before the surface is
        // recorded.
        EnsureCriticalObjectsExists();

        // Stores the caller's list itself, so later edits by the caller show through
        // SurfaceVertices.
        surfaceVertices = asteroidSurface;
    }
	
	/// <summary>
	/// Each call creates new child objects and new arrays; children from earlier calls stay
	/// attached to this object.
	/// </summary>
	public void CreateAsteroidMeshes(List<PolygonShape> foregroundShapes, List<PolygonShape> backgroundShapes, PhysicMaterial physicMaterial)
	{
		foregroundFillMeshes = new FillMeshDataSet[foregroundShapes.Count];
        foregroundSurfaces = new GameObject[foregroundShapes.Count];
        // Counts outline points across all shapes for the log lines only; it is reset before the
        // background pass so the two totals stay separate.
        int count = 0;

		for (int i = 0; i < foregroundShapes.Count; ++i)
		{
			List<Vector3> nodes = new List<Vector3>();
			// Outline points are 2D; they become nodes at z 0 in this object's local space.
			foreach (Vector2 node in foregroundShapes[i].polyline)
			{
				nodes.Add(new Vector3(node.x, node.y, 0f));
				count++;
			}
			
			List<Vector3> stripe = new List<Vector3>();
            // One stripe vertex per node, from SolveStripeVertex with parameter 0.5; the stripe,
            // not the raw outline, shapes both the fill mesh and the surface sprites.
            for (int k = 0; k < nodes.Count; ++k)
                stripe.Add(AsteroidCurveMesh.SolveStripeVertex(nodes, k, 0.5f));
			
			GameObject fillMesh = new GameObject(FILL_MESH_NAME+i);
            var meshFilter = fillMesh.AddComponent<MeshFilter>();
			var meshRenderer = fillMesh.AddComponent<MeshRenderer>();   // renderer
            // With fewer than 3 stripe points RebuildFillMesh returns false without touching the
            // mesh, and the result is not checked here.
            AsteroidComponentUtils.RebuildFillMesh(stripe, meshFilter);
            // The material path is "Materials/" plus the shape's fill texture name, e.g. a name of
            // "rock" loads Materials/rock from a Resources folder; a missing asset yields null.
            meshRenderer.material = Resources.Load<Material>("Materials/"+foregroundShapes[i].fillTextureName);
            meshRenderer.sortingLayerName = "Background";
            meshRenderer.sortingOrder = 10;
            fillMesh.transform.parent = transform;
            fillMesh.transform.localPosition = Vector3.zero;
            fillMesh.transform.localRotation = Quaternion.identity;
            fillMesh.transform.localScale = Vector3.one;
            // Reading meshRenderer.material gives the renderer's own instance of the loaded
            // material, and that instance is what gets recorded.
            foregroundFillMeshes[i] = new FillMeshDataSet(fillMesh, meshRenderer.material);
			
			GameObject surfaceArray = CreateAsteroidSurface("surface"+i, "asteroid surface piece", stripe, collection, "Background", 10);
			surfaceArray.transform.parent = transform;
            // The surface sits one unit toward -z from the fill mesh, which stays at local z 0.
            surfaceArray.transform.localPosition = Vector3.back;
            surfaceArray.transform.localRotation = Quaternion.identity;
            surfaceArray.transform.localScale = Vector3.one;
			foregroundSurfaces[i] = surfaceArray;
			
			GameObject colliderMesh = new GameObject(COLLIDER_MESH_NAME+i);
	        colliderMesh.layer = LayerMask.NameToLayer("Ground");
	        colliderMesh.tag = "Asteroid";
	        colliderMesh.AddComponent<MeshFilter>();
	        // RebuildCollider writes into collider.sharedMesh, so an empty mesh must be assigned
	        // first.
	        Mesh colliderMeshObject = new Mesh();
	        colliderMeshObject.name = gameObject.name;

	        var collider = colliderMesh.AddComponent<MeshCollider>();
	        collider.sharedMesh = colliderMeshObject;
	        // Depth 10 puts the collider's two vertex rings at z -10 and z +10 around the z 0
	        // nodes; with fewer than 3 nodes the mesh stays empty.
	        AsteroidComponentUtils.RebuildCollider(nodes, 10f, collider);
	        collider.material = physicMaterial;
	        colliderMesh.transform.parent = transform;
	        colliderMesh.transform.localPosition = Vector3.zero;
	        colliderMesh.transform.localRotation = Quaternion.identity;
	        colliderMesh.transform.localScale = Vector3.one;
		}
		Debug.Log("Foreground nodes: "+count);
        count = 0;
		
		// BACKGROUND
		
		backgroundFillMeshes = new FillMeshDataSet[backgroundShapes.Count];
        backgroundSurfaces = new GameObject[backgroundShapes.Count];
		for (int i = 0; i < backgroundShapes.Count; ++i)
		{
			List<Vector3> nodes = new List<Vector3>();
			foreach (Vector2 node in backgroundShapes[i].polyline)
			{
				// Background nodes sit at z 11, further along +z than the foreground at z 0.
				nodes.Add(new Vector3(node.x, node.y, 11f));
				count++;
			}
			
			List<Vector3> stripe = new List<Vector3>();
            // The background stripe uses parameter 0.1, against 0.5 for the foreground.
            for (int k = 0; k < nodes.Count; ++k)
                stripe.Add(AsteroidCurveMesh.SolveStripeVertex(nodes, k, 0.1f));
			
			// fillMesh
			
			GameObject fillMesh = new GameObject("backgroundfillMesh"+i);
            var meshFilter = fillMesh.AddComponent<MeshFilter>();
			var meshRenderer = fillMesh.AddComponent<MeshRenderer>();   // renderer
            meshRenderer.sortingLayerName = "Background";
            meshRenderer.sortingOrder = 5;
            AsteroidComponentUtils.RebuildFillMesh(stripe, meshFilter);
            meshRenderer.material = Resources.Load<Material>("Materials/"+backgroundShapes[i].fillTextureName);
            fillMesh.transform.parent = transform;
            fillMesh.transform.localPosition = Vector3.zero;
            fillMesh.transform.localRotation = Quaternion.identity;
            fillMesh.transform.localScale = Vector3.one;
            backgroundFillMeshes[i] = new FillMeshDataSet(fillMesh, meshRenderer.material);
			
			GameObject surfaceArray = CreateAsteroidSurface("backgroundSurface"+i, "asteroid surface piece bg", stripe, collection, "Background", 5);
			surfaceArray.transform.parent = transform;
            surfaceArray.transform.localPosition = Vector3.back;
            surfaceArray.transform.localRotation = Quaternion.identity;
            surfaceArray.transform.localScale = Vector3.one;
			backgroundSurfaces[i] = surfaceArray;
			
			GameObject colliderMesh = new GameObject("BackgroundCollider"+1);
	        colliderMesh.layer = LayerMask.NameToLayer("Background");
            // Extruding by 1 around z 11 gives a closed prism from z 10 to z 12, built from the
            // raw nodes rather than the stripe.
            Mesh colliderMeshObject = AsteroidComponentUtils.Extrude2DShape(nodes, 1.0f);
	        colliderMeshObject.name = colliderMesh.name;
	        colliderMesh.AddComponent<MeshFilter>();
	        var collider = colliderMesh.AddComponent<MeshCollider>();
	        collider.sharedMesh = colliderMeshObject;
	        // Parented to the fill mesh with its local transform reset, so the collider follows
	        // the fill mesh placement.
	        colliderMesh.transform.parent = fillMesh.transform;
	        colliderMesh.transform.localPosition = Vector3.zero;
	        colliderMesh.transform.localRotation = Quaternion.identity;
	        colliderMesh.transform.localScale = Vector3.one;
		}
		
		Debug.Log("Background nodes: "+count);
        count = 0;
	}

    /// <summary>
    /// Follows the same path as CreateAsteroidMeshes, but reads Node positions from a
    /// LevelBlueprint. It takes sorting layers and orders from the public fields, uses each shape's
    /// own physics material, marks the created objects static and writes no log.
    /// </summary>
    public void CreateAsteroidMeshesBlueprint(LevelBlueprint levelBlueprint)
    {
        foregroundFillMeshes = new FillMeshDataSet[levelBlueprint.shapes.Count];
        foregroundSurfaces = new GameObject[levelBlueprint.shapes.Count];
		backgroundFillMeshes = new FillMeshDataSet[levelBlueprint.bgShapes.Count];
		backgroundSurfaces = new GameObject[levelBlueprint.bgShapes.Count];
        int fgNodeCount = 0, bgNodeCount = 0;

        for (int i = 0; i < levelBlueprint.shapes.Count; ++i)
		{
			List<Vector3> nodes = new List<Vector3>();
			foreach (Node node in levelBlueprint.shapes[i].nodes)
			{
				nodes.Add(new Vector3(node.position.x, node.position.y, 0.0f));
				fgNodeCount++;
			}
			
			// oldStripe is the same list object as nodes, not a copy, so the collider below is
			// built from the raw outline.
			List<Vector3> fgStripe = new List<Vector3>(), oldStripe = nodes;
            List<Vector3> surfaceNodes = new List<Vector3>();
            // Two stripes per shape: parameter 0.2 for the fill mesh and 0.45 for the surface
            // sprite positions.
            for (int k = 0; k < nodes.Count; ++k)
			{
				fgStripe.Add(AsteroidCurveMesh.SolveStripeVertex(nodes, k, 0.2f));  
                surfaceNodes.Add (AsteroidCurveMesh.SolveStripeVertex(nodes, k, 0.45f));
			}

			GameObject fillMesh = new GameObject(FILL_MESH_NAME+i);
            var meshFilter = fillMesh.AddComponent<MeshFilter>();
			var meshRenderer = fillMesh.AddComponent<MeshRenderer>();   // renderer
            AsteroidComponentUtils.RebuildFillMesh(fgStripe, meshFilter);
            meshRenderer.material = Resources.Load<Material>("Materials/"+levelBlueprint.shapes[i].fillTextureName);
            meshRenderer.sortingLayerName = foregroundSortingLayer;
            meshRenderer.sortingOrder = foregroundSortingOrder;
            fillMesh.transform.parent = transform;
            fillMesh.transform.localPosition = Vector3.zero;
            fillMesh.transform.localRotation = Quaternion.identity;
            fillMesh.transform.localScale = Vector3.one;
			fillMesh.isStatic = true;
            foregroundFillMeshes[i] = new FillMeshDataSet(fillMesh, meshRenderer.material);
			
			GameObject surfaceArray = CreateAsteroidSurface("surface"+i, "asteroid surface piece", surfaceNodes, collection, foregroundSortingLayer, foregroundSortingOrder);
			surfaceArray.transform.parent = transform;
            surfaceArray.transform.localPosition = Vector3.back;
            surfaceArray.transform.localRotation = Quaternion.identity;
            surfaceArray.transform.localScale = Vector3.one;
			foregroundSurfaces[i] = surfaceArray;
			surfaceArray.isStatic = true;
			
			GameObject colliderMesh = new GameObject(COLLIDER_MESH_NAME+i);
	        colliderMesh.layer = LayerMask.NameToLayer("Ground");
	        colliderMesh.tag = "Asteroid";
	        colliderMesh.AddComponent<MeshFilter>();
	        Mesh colliderMeshObject = new Mesh();
	        colliderMeshObject.name = gameObject.name;

	        var collider = colliderMesh.AddComponent<MeshCollider>();
			// The collider uses the extruded mesh, which for nodes at z 0 and depth 5 spans z -5
			// to 5; it replaces the empty mesh made above.
			colliderMeshObject = AsteroidComponentUtils.Extrude2DShape(oldStripe, 5f);
			collider.sharedMesh = colliderMeshObject;
	        collider.material = levelBlueprint.shapes[i].physicsMaterial;
	        colliderMesh.transform.parent = transform;
	        colliderMesh.transform.localPosition = Vector3.zero;
	        colliderMesh.transform.localRotation = Quaternion.identity;
	        colliderMesh.transform.localScale = Vector3.one;
			colliderMesh.isStatic = true;
		}
		
		// now the background
		
		for (int i = 0; i < levelBlueprint.bgShapes.Count; ++i)
		{
			List<Vector3> nodes = new List<Vector3>();
			foreach (Node node in levelBlueprint.bgShapes[i].nodes)
			{
				nodes.Add(new Vector3(node.position.x, node.position.y, 11f));
				bgNodeCount++;
			}
			
			List<Vector3> stripe = new List<Vector3>();
            // The background stripe uses a negative parameter, -0.25, and feeds both the fill mesh
            // and the surface.
            for (int k = 0; k < nodes.Count; ++k)
			{
                stripe.Add(AsteroidCurveMesh.SolveStripeVertex(nodes, k, -0.25f));
			}
			
			// fillMesh
			
			GameObject fillMesh = new GameObject("backgroundfillMesh"+i);
            var meshFilter = fillMesh.AddComponent<MeshFilter>();
			var meshRenderer = fillMesh.AddComponent<MeshRenderer>();   // renderer
            meshRenderer.sortingLayerName = backgroundSortingLayer;
            meshRenderer.sortingOrder = backgroundSortingOrder;
            AsteroidComponentUtils.RebuildFillMesh(stripe, meshFilter);
            meshRenderer.material = Resources.Load<Material>("Materials/"+levelBlueprint.bgShapes[i].fillTextureName);
            fillMesh.transform.parent = transform;
            fillMesh.transform.localPosition = Vector3.zero;
            fillMesh.transform.localRotation = Quaternion.identity;
            fillMesh.transform.localScale = Vector3.one;
            backgroundFillMeshes[i] = new FillMeshDataSet(fillMesh, meshRenderer.material);
			fillMesh.isStatic = true;
			
			GameObject surfaceArray = CreateAsteroidSurface("backgroundSurface"+i, "asteroid surface piece bg", stripe, collection, backgroundSortingLayer, backgroundSortingOrder);
			surfaceArray.transform.parent = transform;
            surfaceArray.transform.localPosition = Vector3.back;
            surfaceArray.transform.localRotation = Quaternion.identity;
            surfaceArray.transform.localScale = Vector3.one;
			backgroundSurfaces[i] = surfaceArray;
			surfaceArray.isStatic = true;
			
			GameObject colliderMesh = new GameObject("BackgroundCollider"+1);
	        colliderMesh.layer = LayerMask.NameToLayer("Background");
            // Built from the raw nodes at z 11 and parented to the fill mesh, as in
            // CreateAsteroidMeshes.
            Mesh colliderMeshObject = AsteroidComponentUtils.Extrude2DShape(nodes, 1.0f);
	        colliderMeshObject.name = colliderMesh.name;
	        colliderMesh.AddComponent<MeshFilter>();
	        var collider = colliderMesh.AddComponent<MeshCollider>();
	        collider.sharedMesh = colliderMeshObject;
	        colliderMesh.transform.parent = fillMesh.transform;
	        colliderMesh.transform.localPosition = Vector3.zero;
	        colliderMesh.transform.localRotation = Quaternion.identity;
	        colliderMesh.transform.localScale = Vector3.one;
			colliderMesh.isStatic = true;
		}
		
        fgNodeCount = 0;
		bgNodeCount = 0;
    }
	
	// name, name of sprite in atlas, vertices, collection, sorting layer, sorting order
	private GameObject CreateAsteroidSurface(string name, string spriteName, List<Vector3> nodes, tk2dSpriteCollectionData collection, string sortingLayerName, int sortingOrder)
	{
		// The MeshFilter and MeshRenderer are added before the batcher, and the renderer's sorting
		// settings decide where the batched sprites draw.
		GameObject surfaceArray = new GameObject(name);
		surfaceArray.AddComponent<MeshFilter>();
        
		var meshRenderer = surfaceArray.AddComponent<MeshRenderer>();
        meshRenderer.sortingLayerName = sortingLayerName;
        meshRenderer.sortingOrder = sortingOrder;

		// add runtime sprite batcher component, and construct it
		tk2dStaticSpriteBatcher batcher = surfaceArray.AddComponent<tk2dStaticSpriteBatcher>();
        // Sprites are generated along the given nodes from the named sprite in the collection,
        // with 0.5 as their scale, and batched into this one object.
        batcher.batchedSprites = AsteroidCurveMesh.CreateSurfaceSpriteArray(nodes, collection, spriteName, 0.5f);  // scale
        // Collider generation is off, so collisions come only from the separate collider objects;
        // Build must run after the sprite array and flag are set.
        batcher.SetFlag(tk2dStaticSpriteBatcher.Flags.GenerateCollider, false);
        batcher.Build();
		
		return surfaceArray;
	}
}

/// <summary>
/// Struct FillMeshDataSet
/// Helps assigning special mesh objects and their original materials
/// </summary>
public struct FillMeshDataSet
{
    /// <summary>
    /// The fill child object built for one shape.
    /// </summary>
    public GameObject fillMesh;
    /// <summary>
    /// The material instance read from that fill object's renderer at build time.
    /// </summary>
    public Material originalMaterial;

    public FillMeshDataSet(GameObject go, Material mat)
    {
        fillMesh = go;
        originalMaterial = mat;
    }
}
