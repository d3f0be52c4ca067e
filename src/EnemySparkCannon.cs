/*
 * Runs a stationary enemy cannon: when its state machine calls Attack, it winds up, fires a
 * five-bullet spread, and then waits before isAttacking clears. Each stage is driven by an
 * EventTimer or an animation-complete callback, and Update must tick every timer each frame.
 * Damage comes in through the child HurtBox into EntityBase.ProcessDamage, which calls back into
 * ReactDamage or ReactDeath. On death it drops its state, throws shards and a grey body, and
 * spawns pooled explosions and liquid for a while. It broadcasts EnemyDeath and shows its
 * destroyed frame only after the tenth explosion.
 */
using UnityEngine;

public class EnemySparkCannon : EntityBase 
{
	public float losDistance = 225;
	public int damage = 1;
	public float strikeForce = 1;
	public float bulletSpeed = 5;

	internal StateMachine<EnemySparkCannon> stateMachine;
	
	internal tk2dSpriteAnimator animator;

	internal EventTimer attackTimer;
	public float windupDelay;
	internal EventTimer delayTimer;
	public float betweenShotsDelay;
	internal bool enemyIgnore = false;
	/// <summary>
	/// Squared copy of losDistance, filled once in Awake: the default 225 gives 50625. Changing
	/// losDistance after Awake does not update it.
	/// </summary>
	internal float sqrLosDistance;
	internal GameObject target = null;
	/// <summary>
	/// Set by Attack and cleared only in OnShotsDelay, so it stays true through the windup, the
	/// fire animation and the between-shots delay.
	/// </summary>
	internal bool isAttacking = false;

	private Transform bulletSpawn1;
	private Transform bulletSpawn2;
	private Transform bulletSpawn3;
	private Transform bulletSpawn4;
	private Transform bulletSpawn5;

	private GameObjectPoolHandle bulletPool;

	private Transform dynamicParent;

	internal AudioSource audioSourceSounds;

	public AudioClip windupSound;
	public AudioClip deathSound;
	public AudioClip attackSound;
	public AudioClip hurtSound;
	public AudioClip noDamageSound;

	internal bool isExloding = false;
	internal EventTimer expTimer;
	internal GameObjectPoolHandle expPool;
	internal GameObjectPoolHandle bigExplPool;
	internal GameObjectPoolHandle shardPool;
	internal GameObjectPoolHandle liquidPool;
	internal EventTimer liquidTimer;
	/// <summary>
	/// Countdown of death explosions; CreateExplosions lowers it by one per call and puts it back
	/// to 10 when it reaches zero.
	/// </summary>
	private int expCount = 10;

	internal tk2dTextMesh debugTextbox;

	private DamageData deathData;

	protected override void Awake()
	{
		base.Awake ();

		stateMachine = new StateMachine<EnemySparkCannon>(this);
		MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings",HandleDebugData);
		alliance = Alliance.EVIL;
		useInvincibility = true;
		// The delay floats are passed by value here, so inspector changes to windupDelay or
		// betweenShotsDelay after Awake do not reach these timers.
		attackTimer = new EventTimer(windupDelay, OnFireShot);
		delayTimer = new EventTimer(betweenShotsDelay, OnShotsDelay);
		animator = GetComponent<tk2dSpriteAnimator>();
		HurtBox hBox = transform.FindChild("HurtBox").GetComponent<HurtBox>();
		// Hits on the HurtBox child reach EntityBase.ProcessDamage, where the alliance,
		// invincibility and damage-type checks apply.
		hBox.hurtEvent += ProcessDamage;
		bulletPool = GameObjectPool.SetUpPool("Prefabs/Bullets/SparkBullet", 10, 10, false, 100, null);

		bulletSpawn1 = transform.FindChild("BulletSpawn1");
		bulletSpawn2 = transform.FindChild("BulletSpawn2");
		bulletSpawn3 = transform.FindChild("BulletSpawn3");
		bulletSpawn4 = transform.FindChild("BulletSpawn4");
		bulletSpawn5 = transform.FindChild("BulletSpawn5");

		audioSourceSounds = GetComponent<AudioSource>();
		if(windupSound)
		{
			audioSourceSounds.clip = windupSound;
		}

		sqrLosDistance = (losDistance * losDistance);

		expPool = GameObjectPool.SetUpPool("Prefabs/Effects/Explosion");
		expTimer = new EventTimer(0.2f,CreateExplosions);

		bigExplPool = GameObjectPool.SetUpPool("Prefabs/Effects/BigExplosion");

		shardPool = GameObjectPool.SetUpPool("Prefabs/Enemies/RingCannonShard");
		liquidPool = GameObjectPool.SetUpPool("Prefabs/Enemies/RingCannonLiquid");
		// The explosion and liquid timers are only started while isExloding is set; Update stops
		// them otherwise.
		liquidTimer = new EventTimer(0.05f,CreateLiquid);


		debugTextbox = transform.FindChild("DebugTextbox").GetComponent<tk2dTextMesh>();
		debugTextbox.text = "H: " + health;
		debugTextbox.gameObject.SetActive(false);
	}

	void Start()
	{
		// The parent at Start time is kept so the grey body spawned on death joins the same parent
		// as the cannon.
		dynamicParent = transform.parent;
		stateMachine.ChangeActionState(ActionStateSparkCannonAgressive.GetInstance());
	}
	
	protected override void Update()
	{
		base.Update();
		stateMachine.Update();
		attackTimer.Update();
		delayTimer.Update();
		expTimer.Update();
		liquidTimer.Update();

		// The timers are ticked above before being started or stopped, so a change to isExloding
		// takes effect from the next frame's ticks.
		if(isExloding)
		{
			expTimer.Start();
			liquidTimer.Start();
		}
		else
		{
			expTimer.Stop();
			liquidTimer.Stop();
		}
	}

	private void HandleDebugData(DebugSettingsData dData)
	{
		debugTextbox.gameObject.SetActive(dData.visibleEnemyHealth);
		immortality = dData.invincibleEnemies;
		enemyIgnore = dData.enemyIgnore;
	}
	
	/// <summary>
	/// First step of a volley: OnFireShot follows when attackTimer elapses after windupDelay, then
	/// EndAttack follows the fire animation, then OnShotsDelay follows betweenShotsDelay.
	/// </summary>
	internal void Attack()
	{
		isAttacking = true;
		attackTimer.Start();
		animator.Play("SparkCannonWindup");
		if(windupSound)
		{
			audioSourceSounds.Play();
		}
	}
	
	private void OnFireShot()
	{
		GameObject bBullet = bulletPool.Generate();
		var bBehaviour = bBullet.GetComponent<BulletBehaviour>();
		bBehaviour.setStrikeBox(alliance, damage, strikeForce);
		// Each bullet travels along the line from the cannon's centre out through its spawn point,
		// so the spread follows where the spawn children are placed and how the cannon is rotated.
		Vector2 vect = (bulletSpawn1.position - transform.position);
		bBehaviour.Fire(vect.normalized,bulletSpawn1.position,bulletSpeed);

		GameObject bBullet2 = bulletPool.Generate();
		bBehaviour = bBullet2.GetComponent<BulletBehaviour>();
		bBehaviour.setStrikeBox(alliance, damage, strikeForce);
		vect = (bulletSpawn2.position - transform.position);
		// Speeds run base, +0.5, +1, +0.5, base across spawns 1 to 5; with bulletSpeed 5 that is
		// 5, 5.5, 6, 5.5, 5.
		bBehaviour.Fire(vect.normalized,bulletSpawn2.position,bulletSpeed + 0.5f);

		GameObject bBullet3 = bulletPool.Generate();
		bBehaviour = bBullet3.GetComponent<BulletBehaviour>();
		bBehaviour.setStrikeBox(alliance, damage, strikeForce);
		vect = (bulletSpawn3.position - transform.position);
		bBehaviour.Fire(vect.normalized,bulletSpawn3.position,bulletSpeed + 1f);

		GameObject bBullet4 = bulletPool.Generate();
		bBehaviour = bBullet4.GetComponent<BulletBehaviour>();
		bBehaviour.setStrikeBox(alliance, damage, strikeForce);
		vect = (bulletSpawn4.position - transform.position);
		bBehaviour.Fire(vect.normalized,bulletSpawn4.position,bulletSpeed + 0.5f);

		GameObject bBullet5 = bulletPool.Generate();
		bBehaviour = bBullet5.GetComponent<BulletBehaviour>();
		bBehaviour.setStrikeBox(alliance, damage, strikeForce);
		vect = (bulletSpawn5.position - transform.position);
		bBehaviour.Fire(vect.normalized,bulletSpawn5.position,bulletSpeed );

		animator.Play("SparkCannonFire");
		// EndAttack runs when the fire clip completes and clears this callback itself, so later
		// clips do not call it again.
		animator.AnimationCompleted = EndAttack;

		if(windupSound)
		{
			audioSourceSounds.Stop();
		}
		if(attackSound)
		{
			audioSourceSounds.PlayOneShot(attackSound);
		}

		// Stopping the timer here means the next volley needs a fresh call to Attack.
		attackTimer.Stop();
	}

	internal void EndAttack(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		animator.AnimationCompleted = null;
		delayTimer.Start();
		animator.Play("SparkCannonIdle");
	}

	private void OnShotsDelay()
	{
		isAttacking = false;
		delayTimer.Stop();
	}

	protected override void ReactDamage(DamageData dData)
	{
		base.ReactDamage (dData);
		if(hurtSound)
		{
			audioSourceSounds.PlayOneShot(hurtSound);
		}
		debugTextbox.text = "H: " + health;
	}

	protected override void ReactDeath(DamageData dData)
	{
		base.ReactDeath (dData);
		attackTimer.Stop();
		// EndAttack starts delayTimer and plays idle, and OnShotsDelay then stops that timer and
		// clears isAttacking. The dead animation below replaces the idle one.
		EndAttack(null,null);
		OnShotsDelay();
		stateMachine.ChangeActionState(null);
		GetComponent<Collider>().enabled = false;
		animator.Play("SparkCannonDead");
		isExloding = true;
		// The grey body appears 0.4 seconds after death, while the shards are thrown at once.
		Invoke("GenerateGrey",0.4f);
		CreateShards();
		if(deathSound)
		{
			audioSourceSounds.PlayOneShot(deathSound);
		}

		// Kept for the EnemyDeath broadcast in TrueDeath, which fires only after the explosion
		// countdown ends.
		deathData = dData;
	}

	private void GenerateGrey()
	{
		// Created with Instantiate rather than taken from a pool.
		GameObject greyGib = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/GreyAlien")) as GameObject;
		greyGib.transform.parent = dynamicParent;
		greyGib.transform.position = transform.position + (transform.up * 0.62f) + new Vector3(0,0,-0.2f);
		greyGib.GetComponent<Rigidbody>().velocity = transform.up * 3;
	}

	private void CreateExplosions()
	{
		float randomX = Random.Range(-1f,1f);
		float randomY = Random.Range(-1f,1f);
		GameObject expo = expPool.Generate();
		expo.transform.position = transform.position + new Vector3(randomX,randomY,-0.3f);
		expCount -= 1;
		// Ten calls at the 0.2 second explosion interval end the sequence, which resets the count,
		// stops the timers and then finishes the death.
		if(expCount <= 0)
		{
			expCount = 10;
			isExloding = false;
			TrueDeath();
		}
	}

	private void CreateBigExplosion()
	{
		GameObject bigExpo = bigExplPool.Generate();
		bigExpo.transform.position = transform.position + (transform.up * 0.62f) + new Vector3(0,0,-0.3f);
	}

	private void CreateLiquid()
	{
		float randomX = Random.Range(-0.25f,0.25f);
		// Liquid spawns within 0.25 of centre sideways and up to 0.1 below a point 0.25 along the
		// cannon's up axis.
		float randomY = Random.Range(-0.1f,0);
		GameObject liquid = liquidPool.Generate();
		liquid.transform.position = transform.position + (transform.up * 0.25f) + new Vector3(randomX,randomY,-0.1f);
	}

	private void CreateShards()
	{
		// Eight shards sit at points placed by the cannon's own up and right axes, but their
		// velocities are world-axis: 3 along an axis for the first four, and 1.5 on each axis for
		// the last four. Each gets a random spin between -180 and 180 around z.
		float sV = 3;
		GameObject shard = shardPool.Generate();
		shard.transform.position = transform.position + (transform.up * 0.96f) + new Vector3(0,0,-0.2f);
		shard.GetComponent<Rigidbody>().velocity = new Vector3(0,sV);
		shard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,Random.Range(-180f,180f));

		shard = shardPool.Generate();
		shard.transform.position = transform.position + (transform.up * 0.25f) + new Vector3(0,0,-0.2f);
		shard.GetComponent<Rigidbody>().velocity = new Vector3(0,-sV);
		shard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,Random.Range(-180f,180f));

		shard = shardPool.Generate();
		shard.transform.position = transform.position + (transform.up * 0.59f) + (transform.right * -0.34f) + new Vector3(0,0,-0.2f);
		shard.GetComponent<Rigidbody>().velocity = new Vector3(-sV,0);
		shard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,Random.Range(-180f,180f));

		shard = shardPool.Generate();
		shard.transform.position = transform.position + (transform.up * 0.59f) + (transform.right * 0.34f) + new Vector3(0,0,-0.2f);
		shard.GetComponent<Rigidbody>().velocity = new Vector3(sV,0);
		shard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,Random.Range(-180f,180f));

		shard = shardPool.Generate();
		shard.transform.position = transform.position + (transform.up * 0.88f) + (transform.right * 0.24f) + new Vector3(0,0,-0.2f);
		shard.GetComponent<Rigidbody>().velocity = new Vector3(-sV*0.5f,sV*0.5f);
		shard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,Random.Range(-180f,180f));

		shard = shardPool.Generate();
		shard.transform.position = transform.position + (transform.up * 0.88f) + (transform.right * -0.24f) + new Vector3(0,0,-0.2f);
		shard.GetComponent<Rigidbody>().velocity = new Vector3(sV*0.5f,sV*0.5f);
		shard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,Random.Range(-180f,180f));

		shard = shardPool.Generate();
		shard.transform.position = transform.position + (transform.up * 0.24f) + (transform.right * -0.32f) + new Vector3(0,0,-0.2f);
		shard.GetComponent<Rigidbody>().velocity = new Vector3(-sV*0.5f,-sV*0.5f);
		shard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,Random.Range(-180f,180f));

		shard = shardPool.Generate();
		shard.transform.position = transform.position + (transform.up * 0.24f) + (transform.right * 0.32f) + new Vector3(0,0,-0.2f);
		shard.GetComponent<Rigidbody>().velocity = new Vector3(sV*0.5f,-sV*0.5f);
		shard.GetComponent<Rigidbody>().angularVelocity = new Vector3(0,0,Random.Range(-180f,180f));
	}

	private void TrueDeath()
	{
		MessageSystem.Broadcast("EnemyDeath",gameObject,deathData);
		animator.Play("SparkCannonDestroyed");
		CreateBigExplosion();
	}

	protected override void OnBecameVisible()
	{
		base.OnBecameVisible();
		// Coming back on screen restarts the aggressive state only for a living, active cannon.
		if(!isDead && gameObject.activeInHierarchy)
		{
			stateMachine.ChangeActionState(ActionStateSparkCannonAgressive.GetInstance());
		}
	}

	protected override void ReactVisibility()
	{
		base.ReactVisibility();
		// Called by EntityBase after ten seconds off screen; a null state halts the cannon's
		// behaviour until OnBecameVisible sets it again.
		stateMachine.ChangeActionState(null);
	}
}
