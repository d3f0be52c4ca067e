/*
 * Draws a lightning bolt between two points with a LineRenderer. Zap builds a jagged path along
 * the straight line, displaced sideways by simplex noise, and starts DoLightning. DoLightning
 * reveals the path a few points per frame. When the path is complete it spawns a pooled spark
 * effect at the target and starts DoFadeout, which lowers the line's alpha to zero. The spark pool
 * is set up in Awake, so Zap must run after Awake.
 */
using UnityEngine;
using System.Collections;

public class ElectricArkBehaviour : MonoBehaviour {

	private Vector3 start;
	private Vector3 point;
	private Vector3 target;

	public LineRenderer line;
	
	private float pointsPerMeter = 2.8f;
	
	private int maxPoints = 30;
	
	private LightningPoints[] lightingPoints;
	
	private int speed = 3;
	
	private float fadeDelay = 0.5f;
	private float alpha = 1;
	private float fadeTimer;

	private GameObjectPoolHandle sparksPool;

	public AudioClip lightningSound;
	public AudioSource audioSource;

	void Awake(){
		sparksPool = GameObjectPool.SetUpPool("Prefabs/Effects/CFXM4SparksExplosionBigger(Blue)");
	}

	public void Zap(Vector3 start, Vector3 target){
		
		this.start = start;
		this.target = target;
		this.point = start;

		// Point count is the rounded length times 2 (pointsPerMeter truncated to int), with a
		// minimum of 8. A 10-metre arc gives 20 points; a 3-metre arc gives 6, which is raised to
		// 8.
		maxPoints = Mathf.Max(8, Mathf.RoundToInt((target - start).magnitude) * (int)pointsPerMeter);
		lightingPoints = new LightningPoints[maxPoints];
		
		alpha = 1;
		
		line.SetColors(Color.white,Color.white);
		
		lightingPoints[0].position = start;
		float offsetX = Random.Range(0,100);
		float offsetY = Random.Range(0,100);
		for(int i = 1; i < maxPoints; i++){
			// Point i sits at i/(maxPoints-1) along the line, so before displacement the last
			// point lands exactly on the target.
			lightingPoints[i].position = Vector3.Lerp(start, target, (float)i/(float)(maxPoints-1));
			Vector3 tangent = (lightingPoints[i].position - lightingPoints[i-1].position).normalized;
			offsetX+=0.06f;
			float randomValue = NoiseHelper.Sample2DSimplex(offsetX,offsetY,8,0.4f,1,3);
			// The noise value times half the unit tangent is rotated 90 degrees about z, which
			// pushes the point perpendicular to the line in the XY plane. Neighbouring points
			// sample noise 0.06 apart, so the bend is smooth, and the random offsetY gives each
			// zap a different shape. The last point is displaced too.
			lightingPoints[i].position += Quaternion.Euler(0,0,90) * (tangent.normalized * randomValue * 0.5f);
		}
		
		StartCoroutine("DoLightning");

		if (lightningSound != null) {
			audioSource.PlayOneShot(lightningSound);
		}
	}
	
	IEnumerator DoLightning(){
		int traveled = 0;
		while(traveled < maxPoints){
			traveled+= speed;
			// The reveal advances 3 points per frame and is clamped so the final frame draws the
			// whole bolt. A 20-point bolt takes 7 frames (3, 6, … 18, then 20).
			traveled = traveled >= maxPoints ? maxPoints : traveled;
			
			Vector3[] vecs = new Vector3[traveled];
			
			for(int i = 0; i < traveled; i++){
				vecs[i]= lightingPoints[i].position + lightingPoints[i].offset;
			}
			
			line.SetVertexCount(traveled);
			line.SetPositions(vecs);
			
			yield return null;
		}

		GameObject sparks = sparksPool.Generate ();
		sparks.transform.position = target;
		StartCoroutine ("DoFadeout");
	}
	
	IEnumerator DoFadeout(){
		float lerp = 0;
		while (lerp < 1) {
			// The blend factor rises by 1.5 per second, so the fade lasts about two thirds of a
			// second.
			Color color = Color.Lerp(Color.white, new Color(1,1,1,0), lerp+=(1.5f)*Time.deltaTime);
			line.SetColors (color,color);
			yield return null;
		}
	}
	
	struct LightningPoints{
		public Vector3 position;
		public Vector3 offset;
	}
	
}
