/*
 * Gray alien enemy: an EntityBase whose behaviour runs through a state machine updated every
 * frame, entering idle here and reaching coughing from idle. Awake wires up the hurt box,
 * visibility trigger and debug listener, then enters idle. Damage clears the state for a hurt clip
 * whose completion restores idle, and death clears it for good. Visibility changes switch physics,
 * motor, hurt box and AI on and off together.
 */
using UnityEngine;

public class EnemyGrayAlien : EntityBase {
	internal StateMachine<EnemyGrayAlien> stateMachine;

	// FOR DEBUGGING
	internal bool enemyIgnore = false;

	internal float sightCheckDelay = 0.25f;
	internal float sightCheckTimer = 0f;

	internal tk2dSpriteAnimator animator;

	public float toCoughDelay = 5f;
	internal float coughTimer = 0f;

	public float coughingDelay = 4f;

	public float decisionDelay = 3f;
	internal float decisionTimer = 0f;

	/// <summary>
	/// Only x is used, as the facing sign (1 or -1) that flips the sprite and sets the direction of
	/// the death spin.
	/// </summary>
	internal Vector3 direction = new Vector3(1f, 0f, 0f);

	internal CharacterMotor3 characterMotor;
	internal VisibilityTrigger visibilityTrigger;

	public float losDistance = 4f; //1.5f for test gets squared anyway
	/// <summary>
	/// Set once in Awake from losDistance so range checks compare squared lengths; for example, 4
	/// gives 16, and later changes to losDistance have no effect.
	/// </summary>
	internal float sqrLosDistance;

	internal GameObject target;
	internal float targetFadeTimer = 0f;
	internal float targetFadeDelay = 1f;
	internal bool isTargetFading = false;

	/// <summary>
	/// Set by the idle state on spotting the target and cleared by its decision timer or when
	/// leaving the state; it selects the flee clip.
	/// </summary>
	internal bool isFleeing = false;

	internal AudioSource audioSourceSounds;

	public AudioClip deathSound;
	public AudioClip coughSound;
	public AudioClip fleeSound;
	
	internal tk2dTextMesh debugTextbox; // DEBUGZONE

	protected override void Awake(){
		base.Awake();
		stateMachine = new StateMachine<EnemyGrayAlien>(this);
		animator = gameObject.GetComponentInChildren<tk2dSpriteAnimator>();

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
		visibilityTrigger = GetComponentInChildren<VisibilityTrigger>();

		visibilityTrigger.OnVisible += OnBecameVisible;
		visibilityTrigger.OnInvisible += OnBecameInvisible;

		sqrLosDistance = losDistance * losDistance;
		stateMachine.ChangeActionState(ActionStateGrayAlienIdle.GetInstance());
	}
	
	void Start() {
		MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, true, true);
	}
	
	protected override void Update(){
		base.Update();
		stateMachine.Update();
		if (isDead){
			// After death the body spins a full turn per second while airborne, with direction
			// setting the sense. It switches to the ground clip and resets the spin once the air
			// clip has stopped or reached frame 3.
			if(!characterMotor.OnGround){
				animator.Play("GreyDeadAir");
				animator.transform.Rotate(0f, 0f, -direction.x * 360f * Time.deltaTime);
			} else if (!animator.IsPlaying("GreyDeadAir") || animator.CurrentFrame >= 3){
				animator.Play("GreyDeadGround");
				animator.transform.localRotation = Quaternion.identity;
			}
		}
	}

	// DEBUGZONE // maybe somthing else here
	private void HandleDebugData(DebugSettingsData dData){
		debugTextbox.gameObject.SetActive(dData.visibleEnemyHealth);
		immortality = dData.invincibleEnemies;
		enemyIgnore = dData.enemyIgnore;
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
			characterMotor.controlJump = false;
			// Clearing the state stops AI input while hurt; the idle state returns when the clip ends.
			stateMachine.ChangeActionState(null);
			animator.Play("GreyHurt");
			animator.AnimationCompleted = HurtAnimationCompleted;
		}
	}
	
	private void HurtAnimationCompleted(tk2dSpriteAnimator amim, tk2dSpriteAnimationClip clip){
		// Unhooks itself before restoring idle, so later clips do not call it again.
		animator.AnimationCompleted = null;
		stateMachine.ChangeActionState(ActionStateGrayAlienIdle.GetInstance());
	}
	
	protected override void ReactDeath(DamageData dData){
		base.ReactDeath(dData);
		MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, dData);
		// Unhooking first stops a pending hurt callback from restoring idle when the death clip
		// ends.
		animator.AnimationCompleted = null;
		animator.Play("GreyDeadAir");
		characterMotor.ControlAxis = 0f;
		characterMotor.controlJump = false;
		stateMachine.ChangeActionState(null);
		if(deathSound){
			audioSourceSounds.PlayOneShot(deathSound);
		}
	}
	
	// DISABLES COMPONENTS WHEN NOT VISIBLE TO REDUCE CPU WASTE
	protected override void OnBecameVisible(){
		base.OnBecameVisible();
		// Only a living alien that is active in the hierarchy is reactivated.
		if(!isDead && gameObject.activeInHierarchy){
			MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, true, true);
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().WakeUp();
			characterMotor.enabled = true;
			stateMachine.ChangeActionState(ActionStateGrayAlienIdle.GetInstance());
			aia.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Undoes what OnBecameVisible turns on: leaves gravity keep, makes the body kinematic and
	/// sleeping, disables the motor and hurt box, and clears the state.
	/// </summary>
	protected override void ReactVisibility(){
		base.ReactVisibility();
		MessageSystem.Broadcast<GameObject>("ExitGravityKeep", gameObject);
		GetComponent<Rigidbody>().isKinematic = true;
		characterMotor.enabled = false;
		stateMachine.ChangeActionState(null);
		aia.gameObject.SetActive(false);
		GetComponent<Rigidbody>().Sleep();		
	}

	// ANIMATION CALLED FUNCTIONS
	internal void GrayAlienCoughSound(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frame){
		if(coughSound){
			audioSourceSounds.PlayOneShot(coughSound);
		}
	}

	/// <summary>
	/// Called from the idle state's update; the flee clip replaces the walk clip whenever isFleeing
	/// is set and the alien is moving on the ground.
	/// </summary>
	public void UpdateAnimations(){
		if(characterMotor.OnGround){
			if(characterMotor.controlAxis < 0 || characterMotor.controlAxis > 0){
				if(isFleeing){
					animator.Play("GreyFlee");
				} else {
					animator.Play("GreyMove");
				}
			} else {
				animator.Play("GreyIdle");
			}
		} else if(characterMotor.controlJump){
			animator.Play("GreyJump");
		} else {
			animator.Play("GreyFall");
		}
		if(direction.x < 0){
			animator.Sprite.FlipX = true;
		} else {
			animator.Sprite.FlipX = false;
		}
	}
}
