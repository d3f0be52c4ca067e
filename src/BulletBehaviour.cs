/*
 * Moves a reusable projectile that is launched with Fire, damages through a child StrikeBox and
 * removes itself by playing a vanish animation and then deactivating. Fire resets the per-shot
 * state and enables the strike box. Lifetime expiry in Update, wall collisions and damaging
 * strikes each run the same vanish steps: stop the rigidbody, disable the strike box and play
 * BulletVanish. When that clip completes, OnBulletAnimationEnd deactivates the object, and the
 * isVanishing flag stops a second vanish from starting while the clip plays. A briefing-state
 * message deactivates the bullet at once.
 */
using UnityEngine;

public class BulletBehaviour : EntityBase {
	
	/* Timed Lifespan of the bullet */
	private float lifeTimer = 0f;
	/// <summary>
	/// Measured in seconds, because Update adds Time.deltaTime to lifeTimer and compares the total
	/// against this value.
	/// </summary>
	public float aliveTime = 10f; //How long the bullet can exist
	public bool useGravity; //Checks if this bullet is being affected by gravity
	

	/// <summary>
	/// Each Fire copies this into hitCount. The copy is only counted down when allowMultiDamage and
	/// useHitCount are both true.
	/// </summary>
	public int hitAmount = 3;
	private int hitCount = 3;
	
	/* Effects properties */
	public bool useSpin; //is this bullet slowly turning while moving?
	public float spinSpeed = 1f; //How fast does this bullet twirl?
	
	/* Allow collisions? (Bounce off walls?) */
	public bool allowCollision;
	/// <summary>
	/// With a value of 2, the first collision only counts and the second one vanishes the bullet.
	/// Zero or any negative value makes the first collision vanish it.
	/// </summary>
	public int bouncesBeforeVanish = -1;
	private int bounces = 0;

	public bool allowMultiDamage = false; // for strike boxes that damage more than once
	public bool useHitCount = false;
	
	/* StrikeBox variables */
	private GameObject strikeBoxObject;
	private StrikeBox strikeBox;
	private GameObject shooter;
	
	/* Bullet Vanish function */
	private bool isVanishing;
	private tk2dSpriteAnimator animator;
	
	/* Particle effects if any */
	private ParticleSystem bulletParticles; //Particle System if it exists
	public bool useParticles;
	
	/* Sound Variables */
	public AudioClip vanishSound;
	public AudioClip fireSound;
	public AudioClip hitSound;
	private AudioSource audioSource;

	/// <summary>
	/// Keeps the strike box inactive until Fire, so an idle bullet deals no damage.
	/// </summary>
	protected override void Awake () {
		base.Awake ();
		MessageSystem.AddListener("GameStateBriefingEnter",GameStateBriefingEnter);
		if(useGravity){
			MessageSystem.Broadcast<GameObject,bool,bool,bool>("EnterGravityKeep",gameObject,true,false,true);
		}
		
		//StrikeBox Variables	
		animator = GetComponent<tk2dSpriteAnimator>();
		strikeBoxObject = transform.FindChild("StrikeBox").gameObject;
		strikeBox = strikeBoxObject.GetComponent<StrikeBox>();
		strikeBoxObject.SetActive(false);
		
		if(useParticles){
			bulletParticles = transform.FindChild("BulletParticles").GetComponent<ParticleSystem>();
		}
		
		audioSource = gameObject.GetComponent<AudioSource>();
	}
	
	protected override void Update () {
		if(useSpin){
			// Adds spinSpeed degrees per frame, not per second, so the turn rate follows the frame
			// rate.
			Quaternion spin = Quaternion.Euler(0,0,GetComponent<Rigidbody>().rotation.eulerAngles.z + spinSpeed);
			GetComponent<Rigidbody>().MoveRotation(spin);
		}
		lifeTimer = lifeTimer + Time.deltaTime;
		if(lifeTimer > aliveTime){	
			// Resetting the timer here and checking isVanishing means an expiry during the vanish
			// animation does not restart it.
			lifeTimer = 0;
			if(!isVanishing){
				if(vanishSound){
					audioSource.PlayOneShot(vanishSound);
				}
				bounces = 0;
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				GetComponent<Rigidbody>().isKinematic = true;
				// The callback is set before Play so that the end of this clip reaches
				// OnBulletAnimationEnd.
				animator.AnimationCompleted = OnBulletAnimationEnd;
				animator.Play("BulletVanish");
				isVanishing = true;
				strikeBoxObject.SetActive(false);
			}
		}
	}
	
	//If this bullet collides with a solid object, vanish or bounce depends
	void OnCollisionEnter(Collision collision)
	{
		if(allowCollision && !isVanishing){
			// Counts hits only while a positive limit is set. The counter is reset on vanish and
			// on every Fire.
			if(bouncesBeforeVanish > 0){
				bounces++;
				if(bounces >= bouncesBeforeVanish)
				{
					bounces = 0;
					GetComponent<Rigidbody>().velocity = Vector3.zero;
					GetComponent<Rigidbody>().isKinematic = true;
					animator.AnimationCompleted = OnBulletAnimationEnd;
					animator.Play("BulletVanish");
					isVanishing = true;
					strikeBoxObject.SetActive(false);
				}
			}else{
				// With a limit of zero or below, any collision while collisions are allowed
				// vanishes the bullet at once.
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				GetComponent<Rigidbody>().isKinematic = true;
				animator.AnimationCompleted = OnBulletAnimationEnd;
				animator.Play("BulletVanish");
				isVanishing = true;
				strikeBoxObject.SetActive(false);
			}
		}
	}
	
	/*
	 * Fire the bullet out
	 */
	public void Fire(Vector3 fireAngle,Vector3 startPosition,float bulletSpeed){
		Fire (fireAngle, startPosition, bulletSpeed, Vector3.zero, null );
	}
	
	public void Fire(Vector3 fireAngle,Vector3 startPosition,float bulletSpeed, GameObject shooter){
		Fire (fireAngle, startPosition, bulletSpeed, Vector3.zero,  shooter );
	}
	
	public void Fire(Vector3 fireAngle,Vector3 startPosition,float bulletSpeed, Vector3 initialVelocity){
		Fire (fireAngle, startPosition, bulletSpeed, initialVelocity, null );
	}
	
	/// <summary>
	/// The other Fire overloads forward here, passing a zero initial velocity and/or a null
	/// shooter.
	/// </summary>
	public void Fire(Vector3 fireAngle,Vector3 startPosition,float bulletSpeed, Vector3 initialVelocity, GameObject shooter){
		animator.Play("BulletFired");
		lifeTimer = 0f;
		GetComponent<Rigidbody>().isKinematic = false;
		transform.position = startPosition;
	
		// Converts the direction to an angle about z. For example, fireAngle (0,1) gives π/2
		// radians, which is 90 degrees. The particle start rotation takes the same angle, negated
		// and in radians.
		float rot = Mathf.Atan2(fireAngle.y,fireAngle.x);
		GetComponent<Rigidbody>().MoveRotation( Quaternion.Euler( 0, 0, rot * Mathf.Rad2Deg));
			
		GetComponent<Rigidbody>().velocity = initialVelocity;
		// VelocityChange ignores mass, and fireAngle is not normalized, so its length scales the
		// speed. For example, (2,0) at speed 5 adds 10 units/s on top of initialVelocity.
		GetComponent<Rigidbody>().AddForce(fireAngle * bulletSpeed, ForceMode.VelocityChange);
		strikeBoxObject.SetActive(true);
		this.shooter = shooter;
		// Restores the hit budget and bounce count so a reused bullet starts fresh.
		this.hitCount = this.hitAmount;
		this.bounces = 0;
		
		if(useParticles){
			bulletParticles.startRotation = -rot;
			bulletParticles.Play();
		}
		
		if(audioSource != null && fireSound != null){
			audioSource.PlayOneShot(fireSound);
		}
	}
	
	/*
	 * Set the strike box variables
	 */ 
	public void setStrikeBox(Alliance side, int damage, float strikeForce){
		strikeBox.alliance = side;
		strikeBox.damage = damage;	
		strikeBox.strikeForce = strikeForce;	
	}
	
	/*
	 * When a state is entered to briefing, make sure we are not vanishing
	 */
	
	void GameStateBriefingEnter(){
		// Clearing isVanishing lets the next Fire proceed normally even if the bullet was
		// mid-vanish.
		isVanishing = false;
		if(useParticles){
			bulletParticles.Stop();
		}
		gameObject.SetActive(false);
	}
	
	/*
	 * When an animation ends, reset all variables
	 */ 
	
	void OnBulletAnimationEnd(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip){
		// Unhooks the callback so later clips, such as BulletFired, do not deactivate the bullet.
		animator.AnimationCompleted = null;			
		isVanishing = false;
		if(useParticles){
			bulletParticles.Stop();
		}
		gameObject.SetActive(false);
	}
	
	/*
	 * If this strike occurs in the box's collider, check the results
	 */ 
	private void StrikeOccurred(DamageResult hit)
	{
		if(hit.didDamage)
		{
			// Without multi-damage, the first damaging hit ends the bullet.
			if(!isVanishing && !allowMultiDamage){
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				GetComponent<Rigidbody>().isKinematic = true;
				animator.AnimationCompleted = OnBulletAnimationEnd;
				animator.Play("BulletVanish");
				isVanishing = true;
				strikeBoxObject.SetActive(false);
			}
			
			// Reached only with multi-damage on. For example, a hitCount of 3 vanishes the bullet
			// on the third damaging hit.
			if(!isVanishing && allowMultiDamage && useHitCount){
				hitCount--;
				if(hitCount <= 0){
					GetComponent<Rigidbody>().velocity = Vector3.zero;
					GetComponent<Rigidbody>().isKinematic = true;
					animator.AnimationCompleted = OnBulletAnimationEnd;
					animator.Play("BulletVanish");
					isVanishing = true;
					strikeBoxObject.SetActive(false);
				}
			}
		
			// The sound and the report to the shooter still happen when the hit that ended the
			// bullet was the damaging one.
			if(hitSound){
				MessageSystem.Broadcast<AudioClip,Vector3,float>("PlaySoundFrom",hitSound,transform.position,1f);
			} 
			
			if(shooter != null){
				shooter.SendMessage("StrikeOccurred",hit);	
			}
		}
	}
}
