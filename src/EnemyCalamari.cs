/*
 * Drives a space squid enemy through three EventTimers: a wandering decision timer, a global timer
 * that finds the player named Astronaut and chooses between idle and aggressive action states, and
 * a five-second fade timer that drops aggression after the player leaves sight range. Movement
 * goes through CharacterSquidMotor by setting a control direction and pulsing a burst. Squared
 * distances from the world origin keep the squid inside a ring between SpaceRangeMin and
 * SpaceRangeMax. Becoming visible starts the state machine, and losing visibility or dying clears
 * it and stops the fade.
 */
using UnityEngine;

public class EnemyCalamari : AbstractSpaceEnemy {

	internal StateMachine<EnemyCalamari> stateMachine;
	internal CharacterSquidMotor squidMotor;
	internal float sqrSpaceAreaLow;
	internal float sqrSpaceAreaHigh;
	internal EventTimer decisionTimer;
	internal EventTimer globalTimer;
	internal EventTimer targetFadeTimer;
	internal tk2dSpriteAnimator animator;
	internal tk2dSpriteAnimator eyeAnimator;
	internal GameObject strikeBox;
	internal bool enemyIgnore = false;
	internal GameObject target;
	internal bool isTargetFading = false;
	internal GameObject eye;
	internal GameObject eyelid;
	internal float eyeDirection;
	internal float eyeDirectionTo;

	private tk2dTextMesh debugTextbox;
	private AudioSource audioSource;

	public AudioClip noticeSound;
	public AudioClip moveSound;
	public AudioClip damageSound;
	public AudioClip deathSound;

	internal float sqrLosDistance = 100;
	public float losDistance = 10;
	public bool drawGizmos = false;

	public int damage = 1;

	internal Vector3 targetVector = Vector3.zero;
	internal Vector3 eyeVector = Vector3.zero;

	internal float eyeTime = 1;
	internal float eyeTurnForce = 5;

	protected override void Awake() {
		base.Awake();
		stateMachine = new StateMachine<EnemyCalamari>(this);
		MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", HandleDebugData);
		debugTextbox = transform.FindChild("DebugTextbox").GetComponent<tk2dTextMesh>();
		debugTextbox.text = "H: " + Health;
		debugTextbox.gameObject.SetActive(false);
		squidMotor = GetComponent<CharacterSquidMotor>();
	}

	private void Start() {
		// Random offsets spread the timers of several squids apart; the decision period falls
		// between 1 and 1.5 seconds and the global one between 1 and 2.
		decisionTimer = new EventTimer(1f + UnityEngine.Random.value * 0.5f, OnMakeDecision);
		globalTimer = new EventTimer(1f + UnityEngine.Random.value, OnGlobalTimer);
		targetFadeTimer = new EventTimer(5f, OnFade);
		eye = transform.FindChild("CalamariEye").gameObject;
		eyelid = transform.FindChild("CalamariEyelid").gameObject;
		useInvincibility = true;
		alliance = Alliance.EVIL;
		eyeDirection = eye.transform.rotation.z;
		HurtBox hb = transform.FindChild("HurtBox").GetComponent<HurtBox>();
		hb.hurtEvent += ProcessDamage;
		animator = GetComponent<tk2dSpriteAnimator>();
		eyeAnimator = transform.FindChild("CalamariEye").GetComponent<tk2dSpriteAnimator>();
		strikeBox = transform.FindChild("StrikeBox").gameObject;
		sqrLosDistance = losDistance * losDistance;
		sqrSpaceAreaLow = SpaceRangeMin*SpaceRangeMin;
		sqrSpaceAreaHigh = SpaceRangeMax*SpaceRangeMax;
		audioSource = GetComponent<AudioSource>();
	}

	void OnDrawGizmos() {
		if(drawGizmos) {
			Gizmos.DrawWireSphere(this.transform.position, losDistance);
			Gizmos.DrawWireSphere(Vector3.zero, SpaceRangeMin);
			Gizmos.DrawWireSphere(Vector3.zero, SpaceRangeMax);
		}
	}

	protected override void Update() {
		base.Update();
		stateMachine.Update();
		decisionTimer.Update();
		globalTimer.Update();
		targetFadeTimer.Update();
		if(!isDead) {
			if(invincible) {
				eyeAnimator.Play("CalamariEyeHurt");
			} else {
				eyeAnimator.Play("CalamariEyeIdle");
			}
		} else {
			eyeAnimator.Play("CalamariEyeDead");
		}
		// ControlBurst acts as a one-shot request: DoBurst raises it, and it is lowered here on
		// the first frame the motor reports the burst running.
		if(squidMotor.IsBurstOn) {
			squidMotor.ControlBurst = false;
		}
	}

	#region Extended Methods
	protected override void OnBecameVisible() {
		base.OnBecameVisible();
		if(!isDead) {
			squidMotor.enabled = true;
			stateMachine.ChangeActionState(ActionStateCalamariIdle.GetInstance());
			stateMachine.ChangeGlobalState(ActionStateCalamariGlobal.GetInstance());
		}
	}

	protected override void ReactVisibility() {
		base.ReactVisibility();
		squidMotor.enabled = false;
		stateMachine.ChangeActionState(null);
		stateMachine.ChangeGlobalState(null);
		isTargetFading = false;
		targetFadeTimer.Stop();
	}
	#endregion

	#region Behaviour Methods

	internal void OnMakeDecision() {
		float rand2 = 1;
		// Outside the outer ring the axis points back at the origin, and inside the inner ring it
		// points away from it; in either case rand2 stays 1, so a burst always follows, while
		// inside the band a random heading gets a burst about two times in three.
		if(this.transform.position.sqrMagnitude >= sqrSpaceAreaHigh) {
			squidMotor.ControlAxis = -this.transform.position;
		} else if(this.transform.position.sqrMagnitude <= sqrSpaceAreaLow) {
			squidMotor.ControlAxis = this.transform.position;
		} else {
			squidMotor.ControlAngle = UnityEngine.Random.Range(0f, 359f);
			rand2 = UnityEngine.Random.value;
		}
		if(rand2 >= 0.33f) {
			DoBurst();
		}
		// A fresh random eye target is chosen and eyeDirection restarts from the eye's current
		// angle, which UpdateEye then eases toward.
		eyeDirectionTo = UnityEngine.Random.Range(0f, 359f);
		eyeDirection = eye.transform.eulerAngles.z;
	}

	internal void OnMakeDecisionAggro() {
		if(target != null) {
			squidMotor.ControlAxis = targetVector;
			// Bursts only when the current heading is within 15 degrees either side of the
			// requested one; for a control angle of 90, a heading of 100 bursts and 110 waits.
			if(squidMotor.CurrentAngle <= squidMotor.ControlAngle+15 && squidMotor.CurrentAngle >= squidMotor.ControlAngle-15) {
				DoBurst();
			}
		}
	}

	private void DoBurst() {
		if(squidMotor.IsBurstOn) {
			return;
		}
		squidMotor.ControlBurst = true;
		animator.Play("CalamariMove");
		animator.PlayFrom(0);
		if(moveSound) {
			audioSource.PlayOneShot(moveSound);
		}
	}

	/// <summary>
	/// Sets the action state from the last stored targetVector, which UpdateTargetDirection
	/// refreshes; the first tick after losing the target only looks up the player by name.
	/// </summary>
	internal void OnGlobalTimer() {
		if(target == null) {
			target = GameObject.Find("Astronaut");
			UpdateTargetDirection();
		} else {
			if(!enemyIgnore && this.transform.position.sqrMagnitude > sqrSpaceAreaLow && this.transform.position.sqrMagnitude < sqrSpaceAreaHigh) {
				Vector3 delta = targetVector;
				float testVar = delta.sqrMagnitude;
				// Entering sight range while not aggressive switches to the aggressive state and
				// cancels any running fade.
				if(testVar <= sqrLosDistance && stateMachine.CurrentState.GetType() != typeof(ActionStateCalamariAggressive)) {
					stateMachine.ChangeActionState(ActionStateCalamariAggressive.GetInstance());
					isTargetFading = false;
					targetFadeTimer.Stop();
					if(noticeSound) {
						audioSource.PlayOneShot(noticeSound);
					}
				}
				// Leaving sight range while aggressive starts the fade timer once; isTargetFading
				// keeps later ticks from restarting it, so OnFade returns to idle five seconds
				// later unless the player comes back into range first.
				if(!isTargetFading && testVar > sqrLosDistance && stateMachine.CurrentState.GetType() == typeof(ActionStateCalamariAggressive)) {
					isTargetFading = true;
					targetFadeTimer.Start();
				}
			} else if(stateMachine.CurrentState.GetType() != typeof(ActionStateCalamariIdle)) {
				// Outside the ring, or with enemies ignored by the debug settings, the squid falls
				// back to idle.
				stateMachine.ChangeActionState(ActionStateCalamariIdle.GetInstance());
			}
		}
	}

	private void OnFade() {
		if(!isDead) {
			stateMachine.ChangeActionState(ActionStateCalamariIdle.GetInstance());
			isTargetFading = false;
			targetFadeTimer.Stop();
		}
	}

	#endregion

	#region Animation Methods

	internal void UpdateEye() {
		if(!isDead) {
			eyeDirection = Mathf.LerpAngle(eyeDirection, eyeDirectionTo, eyeTurnForce * Time.deltaTime);
			eye.transform.eulerAngles = new Vector3(0, 0, eyeDirection);
		}
	}

	internal void UpdateAggroEye() {
		if(!isDead) {
			// Atan2 yields -180 to 180 degrees, and negatives are shifted into 0 to 360; a target
			// straight below, vector (0, -1), gives -90 and then 270.
			eyeDirectionTo = Mathf.Atan2(targetVector.y, targetVector.x) * Mathf.Rad2Deg;
			eyeDirection = eye.transform.eulerAngles.z;
			if(eyeDirectionTo<0) {
				eyeDirectionTo += 360;
			}
			eyeDirection = Mathf.LerpAngle(eyeDirection, eyeDirectionTo, eyeTurnForce * Time.deltaTime);
			eye.transform.eulerAngles = new Vector3(0, 0, eyeDirection);
		}
	}	

	internal void UpdateTargetDirection() {
		if(target != null) {
			targetVector = target.transform.position - this.transform.position;
		}
	}
	#endregion

	#region Life Methods
	protected override void ReactDamage(DamageData dData) {
		base.ReactDamage(dData);
		debugTextbox.text = "H: " + Health;
		if(!isDead && damageSound) {
			audioSource.PlayOneShot(damageSound);
		}
	}

	protected override void ReactDeath(DamageData dData) {
		base.ReactDeath(dData);
		MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, dData);
		isTargetFading = false;
		targetFadeTimer.Stop();
		squidMotor.enabled = false;
		stateMachine.ChangeActionState(null);
		stateMachine.ChangeGlobalState(null);
		strikeBox.SetActive(false);
		eye.transform.localRotation = Quaternion.identity;
		// Clearing the FreezeRotationZ bit lets the dead body spin freely while the other
		// constraints stay set.
		GetComponent<Rigidbody>().constraints &= ~RigidbodyConstraints.FreezeRotationZ;
		if(deathSound) {
			audioSource.PlayOneShot(deathSound);
		}
	}

	#endregion
	#region Messagesystem Methods

	public void HandleDebugData(DebugSettingsData data) {
		debugTextbox.gameObject.SetActive(data.visibleEnemyHealth);
		immortality = data.invincibleEnemies;
		enemyIgnore = data.enemyIgnore;
	}

	#endregion
}
