/*
 * Draws a flickering lightning line from this object to an end point. Start creates a child
 * LineRenderer with a material loaded from Resources. Every delay seconds, Update re-resolves the
 * end point through GetTargetDist and redraws every vertex along the straight line with random
 * jitter.
 */
using UnityEngine;

public class LightningBehaviour : MonoBehaviour {

	public float length;
	public int vertexCount = 5;
	public float vertexLength = 0.5f;

	private LineRenderer lineRenderer;

	public float delay = 0.1f;
	public float lightningSize = 0.5f;
	public float lightningThickness = 0.05f;

	public GameObject target;
	public Vector3 targetVector;

	public bool solidEnds;

	private Vector3 endVector;
	private float time;

	// Use this for initialization
	void Start () {
		GameObject obj = new GameObject("LineRenderer");
		obj.transform.parent = transform;
		lineRenderer = obj.AddComponent<LineRenderer>();

		lineRenderer.material = Resources.Load<Material>("Materials/Lightning");

		lineRenderer.SetVertexCount(vertexCount);
		lineRenderer.SetWidth(lightningThickness, lightningThickness);

		// With vertexCount 0, Start skips resolving the end point; Update still resolves it on its
		// first tick.
		if (vertexCount == 0)
						return;
		
		GetTargetDist ();
	}
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		if(time >= delay){
			time = 0;

			GetTargetDist();

			if(endVector != Vector3.zero){
				// One vertex per vertexLength units, with at least 5. A 4-unit line with 0.5
				// spacing gives 8; a 1-unit line gives 2, which is raised to 5.
				int newVertexCount = Mathf.RoundToInt((endVector - transform.position).magnitude / vertexLength);
				if(newVertexCount != vertexCount){
					vertexCount = newVertexCount;
					lineRenderer.SetVertexCount(vertexCount);
				}
				if(newVertexCount < 5){
					vertexCount = 5;
					lineRenderer.SetVertexCount(vertexCount);
				}
				for(int i=0; i<vertexCount; i++){
					// i/vertexCount never reaches 1, so unless solidEnds pins it, the last vertex
					// stops one step short of the end. Converting to Vector2 drops z, which then
					// becomes 0.
					Vector2 pos = Vector3.Lerp(transform.position, endVector, ((float)i / vertexCount));
					pos.x += Random.Range(-lightningSize,lightningSize);
					pos.y += Random.Range(-lightningSize,lightningSize);
					
					if(solidEnds){
						if(i==0){
							pos = transform.position;
						}
						
						if(i == (vertexCount-1)){
							pos = endVector;
						}
					}
					lineRenderer.SetPosition(i, pos);
				}
			}
		}
	}

	/// <summary>
	/// Later checks override earlier ones: a nonzero length wins over targetVector, and
	/// targetVector wins over target. length gives the fixed point (length, 0, 0). If none is set,
	/// endVector keeps its last value; it starts at zero, and Update draws nothing while it is
	/// zero.
	/// </summary>
	void GetTargetDist(){
		if (target != null) {
			endVector = target.transform.position;
		}		
		if(targetVector != Vector3.zero){
			endVector = targetVector;
		}
		if (length != 0) {
			endVector = new Vector3 (length,0);
		}
	}
}
