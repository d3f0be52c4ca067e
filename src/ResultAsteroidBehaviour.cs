/*
 * Runs the result-screen asteroid through its detonation. DelaydDetonation swaps to the cracked
 * sprite at once and uses Unity's Invoke to schedule the explosion and, later, a renderer
 * shutdown. The enable, disable, pause and resume methods walk the direct children of
 * particleSystemParent and pair each sweep with starting or stopping the wobble and rotation
 * transformers. SkipDetonation cancels both scheduled calls, speeds up the explosion chain and
 * fires it at once if it has not started. When deathStarExplosion is null, a detonation only plays
 * the sound.
 */
using UnityEngine;

public class ResultAsteroidBehaviour : MonoBehaviour 
{
	internal GameManager gManager;
	internal ParticleSystem deathStarExplosion;
	
	public GameObject asteroidSprite;
	public GameObject crackedSprite;
	public GameObject shineSprite;
	
	public Transform particleSystemParent;
	
	public TransformerManager wobbler;
	public TransformerManager rotator;
	
	void Awake()
	{
		// Falls back to this object's transform so the child loops below always have a parent to
		// walk.
		if(particleSystemParent == null)
		{	particleSystemParent = transform;	}
	}
	
	//---------------------------------------------------
	//	PUBLIC METHODS	
	//--------------------------------------------------- 

	
	public void DelaydDetonation(float explosionDelay, float asteroidVanishDelayAdditive)
	{
		// Invoke looks methods up by name string, so renaming DelayedDetonateAsteroid or
		// DisableAsteroidRenderer silently breaks these calls and the CancelInvoke calls in
		// SkipDetonation. With explosionDelay 2 and additive 0.5, the explosion fires at 2 s and
		// the shutdown runs again at 2.5 s.
		Invoke("DelayedDetonateAsteroid", explosionDelay);
		Invoke("DisableAsteroidRenderer", explosionDelay + asteroidVanishDelayAdditive);
		
		asteroidSprite.GetComponent<Renderer>().enabled = false;
		crackedSprite.GetComponent<Renderer>().enabled = true;
		shineSprite.GetComponent<TransformerManager>().PlayTransform("FadeIn");
	}
	
	void DelayedDetonateAsteroid()
	{
		if(deathStarExplosion != null)
		{
			DisableAsteroidRenderer();
			
			deathStarExplosion.Play();
			// Requires a child named "Ring" carrying DeathStarExplosion2; without it this line
			// throws.
			deathStarExplosion.transform.FindChild("Ring").GetComponent<DeathStarExplosion2>().StartEffect();
		}
		// The sound plays even when there is no explosion system.
		MessageSystem.Broadcast("PlaySoundOneShot", ResultManager2._astExplosionSound, 1.0f);
	}
	
	public void DisableAsteroidRenderer()
	{
		crackedSprite.GetComponent<Renderer>().enabled = false;
		shineSprite.GetComponent<Renderer>().enabled = false;
		
		// Enumerating a Transform yields only its direct children, so deeper descendants are not
		// touched.
		foreach(Transform child in particleSystemParent)
		{
			if(child.GetComponent<ParticleSystem>() != null)
			{
				// Turning emission off stops new particles, but the ones already alive finish
				// their lifetime.
				child.GetComponent<ParticleSystem>().enableEmission = false;	
			}else if(child.GetComponent<tk2dSprite>() != null)
			{
				child.GetComponent<Renderer>().enabled = false;
			}
		}
		
		StopTransformers();
	}
	
	public void EnableAsteroidRenderer()
	{
		foreach(Transform child in particleSystemParent)
		{
			if(child.GetComponent<ParticleSystem>() != null)
			{
				child.GetComponent<ParticleSystem>().enableEmission = true;	
			}else if(child.GetComponent<tk2dSprite>() != null)
			{
				child.GetComponent<Renderer>().enabled = true;
			}
		}
		
		StartTransformers();
	}
	
	public void PauseAsteroidRenderer()
	{	foreach(Transform child in particleSystemParent)
		{
			if(child.GetComponent<ParticleSystem>() != null)
			{
				child.GetComponent<ParticleSystem>().Pause();
			}	}
		
		StopTransformers();
	}
	
	public void UnPauseAsteroidRenderer()
	{	foreach(Transform child in particleSystemParent)
		{
			if(child.GetComponent<ParticleSystem>() != null)
			{
				child.GetComponent<ParticleSystem>().Play();
			}	}
		
		StartTransformers();
	}
	
	/// <summary>
	/// Fast-forwards each direct child system by t seconds, passing children and restart through
	/// unchanged.
	/// </summary>
	public void SimulateParticleSystems(float t, bool children, bool restart)
	{
		foreach(Transform child in particleSystemParent)
		{
			if(child.GetComponent<ParticleSystem>() != null)
			{
				child.GetComponent<ParticleSystem>().Simulate(t, children, restart);	
			}
		}
	}
	
	//---------------------------------------------------
	//	PRIVATE METHODS	
	//--------------------------------------------------- 
	
	public void SkipDetonation()
	{
		// Both pending calls are cancelled so they cannot fire again after the forced detonation
		// below.
		CancelInvoke("DelayedDetonateAsteroid");
		CancelInvoke("DisableAsteroidRenderer");
		
		if(deathStarExplosion != null)
		{	ChangePlaybakSpeed(deathStarExplosion, 10);	}		// Speed up runningprites up to x times
		DisableAsteroidRenderer();									// Remove unwanted renderers
		
		// This is true only when the skip comes before the scheduled explosion; if the explosion
		// is already playing, it just finishes at the faster speed.
		if(deathStarExplosion != null && !deathStarExplosion.isPlaying)
		{
			DelayedDetonateAsteroid();
		}
	}
	
	/// <summary>
	/// Recurses only through the first child at each level, for example ps, then child 0, then its
	/// child 0; sibling systems keep their normal speed.
	/// </summary>
	void ChangePlaybakSpeed(ParticleSystem ps, float speed)
	{
		ps.playbackSpeed = speed;
		
		if( ps.transform.childCount > 0)
		{
			ParticleSystem child = ps.transform.GetChild(0).GetComponent<ParticleSystem>();
			if(child != null)
			{	ChangePlaybakSpeed(child, speed);	}
		}
	}

	void StartTransformers()
	{
		if(wobbler != null){
			wobbler.PlayTransform("Y1");
			wobbler.PlayTransform("X1");
		}

		if (rotator != null) {
			rotator.PlayTransform("CCW");
		}
	}
	
	void StopTransformers(){
		if(wobbler != null){
			wobbler.StopAll();
		}
		
		if (rotator != null) {
			rotator.StopAll();
		}
	}
}
