/*
 * A boardable vehicle with 5 health and invincibility, two guns on rotating joints, a head sprite
 * and an eagle motor. Wings and joints rotate when ChangeRotationState or
 * InstantChangeRotationState is broadcast through the hierarchy, and isOpen decides whether input
 * may drive the guns. While the eagle is controlled and open, Update turns thrust input into
 * machine-gun fire and the steering axis into joint states. Boarding, ejecting, catching,
 * releasing and track events close or reopen the wings and stop the guns. Death explodes both
 * guns, spawns a big explosion, leaves the gravity keep and deactivates the object.
 */
using UnityEngine;
using System;

public class TheEagleBehaviour : AbstractVehicle{
	
	TheEagleMotor eagleMotor;

	[HideInInspector]
	public bool debugOpen;
	[HideInInspector]
	public bool debugClose;
	[HideInInspector]
	public bool debugNeutral;
	[HideInInspector]
	public bool debugInstantOpen;
	[HideInInspector]
	public bool debugInstantClose;

	public TheEagleGunBehaviour gunLeft;
	public TheEagleGunBehaviour gunRight;

	public AudioClip eagleScreamSound;

	public GameObject boardingSprite;
	public GameObject driverSprite;


	AudioSource audioS;

	tk2dSpriteAnimator gunLeftAnim;
	tk2dSpriteAnimator gunRightAnim;

	ParticleSystem bulletsLeft;
	ParticleSystem bulletsRight;


	tk2dSpriteAnimator muzzleLeft;
	tk2dSpriteAnimator muzzleRight;

	tk2dSpriteAnimator headAnimator;

	StateRotator jointGunLeft;
	StateRotator jointGunRight;
	StateMover headStateMover;

	public GameObject explosionPrefab;
	public GameObject bigExplosionPrefab;

	protected GameObjectPoolHandle explosionPool;
	protected GameObjectPoolHandle bigExplosionPool;

	bool isOpen;

	protected override void Awake(){
		MAX_HEALTH = 5;
		useInvincibility = true;

		// Each gun gets the eagle's Rigidbody so its bullets and shells start with the eagle's
		// velocity; the gun's parent holds the joint's StateRotator.
		if(gunLeft != null)
		{
			jointGunLeft = gunLeft.transform.parent.GetComponent<StateRotator>();
			gunLeft.eagleRigidbody = GetComponent<Rigidbody>();
		}
			if (gunRight != null)
			{
				jointGunRight = gunRight.transform.parent.GetComponent<StateRotator>();
				gunRight.eagleRigidbody = GetComponent<Rigidbody>();
			}

		headStateMover = transform.FindChild( "HeadSprite" ).gameObject.GetComponent<StateMover>();
		// When the head's StateMover finishes a move, OnHeadMoveStateEnd decides which of the
		// driver and boarding sprites stay visible.
		headStateMover.OnStateEnd += OnHeadMoveStateEnd;
		headAnimator = transform.FindChild( "HeadSprite" ).gameObject.GetComponent<tk2dSpriteAnimator>();

		aia = transform.FindChild( "HurtBox" ).GetComponent<HurtBox>();
		aia.hurtEvent += this.ProcessDamage;

		eagleMotor = gameObject.GetComponent<TheEagleMotor>();
		audioS = gameObject.AddComponent<AudioSource>();

		base.Awake();
	}

	protected override void Start(){
		base.Start();

		MessageSystem.Broadcast<GameObject,bool,bool,bool>("EnterGravityKeep", gameObject, true, true, true);

		bigExplosionPool = GameObjectPool.SetUpPool(bigExplosionPrefab);

		explosionPool = GameObjectPool.SetUpPool(explosionPrefab);

	}
	protected override void Update(){
		base.Update();
		// Each debug flag sends its broadcast once and then clears itself; only debugOpen sets
		// isOpen to true.
		if(debugOpen){
			gameObject.BroadcastMessage("ChangeRotationState", "Open");
			isOpen = true;
			debugOpen = false;
		}
		if(debugClose){
			gameObject.BroadcastMessage("ChangeRotationState", "Close");
			isOpen = false;
			debugClose = false;
		}
		if(debugNeutral){
			gameObject.BroadcastMessage("ChangeRotationState", "Neutral");
			isOpen = false;
			debugNeutral = false;
		}
		if(debugInstantOpen){
			gameObject.BroadcastMessage("InstantChangeRotationState", "OpenIdle");
			isOpen = false;
			debugInstantOpen = false;
		}
		if(debugInstantClose){
			gameObject.BroadcastMessage("InstantChangeRotationState", "Close");
			isOpen = false;
			debugInstantClose = false;
		}
		// A positive axis sets both joints to Left, a negative one to Right and zero to Open; the
		// motor, by contrast, thrusts along rightVector for a positive axis.
		if(controller != null && isOpen){
			if(eagleMotor.controlThrust){
				gunLeft.MachineGunOn();
				gunRight.MachineGunOn();
			}
			else {
				gunLeft.MachineGunOff();
				gunRight.MachineGunOff();
			}
			if(eagleMotor.controlAxis > 0f){
				TurnGunsLeft();
			}
			if(eagleMotor.controlAxis < 0f){
				TurnGunsRight();
			}
			if(eagleMotor.controlAxis == 0f){
				TurnGunsOpen();
			}
		}
	}
	void TurnGunsLeft(){
		jointGunLeft.ChangeRotationState("Left");
		jointGunRight.ChangeRotationState("Left");
	}
	void TurnGunsRight(){
		jointGunLeft.ChangeRotationState("Right");
		jointGunRight.ChangeRotationState("Right");
	}
	void TurnGunsOpen(){
		jointGunLeft.ChangeRotationState("Open");
		jointGunRight.ChangeRotationState("Open");
	}
	protected override void ResetControls(){
		eagleMotor.controlAxis = 0f;
		eagleMotor.controlThrust = false;
	}

	/// <summary>
	/// Input is cleared first, so an incapacitated eagle gets zero axis and no thrust; otherwise it
	/// copies the x axis and actions[0], so actions needs at least one entry.
	/// </summary>
	public override void UpdateControls( Vector2 controlAxis, bool[] actions ){
		if(eagleMotor != null){
			eagleMotor.controlThrust = false;
			eagleMotor.controlAxis = 0f;
			if(!isIncapacitated){
				eagleMotor.controlAxis = controlAxis.x;
				eagleMotor.controlThrust = actions[0];
			}

		}
	}
	public override void AttemptBoarding( GameObject sender ){
		base.AttemptBoarding( sender );
		// Wings open and the boarding animation starts only if the base call left a controller
		// assigned and the eagle is alive.
		if (controller != null && !isDead){
			OpenWings();
			StartBoardingAnimation();
		}
	}
	public override void Eject(){
		base.Eject();
		if (controller == null){
			gameObject.BroadcastMessage("ChangeRotationState", "Close");
			isOpen = false;
			gunLeft.MachineGunOff();
			gunRight.MachineGunOff();
			StartEjectAnimation();
		}
	}
	public override void OnInsideTRAC(){
		gameObject.BroadcastMessage("InstantChangeRotationState", "Close");
		isOpen = false;
		gunLeft.MachineGunOff();
		gunRight.MachineGunOff();
		base.OnInsideTRAC();
	}
	public override void OnOutsideTRAC(Vector3 velocity, Vector3 angularVelocity){
		base.OnOutsideTRAC(velocity, angularVelocity);
		// OpenWings runs 0.1 s later through Invoke, plays the scream if one is set and makes the
		// guns respond again.
		Invoke("OpenWings",0.1f);
	}
	public override void OnBeingCatched(){
		gunLeft.MachineGunOff();
		gunRight.MachineGunOff();
		base.OnBeingCatched();
	}
	public override void OnBeingReleased(){
	}
	public override void OnCatch(){
		gunLeft.MachineGunOff();
		gunRight.MachineGunOff();
		base.OnCatch();
	}
	public override void OnRelease(Vector3 velocity, Vector3 angularVelocity){
		base.OnRelease(velocity, angularVelocity);
		Invoke("OpenWings",0.1f);
	}
	public override void OnTrackInit(){
		gameObject.BroadcastMessage("InstantChangeRotationState", "Close");
		isOpen = false;
		gunLeft.MachineGunOff();
		gunRight.MachineGunOff();
		base.OnTrackInit();
	}

	void OpenWings(){
		if(eagleScreamSound)
		{
			audioS.PlayOneShot(eagleScreamSound, 1.0f);
		}
		gameObject.BroadcastMessage("ChangeRotationState", "Open");
		isOpen = true;
	}

	protected override void CreateExplosions(){
			// Small explosions land in a box around the eagle, x within -2.5 to 2.5, y within -1
			// to 1.5, and z offset by -1.
			float xOffset = UnityEngine.Random.Range(-2.5f, 2.5f);
			float yOffset = UnityEngine.Random.Range(-1f, 1.5f);

			GameObject explosion =  explosionPool.Generate();
			explosion.transform.position = this.transform.position+ new Vector3(xOffset, yOffset, -1f);
	}

	protected override void ReactDeath(DamageData dData){
		base.ReactDeath(dData);
		MessageSystem.Broadcast("CapsuleDestroyed");

		// The guns fly off to opposite sides with opposite spin; Explode moves each gun under the
		// eagle's parent, so the SetActive(false) below does not hide it.
		gunLeft.Explode(transform.parent, transform.right, -20f);
		gunRight.Explode(transform.parent, -transform.right, 20f);


		GameObject explosion =  bigExplosionPool.Generate();
		explosion.transform.position = this.transform.position;

		MessageSystem.Broadcast<GameObject>("ExitGravityKeep", gameObject);

		gameObject.SetActive(false);
	}

	void StartBoardingAnimation(){
		gameObject.BroadcastMessage("ChangeMovementState", "Open");

		// An already active boarding sprite has its renderer turned back on and the driver hidden;
		// an inactive one is simply activated.
		if (boardingSprite.activeSelf) {
			boardingSprite.GetComponent<Renderer>().enabled = true;
			driverSprite.GetComponent<Renderer>().enabled = false;
		} else {
			boardingSprite.SetActive(true);
		}
	}

	/// <summary>
	/// After Open, the driver shows only while the eagle is controlled; after Close, both sprites
	/// hide and a controlled eagle plays HeadOn.
	/// </summary>
	void OnHeadMoveStateEnd( string stateName ) {
		switch (stateName) {
			case "Open":
				if (Controlled) {
					driverSprite.GetComponent<Renderer>().enabled = true;
				} else {
					driverSprite.GetComponent<Renderer>().enabled = false;
				}
				boardingSprite.GetComponent<Renderer>().enabled = false;
				break;
			case "Close":
				driverSprite.GetComponent<Renderer>().enabled = false;
				boardingSprite.GetComponent<Renderer>().enabled = false;
				if (Controlled){
					headAnimator.Play("HeadOn");
				}
				break;
		}
	}

	void StartEjectAnimation(){
		gameObject.BroadcastMessage("ChangeMovementState", "Open");
		driverSprite.GetComponent<Renderer>().enabled = false;
		boardingSprite.GetComponent<Renderer>().enabled = false;

		headAnimator.Play( "HeadOff" );
	}
}
