/*
 * Gray cop enemy: an EntityBase with a gun on a child joint, run by a state machine that holds an
 * action state (idle, aggressive, flee or coughing) and a global state. Update steps the machine
 * only once per aiTick, but turns the gun and counts down the attack cooldown every frame. States
 * request gun angles through RotateGun and attacks through Attack, and the GreyWindup clip's
 * completion calls Shoot. The AI stays off until OnBecameVisible installs idle and global;
 * ReactVisibility and death clear them again.
 */
using UnityEngine;

public class EnemyGrayCop : EntityBase {
	internal StateMachine<EnemyGrayCop> stateMachine;
	
	// FOR DEBUGGING
	internal	bool enemyIgnore = false;
	
	//CENTRAL TICK
	public		float aiTick = 0.1f;
	/// <summary>
	/// Real seconds since the last AI tick; the states add aiTick per tick instead of deltaTime.
	/// </summary>
	private		float aiTickTimer = 0f;
	

	
	public tk2dSpriteAnimator animator;
	
	/// <summary>
	/// Parent of gunSprite, found in Awake; RotateGun turns this joint, not the sprite.
	/// </summary>
	internal		Transform gunJoint;

	public 		tk2dSpriteAnimator gunSprite;
	
	internal VisibilityTrigger visibilityTrigger;
	
	public float coughingDelay = 4f;
	/// <summary>
	/// Inspector value of coughingDelay, kept as the cough length because coughingDelay itself is
	/// reused as the random gap between coughs.
	/// </summary>
	internal float coughingDelayStored;
	internal float coughTimer = 0f;
	
	public float idleDelay = 3f;
	internal float idleTimer = 0f;


	public		float canAttackDelay = 3f;
	private		float canAttackTimer = 0f;
	
	internal Vector3 direction = new Vector3(1f, 0f, 0f);
	internal Vector3 lastDirection = new Vector3(1f, 0f, 0f); //doubt if this is usefull
	
	internal CharacterMotor3 characterMotor;

	public float losDistance = 4f; //2f for test
	internal float sqrLosDistance;
	
	internal GameObject target;
	internal float targetFadeTimer = 0f;
	internal float targetFadeDelay = 1f;
	internal bool isTargetFading = false;

	internal bool isAttacking = false;
	internal bool useLocal = false; // determines wich rotation to adjust at start, use pointing up then facing front mostly
	/// <summary>
	/// False after a shot until canAttackDelay seconds pass in Update; in the meantime idle picks
	/// flee instead of aggressive.
	/// </summary>
	internal bool canAttack  = true;


	internal float outOfSightDelay = 10f; 
	internal float outOfSightTimer =  0f;
	
	private float targetAngle; // rotation stored as a vector here because gunJoint.rotation or z always returned <0 convert it up here
	internal	float TargetAngle{
		get{
			return targetAngle;
		}
		// Adds or subtracts 360 once, so -135 gives 225 and 370 gives 10.
		set{
			if(value < 0f){
				targetAngle = value + 360f;
			} else if (value >= 360f){
				targetAngle = value - 360f;
			} else {
				targetAngle = value;
			}
		}
	}
	internal float Direction{
		get{
			return direction.x;
		}
		set {
			direction.x = value;
		}
	}

	//gun stuff
	public GameObject bulletPrefab;
	private GameObjectPoolHandle bulletPool;
	private bool isRotating = true;
	public float gunSpeed = 1f;
	
	//sound stuff
	internal AudioSource audioSourceSounds;
	public	AudioClip deathSound;
	public	AudioClip coughSound;
	public	AudioClip fleeSound;
	public	AudioClip shootSound;
	
	internal tk2dTextMesh debugTextbox; // DEBUGZONE
	public bool debugOn;
	
	private GameObject hat;


	protected override void Awake(){
		base.Awake();
		
		stateMachine = new StateMachine<EnemyGrayCop>(this);
		
		debugTextbox = transform.FindChild("DebugTextbox").GetComponent<tk2dTextMesh>(); // DEBUGZONE
		debugTextbox.text = "H: " + Health;
		debugTextbox.gameObject.SetActive(false);
		MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", HandleDebugData);
		
		useInvincibility = true;
		alliance = Alliance.EVIL;
		
		characterMotor = GetComponent<CharacterMotor3>();
		
		aia = transform.FindChild("HurtBox").GetComponent<HurtBox>(); // all squidy-alien behaviours need to call this
		aia.hurtEvent += ProcessDamage;
		audioSourceSounds = GetComponent<AudioSource>();
		
		sqrLosDistance = losDistance * losDistance;
		
		if(gunSprite!= null){
			gunJoint = gunSprite.transform.parent;
		}
		
		if(bulletPrefab){
			bulletPool = GameObjectPool.SetUpPool(bulletPrefab);
		}
		
		//clopy rnadom time
		coughingDelayStored = coughingDelay;
		// The first cough comes 8 to 15 ticked seconds after the global state starts counting.
		coughingDelay = Random.Range(8f, 15f);
		
		hat = transform.FindChild("Sprite/hat/CopHat").gameObject;
		// Physics and motor start off and no state is set, so the cop does nothing until
		// OnBecameVisible turns them on.
		GetComponent<Rigidbody>().isKinematic = true;
		characterMotor.enabled = false;
		
		visibilityTrigger = GetComponentInChildren<VisibilityTrigger>();
		
		visibilityTrigger.OnVisible += OnBecameVisible;
		visibilityTrigger.OnInvisible += OnBecameInvisible;

	}
	
	void Start() {
		MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, true, true);
		
		// Every animation event on the body animator plays the cough sound, because the handler
		// ignores which clip or frame raised it.
		animator.AnimationEventTriggered = GrayAlienCoughSound;
		animator.AnimationCompleted = AnimationCompleted;
	}
	
	//darn this if() stuff run all thime at update
	private void debugs(){
		if(debugOn){
			Debug.DrawLine(transform.position, transform.position 
			               + new Vector3(Mathf.Cos(gunJoint.localRotation.eulerAngles.z), Mathf.Sin(gunJoint.transform.localRotation.eulerAngles.z)), Color.green);
			Debug.DrawLine(transform.position, transform.position
			               + new Vector3(Mathf.Cos(TargetAngle), Mathf.Sin(TargetAngle)), Color.red);
		}
	}


	protected override void Update(){
		base.Update();

		if(!IsDead){
			//AI central
			if (aiTickTimer > aiTick){
				aiTickTimer = 0f;
				stateMachine.Update();
			}
			aiTickTimer += Time.deltaTime;
		
			#region gunStuff
			// GUN STUFF
			DoGunRotation();

			if(!canAttack){
				canAttackTimer += Time.deltaTime;
				if(canAttackTimer > canAttackDelay){
					canAttackTimer = 0f;
					canAttack = true;
				}
			}
			#endregion
		} else {
			if(!characterMotor.OnGround){
				animator.Play("GreyDeadAir");
				// A dead cop spins a full turn per second while airborne, in the opposite sense to
				// the gray alien, then settles on the ground clip once the air clip stops or
				// reaches frame 3.
				animator.transform.Rotate(0f, 0f, direction.x * 360f * Time.deltaTime);
			} else if (!animator.IsPlaying("GreyDeadAir") || animator.CurrentFrame >= 3){
				animator.Play("GreyDeadGround");
				animator.transform.localRotation = Quaternion.identity;
			}
		}
		//use debug bool to draw little lines for debugging
		debugs ();
	}
	
	// DEBUGZONE // maybe somthing else here
	private void HandleDebugData(DebugSettingsData dData){
		debugTextbox.gameObject.SetActive(dData.visibleEnemyHealth);
		immortality = dData.invincibleEnemies;
		enemyIgnore = dData.enemyIgnore;
	}

	#region gunStuff
	// GUN

	internal void RotateGun(float targetAngle, bool useLocal){
		this.useLocal = useLocal;
		TargetAngle = targetAngle;
		isRotating = true;
	}
	private void DoGunRotation(){
		if(isRotating){
			if(useLocal){
				// LerpAngle with t = gunSpeed * deltaTime closes a share of the remaining gap each
				// frame; gunSpeed 1 at 60 fps covers about 1.7%, so the gun eases toward the
				// target. Local rotation is relative to the body, world rotation to the scene.
				float a = Mathf.LerpAngle(gunJoint.transform.localRotation.eulerAngles.z, targetAngle, gunSpeed * Time.deltaTime);
				gunJoint.transform.localRotation = Quaternion.Euler(0f, 0f, a);
			} else {
				float a = Mathf.LerpAngle(gunJoint.transform.rotation.eulerAngles.z, targetAngle, gunSpeed * Time.deltaTime);
				gunJoint.transform.rotation = Quaternion.Euler(0f, 0f, a);
			}
		}
	}
	
	internal void Attack(){
		// Only marks the windup; aggressive plays GreyWindup, and the shot happens in Shoot when
		// that clip completes.
		isAttacking = true;
	}
	
	// SPECIAL CASE
	private void Shoot(){
		if(bulletPool != null){
			GameObject o = bulletPool.Generate();
			BulletBehaviour b = o.GetComponent<BulletBehaviour>();
			b.setStrikeBox(alliance, 1, 1f);
			// Bullets travel along the gun joint's world z angle, converted to radians for Cos and
			// Sin.
			Vector3 direction = new Vector3(Mathf.Cos(gunJoint.rotation.eulerAngles.z * Mathf.Deg2Rad), Mathf.Sin(gunJoint.transform.rotation.eulerAngles.z * Mathf.Deg2Rad));
			b.Fire(direction, transform.position, 5f);
			// The cooldown starts only when a bullet was spawned; with no pool, canAttack stays
			// true and aggressive can wind up again.
			canAttack = false;
		}
		isAttacking = false;
		gunSprite.Play("Fire"); 
		if(shootSound){
			audioSourceSounds.PlayOneShot(shootSound);
		}
	}
	#endregion
	

	private void AnimationCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip){ // called from via delegate functinsSet from this script here
		// Dispatches on the clip name: windup completion fires, and hurt completion returns to
		// idle. Other clips, the death ones included, do nothing.
		switch (animator.CurrentClip.name) {
			
		case "GreyWindup":
			Shoot();
			break;
			
		case "GreyHurt":
			HurtAnimationCompleted(anim, clip);
			break;
			
		default:
			break;
		}
	}
	
	public override void ProcessDamage(DamageData dData){
		base.ProcessDamage(dData);
		//DEBUGZONE
		debugTextbox.text = "H: " + Health;
	}
	
	protected override void ReactDamage(DamageData dData){
		base.ReactDamage(dData);
		if(!isDead){
			characterMotor.ControlAxis = 0f;

			// KILL CONTROLS
			characterMotor.controlJump = false;
			// Clearing the action state stops movement; the global state keeps running and the idle
			// state returns when the hurt clip ends.
			stateMachine.ChangeActionState(null);
			animator.Play("GreyHurt");

		}
	}

	private void HurtAnimationCompleted(tk2dSpriteAnimator amim, tk2dSpriteAnimationClip clip){
		stateMachine.ChangeActionState(ActionStateGrayCopIdle.GetInstance());
	}
	
	protected override void ReactDeath(DamageData dData){
		base.ReactDeath(dData);
		MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, dData);
		animator.Play("GreyDeadAir");
		characterMotor.ControlAxis = 0f;
		//stop decision stuff
		characterMotor.controlJump = false;
		stateMachine.ChangeActionState(null);
		stateMachine.ChangeGlobalState(null); //because gun center stils, want to remove global state countrol its there
		
		// The hat becomes a free rigid body under the cop's parent, fixed in Z and rotating only
		// about Z. It launches with half the body's horizontal speed and 1.3 times its vertical
		// speed; for example, a body at (2, 4) gives the hat (1, 5.2), plus a random Z spin
		// between -5 and 5.
		Rigidbody r = hat.AddComponent<Rigidbody>();
		hat.transform.parent = transform.parent;
		r.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		r.velocity = new Vector3 (GetComponent<Rigidbody>().velocity.x * 0.5f, GetComponent<Rigidbody>().velocity.y * 1.3f, 0f);
		r.angularVelocity = new Vector3(0f, 0f, Random.Range(-5f, 5f));
		hat.GetComponent<Collider>().enabled = true;
		MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", hat, true, false, true);

		// stop update gun rotation
		isRotating = false;
		gunJoint.transform.localRotation = Quaternion.Euler(0f, 0f, 315f);


		if(deathSound){
			audioSourceSounds.PlayOneShot(deathSound);
		}
	}
	
	// DISABLES COMPONENTS WHEN NOT VISIBLE TO REDUCE CPU WASTE
	protected override void OnBecameVisible(){
		base.OnBecameVisible();
		
		// Only a living cop that is active in the hierarchy gets physics, hurt box and both states
		// back.
		if(!isDead && gameObject.activeInHierarchy){
			MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, true, true);
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().WakeUp();
			characterMotor.enabled = true;
			aia.gameObject.SetActive(true);
			stateMachine.ChangeActionState(ActionStateGrayCopIdle.GetInstance());
			stateMachine.ChangeGlobalState(ActionStateGrayCopGlobal.GetInstance());
		}
	}
	
	/// <summary>
	/// Undoes OnBecameVisible and clears both states, so nothing runs off screen, coughs included.
	/// </summary>
	protected override void ReactVisibility(){
		base.ReactVisibility();
		MessageSystem.Broadcast<GameObject>("ExitGravityKeep", gameObject);
		GetComponent<Rigidbody>().isKinematic = true;
		characterMotor.enabled = false;
		stateMachine.ChangeActionState(null);
		stateMachine.ChangeGlobalState(null);//because gun center stils, want to remove global state countrol its there
		aia.gameObject.SetActive(false);
		GetComponent<Rigidbody>().Sleep();		
	}
	
	// ANIMATION CALLED FUNCTIONS
	internal void GrayAlienCoughSound(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frame){
		if(coughSound){
			audioSourceSounds.PlayOneShot(coughSound);
		}
	}
}
