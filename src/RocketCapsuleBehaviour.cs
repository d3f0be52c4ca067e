/*
 * Drives a spring-launched rocket capsule vehicle. Before ignition, the first action pulls the pin
 * and raises onThrow 0.2 s later; the platform answers by launching the capsule and calling
 * IgniteEngine 1.5 s after that. Once ignited, the engine alternates between thrust phases and
 * short breaks by toggling RocketMotor.controlThrust, and each frame Update drives animations,
 * sounds, flame particles and side RCS particles from that state. Steering is written to the
 * motor's controlAxis, and the motor applies thrust and rotation in FixedUpdate. Damage is ignored
 * until a controller boards, and death shuts the motor down, broadcasts CapsuleDestroyed, restores
 * gravity and deactivates the object.
 */
using UnityEngine;
using AutumnUtilities;

public class RocketCapsuleBehaviour : AbstractVehicle
{
	public float engineParticleDelay = 0.05f;

	//Engine Break
	public float minEngineBreak = 1.5f;
	public float maxEngineBreak = 3.0f;
	private RocketMotor rocketMotor;
	/// <summary>
	/// Starts true, so ProcessDamage drops every hit until AttemptBoarding clears it once a
	/// controller is assigned; nothing here sets it back to true.
	/// </summary>
	private bool isImmortal = true;

	private float engineparticleTimer;
	/// <summary>
	/// True during a thrust phase and false during an engine break; it gates flame spawning and the
	/// HighThrust animation.
	/// </summary>
	private bool thrustOn  = true;

	private AudioSource thrusterAudioSource;
	private AudioSource rcsAudioSource;
	private AudioSource mopedSource;
	internal AudioSource mopedBackfireSource;
	public float mainEngineFuelConsumption;
	public float rcsFuelConsumption;
	public AudioClip sideRocketStartSound;
	public AudioClip sideRocketSound;
	public AudioClip mainRocketSound;
	public AudioClip legsOutSound;
	public AudioClip legsInSound;
	public AudioClip damageSound;
	public AudioClip mopedStartSound;
	public AudioClip mopedDriveSound;
	public AudioClip backFireSound;
	public AudioClip mopedSlowdownSound;
	public AudioClip pinSound;
	public AudioClip springSound;
	public GameObject platform;
	public Rigidbody pin;
	public GameObject spring;
	protected tk2dSpriteAnimator driverSpriteAnimator;
	protected tk2dSpriteAnimator thrusterAnimator;
	private ParticleSystem leftRCSParticleSystem;
	private ParticleSystem rightRCSParticleSystem;
	protected GameObjectPoolHandle flamePool1;
	protected GameObjectPoolHandle explosionPool;
	protected GameObjectPoolHandle bigExplosionPool;
	/// <summary>
	/// Shared by both engine phases and reset to zero at every switch between them.
	/// </summary>
	private float engineBreakTimer;
	private bool slowDown = true;
	private bool ignited;
	private bool isThrown;
	private bool accelerating;
	public  float engineBreakDelay = 0.7f;
	/// <summary>
	/// Length of the current thrust phase: the first phase lasts 2.0 s, and later phases are
	/// redrawn between minEngineBreak and maxEngineBreak.
	/// </summary>
	private float nextEngineBreak = 2.0f;
	internal Rigidbody rigidbody;
	internal Renderer renderer;
	public System.Action onThrow;
	private Renderer[] renderersInChildren;
	/// <summary>
	/// Set all necessary references
	/// </summary>
	protected override void Awake ()
	{
		useInvincibility = true;
		MAX_HEALTH = 1;

		rigidbody = GetComponent<Rigidbody>();
		renderer = GetComponent<Renderer>();
		// Hurt events are routed through ProcessDamage, so the isImmortal gate applies to them.
		aia = transform.FindChild("HurtBox").GetComponent<HurtBox>();
		aia.hurtEvent += ProcessDamage;
			
		if(transform.FindChild("DriverSprite")){
			driverSpriteAnimator = transform.FindChild("DriverSprite").gameObject.GetComponent<tk2dSpriteAnimator>();
		}

		if(transform.FindChild("ThrusterSprite")){
			thrusterAnimator = transform.FindChild("ThrusterSprite").gameObject.GetComponent<tk2dSpriteAnimator>();
		}

		// The thruster and RCS sources loop, and their volumes are later toggled or restored by
		// the engine-break logic; all four sources fade linearly out to 12 units.
		thrusterAudioSource = gameObject.AddComponent<AudioSource>();
		thrusterAudioSource.loop = true;
		thrusterAudioSource.volume = 0.7f;
		thrusterAudioSource.clip = mainRocketSound;
		thrusterAudioSource.rolloffMode = AudioRolloffMode.Linear;
		thrusterAudioSource.spatialBlend = 1f;
		thrusterAudioSource.maxDistance = 12;

		rcsAudioSource = gameObject.AddComponent<AudioSource>();
		rcsAudioSource.loop = true;
		rcsAudioSource.volume = 0.5f;
		rcsAudioSource.clip = sideRocketSound;
		rcsAudioSource.rolloffMode = AudioRolloffMode.Linear;
		rcsAudioSource.spatialBlend = 1f;
		rcsAudioSource.maxDistance = 12;

		mopedSource = gameObject.AddComponent<AudioSource>();
		mopedSource.loop = true;
		mopedSource.spread = 180;
		mopedSource.volume = 1f;
		mopedSource.rolloffMode = AudioRolloffMode.Linear;
		mopedSource.spatialBlend = 1f;
		mopedSource.maxDistance = 12;

		mopedBackfireSource = gameObject.AddComponent<AudioSource>();
		// This non-looping source carries the one-shots: pin, backfire, start and slowdown sounds,
		// plus the spring sound the platform plays on it.
		mopedBackfireSource.clip = mopedStartSound;
		mopedBackfireSource.loop = false;
		mopedBackfireSource.playOnAwake = false;
		mopedBackfireSource.spread = 180;
		mopedBackfireSource.volume = 0.8f;
		mopedBackfireSource.rolloffMode = AudioRolloffMode.Linear;
		mopedBackfireSource.spatialBlend = 1f;
		mopedBackfireSource.maxDistance = 12;

		// Unlike the sprite children, these two RCS children must exist, since their lookups are
		// not checked for null.
		leftRCSParticleSystem = transform.FindChild("LeftRCSParticleSystem").GetComponent<ParticleSystem>();
		rightRCSParticleSystem = transform.FindChild("RightRCSParticleSystem").GetComponent<ParticleSystem>();

		rocketMotor = GetComponent<RocketMotor>();
		explosionPool = GameObjectPool.SetUpPool("Prefabs/Effects/Explosion");
		bigExplosionPool = GameObjectPool.SetUpPool("Prefabs/Effects/BigExplosion");
		flamePool1 = GameObjectPool.SetUpPool("Prefabs/Effects/Flamelet1");

		// Collected once so that ignition and boarding can move all non-Player renderers to
		// another sorting layer.
		renderersInChildren = GetComponentsInChildren<Renderer>();

		base.Awake ();
	}
	/// <summary>
	/// Use this for initialization.
	/// </summary>
	protected override void Start ()
	{
		base.Start ();
		//set gravity 
		MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, false, false);
	}
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update ()
	{
		base.Update ();
		// Engine status runs first so that the animation, sound and particle steps in the same
		// frame see the current thrustOn.
		UpdateEngineStatus ();
		UpdateAnimations ();
		UpdateSound ();
		UpdateMainThrusterParticles ();
		UpdateRCSParticles ();
	}
	/// <summary>
	/// Updates the engine status.
	/// </summary>
	private void UpdateEngineStatus(){
		// Example with the defaults: thrust runs 2.0 s, is cut for engineBreakDelay 0.7 s, then
		// runs for a random 1.5 to 3.0 s before the next cut.
		if (ignited) {
			if(thrustOn){
				engineBreakTimer += Time.deltaTime;
				if(engineBreakTimer > nextEngineBreak){
					engineBreakTimer = 0;
					thrustOn = false;
					// The thruster is muted rather than stopped; the volume returns to the same
					// 0.7 set in Awake when thrust resumes.
					thrusterAudioSource.volume = 0f;
					rocketMotor.controlThrust = false;
					if(backFireSound){
						mopedBackfireSource.PlayOneShot(backFireSound);
					}
				}
			}else{
				engineBreakTimer += Time.deltaTime;
				if(engineBreakTimer > engineBreakDelay){
					engineBreakTimer = 0;
					thrustOn = true;
					rocketMotor.controlThrust = true;
					nextEngineBreak = Random.Range(minEngineBreak, maxEngineBreak);
					thrusterAudioSource.volume = 0.7f;
				}
			}
		}
	}
	/// <summary>
	/// Resets the controls.
	/// </summary>
	protected override void ResetControls(){
		rocketMotor.controlAxis = 0.0f;
		rocketMotor.controlThrust = false;
	}
	/// <summary>
	/// Updates the controls.
	/// </summary>
	/// <param name="controlAxis">Control axis.</param>
	/// <param name="actions">Actions.</param>
	public override void UpdateControls (Vector2 controlAxis, bool[] actions)
	{
		// Cleared on every call, so the capsule can only turn in the branches below; before the
		// throw it cannot turn at all.
		rocketMotor.controlAxis = 0.0f;
		if(!ignited){
			if(!isThrown){
				// The first action launches the pin with an impulse along the capsule's right
				// axis. isThrown makes this a one-time trigger, and ThrowCapsule fires 0.2 s
				// later.
				if(actions[0]){
					isThrown = true;
					pin.isKinematic = false;
					pin.AddForce(transform.right*5.0f, ForceMode.Impulse);
					MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", pin.gameObject, true, false, true);
					Invoke("ThrowCapsule", 0.2f);
					if(pinSound){
						mopedBackfireSource.PlayOneShot(pinSound);
					}
				}
			}else{
				// Between the throw and ignition, steering is always allowed; after ignition it is
				// blocked while incapacitated.
				rocketMotor.controlAxis = controlAxis.x;
			}
		}else{
			if(!isIncapacitated){
				rocketMotor.controlAxis = controlAxis.x;
			}
		}
	}
	/// <summary>
	/// Reached through the platform's Invoke 1.5 s after the throw; from then on UpdateEngineStatus
	/// starts cycling the breaks.
	/// </summary>
	public void IgniteEngine(){
		ignited = true;
		thrustOn = true;
		rocketMotor.controlThrust = true;
		Renderer[] render = GetComponents<Renderer> ();
		foreach (Renderer ren in renderersInChildren) {
			if(ren.tag != "Player"){
				ren.sortingLayerName = "CurrentVehicle";
			}
		}
	}
	private void ThrowCapsule(){
		if (onThrow != null) {
			onThrow ();
		}
	}
	public override void ProcessDamage (DamageData dData)
	{
		if (!isImmortal)
			base.ProcessDamage (dData);
	}
	protected override void ReactDamage(DamageData dData){
		//cut rcs and main engine when damaged
		rocketMotor.ForceShutDown();
		base.ReactDamage (dData);
		
		if (damageSound != null) {
			// Plays on the first AudioSource found on the object.
			GetComponent<AudioSource>().PlayOneShot(damageSound);
		}
	}
	
	protected override void CreateExplosions(){
		// Each small explosion lands within ±1 unit of the capsule in x and y, offset -1 in z.
		float x = Random.Range(-1f,1f);
		float y = Random.Range(-1f,1f);
		GameObject explosion = explosionPool.Generate();
		explosion.transform.position = transform.position + new Vector3(x, y, -1);
	}
	
	protected override void ReactDeath(DamageData dData){
		rocketMotor.ForceShutDown();
		base.ReactDeath(dData);
		// Deactivation comes last, so the broadcasts and the pooled big explosion happen first.
		MessageSystem.Broadcast("CapsuleDestroyed");
		GameObject bigExplosion = bigExplosionPool.Generate();
		bigExplosion.transform.position = transform.position;
		//set back normal gravity
		MessageSystem.Broadcast<GameObject>("ExitGravityKeep", gameObject);
		gameObject.SetActive(false);
	}
	
	private void UpdateMainThrusterParticles(){
		// During a break the spawn timer pauses as well.
		if(!thrustOn)return;
		engineparticleTimer += Time.deltaTime;
		// The timer resets to zero instead of carrying the excess, so at most one batch spawns per
		// frame; with 0.05 s that is three flames about 20 times a second.
		if(engineparticleTimer >= engineParticleDelay){
			engineparticleTimer = 0f;
			if(rocketMotor.ThrustToggle){
				GameObject flame = flamePool1.Generate();
				// One flame spawns 1.5 units below the centre and two spawn 1.25 below at ±0.1
				// sideways. Each moves at the capsule's velocity plus 8 units/s along local down
				// and takes the capsule's alliance for its StrikeBox.
				flame.transform.position = transform.position + transform.up*(-1.5f) + transform.forward;
				flame.GetComponent<Rigidbody>().velocity = rigidbody.velocity + transform.up*(-8.0f);
				flame.transform.GetChild(0).GetComponent<StrikeBox>().alliance = alliance;

				flame = flamePool1.Generate();
				flame.transform.position = transform.position + transform.up*(-1.25f) + transform.right * 0.1f + transform.forward;
				flame.GetComponent<Rigidbody>().velocity = rigidbody.velocity + transform.up*(-8.0f);
				flame.transform.GetChild(0).GetComponent<StrikeBox>().alliance = alliance;

				flame = flamePool1.Generate();
				flame.transform.position = transform.position + transform.up*(-1.25f) + transform.right * -0.1f + transform.forward;
				flame.GetComponent<Rigidbody>().velocity = rigidbody.velocity + transform.up*(-8.0f);
				flame.transform.GetChild(0).GetComponent<StrikeBox>().alliance = alliance;
			}
		}
	}
	
	protected virtual void UpdateAnimations(){
		//animates driver figure when active, thruster flames when accelerating
		if(driverSpriteAnimator){
			if(Controlled){
				driverSpriteAnimator.GetComponent<Renderer>().enabled = true;
			}else{
				driverSpriteAnimator.GetComponent<Renderer>().enabled = false;
			}
		}
		if(thrusterAnimator){
			if(rocketMotor.ThrustToggle && thrustOn){
				thrusterAnimator.Play("HighThrust");
			}else{
				thrusterAnimator.Play ("Idle");
			}
		}
	}
	
	private void UpdateSound(){
		//plays sound when accelerating
		if(rocketMotor.ThrustToggle){
			if(mainRocketSound && !thrusterAudioSource.isPlaying){
				thrusterAudioSource.Play ();
			}
			if(mopedDriveSound){
				mopedSource.clip = mopedDriveSound;
				float speed = rigidbody.velocity.magnitude;
				// Pitch follows speed/10 clamped to 0.9–2: speed 5 gives 0.9, 15 gives 1.5 and 25
				// gives 2.
				mopedSource.pitch = Mathf.Clamp(speed/10f, 0.9f, 2f);
				if(!mopedSource.isPlaying){
					mopedSource.Play();
				}
				if(mopedStartSound){
					// The start sound fires below speed 1, at most once per 1 s window. slowDown
					// works as a latch: it clears above speed 3, so the slowdown sound plays once
					// per drop below 3, and not at all before the first time 3 is exceeded.
					if(speed < 1 && !accelerating){
						accelerating = true;
						mopedBackfireSource.clip = mopedStartSound;
						mopedBackfireSource.PlayOneShot(mopedStartSound);
						Invoke("ResetAccelerating", 1f);
					}else if(speed < 3 && !slowDown){
						slowDown = true;
						if(mopedSlowdownSound){
							mopedBackfireSource.PlayOneShot(mopedSlowdownSound);
						}
					}else if(slowDown && speed > 3){
						slowDown = false;
					}
				}
			}
		}else{
			if(thrusterAudioSource.isPlaying){
				thrusterAudioSource.Stop ();
			}
		}

		//plays sound when side RCLs are active
		if(rocketMotor.controlAxis != 0.0f){
			if(sideRocketSound && !rcsAudioSource.isPlaying){
				rcsAudioSource.Play ();
			}
			if(sideRocketStartSound){
				// UpdateSound runs before UpdateRCSParticles, so on the first frame of a turn the
				// matching particle system is not yet playing and the start sound fires once; a
				// positive axis pairs with the left system.
				if(rocketMotor.controlAxis > 0.0f && !leftRCSParticleSystem.isPlaying){
					rcsAudioSource.PlayOneShot(sideRocketStartSound);
				}
				if(rocketMotor.controlAxis < 0.0f && !rightRCSParticleSystem.isPlaying){
					rcsAudioSource.PlayOneShot(sideRocketStartSound);
				}
			}
		}else{
			if(rcsAudioSource.isPlaying){
				rcsAudioSource.Stop ();
			}
		}
	}
	private void ResetAccelerating(){
		accelerating = false;
	}
	private void UpdateRCSParticles(){
		//show particles when rcl is firing in respective direction
		if(rocketMotor.enabled){
			if(rocketMotor.controlAxis > 0.0f){
				if(!leftRCSParticleSystem.isPlaying){
					leftRCSParticleSystem.Play ();
				}
			}else{
				if(!leftRCSParticleSystem.isStopped){
					leftRCSParticleSystem.Stop();
				}
			}

			if(rocketMotor.controlAxis < 0.0f){
				if(!rightRCSParticleSystem.isPlaying){
					rightRCSParticleSystem.Play ();
				}
			}else{
				if(!rightRCSParticleSystem.isStopped){
					rightRCSParticleSystem.Stop();
				}
			}
		}
	}
	public override void AttemptBoarding(GameObject sender){
		base.AttemptBoarding(sender);
		// Only a successful boarding (controller set) makes the capsule vulnerable and moves its
		// renderers to the Vehicles layer.
		if(controller != null){
			isImmortal = false;
		}
		if(controller != null){
			foreach (Renderer ren in renderersInChildren) {
				if(ren.tag != "Player"){
					ren.sortingLayerName = "Vehicles";
				}
			}
		}
	}
	public override void Eject ()
	{
		base.Eject ();
		// After a full eject, only the landing gear renderer assigned by the platform changes
		// layer.
		if (controller == null) {
			platform.GetComponent<Renderer>().sortingLayerName = "Vehicles";
		}
	}
	/// <summary>
	/// Sets the max health.
	/// </summary>
	/// <param name="maxHealth">Max health.</param>
	public void SetMaxHealth(int maxHealth){
		// Both max-health fields are set and health is refilled; the platform calls this with the
		// booster's health value.
		MAX_HEALTH = maxHealth;
		MaxHealt = maxHealth;
		Health = MaxHealt;
	}
}
