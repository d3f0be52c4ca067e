/*
 * Draws an expanding shockwave ring as two concentric triangle-strip meshes: an outer edge ring on
 * this object and an inner tail ring on a child created in Start. Each ring has its own material
 * and a MovingTextureEffect. While isExploding, each Update grows the radius by expSpeed per
 * second and rebuilds both meshes. After lifeTime seconds it fades both materials' alpha until
 * both reach zero, then hides the renderers. StartEffect resets radius, timer and colour to replay
 * the effect, and StopEffect hides it at once; both use renderers that Start creates, so Start
 * must run first.
 */
using UnityEngine;

public class DeathStarExplosion : MonoBehaviour
{

    public float edgeThickness;
    public float tailThickness;
    /// <summary>
    /// Outer radius of the edge ring. The tail ring lies inside it, reaching in to distance -
    /// edgeThickness - tailThickness.
    /// </summary>
    private float distance = 2;
    /// <summary>
    /// Angle step in degrees between spokes, 360 / vertCount; with 360 spokes this is 1 degree.
    /// </summary>
    private float vertAmount = 1;

    /// <summary>
    /// Seconds before fading starts; Start overwrites it with lifeTime.
    /// </summary>
    private float fadeDelay = 2;
    private float fadeTimer;

    public float expSpeed = 1.0f, lifeTime = 5f;
    public int vertCount = 360;

    MeshRenderer edgeRenderer, tailRenderer;
    MeshFilter edgeFilter, tailFilter;
    Vector3[] edgeVertices, tailVertices;
    int[] triangles;
    Vector2[] uvs;

    public bool isExploding = true;

    public Material edgeMaterial;
    public Material tailMaterial;

    void Start()
    {
        // Starting here puts the inner edge of the tail ring exactly at the centre (distance -
        // edge - tail = 0).
        distance = edgeThickness + tailThickness;
        vertAmount = 360f / vertCount;
        fadeDelay = lifeTime;

        edgeFilter = gameObject.AddComponent<MeshFilter>();
        edgeRenderer = gameObject.AddComponent<MeshRenderer>();

        GameObject tailGameObj = new GameObject("Tail");
        tailGameObj.transform.parent = this.transform;
        tailGameObj.transform.localPosition = Vector3.zero;
        tailGameObj.transform.localRotation = Quaternion.identity;
        tailGameObj.layer = gameObject.layer;

        tailFilter = tailGameObj.AddComponent<MeshFilter>();
        tailRenderer = tailGameObj.AddComponent<MeshRenderer>();

        edgeRenderer.material = edgeMaterial;
        tailRenderer.material = tailMaterial;

        MovingTextureEffect tailEffect = tailGameObj.AddComponent<MovingTextureEffect>();
        tailEffect.max = 0;
        tailEffect.min = 0;
        tailEffect.speedY = 1;

        MovingTextureEffect edgeEffect = gameObject.AddComponent<MovingTextureEffect>();
        edgeEffect.max = 0;
        edgeEffect.min = 0;
        edgeEffect.speedY = 1;

        // Each spoke has two vertices: the outer one at an even index and the inner one at the
        // next odd index.
        edgeVertices = new Vector3[vertCount * 2];
        tailVertices = new Vector3[vertCount * 2];

        // Each spoke makes one quad of two triangles, so there are 6 indices per spoke, which is 3
        // times the vertex count.
        triangles = new int[edgeVertices.Length * 3];
        uvs = new Vector2[edgeVertices.Length];

        edgeFilter.mesh = new Mesh();
        tailFilter.mesh = new Mesh();

        for (int i = 0; i < vertCount; i++)
        {
            // The ring lies in the local XY plane.
            Vector3 vert = new Vector3(Mathf.Cos(Mathf.Deg2Rad * (i * vertAmount)), Mathf.Sin(Mathf.Deg2Rad * (i * vertAmount)));
            int index = 2 * i;

            edgeVertices[index] = vert * distance;
            edgeVertices[index + 1] = vert * (distance - edgeThickness);

            tailVertices[index] = vert * (distance - edgeThickness);
            tailVertices[index + 1] = vert * (distance - edgeThickness - tailThickness);
        }

        // Triangles and UVs are shared by both meshes. They are only assigned in CalculateMesh, so
        // nothing is drawn before the first Update.
        CalcTriangles();
        CalcUv(edgeVertices, edgeMaterial);
    }

    // Update is called once per frame
    void Update()
    {
        if (isExploding)
        {
            CalculateDistance();
            CalculateMesh();

            fadeTimer += Time.deltaTime;
            if (fadeTimer > fadeDelay)
                Fade();
        }
    }

    public void StartEffect()
    {
        isExploding = true;
        distance = edgeThickness + tailThickness;
        fadeTimer = 0;

        // renderer.material returns this renderer's own material instance; this restores full
        // alpha after a previous Fade.
        edgeRenderer.material.color = Color.white;
        tailRenderer.material.color = Color.white;

        edgeRenderer.enabled = true;
        tailRenderer.enabled = true;
    }

    public void StopEffect()
    {
        isExploding = false;
        edgeRenderer.enabled = false;
        tailRenderer.enabled = false;
    }

    /// <summary>
    /// Rebuilds both rings from the current distance, using the same layout as Start. Vertices are
    /// assigned before triangles so the indices always refer to existing vertices, including on the
    /// first call, when the mesh is empty.
    /// </summary>
    void CalculateMesh()
    {
        for (int i = 0; i < vertCount; i++)
        {
            Vector3 vert = new Vector3(Mathf.Cos(Mathf.Deg2Rad * (i * vertAmount)), Mathf.Sin(Mathf.Deg2Rad * (i * vertAmount)));
            int index = 2 * i;
            edgeVertices[index] = vert * distance;
            edgeVertices[index + 1] = vert * (distance - edgeThickness);

            tailVertices[index] = vert * (distance - edgeThickness);
            tailVertices[index + 1] = vert * (distance - edgeThickness - tailThickness);
        }

        edgeFilter.mesh.vertices = edgeVertices;
        edgeFilter.mesh.triangles = triangles;
        edgeFilter.mesh.uv = uvs;
        edgeFilter.mesh.RecalculateBounds();

        tailFilter.mesh.vertices = tailVertices;
        tailFilter.mesh.triangles = triangles;
        tailFilter.mesh.uv = uvs;
        tailFilter.mesh.RecalculateBounds();
    }

    void CalculateDistance()
    {
        distance += expSpeed * Time.deltaTime;
    }

    void CalcTriangles()
    {
        for (int i = 0; i < vertCount; i++)
        {
            int index = 2 * i;
            int tIndex = 6 * i;

            // Quad between spoke i and i+1: (outer i, inner i, outer i+1) and (outer i+1, inner i,
            // inner i+1). The modulo closes the loop; with 360 spokes, index 718 links back to 0
            // and 1.
            triangles[tIndex] = (index + 0) % edgeVertices.Length;
            triangles[tIndex + 1] = (index + 1) % edgeVertices.Length;
            triangles[tIndex + 2] = (index + 2) % edgeVertices.Length;

            triangles[tIndex + 3] = (index + 2) % edgeVertices.Length;
            triangles[tIndex + 4] = (index + 1) % edgeVertices.Length;
            triangles[tIndex + 5] = (index + 3) % edgeVertices.Length;
        }
    }

    void CalcUv(Vector3[] vertices, Material material)
    {
        Vector2[] uvs = new Vector2[vertices.Length];

        for (int i = 0; i < vertCount; i++)
        {
            int index = i * 2;
            // U counts spokes, so the texture repeats once per spoke around the ring. V is 1 on
            // the outer vertex and 0 on the inner one.
            uvs[index + 0] = new Vector2(i, 1);
            uvs[index + 1] = new Vector2(i, 0);
        }

        this.uvs = uvs;
    }

    void Fade()
    {
        Material edgeMat = edgeRenderer.material;
        Material tailMat = tailRenderer.material;

        Color tempColor = edgeMat.color;
        // Alpha drops 0.5 per second, so fading from full alpha takes two seconds once fadeDelay
        // has passed.
        tempColor.a -= 0.5f * Time.deltaTime;
        edgeMat.color = tempColor;

        tempColor = tailMat.color;
        tempColor.a -= 0.5f * Time.deltaTime;
        tailMat.color = tempColor;

        // The effect stops only once both alphas have reached zero.
        if (edgeMat.color.a <= 0)
        {
            if (tailMat.color.a <= 0)
            {
                isExploding = false;
                edgeRenderer.enabled = false;
                tailRenderer.enabled = false;
            }
        }
    }
}
