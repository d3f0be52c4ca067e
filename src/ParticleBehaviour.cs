/*
 * Base class for timed particles. Each enable resets the timer and plays the animator. When
 * lifeTime runs out, it spawns the optional pooled vanish effect once, then either starts a colour
 * change whose end event calls Disable or disables the object straight away. Start broadcasts
 * "EnterGravityKeep" only if a gravity or upright flag is set, and Start runs once per object, so
 * reuse does not repeat that broadcast.
 */
using UnityEngine;

public class ParticleBehaviour : MonoBehaviour {
	
	public GameObject vanishEffect;
	public float lifeTime = 1;
	public bool hasGravity = true;
	public ColorChangeEffect colorChangeEffect;

	public bool keepUpright;

	private tk2dSpriteAnimator animator;

	protected float timer;

	private GameObjectPoolHandle effectPool;

	private bool over;

	public virtual void Awake(){
		animator = GetComponent<tk2dSpriteAnimator>();

		if (colorChangeEffect != null) {
			// Subscribing in Awake means that when colorChangeEffect is set, the end of the colour
			// change, not the timer, deactivates the particle.
			colorChangeEffect.endEventSprite += Disable;
		}

	}

	public virtual void Start(){
		if(hasGravity || keepUpright){
			MessageSystem.Broadcast<GameObject,bool,bool,bool>("EnterGravityKeep",this.gameObject,hasGravity,keepUpright,true);
		}
		
		if(vanishEffect != null){
			// The pool path is built from vanishEffect's name.
			effectPool = GameObjectPool.SetUpPool("Prefabs/Effects/" + vanishEffect.name);
		}
	}


	
	public virtual void OnEnable(){
		timer = 0;
		over = false;
		if(animator != null){
			animator.Play();
		}
	}


	public virtual void OnDisable(){
	}


	public virtual void Update(){
		if (over == false) {
			if(timer < lifeTime){
				timer += Time.deltaTime;
			}else{
				// over is set first so the vanish effect and colour change fire once, even though
				// Update keeps running during the colour change.
				over = true;
				if(vanishEffect != null){
					GameObject effectObject = effectPool.Generate();
					// The effect is placed 0.1 lower on z than the particle.
					effectObject.transform.position = transform.position + new Vector3(0,0,-0.1f);
				}
					
				if(colorChangeEffect != null){
					colorChangeEffect.StartColorChange();
				}
				else{
					Disable();
				}
			}
		}
	}
	

	public void Disable(){
		// Velocities are cleared so a reused rigidbody does not resume its old motion when
		// reactivated.
		if(GetComponent<Rigidbody>() != null){
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
		gameObject.SetActive(false);
	}

}
