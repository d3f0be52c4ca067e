/*
 * Implements the ring cannon, a turret enemy whose behaviour runs through a state machine,
 * normally in the aggressive state. A burst is driven by attackTimer: the first shot uses
 * windupDelay, later shots use shotDelay, and EndAttack restores windupDelay after shotCount
 * shots. On death the cannon stops attacking, drops its state, scatters shards and spawns a
 * GreyAlien after 0.4 s. It then runs explosion and liquid timers until ten explosions have fired,
 * after which it broadcasts EnemyDeath.
 */
using UnityEngine;
using System;

public class EnemyRingCannon : EntityBase {

	/// <summary>
	/// losDistance is squared into sqrLosDistance in Awake, so changing it later has no effect on
	/// the range check.
	/// </summary>
	public float losDistance = 225;
	public int shotCount = 3;
	public float shotDelay = 0.3f;
	public int damage = 1;
	public float strikeForce = 1.0f;
	public float bulletSpeed = 5.0f;
	/// <summary>
	/// This is the per-second factor for Aim's LerpAngle. At 60 fps, a value of 5 closes about 8%
	/// of the remaining angle each frame.
	/// </summary>
	internal float angleDamp = 5.0f;
	/// <summary>
	/// Counts down the explosions left before TrueDeath and is reset to 10 when it reaches zero.
	/// </summary>
	private int expCount = 10;

	internal StateMachine<EnemyRingCannon> stateMachine;
	internal tk2dSpriteAnimator animator;
	internal tk2dSpriteAnimator barrelAnimator;
	internal EventTimer attackTimer;
	internal bool enemyIgnore;
	internal float sqrLosDistance;
	internal GameObject target;
	internal bool isAttacking;
	/// <summary>
	/// The delay before the first shot of a burst. attackTimer takes this value in Awake, and
	/// EndAttack restores it.
	/// </summary>
	public  float windupDelay;
	internal int shotsFired;
	/// <summary>
	/// The barrel angle in degrees about z, measured from +x. Aim writes it, the aggressive state
	/// applies it to barrelBase, and OnFireShot turns it into the shot direction.
	/// </summary>
	internal float fireAngle;
	internal GameObject barrelBase;
	internal GameObject bulletSpawnPoint;
	private GameObjectPoolHandle bulletPool;
	private float gravity;
	private Transform dynamicParent;
	internal AudioSource audioSourceSounds;
	public AudioClip windupSound;
	public AudioClip deathSound;
	public AudioClip attackSound;
	public AudioClip hurtSound;
	public AudioClip noDamageSound;
	//death data.
	internal bool isExloding; 
	internal EventTimer expTimer;
	internal GameObjectPoolHandle expPool;
	internal GameObjectPoolHandle bigExplPool;
	internal GameObjectPoolHandle shardPool;
	internal GameObjectPoolHandle liquidPool;
	internal EventTimer liquidTimer;

	//debug testing
	internal tk2dTextMesh debugTextbox;
	private DamageData deathData;

	protected override void Awake() {
		base.Awake ();
		this.stateMachine = new StateMachine<EnemyRingCannon>(this);
		// The debug message toggles the health text, immortality and enemyIgnore at runtime.
		MessageSystem.AddListener<DebugSettingsData> ("MSGDebugSettings", HandleDebugData);//Should be a global state.
		this.alliance = Alliance.EVIL;
		this.useInvincibility = true;
		this.barrelBase = transform.FindChild ("BarrelBase").gameObject;
		// The timer captures windupDelay as it stands at Awake.
		this.attackTimer = new EventTimer(this.windupDelay, OnFireShot);
		this.animator = GetComponent<tk2dSpriteAnimator> ();
		this.barrelAnimator = transform.FindChild ("BarrelBase/RingCannonBarrel").GetComponent<tk2dSpriteAnimator> ();
		this.aia = transform.FindChild ("HurtBox").GetComponent<HurtBox>();
		// Hits on the HurtBox child are routed into the base class's damage handling, which ends
		// in ReactDamage or ReactDeath.
		aia.hurtEvent += base.ProcessDamage;
		bulletPool = GameObjectPool.SetUpPool ("Prefabs/Bullets/Bullet", 10, 10, false, 100, null);
		this.audioSourceSounds = GetComponent<AudioSource> ();
		if(windupSound) {
			this.audioSourceSounds.clip = windupSound;
		}
		this.sqrLosDistance = losDistance * losDistance;
		//Explosion pool
		this.expPool = GameObjectPool.SetUpPool ("Prefabs/Effects/Explosion");
		// The timer fires every 0.2 s while exploding, so ten explosions give TrueDeath after
		// about 2 s.
		this.expTimer = new EventTimer(0.2f, CreateExplosions);
		//Big Explosion pool
		this.bigExplPool = GameObjectPool.SetUpPool ("Prefabs/Effects/BigExplosion");
		//Ring Canon Shard - speainling when broken.
		this.shardPool = GameObjectPool.SetUpPool ("Prefabs/Enemies/RingCannonShard");
		//liquid explostion fun.
		this.liquidPool = GameObjectPool.SetUpPool ("Prefabs/Enemies/RingCannonLiquid");
		this.liquidTimer = new EventTimer(0.05f, CreateLiquid);
		this.debugTextbox = transform.FindChild ("DebugTextbox").GetComponent<tk2dTextMesh> ();
		this.debugTextbox.text = "H: " + this.Health;
		this.debugTextbox.gameObject.SetActive (false);
	}

	private void Start() {
		this.bulletSpawnPoint = barrelBase.transform.FindChild ("BulletSpawnPoint").gameObject;
		this.stateMachine.ChangeActionState(ActionStateRingCannonAggressive.GetInstance());
		// The parent is stored so the spawned GreyAlien joins the same parent as the cannon.
		this.dynamicParent = this.transform.parent;
	}

	protected override void Update() {
		base.Update ();
		// The state update runs before the timers, so an Attack started this frame is counted by
		// attackTimer in the same frame.
		stateMachine.Update();

		//always update events
		attackTimer.Update();
		expTimer.Update();
		liquidTimer.Update ();

		// Start and Stop are called on every frame from the flag. Once CreateExplosions clears the
		// flag, both timers stop on the next frame.
		if(isExloding) {
			expTimer.Start();
			liquidTimer.Start();
		}
		else {
			expTimer.Stop();
			liquidTimer.Stop();
		}
	}

	private void HandleDebugData(DebugSettingsData dData) {
		debugTextbox.gameObject.SetActive (dData.visibleEnemyHealth);
		this.immortality = dData.invincibleEnemies;
		enemyIgnore = dData.enemyIgnore;
	}

	internal void Attack() {
		this.isAttacking = true;
		// isAttacking blocks the aggressive state from starting another burst until EndAttack
		// clears it.
		this.attackTimer.Start ();
		this.barrelAnimator.Play("RingCannonBarrelWindUp");
		if(windupSound) {
			this.audioSourceSounds.Play();
		}
	}

	private void OnFireShot() {
		GameObject t1 = this.bulletPool.Generate ();

		BulletBehaviour gmbRef = t1.GetComponent<BulletBehaviour>();
		gmbRef.setStrikeBox(this.alliance, this.damage, this.strikeForce);
		
		//Rotate the bulletSpawnPoint.
		Quaternion q = Quaternion.AngleAxis(fireAngle, Vector3.forward);
		Vector3 shotDir = (q*Vector3.right).normalized;
		gmbRef.Fire (shotDir, this.bulletSpawnPoint.transform.position, this.bulletSpeed);
		barrelAnimator.Play ("RingCannonBarrelFire");
		barrelAnimator.PlayFromFrame (0);
		//sound fun.
		if(windupSound) {
			audioSourceSounds.Stop();
		}
		if(attackSound) {
			audioSourceSounds.PlayOneShot(attackSound);
		}
		// Any later firing of attackTimer in this burst uses shotDelay instead of windupDelay.
		this.attackTimer.delay = shotDelay;
		this.shotsFired += 1;
		// When the count reaches shotCount the burst ends, which lets the aggressive state start a
		// new one.
		if(this.shotsFired >= this.shotCount) {
			this.EndAttack();
		}
	}

	/// <summary>
	/// This is called at the end of a burst, on state exit and on death. It resets everything a
	/// burst changes, so the next Attack starts again from the windup.
	/// </summary>
	internal void EndAttack() {
		//Dealing with state.
		this.isAttacking = false;
		this.shotsFired = 0;
		this.attackTimer.Stop ();
		this.attackTimer.delay = this.windupDelay;
		this.barrelAnimator.Play ("RingCannonBarrelIdle");
	}

	protected override void ReactDamage(DamageData dData) {
		base.ReactDamage (dData);
		//Quick sound test.
		if(hurtSound) {
			audioSourceSounds.PlayOneShot(hurtSound);
		}
		debugTextbox.text = "H: " + this.Health;
	}

	protected override void ReactDeath(DamageData dData) {
		base.ReactDeath (dData);
		this.EndAttack ();
		//change state to something else.
		this.stateMachine.ChangeActionState(null);
		// Disabling the collider keeps the wreck from blocking or being hit while the explosions
		// play.
		transform.GetComponent<Collider>().enabled = false;
		//play death animation.
		this.animator.Play ("RingCannonBaseBroken");
		//start events.
		this.isExloding = true;
		Invoke("GenerateGrey", 0.4f);
		CreateShards ();
		//Sound for explosions and death
		if(deathSound) {
			audioSourceSounds.PlayOneShot(deathSound);
		}

		// The damage data is kept for the EnemyDeath broadcast made later by TrueDeath.
		this.deathData = dData;
	}

	//Grey Soldier fun.
	private void GenerateGrey() {
		GameObject g1 = GameObject.Instantiate (Resources.Load<GameObject> ("Prefabs/Enemies/GreyAlien")) as GameObject;
		g1.transform.parent = dynamicParent;
		// The GreyAlien spawns 0.62 units along the cannon's up axis and is offset by -0.2 in z.
		// It is launched along up at speed 3.
		g1.transform.position = this.transform.position + this.transform.up * 0.62f + new Vector3 (0, 0, -0.2f);
		g1.GetComponent<Rigidbody> ().velocity = this.transform.up * 3;
	}

	internal void Aim() {
		//Aims for entity.
		Vector3 dir = this.target.transform.position - this.barrelBase.transform.position;
		// Atan2 gives the angle from +x, converted to degrees. For example, a target straight
		// above the barrel base yields 90.
		float newAngle = Mathf.Atan2 (dir.y, dir.x) * Mathf.Rad2Deg;
		// LerpAngle takes the shorter way around 360 degrees and clamps its factor. A long frame
		// where angleDamp times deltaTime exceeds 1 therefore snaps straight to newAngle.
		this.fireAngle = Mathf.LerpAngle (fireAngle, newAngle, angleDamp * Time.deltaTime);
	}

	/** Explosions are spawned on the surface of the ring cannon.*/
	private void CreateExplosions() {
		// Each explosion lands at a random offset of up to 1 unit on x and y around the cannon.
		float hVar = UnityEngine.Random.Range (-1.0f, 1.0f);
		float vVar = UnityEngine.Random.Range (-1.0f, 1.0f);
		GameObject g1 = this.expPool.Generate ();
		g1.transform.position = this.transform.position + new Vector3(hVar, vVar, -0.3f);
		this.expCount -= 1;
		// The tenth explosion ends the sequence and clears isExloding before TrueDeath runs.
		if(this.expCount <= 0) {
			this.expCount = 10;
			this.isExloding = false;
			this.TrueDeath();
		}
	}

	/** Big Explosion to signal death.*/
	private void CreateBigExplosion() {
		GameObject g1 = this.bigExplPool.Generate ();
		g1.transform.position = this.transform.position + this.transform.up * 0.62f  + new Vector3(0, 0, -0.3f);
	}

	private void CreateLiquid() {
		// Liquid spawns near the cannon's lower part, within ±0.25 on x and up to 0.1 lower on y.
		float hVar = UnityEngine.Random.Range (-0.25f, 0.25f);
		float vVar = UnityEngine.Random.Range (-0.1f, 0f);
		GameObject g1 = this.liquidPool.Generate ();
		g1.transform.position = this.transform.position + this.transform.up * 0.25f + new Vector3 (hVar, vVar, -0.1f);
	}

	/** Creates physcis bits.*/
	private void CreateShards() {
		// Eight shards are spawned. Four move straight out at speed 3 and four move diagonally
		// with 1.5 on each axis. Their positions follow the cannon's up and right axes, but their
		// velocities use world axes. Each shard gets a random z spin between -180 and 180.
		float fixedSpeed = 3.0f;
		GameObject g1 = this.shardPool.Generate ();
		g1.transform.position = this.transform.position + this.transform.up * 0.96f  + new Vector3(0, 0, -0.2f);
		g1.GetComponent<Rigidbody>().velocity = new Vector3 (0, fixedSpeed, 0);//Needs a rigidbody component.
		g1.GetComponent<Rigidbody>().angularVelocity =  new Vector3 (0, 0, UnityEngine.Random.Range(-180.0f, 180.0f));
		//Bottom
		g1 = this.shardPool.Generate ();
		g1.transform.position = this.transform.position + this.transform.up * 0.25f + new Vector3(0, 0, -0.2f);
		g1.GetComponent<Rigidbody>().velocity = new Vector3 (0, -fixedSpeed, 0);//Needs a rigidbody component.
		g1.GetComponent<Rigidbody>().angularVelocity =  new Vector3 (0, 0, UnityEngine.Random.Range(-180.0f, 180.0f));
		//Left - up and down
		g1 = this.shardPool.Generate ();
		g1.transform.position = this.transform.position + this.transform.up * 0.59f + transform.right * -0.34f  + new Vector3(0, 0, -0.2f);
		g1.GetComponent<Rigidbody>().velocity = new Vector3 (-fixedSpeed, 0, 0);//Needs a rigidbody component.
		g1.GetComponent<Rigidbody>().angularVelocity =  new Vector3 (0, 0, UnityEngine.Random.Range(-180.0f, 180.0f));
		//Right
		g1 = this.shardPool.Generate ();
		g1.transform.position = this.transform.position + this.transform.up * 0.59f + transform.right * 0.34f + new Vector3(0, 0, -0.2f);
		g1.GetComponent<Rigidbody>().velocity = new Vector3 (fixedSpeed, 0, 0);//Needs a rigidbody component.
		g1.GetComponent<Rigidbody>().angularVelocity =  new Vector3 (0, 0, UnityEngine.Random.Range(-180.0f, 180.0f));
		//Top, left, 80 top
		g1 = this.shardPool.Generate ();
		g1.transform.position = this.transform.position + this.transform.up * 0.88f + transform.right * 0.24f  + new Vector3(0, 0, -0.2f);
		g1.GetComponent<Rigidbody>().velocity = new Vector3 (-fixedSpeed * 0.5f, fixedSpeed * 0.5f, 0);//Needs a rigidbody component.
		g1.GetComponent<Rigidbody>().angularVelocity =  new Vector3 (0, 0, UnityEngine.Random.Range(-180.0f, 180.0f));
		//Top, right, 80 top
		g1 = this.shardPool.Generate ();
		g1.transform.position = this.transform.position + this.transform.up * 0.88f + transform.right * -0.24f + new Vector3(0, 0, -0.2f);
		g1.GetComponent<Rigidbody>().velocity = new Vector3 (fixedSpeed * 0.5f, fixedSpeed * 0.5f, 0);//Needs a rigidbody component.
		g1.GetComponent<Rigidbody>().angularVelocity =  new Vector3 (0, 0, UnityEngine.Random.Range(-180.0f, 180.0f));
		//Bottom, left, 80 top
		g1 = this.shardPool.Generate ();
		g1.transform.position = this.transform.position + this.transform.up * 0.24f + transform.right * -0.32f + new Vector3(0, 0, -0.2f);
		g1.GetComponent<Rigidbody>().velocity = new Vector3 (-fixedSpeed * 0.5f, -fixedSpeed * 0.5f, 0);//Needs a rigidbody component.
		g1.GetComponent<Rigidbody>().angularVelocity =  new Vector3 (0, 0, UnityEngine.Random.Range(-180.0f, 180.0f));
		//Bottom, right, 80 top
		g1 = this.shardPool.Generate ();
		g1.transform.position = this.transform.position + this.transform.up * 0.24f + transform.right * 0.32f + new Vector3(0, 0, -0.2f);
		g1.GetComponent<Rigidbody>().velocity = new Vector3 (fixedSpeed * 0.5f, -fixedSpeed * 0.5f, 0);//Needs a rigidbody component.
		g1.GetComponent<Rigidbody>().angularVelocity =  new Vector3 (0, 0, UnityEngine.Random.Range(-180.0f, 180.0f));
	}

	/**When we are officially dead.*/
	private void TrueDeath() {
		// Listeners receive the damage data stored at ReactDeath.
		MessageSystem.Broadcast<GameObject, DamageData> ("EnemyDeath", this.gameObject, this.deathData);
		this.animator.Play ("RingCannonBaseDead");
		// Hiding barrelBase removes the barrel, leaving only the dead base sprite.
		this.barrelBase.SetActive (false);
		this.CreateBigExplosion ();
	}

	protected override void OnBecameVisible() {
		base.OnBecameVisible ();
		// The state restarts only while the cannon is alive and active, so a destroyed cannon
		// coming into view stays idle.
		if(!this.isDead && this.gameObject.activeInHierarchy) {
			this.stateMachine.ChangeActionState(ActionStateRingCannonAggressive.GetInstance());
		}
	}

	protected override void ReactVisibility() {
		base.ReactVisibility ();
		// With a null state the cannon stops aiming and polling until OnBecameVisible restores the
		// aggressive state.
		this.stateMachine.ChangeActionState (null);
	}
}
