/*
 * Stationary cannon enemy run by a StateMachine, with a global sight state and idle or aggressive
 * action states. Player-tagged objects entering and leaving its trigger are kept in sightMemory,
 * which the global state reads to pick a target. A shot starts in Attack; the clip's animation
 * event then calls OnWindupFinished, which spawns a pooled bullet and hooks
 * OnAttackAnimationFinished, whose CancelAttack clears both callbacks and isAttacking so the
 * states' timers resume. PlayerReleased starts the states, and GameStateBriefingEnter hides the
 * cannon and stops them.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyETCannon : EntityBase {

	#region Member Variables
	internal StateMachine<EnemyETCannon> stateMachine;
	internal List<GameObject> sightMemory;
	internal float sightCheckTimer = 0;
	internal float sightCheckDelay = 0.5f;
	internal tk2dSpriteAnimator animator;
	internal float decisionTimer = 3;
	internal float decisionDelay = 4;
	internal int serialCount = 0;
	internal int serialMax = 3;
	internal bool isSerialAttacking = false;
	internal GameObject target;
	internal bool targetFound;
	internal bool isAttacking = false;
	private GameObjectPoolHandle bulletPool;
	internal bool isShootingUp = false;
	internal float attackDelay = 1.8f;
	internal float attackTime = 3;
	internal AudioSource audioSourceSounds;
	public AudioClip windupSound;
	public AudioClip deathSound;
	public AudioClip attackSound;
	public AudioClip hurtSound;
	public int damage = 1;
	public float strikeForce = 1;
	public float bulletSpeed = 5;
	internal Vector3 fireAngle = Vector3.zero;

	internal tk2dTextMesh debugTextbox;
	#endregion

	#region Unity Methods
	protected override void Awake() {
		base.Awake();
		stateMachine = new StateMachine<EnemyETCannon>(this);
		debugTextbox = transform.FindChild("DebugTextbox").GetComponent<tk2dTextMesh>();
		debugTextbox.text = "H: " + Health;
		debugTextbox.gameObject.SetActive(false);
		MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", new Callback<DebugSettingsData>(HandleDebugData));
		MessageSystem.AddListener("GameStateBriefingEnter", new Callback(GameStateBriefingEnter));
		MessageSystem.AddListener<DamageData>("PlayerDeath", new Callback<DamageData>(OnPlayerDeath));
		MessageSystem.AddListener("PlayerReleased", new Callback(OnPlayerRelease));
		alliance = Alliance.EVIL;
		useInvincibility = true;
		animator = GetComponent<tk2dSpriteAnimator>();
		sightMemory = new List<GameObject>();
		HurtBox hb = transform.FindChild("HurtBox").GetComponent<HurtBox>();
		hb.hurtEvent += ProcessDamage;
		bulletPool = GameObjectPool.SetUpPool("Prefabs/Bullets/Bullet", 10, 10, false, 100, null);
		// With the base of 1.8, the delay ends up between 1.3 and 2.8 seconds.
		attackDelay += Random.Range(-0.5f, 1f); // Macht Ticken zufälliger
		audioSourceSounds = GetComponent<AudioSource>();
	}

	protected override void Update() {
		base.Update();
		stateMachine.Update();
	}
	#endregion

	#region Collision Methods
	private void OnTriggerEnter(Collider col) {
		if(col.tag == "Player") {
			sightMemory.Add(col.gameObject);
		}
	}

	private void OnTriggerExit(Collider col) {
		if(sightMemory.Contains(col.gameObject)) {
			sightMemory.Remove(col.gameObject);
		}

	}
	#endregion

	#region Messagesystem Methods

	#region Debug Methods
	private void HandleDebugData(DebugSettingsData dData) {
		debugTextbox.gameObject.SetActive(dData.visibleEnemyHealth);
		immortality = dData.invincibleEnemies;
		// Ignoring enemies hides the LineOfSight child and clears the memory, so the global state
		// finds no target on its next scan and the aggressive state returns to idle.
		transform.FindChild("LineOfSight").gameObject.SetActive(!dData.enemyIgnore);
		if(dData.enemyIgnore) {
			sightMemory.Clear();
			target = null;
		}
	}
	#endregion

	#region GameState Methods
	private void GameStateBriefingEnter() {
		GetComponent<Renderer>().enabled = false;
		stateMachine.ChangeGlobalState(null);
		stateMachine.ChangeActionState(null);
	}

	private void GameStateGameEnter() {

	}

	private void GameStateEndEnter() {

	}
	#endregion

	#region Player Methods
	private void OnPlayerRelease() {
		GetComponent<Renderer>().enabled = true;
		// A cannon that has died becomes visible again but stays inert; a living one restarts in
		// idle with the global sight state.
		if(!isDead) {
			stateMachine.ChangeGlobalState(ActionStateETCannonGlobal.GetInstance());
			stateMachine.ChangeActionState(ActionStateETCannonIdle.GetInstance());
		}

	}
	#endregion
	#endregion
	#region Animation Methods
	public override void ChangeAnimation(string animation) {
		animator.Play(animation);
	}
	#endregion
	#region ETCanonBehaviour Methods

	internal void Attack() {
		// When not shooting up, a target must already be set; the aggressive state only attacks
		// once the global state has stored one.
		if(isShootingUp) {
			this.fireAngle = this.transform.up;
		} else {
			Vector3 deltaT = target.transform.position - this.transform.position;
			// The dot product with the right axis tells which side the target is on: zero or
			// positive fires right and flips the sprite, negative fires left.
			float dotprod = Vector3.Dot(this.transform.right, deltaT);
			if(dotprod >= 0) {
				this.fireAngle = this.transform.right;
				animator.Sprite.FlipX = true;
			} else {
				this.fireAngle = -this.transform.right;
				animator.Sprite.FlipX = false;
			}
		}
		this.fireAngle.Normalize();
		this.ChangeAnimation("ETCannonAttack");
		isAttacking = true;
		// The bullet is not spawned here; firing waits for the attack clip's animation event.
		animator.AnimationEventTriggered = OnWindupFinished;
		if(windupSound) {
			audioSourceSounds.PlayOneShot(windupSound);
		}
	}

	private void OnWindupFinished(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame) {
		GameObject bullet = bulletPool.Generate();
		BulletBehaviour bb = bullet.GetComponent<BulletBehaviour>();
		bb.setStrikeBox(alliance, damage, strikeForce);
		bb.Fire(fireAngle, this.transform.position, bulletSpeed);
		// Hooked only after the shot, so that completing the clip ends the attack and returns to
		// the idle animation.
		animator.AnimationCompleted = OnAttackAnimationFinished;
		if(attackSound) {
			audioSourceSounds.PlayOneShot(attackSound);
		}
	}

	private void OnAttackAnimationFinished(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
		CancelAttack();
	}

	/// <summary>
	/// Also called on state exit and on death, so a pending windup or completion callback cannot
	/// fire after the cannon has stopped attacking.
	/// </summary>
	internal void CancelAttack() {
		animator.AnimationEventTriggered = null;
		animator.AnimationCompleted = null;
		isAttacking = false;
		this.ChangeAnimation("ETCannonIdle");
	}
	#endregion

	#region Life Methods
	protected override void ReactDamage(DamageData dData) {
		base.ReactDamage(dData);
		if(hurtSound) {
			audioSourceSounds.PlayOneShot(hurtSound);
		}
	}

	protected override void ReactDeath(DamageData dData) {
		base.ReactDeath(dData);
		CancelAttack();
		stateMachine.ChangeActionState(null);
		stateMachine.ChangeGlobalState(null);
		ChangeAnimation("ETCannonDead");
		MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, dData);
		if(deathSound) {
			audioSourceSounds.PlayOneShot(deathSound);
		}
	}
	#endregion

	#region Vehicle Methods
	/// <summary>
	/// While isShootingUp is true, Attack aims along transform.up; entering the idle or aggressive
	/// state sets the flag again.
	/// </summary>
	private void PlayerEnteredVehicle(int health) {
		this.isShootingUp = true;
	}

	private void PlayerExitedVehicle(int health) {
		this.isShootingUp = false;
	}
	#endregion

	#region Player commands Methods

	private void OnPlayerDeath(DamageData dData) {
		// Matches are gathered first and removed in a second pass, since removing from a List
		// during its foreach would throw.
		List<GameObject> tmp = new List<GameObject>();
		foreach(GameObject g in sightMemory) {
			if(g.tag == "Player") {
				tmp.Add(g);
			}
		}
		foreach(GameObject g in tmp) {
			sightMemory.Remove(g);
		}
	}
	#endregion
}
