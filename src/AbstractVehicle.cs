/*
 * Base behaviour for a drivable vehicle entity. Boarding and ejecting set or clear the controller,
 * copy the boarder's alliance, toggle the TRAC lock and move renderers between sorting layers.
 * Collisions and incoming DamageData either lower health or, for EMP, stun the vehicle. A kill
 * starts an exploding phase in Update that spawns pooled explosions until ReactDeath releases the
 * junk pieces. Awake wires message listeners and TRACHandle events, so a TRACHandle component is
 * expected on the same object. TRAC and catch callbacks freeze or unfreeze the non-Player
 * rigidbodies under the vehicle, and subclasses supply ResetControls and UpdateControls.
 */
using UnityEngine;

public abstract class AbstractVehicle : EntityBase {
	public const float MAX_FUEL = 1000f;

	public float fuel;

	protected GameObject controller;
	internal bool playerOnboard;

	/// <summary>
	/// Copied into MaxHealt in Awake and sent with the current health to the HUD after each damage
	/// message while the player is aboard.
	/// </summary>
	internal int MAX_HEALTH = 5;

	/// <summary>
	/// Relative collision speed that must be exceeded before an impact hurts; also the divisor of
	/// the impact damage formula.
	/// </summary>
	public float impactResistance = 4f;

	/// <summary>
	/// Counts only while exploding; once it passes destructionDelay the vehicle is finished off
	/// with ReactDeath.
	/// </summary>
	float destructionTimer;
	float destructionDelay = 3f;

	public bool exploding;
	/// <summary>
	/// One explosion is spawned each time this reaches explosionDelay, after which it restarts from
	/// zero.
	/// </summary>
	protected float explosionTimer;
	protected float explosionDelay = 0.2f;

	protected bool isIncapacitated;
	float incapacitatedTimer;
	/// <summary>
	/// Overwritten by the damage value of each EMP hit, so a stun lasts as many seconds as that
	/// damage.
	/// </summary>
	float incapacitatedDelay = 1f;

	public float RightUpForce = 1f;

	/// <summary>
	/// Chooses the upright direction in RightUpImpulse; set as soon as any SendGravity message
	/// arrives.
	/// </summary>
	protected bool isWorldRound;

	//Pool for effect prefabs
	GameObjectPoolHandle explPool;

	protected GameObject electricEffect;

	//TRAC-Handle
	protected TRACHandle tracHandle;

	public AudioClip ejectSound;
	public AudioClip boardingSound;
	protected AudioSource boardAudioSource;

	public GameObject junkParent;

	protected bool _doorsLocked;
	public bool DoorsLocked {
		get { return _doorsLocked; }
	}

	public void LockDoors() {
		_doorsLocked = true;
	}
	public void UnlockDoors() {
		_doorsLocked = false;
	}

	public bool Controlled {
		// True from a successful AttemptBoarding until Eject clears the controller.
		get { return controller != null ? true : false; }
	}

	protected override void Awake () {
		base.Awake();
		MaxHealt = MAX_HEALTH;
		MessageSystem.AddListener<float> ("SendGravity", SendGravity);		
		MessageSystem.AddListener<DebugSettingsData> ("MSGDebugSettings", HandleDebugData);

		// The electric effect child is optional and stays hidden until the vehicle is stunned.
		if(transform.FindChild("ElectricEffect") != null)
		{
			electricEffect = transform.FindChild("ElectricEffect").gameObject;
			electricEffect.SetActive(false);
		}

		//TRAC-Handle
		tracHandle = gameObject.GetComponent<TRACHandle>();
		tracHandle.OnInsideTRAC += OnInsideTRAC;
		tracHandle.OnOutsideTRAC += OnOutsideTRAC;
		tracHandle.OnBeingCatched += OnBeingCatched;
		tracHandle.OnBeingReleased += OnBeingReleased;
		boardAudioSource = gameObject.AddComponent<AudioSource>();
		boardAudioSource.loop = false;
		boardAudioSource.volume = 0.7f;
		boardAudioSource.playOnAwake = false;
		boardAudioSource.clip = ejectSound;
	}

	protected virtual void Start() {
		MessageSystem.Broadcast ("AskGravity");
		explPool = GameObjectPool.SetUpPool("Prefabs/Effects/Explosion");
		MessageSystem.Broadcast("GetDebugSettings");
	}

	protected override void Update () {
		base.Update();


		// With the default delays, an explosion spawns roughly every 0.2 seconds, and the vehicle
		// dies once destructionTimer passes 3 seconds.
		if(exploding) {	
			if(explosionTimer < explosionDelay) {
				explosionTimer += Time.deltaTime;
			}
			else {
				explosionTimer = 0;	
				CreateExplosions();
			}
			
			if(destructionTimer > destructionDelay) {
				// The controller is told before ReactDeath runs, and exploding is cleared so the
				// death happens only once.
				if(controller != null) {
					controller.SendMessage("VehicleDestroyed", SendMessageOptions.DontRequireReceiver);
				}
				exploding = false;
				ReactDeath(new DamageData());
			}
			destructionTimer += Time.deltaTime;
		}

		//Incapacitaitng condition
		if(isIncapacitated) {
			incapacitatedTimer += Time.deltaTime;
			// The stun ends after incapacitatedDelay seconds; the electric effect is shown only
			// for that time.
			if(incapacitatedTimer >= incapacitatedDelay) {
				isIncapacitated = false;
				incapacitatedTimer = 0;
			}
			if(electricEffect != null && !electricEffect.activeSelf) {
				electricEffect.SetActive(true);
			}
		}
		else {
			if(electricEffect != null && electricEffect.activeSelf) {
				electricEffect.SetActive(false);
			}
		}
	}

	public virtual void AttemptBoarding(GameObject sender) {

		// Boarding is ignored while another controller holds the vehicle or once it is dead.
		// DoorsLocked is not checked here.
		if(controller == null && !isDead) {
			controller = sender;
			MessageSystem.Broadcast("BoardingOk", gameObject, sender, this);
			//Set vehicle alliance to player's alliance
			EntityBase eBase = sender.GetComponent<EntityBase>();
			// The sender must carry an EntityBase, because its alliance is read without a null
			// check.
			alliance = eBase.Alliance;
			//TRAC-Handle
			tracHandle.locked = false;
			if(boardAudioSource != null) {
				if(boardingSound != null) {
					boardAudioSource.clip = boardingSound;
					boardAudioSource.Play();
				}
				gameObject.SendMessage("StopRadio", SendMessageOptions.DontRequireReceiver);
			}
			Renderer[] renderers = GetComponentsInChildren<Renderer>();

			foreach(Renderer rend in renderers) {
				// Player-tagged renderers keep their own layer, so the pilot is not resorted with
				// the vehicle.
				if(rend.tag != "Player")
				{
				rend.sortingLayerName = "CurrentVehicle";
				}
			}
		}
	}

	public virtual void Eject() {
		// Only an occupied vehicle is reset and relocked; the music broadcast and StartRadio below
		// run even when nobody was aboard.
		if(controller != null) {
			
			controller = null;
			ResetControls();

			//TRAC-Handle
			tracHandle.locked = true;
			if(boardAudioSource != null && ejectSound != null) {
				boardAudioSource.clip = ejectSound;
				boardAudioSource.Play();
			}

			Renderer[] renderers = GetComponentsInChildren<Renderer>();

			foreach(Renderer rend in renderers) {
			if(rend.tag != "Player")
				{
				rend.sortingLayerName = "Vehicles";
				}
			}
		}

		MessageSystem.Broadcast("PlayActionMusic");

		//Start Radio on Ejecting
		gameObject.SendMessage("StartRadio", SendMessageOptions.DontRequireReceiver);
	}

	protected abstract void ResetControls();

	public abstract void UpdateControls(Vector2 controlAxis, bool[] actions);

	public virtual void OnCollisionEnter(Collision collision) {
		HandleCollision(collision);
	}

	//When hitting the ground
	void HandleCollision(Collision collision) {
		// Example with impactResistance 4: at speed 13, damage is 1 + floor(13/12) = 2; at speed
		// 5, damage is 1. The damage goes through aia.hurtEvent and is skipped when aia is null.
		if(collision.relativeVelocity.magnitude > impactResistance && !isDead) {
			int strikeDamage = 1 + (int)Mathf.Floor(collision.relativeVelocity.magnitude / (impactResistance*3f));
			if(aia != null) {
				aia.hurtEvent(new DamageData(collision.gameObject, Alliance.NEUTRAL, strikeDamage, 0));
			}
		}
	}

	public override void ProcessDamage (DamageData dData)
	{
		//Set Player-Vehicle straight on player's collide with it
		if(dData.col.tag == "Player" && dData.alliance == alliance) {
			// A friendly Player collision rights the vehicle before any immortality check, so even
			// invincible vehicles are straightened.
			RightUpImpulse();
		}

		if(!immortality && !invincible) {
			//Check wether on Friendly Entity
			if(dData.alliance != alliance || dData.alliance == Alliance.NEUTRAL) {
				//Call EntityBases Method when enemies are hit
				if(!isDead) {

					bool success = false;

					// damageFlags is a bitmask of the damage types this vehicle reacts to; other
					// types only report a failed strike.
					if((damageFlags & dData.damageType) != 0) {

						//Play music again if in combat
						MessageSystem.Broadcast("PlayActionMusic");


						success = true;
						//Check if incapacitating
						if((dData.damageType & DamageType.EMP) == DamageType.EMP) {
							// EMP stuns instead of costing health, and its damage value becomes
							// the stun length in seconds.
							isIncapacitated = true;
							incapacitatedDelay = dData.damage;
						}
						else {
							Health -= dData.damage;
						}
						ReactDamage(dData);
						// When this hit leaves the vehicle dead, Update takes over the explosion
						// sequence and TRAC relocks the vehicle.
						if(isDead){
							if(controller != null) {
								controller.SendMessage("VehicleBlowingUp", SendMessageOptions.DontRequireReceiver);
							}
							exploding = true;
							tracHandle.locked = true;
						}
						// Temporary invincibility follows only non-EMP hits, and only when
						// useInvincibility is set.
						if((dData.damageType & DamageType.EMP) != DamageType.EMP && useInvincibility) {
							invincible = true;
						}
					}

					// The striking object and its parents learn whether the hit counted.
					dData.col.SendMessageUpwards("StrikeOccurred", new DamageResult(gameObject, success), SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		//Update Health at hud if entity is player controlled
		if(playerOnboard) {
			// Sent even when the hit was filtered out, so the HUD simply resyncs.
			MessageSystem.Broadcast("SetHealth", Health, MAX_HEALTH);
		}
	}

	protected override void ReactDamage (DamageData dData) {
		//Reset velocity
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		//Recoil
		Vector3 recoilDirection = (dData.col.transform.position - transform.position).normalized;
		// Velocity is zeroed first, so the recoil replaces the current motion with a push away
		// from the striker scaled by strikeForce.
		GetComponent<Rigidbody>().AddForce(-recoilDirection*dData.strikeForce, ForceMode.VelocityChange);
	}

	protected virtual void CreateExplosions () {
		GameObject explosion = explPool.Generate();
		// The explosion is placed one unit toward negative z from the vehicle.
		explosion.transform.position = transform.position + new Vector3(0, 0, -1);
	}

	protected override void ReactDeath(DamageData dData) {
		if(junkParent != null)//Explode pieces
		{
			junkParent.SetActive(true);
			int childAmount = junkParent.transform.childCount;
			// Iterating backwards keeps indices valid, since each reparented child leaves
			// junkParent's child list.
			for(int i = childAmount-1; i >= 0; i--)
			{
				junkParent.transform.GetChild(i).parent = transform.parent;
			}		
		}
	}

	protected virtual void RightUpImpulse() {
		// Kinematic bodies do not respond to torque, so they are skipped.
		if(GetComponent<Rigidbody>().isKinematic) {
			return;
		}

		GetComponent<Rigidbody>().angularVelocity = Vector3.zero;

		//Determine upright vector
		Vector3 gravityVector;
		if(isWorldRound) {
			// On a round world, up points from the origin out to the vehicle in the XY plane.
			gravityVector = new Vector3(transform.position.x, transform.position.y, 0).normalized;
		}
		else {
			gravityVector = -Physics.gravity.normalized;
		}
		
		Vector3 forwardVector = transform.up;
		//When dot is positive rotate clockwise and otherwise
		float rotFactor = Vector3.Dot(transform.right, gravityVector)*Vector3.Angle(forwardVector, gravityVector);
		GetComponent<Rigidbody>().AddTorque(new Vector3(0, 0, 10000*-rotFactor));
	}

	//apply gravity pull
	void SendGravity(float gravity) {
		isWorldRound = true;
	}

	public void HandleDebugData(DebugSettingsData data) {
		immortality = data.indestructibleVehicles;
	}

	//TRAC-HANDLE
	public virtual void OnInsideTRAC() {
		// The true argument includes inactive children, so hidden bodies are frozen too.
		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody>(true);
		foreach(Rigidbody body in bodies) {
			if(body.tag != "Player") {
				body.isKinematic = true;
			}
		}
	}
	public virtual void OnOutsideTRAC(Vector3 velocity, Vector3 angularVelocity) {
		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody>(true);
		foreach(Rigidbody body in bodies) {
			if(body.tag != "Player") {
				body.isKinematic = false;
				body.velocity = velocity;
			}
		}
		// Linear velocity goes to every non-Player body, angular velocity only to the root
		// rigidbody.
		GetComponent<Rigidbody>().angularVelocity = angularVelocity;
	}
	
	public virtual void OnBeingCatched() {
		//Eject the player
		ResetControls();
		
		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody>(true);
		foreach(Rigidbody body in bodies) {
			if(body.tag != "Player") {
				body.isKinematic = true;
			}
		}
	}

	public virtual void OnBeingReleased() {
	}

	public override void OnCatch() {
		base.OnCatch();
		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody>(true);
		foreach(Rigidbody body in bodies) {
			if(body.tag != "Player") {
				body.isKinematic = true;
			}
		}
	}
	
	public override void OnRelease(Vector3 velocity, Vector3 angularVelocity) {
		base.OnRelease(velocity, angularVelocity);
		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody>(true);
		foreach(Rigidbody body in bodies) {
			if(body.tag != "Player") {
				body.isKinematic = false;
				body.velocity = velocity;
				body.angularVelocity = angularVelocity;
			}
		}
	}
	
	/// <summary>
	/// A tracked vehicle is frozen like a caught one.
	/// </summary>
	public override void OnTrackInit() {
		base.OnTrackInit();
		Rigidbody[] bodies = gameObject.GetComponentsInChildren<Rigidbody>(true);
		foreach(Rigidbody body in bodies) {
			if(body.tag != "Player") {
				body.isKinematic = true;
			}
		}
	}
}
