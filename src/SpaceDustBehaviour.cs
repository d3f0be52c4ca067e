/*
 * Every quarter second, a coroutine measures how far the target moved in x and y since the last
 * sample and sets the emission rate from that speed. The rate never drops below minEmission. Once
 * the target is gone, the rate falls back to minEmission and the loop ends.
 */
using UnityEngine;
using System.Collections;

public class SpaceDustBehaviour : MonoBehaviour {

	public ParticleSystem targetParticleSystem;
	public GameObject target;
	
	private Vector2 currentPosition;
	private Vector2 lastPosition;

	private float lastTime;
	private float movedTime;
	private float movedDistance;

	public int minEmission = 5;
	public int emissionPreSpeed = 1;

	// Use this for initialization
	void Start () {
		lastPosition = target.transform.position;
		lastTime = Time.realtimeSinceStartup;
		StartCoroutine(UpdateSpaceDust());

	}
	
	IEnumerator UpdateSpaceDust() {
		bool boo = true;

		while(boo)
		{
			if(target != null)
			{
			movedTime = Time.realtimeSinceStartup - lastTime;
			currentPosition = target.transform.position;
			movedDistance = (currentPosition - lastPosition).magnitude;
			// For example, moving 2 units in 0.25 s with emissionPreSpeed 1 gives a rate of 8,
			// above the default minimum of 5.
			targetParticleSystem.emissionRate = Mathf.Max(minEmission,emissionPreSpeed * (movedDistance/movedTime));
			lastTime = Time.realtimeSinceStartup;
			lastPosition = currentPosition;
			} else
			{
				targetParticleSystem.emissionRate = minEmission;
				boo = false;
				StopCoroutine(UpdateSpaceDust() );
			}

			yield return new WaitForSeconds(0.25f);
		}
	}
}
