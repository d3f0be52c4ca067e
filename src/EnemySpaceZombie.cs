/*
 * Melee enemy that begins in a zombifying phase, in which becoming visible does nothing. After a
 * PlayerReleased message it freezes Z rotation and changes its gravity settings. From then on,
 * visibility starts its Idle state. Its attack is a two-phase cycle on one EventTimer. Windup
 * starts the timer with windupDelay and OnAttack; OnAttack shows the strike box on the facing side
 * and re-arms the timer with attackDelay and OnEndAttack; OnEndAttack hides both boxes and re-arms
 * the timer for windup without starting it. On death, each carried plotnium is scattered as a
 * pooled pickup.
 */
using UnityEngine;

public class EnemySpaceZombie : EntityBase
{
	internal StateMachine<EnemySpaceZombie> stateMachine;
	internal tk2dSpriteAnimator animator;
	internal float decisionDelay = 10f;
	internal float decisionTimer = 0;
	internal float gruntTimer =0;
	internal float gruntDelay = 3f;
	internal Vector3 direction = new Vector3(1f, 0f, 0f);
	internal CharacterMotor3 characterMotor;

	internal bool isAttacking = false;
	internal GameObject leftStrikeZone;
	internal GameObject rightStrikeZone;

	internal bool enemyIgnore;
	internal GameObject target;
	public float losDistance = 1f;
	internal float sqrLosDistance;
	internal EventTimer attackTimer;
	public float windupDelay;
	public float attackDelay;
	
	internal int plotnium;
	private GameObjectPoolHandle plotniumPool;

	private tk2dTextMesh debugTextbox;
	internal AudioSource audioSource;
	public AudioClip[] randomSound;
	public AudioClip hurtSound;
	public AudioClip deathSound;
	internal bool isZombiefying = true;

	protected override void Awake()
	{
		base.Awake();
		stateMachine = new StateMachine<EnemySpaceZombie>(this);
		MessageSystem.AddListener("PlayerReleased", PlayerReleased);
		MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", HandleDebugData);

		animator = GetComponent<tk2dSpriteAnimator>();
		characterMotor = GetComponent<CharacterMotor3>();

		alliance = Alliance.EVIL;
		
		useInvincibility = true;
		
		leftStrikeZone = transform.FindChild("StrikeBoxLeft").gameObject;
		rightStrikeZone = transform.FindChild("StrikeBoxRight").gameObject;

		// Both boxes are set after alliance, so the damage they carry is tagged EVIL and owned by
		// this zombie.
		leftStrikeZone.GetComponent<StrikeBox>().dData = new DamageData(gameObject, alliance, 1, 1f);
		rightStrikeZone.GetComponent<StrikeBox>().dData = new DamageData(gameObject, alliance, 1, 1f);

		Collider hBoxCol = transform.FindChild("HurtBox").GetComponent<Collider>();

		// The strike boxes ignore the zombie's own hurt box, so a swing cannot hit itself.
		Physics.IgnoreCollision(leftStrikeZone.GetComponent<Collider>(), hBoxCol);
		Physics.IgnoreCollision(rightStrikeZone.GetComponent<Collider>(), hBoxCol);

		// The boxes start hidden; only OnAttack shows one.
		leftStrikeZone.SetActive(false);
		rightStrikeZone.SetActive(false);

		aia = transform.FindChild("HurtBox").GetComponent<HurtBox>();
		aia.hurtEvent += ProcessDamage;

		audioSource = GetComponent<AudioSource>();

		sqrLosDistance = (losDistance * losDistance);

		// This initial binding of windupDelay to OnAttack is the same one OnEndAttack restores
		// after each attack.
		attackTimer = new EventTimer(windupDelay, OnAttack);

		debugTextbox = transform.FindChild("DebugTextbox").GetComponent<tk2dTextMesh>();
		debugTextbox.text = "H: " + Health;
		debugTextbox.gameObject.SetActive(false);
	}

	void Start()
	{
		// The second flag is false here. PlayerReleased later sends the same call with all flags
		// true through ChangeGravitySettings.
		MessageSystem.Broadcast<GameObject, bool, bool, bool> ("EnterGravityKeep", gameObject, true, false, true);
		plotniumPool = GameObjectPool.SetUpPool("Prefabs/Items/Plotnium");
		MessageSystem.Broadcast("GetDebugSettings");
	}
	
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
		attackTimer.Update();
		stateMachine.Update();
	}

	public void PlayerReleased()
	{
		if (!isDead) {
			isZombiefying = false;
			animator.Play("SpaceZombieIdle");
			// The |= adds the Z-rotation freeze without touching other constraints, and ReactDeath
			// removes only that flag with &= ~.
			GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezeRotationZ;
			MessageSystem.Broadcast<GameObject, bool, bool, bool>("ChangeGravitySettings", gameObject, true, true, true);
		}
	}

	protected override void OnBecameVisible()
	{
		base.OnBecameVisible();
		// While isZombiefying is set, becoming visible leaves physics, motor and AI off.
		if (!isDead && gameObject.activeInHierarchy && !isZombiefying) {
			MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, true, true);
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().WakeUp();
			characterMotor.enabled = true;
			stateMachine.ChangeActionState(ActionStateSpaceZombieIdle.GetInstance());
		}
	}
	
	protected override void ReactVisibility()
	{
		base.ReactVisibility();
		MessageSystem.Broadcast<GameObject>("ExitGravityKeep", gameObject);
		GetComponent<Rigidbody>().isKinematic = true;
		characterMotor.enabled = false;
		stateMachine.ChangeActionState(); // goes to an empty state
		GetComponent<Rigidbody>().Sleep();
	}

	protected override void ReactDeath (DamageData dData)
	{
		base.ReactDeath(dData);
		MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, dData);

		// The attack is ended first so the strike boxes are hidden and the timer is stopped before
		// the AI state is cleared.
		OnEndAttack();
		characterMotor.ControlAxis = 0f;
		characterMotor.controlJump = false;
		stateMachine.ChangeActionState(); // goes to an empty state
		characterMotor.enabled = false;

		GetComponent<Rigidbody>().constraints &= ~RigidbodyConstraints.FreezeRotationZ;

		animator.AnimationCompleted = null;
		animator.Play("SpaceZombieDeath");

		MessageSystem.Broadcast<GameObject, bool, bool, bool>("ChangeGravitySettings", gameObject, true, false, true);
		if (deathSound) {
			audioSource.PlayOneShot(deathSound);
		}

		// One pickup spawns per plotnium, within 0.25 units of the body in x and y with z set to
		// 0. For example, 3 plotnium give three pickups, and the count ends at 0.
		while (plotnium > 0) {
			GameObject p = plotniumPool.Generate();
			p.transform.position = new Vector3(transform.position.x + Random.Range(-0.25f, 0.25f), transform.position.y + Random.Range(-0.25f, 0.25f));
			p.GetComponent<CollectableBehaviour>().ReSet();
			plotnium--;
		}
	}

	protected override void ReactDamage (DamageData dData)
	{
		// The health text is written before base.ReactDamage runs.
		debugTextbox.text = "H: " + Health;
		// The knockback is quartered before the base handling uses it, so a strikeForce of 8
		// becomes 2.
		dData.strikeForce *= 0.25f;
		base.ReactDamage (dData);

		OnEndAttack();
		stateMachine.ChangeActionState(); // goes to an empty state
		animator.Play("SpaceZombieHurt");
		animator.AnimationCompleted = OnHurtAnimationEnd;

		// The hurt sound plays only while isDead is still false.
		if (hurtSound && !isDead) {
			audioSource.PlayOneShot(hurtSound);
		}
	}

	private void OnHurtAnimationEnd(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		// The parameter shadows the field, so this. selects the zombie's own animator.
		this.animator.AnimationCompleted = null;
		stateMachine.ChangeActionState(ActionStateSpaceZombieIdle.GetInstance());
	}

	internal void Windup()
	{
		animator.Play("SpaceZombieWindup");
		isAttacking = true;

		Vector3 distance = (target.transform.position - transform.position).normalized;

		// The dot product compares the world-space heading with the unit vector to the target. For
		// example, with direction.x 1 and the target to the left, the dot is -1, so ControlAxis
		// becomes -1 and direction.x flips to -1.
		float dot = Vector3.Dot(transform.TransformDirection(direction), distance);
		if (dot >= 0f) {
			characterMotor.ControlAxis = direction.x;
		} else {
			characterMotor.ControlAxis = -direction.x;
			direction.x = -direction.x;
		}

		attackTimer.Start();
	}

	internal void OnAttack()
	{
		animator.Play("SpaceZombieAttack");

		// A direction.x of exactly 0 shows neither box.
		if (direction.x > 0f) {
			rightStrikeZone.SetActive(true);
		}
		if (direction.x < 0f) {
			leftStrikeZone.SetActive(true);
		}

		// The handler is swapped in a fixed order: stop, set delay, clear handlers, add one,
		// start. The same timer then ends the attack after attackDelay.
		attackTimer.Stop();
		attackTimer.delay = attackDelay;
		attackTimer.ClearEvents();
		attackTimer.eventHandlers += OnEndAttack;
		attackTimer.Start();
	}

	private void OnEndAttack()
	{
		isAttacking = false;
		rightStrikeZone.SetActive(false);
		leftStrikeZone.SetActive(false);

		// The timer is left stopped, so the next Windup's Start begins a fresh windup.
		attackTimer.Stop();
		attackTimer.delay = windupDelay;
		attackTimer.ClearEvents();
		attackTimer.eventHandlers += OnAttack;
	}

	internal void GruntRandomly()
	{
		// The integer Random.Range excludes its upper bound, so the index stays within the array.
		// The next grunt waits 3 to 6 seconds.
		int rInt = Random.Range(0, randomSound.Length);
		audioSource.PlayOneShot(randomSound[rInt]);
		gruntDelay = Random.Range(3f, 6f);
	}

	public void HandleDebugData(DebugSettingsData data)
	{
		// This handler and the reptilian's apply the same three debug settings.
		debugTextbox.gameObject.SetActive(data.visibleEnemyHealth);
		immortality = data.invincibleEnemies;
		enemyIgnore = data.enemyIgnore;
	}
}
