/*
 * Draws an arc of stone ring with a LineRenderer and moves it for parallax as the camera moves and
 * turns. Initialize must run first: it sets the camera, material, texture tiling, sorting and line
 * shape, and records the camera angle so the first FixedUpdate sees no turn. Each FixedUpdate then
 * sets the height from the camera's distance to levelCenter and slides the texture by the
 * accumulated camera rotation plus a steady drift.
 */
using UnityEngine;

public class StoneRingBGBehaviour : MonoBehaviour 
{
	//camera reference
	public tk2dCamera gameCamera;
	
	public Vector2 levelCenter = Vector2.zero;
	
	public float parallaxFactor = 0.5f;
	
	public float distance = 40.0f;
	
	public LineRenderer lineRenderer;
	
	private float cumulativeAngle = 0.0f;
	
	private float lastAngle;
	
	private float baseOffset;
	
	private float deltaOffset;
	
	private float offsetPerUnit;
	
	public float offsetSpeed = 1.0f;
	
	public SortingLayerChange sortingLayerChange;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void FixedUpdate()
	{
		float distToCenter = (new Vector2(gameCamera.transform.position.x, gameCamera.transform.position.y) - levelCenter).magnitude;
		// Height is (distance - camera distance) * parallaxFactor: distance 40, a camera 30 from
		// the centre and factor 0.5 give y 5.
		transform.localPosition = new Vector3(transform.localPosition.x, (distance - distToCenter)*parallaxFactor, transform.localPosition.z);
		
		float angleDiff = gameCamera.transform.eulerAngles.z - lastAngle;
		// eulerAngles run from 0 to 360, so the step is wrapped into -180 to 180: 350 then 10
		// gives -340, which is corrected to +20.
		if(angleDiff > 180.0f)
			angleDiff = -(360.0f - angleDiff);
		else if(angleDiff < -180.0f)
			angleDiff = angleDiff + 360.0f;
		
	
		cumulativeAngle += angleDiff;
		lastAngle = gameCamera.transform.eulerAngles.z;
			
		baseOffset = SpecialMath.SolveArc(cumulativeAngle, distance)*offsetPerUnit*parallaxFactor;
		deltaOffset += offsetSpeed*Time.deltaTime*parallaxFactor;
		
		Vector2 offsetVector = lineRenderer.material.mainTextureOffset;
		offsetVector.x = baseOffset + deltaOffset; 
		lineRenderer.material.mainTextureOffset = offsetVector;
	}
	
	public void Initialize(tk2dCamera gameCamera, 
							Material lineRendererMaterial, 
							int pixelsPerUnit, 
							Vector2 levelCenter, 
							float angularSpeed, 
							float arcLength, 
							int nodeAmount, 
							float distance,
							float parallaxFactor,
							string sortingLayerName,
							int sortingOrder)
	{
		this.gameCamera = gameCamera;
		this.levelCenter = levelCenter;
		this.distance = distance;
		this.parallaxFactor = parallaxFactor;
		
		
		lineRenderer.material = lineRendererMaterial;
		// Texture offset per world unit: 100 pixels per unit on a 512-pixel-wide texture gives
		// 0.195.
		offsetPerUnit = (float)pixelsPerUnit / (float)lineRendererMaterial.mainTexture.width;
		Vector2 tiling = new Vector2(arcLength*offsetPerUnit, 1.0f);
		lineRenderer.material.mainTextureScale = tiling;
		
		sortingLayerChange.SetSortingLayer(sortingLayerName, sortingOrder);
		
		float baseSpeed = -SpecialMath.SolveArc(angularSpeed, distance);
		offsetSpeed = baseSpeed * offsetPerUnit;
		
		
		// Texture height in world units, passed on as the line width.
		float textureHeight = (float)lineRendererMaterial.mainTexture.height / (float) pixelsPerUnit;
		
	
		RecalculateNodes(arcLength, nodeAmount, textureHeight);
			
		lastAngle = this.gameCamera.transform.eulerAngles.z;
	}
	
	public void RecalculateNodes(float arcLength, int nodeAmount, float textureWidth)
	{
		float angle = SpecialMath.SolveAngleFromArc(arcLength * 4, distance);
		float deltaAngle = angle / nodeAmount;
		
		// Nodes start half the span below 90 degrees: an angle of 20 over 10 nodes gives a step of
		// 2 and nodes from 80 to 98.
		float startAngle = 90 - 0.5f * nodeAmount * deltaAngle;
		Vector3[] nodes = new Vector3[nodeAmount];
		
		lineRenderer.SetWidth(textureWidth, textureWidth);
		lineRenderer.SetVertexCount(nodeAmount);
		for (int i = 0; i < nodeAmount; i++)
		{
			nodes[i].x = SpecialMath.SolveAdjacent(startAngle + i * deltaAngle, distance);
			nodes[i].y = SpecialMath.SolveOpposite(startAngle + i * deltaAngle, distance) - distance;
			nodes[i].z = 0;
			// The arc is laid out for four times arcLength, and each point is then divided by 4.
			nodes[i] = nodes[i] / 4;
			lineRenderer.SetPosition(i, nodes[i]);
		}		
	}
}
