/*
 * Builds a flat ring mesh at runtime and pushes it outward every frame to draw an expanding
 * shockwave. Once lifeTime has passed it fades the material's alpha and then deactivates the
 * object. Start adds the MeshFilter and MeshRenderer, places two vertices per angle step (outer
 * and inner edge), and fills the triangle and UV arrays once. Update then moves those same
 * vertices outward and reassigns them to the mesh. StartEffect resets the radius, timer and colour
 * so the object can replay, and it relies on Start having already created expRenderer.
 */
using UnityEngine;

public class DeathStarExplosion2 : MonoBehaviour {

	public float expSpeed = 1;
	public float lifeTime = 5;
	public float thickness;
	public int vertCount = 360;
	public bool isExploding = true;
	public Material material;
	public string sortingLayerName = "Default";
	public int sortingOrder;

	private MeshRenderer expRenderer;
	private MeshFilter expFilter;

	private Vector3[] vertices;
	private int[] triangles;
	private Vector2[] uvs;
	private float distance = 2;
	private float vertAmount = 1;
	private float fadeTimer;
	private float fadeDelay = 2;

	void Start () {
		distance = thickness;
		// Angle step in degrees between spokes: vertCount 360 gives 1 degree, 90 gives 4 degrees.
		vertAmount = 360f / vertCount;
		fadeDelay = lifeTime;

		expFilter = gameObject.AddComponent<MeshFilter>();	
		expRenderer = gameObject.AddComponent<MeshRenderer>();
		expRenderer.material = material;
		expRenderer.sortingLayerName = sortingLayerName;
		expRenderer.sortingOrder = sortingOrder;

		// Each spoke has its outer vertex at an even index and its inner vertex at the next odd
		// index. The triangle array is vertCount*6 long, which is two triangles per spoke.
		vertices = new Vector3[vertCount * 2];
		triangles = new int[vertices.Length * 3];
		uvs = new Vector2[vertices.Length];
		expFilter.mesh = new Mesh();
		for (int i = 0; i < vertCount; i++) {
			Vector3 vertVector = new Vector3(Mathf.Cos(Mathf.Deg2Rad * (i * vertAmount)), Mathf.Sin(Mathf.Deg2Rad * (i * vertAmount)));	
			int count = 2 * i;
			vertices [count] = vertVector * distance;
			// The inner edge sits thickness units inside the outer one, and distance starts equal
			// to thickness, so the inner edge begins at the centre.
			vertices [count + 1] = vertVector * (distance - thickness);
		}
		CalcTriangles();
		CalcUv(vertices,material);
	}

	void Update () {
		if(isExploding){
			CalculateDistance ();
			CalculateMesh();
			fadeTimer+=Time.deltaTime;
			// Fading only begins after lifeTime seconds of expansion, and the ring keeps growing
			// while it fades.
			if(fadeTimer > fadeDelay){
				Fade();
			}
		}
	}

	public void StartEffect(){
		if (enabled) {
			isExploding = true;
			distance=thickness;
			fadeTimer = 0;
			expRenderer.material.color = Color.white;
			expRenderer.enabled = true;
		}
	}

	public void StopEffect(){
		if (enabled) {
			isExploding = false;
			expRenderer.enabled = false;
		}

	}

	void CalculateMesh(){
		for (int i = 0; i < vertCount; i++) {			
			Vector3 vertVector = new Vector3(Mathf.Cos(Mathf.Deg2Rad * (i * vertAmount)), Mathf.Sin(Mathf.Deg2Rad * (i * vertAmount)));
			int count = 2 * i;
			vertices [count] = vertVector * distance;
			vertices [count + 1] = vertVector * (distance - thickness);
		}
		expFilter.mesh.vertices = vertices;
		expFilter.mesh.triangles = triangles;
		expFilter.mesh.uv = uvs;
		
		expFilter.mesh.RecalculateBounds();
	}

	void CalculateDistance(){
		distance += expSpeed * Time.deltaTime;
	}

	void CalcTriangles(){
		for(int i=0; i<vertCount; i++){
			//Triangle structure
			//     2---3		
			//    /|  /|
			//   / | / |
			//  0--1  5
			//  | /   |/
			//  |/    4
			//  0
			int count = i*2;
			int tri = i*6;
			// Indices wrap modulo the vertex count so the last spoke joins back to spoke 0. With
			// vertCount 4 (8 vertices), i=3 gives triangles 6,7,0 and 0,7,1.
			triangles[tri]	 = (count+0) % vertices.Length;
			triangles[tri+1] = (count+1) % vertices.Length;
			triangles[tri+2] = (count+2) % vertices.Length;

			triangles[tri+3] = (count+2) % vertices.Length;
			triangles[tri+4] = (count+1) % vertices.Length;
			triangles[tri+5] = (count+3) % vertices.Length;
		}
	}

	void CalcUv(Vector3[] vertices, Material material){
		Vector2[] vecs = new Vector2[vertices.Length];
		// Outer vertices get UV (0,1) and inner ones (1,0), so the texture varies only across the
		// ring's width, not around it.
		for(int i=0; i<vertCount; i++){
			int offset = i*2;
			vecs[offset+0] = new Vector2(0,1);
			vecs[offset+1] = new Vector2(1,0);
		}
		uvs = vecs;
	}

	void Fade(){
		Material m = expRenderer.material;
		Color color = m.color;	

		// Alpha drops by 0.5 per second, so from full white the ring disappears about two seconds
		// after fading starts.
		color.a -= 0.5f * Time.deltaTime;

		m.color = color;

		// At zero alpha the ring stops expanding, hides its renderer and deactivates the whole
		// object.
		if(m.color.a <= 0){
			isExploding = false;
			expRenderer.enabled = false;
			gameObject.SetActive(false);
		}		
	}
}
