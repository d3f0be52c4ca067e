/*
 * Beam for the saucer's laser child: every raycastDelay seconds it casts along local -up and stops
 * the beam at the nearest hit on layer 12 or 26. Layer-15 hurt boxes up to that point take the
 * parent saucer's damage data. The line and its scrolling texture are redrawn each frame.
 */
using UnityEngine;

public class OrbitalLaser : MonoBehaviour
{
	private LineRenderer lineRenderer;
	public GameObject laserEffect;
	private float raycastTimer;
	public float raycastDelay = 0.05f;
	public float attackDist;
	private RaycastHit hit;
	private RaycastHit[] allHits;
	private DamageData dData;
	private float textureOffsetX;
	public float textureOffsetSpeed = 0.04f;
	
	void OnDisable()
	{
		laserEffect.SetActive(false);
		hit = new RaycastHit();
	}
	
	void Start()
	{
		lineRenderer = GetComponent<LineRenderer>();
		lineRenderer.sortingLayerName = "Objects";
		lineRenderer.sortingOrder = 1;
		
		EnemyFlyingSaucer fs = (EnemyFlyingSaucer)transform.parent.GetComponent<EnemyFlyingSaucer>();
		dData = new DamageData(fs.gameObject, fs.Alliance, fs.damage, fs.strikeForce, DamageType.GENERAL);
	}
	
	void Update()
	{
		// The timer starts at 0, so the first cast happens on the second Update, then one every
		// raycastDelay.
		if(raycastTimer < 0)
		{
			raycastTimer = raycastDelay;
			DoRaycast();
		}
		
		raycastTimer -= Time.deltaTime;
		
		DrawLaser();
	}
	
	private void DoRaycast()
	{
		//LayerMask 
		int laserMask = 0;
		laserMask = laserMask | (1 << 12);
		laserMask = laserMask | (1 << 15);
		laserMask = laserMask | (1 << 16);
		laserMask = laserMask | (1 << 21);
		laserMask = laserMask | (1 << 26);
		
		allHits = Physics.RaycastAll(transform.position, -transform.up, attackDist, laserMask);
		
		// Reset before each cast; a new RaycastHit has no collider, which lets the null check take
		// the first blocking hit.
		hit = new RaycastHit();
		
		foreach(RaycastHit rHit in allHits)
		{
			if(rHit.collider.transform.gameObject.layer == 12 || rHit.collider.transform.gameObject.layer == 26)
			{
				if(rHit.distance < hit.distance || hit.collider == null)
				{
					hit = rHit;
				}
			}
		}
		
		foreach(RaycastHit rr in allHits)
		{
			if(rr.collider.transform.gameObject.layer == 15 && rr.distance <= hit.distance)
			{
				rr.collider.GetComponent<HurtBox>().ProcessDamage(dData);
			}
		}
	}
	
	
	private void DrawLaser()
	{
		lineRenderer.SetPosition(1, new Vector3(0, 0 - hit.distance, -1));
		
		if(laserEffect != null && hit.collider != null)
		{
			laserEffect.transform.position = new Vector3(hit.point.x, hit.point.y, transform.position.z - 0.05f);
			laserEffect.SetActive(true);
		}
		
		textureOffsetX += textureOffsetSpeed;
		lineRenderer.material.mainTextureOffset = new Vector2(textureOffsetX, 0);
		
		// With the default 0.04 per frame, the offset passes 1 after 26 frames and drops back to
		// 0.
		if(textureOffsetX < -1 || textureOffsetX > 1)
		{
			textureOffsetX = 0;
		}
	}
}
