/*
 * Rocket-firing enemy. It stays kinematic with its motor off until it becomes visible, then runs
 * its Idle and Global action states, ticked only every aiTickDelay seconds while the attack timer
 * advances every frame. Firing sets isAttacking and clears allowAttack; the fire clip's animation
 * event clears isAttacking, and the expiring timer or an AllowAttack event grants the next shot.
 * Hurt and death both clear the states: hurt restores Idle and Global when its clip completes,
 * while death leaves them cleared. Leaving visibility reverses what becoming visible set up.
 */
using UnityEngine;

public class EnemyRocketReptilian : EntityBase
{
	internal StateMachine<EnemyRocketReptilian> stateMachine;
	internal tk2dSpriteAnimator animator;
	internal bool enemyIgnore = false;
	private float aiTickTimer = 0f;
	public float aiTickDelay = (float)0.1f;
	internal CharacterMotor3 characterMotor;
	internal Vector3 direction = new Vector3(1f, 0f, 0f);
	internal float idleDecisionTimer = 0f;
	public float betweenAttacksDelay = 2f;
	public float idleDecisionDelay = 3f;
	public float laughDelay = 4f;
	public float losDistance = 6f;
	public float attackMinDist = 4f;
	internal float laughTimer = 0f;
	private EventTimer attackTimer;
	/// <summary>
	/// These stay 0 until Start fills them. The defaults of 6 and 4 give 36 and 16.
	/// </summary>
	internal float sqrLosDistance = 0f;
	internal float sqrAttackMinDist = 0f;
	internal GameObject target;
	internal bool canAttack = true;
	internal bool allowAttack = false;
	internal bool isAttacking = false;
	internal bool isJumping = false;
	internal Vector3 lastPos;
	internal float isStuckTimer = 0;
	/// <summary>
	/// This is the square of 0.005 units, for comparison against squared movement.
	/// </summary>
	internal float sqrMinMoveDist = (float).000025;
	internal float isStuckDelay = (float).15;
	public GameObject rocketPrefab;
	private GameObjectPoolHandle rocketPool;
	public AudioClip windupSound;
	public AudioClip noticeSound;
	public AudioClip attackSound;
	public AudioClip hurtSound;
	public AudioClip deathSound;
	public AudioClip laughSound;
	internal AudioSource audioSource;
	internal tk2dTextMesh debugTextbox;
	protected override void Awake()
	{
		base.Awake();
		stateMachine = new StateMachine<EnemyRocketReptilian>(this);
		characterMotor = GetComponent<CharacterMotor3>();
		animator = GetComponent<tk2dSpriteAnimator>();
		// Health text is written here but starts hidden; HandleDebugData decides whether it shows.
		debugTextbox = transform.FindChild("DebugTextbox").GetComponent<tk2dTextMesh>();
		debugTextbox.text = "H: " + Health;
		debugTextbox.gameObject.SetActive(false);
		alliance = Alliance.EVIL;
		useInvincibility = true;
		MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", HandleDebugData);
		// Generate rocket pool.
		rocketPool = GameObjectPool.SetUpPool(rocketPrefab);
		// Each time the timer expires it calls AllowAttackTimer, which both grants an attack and
		// stops the timer.
		attackTimer = new EventTimer(betweenAttacksDelay, AllowAttackTimer);
		aia = transform.FindChild("HurtBox").GetComponent<HurtBox>();
		aia.hurtEvent += ProcessDamage;
	}
	void Start()
	{
		// Until OnBecameVisible reverses these steps, the body is kinematic and the motor is off.
		MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, true, true);
		sqrLosDistance = losDistance * losDistance;
		sqrAttackMinDist = attackMinDist * attackMinDist;
		GetComponent<Rigidbody>().isKinematic = true;
		characterMotor.enabled = false;
		audioSource = gameObject.GetComponent<AudioSource>();
		// laughSound becomes the source's default clip. The PlayOneShot calls elsewhere do not
		// replace it.
		if (laughSound) {
			audioSource.clip = laughSound;
		}
	}
	protected override void Update()
	{
		base.Update();
		attackTimer.Update();
		// The check runs before the increment, so with aiTickDelay 0.1 at 60 fps the state machine
		// ticks about every seventh frame.
		if (aiTickTimer > aiTickDelay) {
			aiTickTimer = 0f;
			stateMachine.Update();
		}
		aiTickTimer += Time.deltaTime;
	}
	private void HandleDebugData(DebugSettingsData dData)
	{
		debugTextbox.gameObject.SetActive(dData.visibleEnemyHealth);
		immortality = dData.invincibleEnemies;
		enemyIgnore = dData.enemyIgnore;
	}
	internal void FireRocket()
	{
		GameObject p = rocketPool.Generate();
		// This needs target to be set. The aim vector runs from this enemy to the target and is
		// not normalised; the launch point is the enemy's position, and this object is passed
		// last.
		p.GetComponent<RocketBehaviour>().Fire(target, (target.transform.position - transform.position), transform.position, Vector3.zero, gameObject);
		animator.AnimationEventTriggered = FireAnimationEnd;
		// Playing from frame 0 restarts the fire clip even if it is already playing, so its event
		// fires again.
		animator.PlayFromFrame("RocketReptilianFire", 0);
		if (attackSound) {
			audioSource.PlayOneShot(attackSound);
		}
		allowAttack = false;
		isAttacking = true;
		// The cooldown begins here. While it runs, AllowAttack events are ignored.
		attackTimer.Start();
	}
	private void FireAnimationEnd(tk2dSpriteAnimator anima, tk2dSpriteAnimationClip clip, int frame)
	{
		animator.AnimationEventTriggered = null;
		isAttacking = false;
	}
	internal void AllowAttack(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int frame)
	{
		// This animation-event route cannot shorten the cooldown. It only grants an attack once
		// the timer is no longer running.
		if (!attackTimer.IsRunning) {
			allowAttack = true;
		}
	}
	internal void AllowAttackTimer()
	{
		allowAttack = true;
		attackTimer.Stop();
	}
	protected override void ReactDamage(DamageData dData)
	{
		base.ReactDamage(dData);
		// Both states are cleared so no AI decisions run during the hurt clip.
		stateMachine.ChangeActionState();
		stateMachine.ChangeGlobalState();
		// Old callbacks are removed before Play so a pending fire event cannot clear isAttacking
		// during the hurt clip. The completion handler is attached only after Play.
		animator.AnimationCompleted = null;
		animator.AnimationEventTriggered = null;
		animator.Play("RocketReptilianHurt");
		animator.AnimationCompleted = HurtAnimationEnd;
		if (hurtSound) {
			audioSource.PlayOneShot(hurtSound);
		}
	}
	private void HurtAnimationEnd(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		animator.AnimationCompleted = null;
		stateMachine.ChangeActionState(ActionStateRocketRepIdle.GetInstance());
		stateMachine.ChangeGlobalState(ActionStateRocketRepGlobal.GetInstance());
		animator.Play("RocketReptilianIdle");
		// The flags and timer are reset so the reptilian resumes Idle with no attack granted until
		// a new event or timer grants one.
		isAttacking = false;
		allowAttack = false;
		attackTimer.Stop();
	}
	protected override void ReactDeath(DamageData dData)
	{
		base.ReactDeath(dData);
		MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, dData);
		// Attack state, timer and callbacks are all cleared so nothing reactivates the AI after
		// death.
		isAttacking = false;
		allowAttack = false;
		attackTimer.Stop();
		animator.AnimationCompleted = null;
		animator.AnimationEventTriggered = null;
		stateMachine.ChangeActionState();
		stateMachine.ChangeGlobalState();
		animator.Play("RocketReptilianDead");
		characterMotor.enabled = false;
		// Stopping the source cuts off any sound still playing before the death sound starts.
		audioSource.Stop();
		if (deathSound) {
			audioSource.PlayOneShot(deathSound);
		}
	}
	private void StrikeOccurred(DamageResult hit)
	{
		if (hit.didDamage && !IsDead) {
			if (hit.whatGotHit.layer == target.layer || hit.whatGotHit.layer == 11) {
				stateMachine.ChangeActionState(ActionStateRocketRepLaugh.GetInstance());
			}
		}
	}
	protected override void OnBecameVisible()
	{
		base.OnBecameVisible();
		// Only a living, active reptilian wakes up: physics, motor, hurt box and both AI states
		// are switched on together.
		if (!isDead && gameObject.activeInHierarchy) {
			if (noticeSound) {
				audioSource.PlayOneShot(noticeSound);
			}
			MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, true, true);
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<Rigidbody>().WakeUp();
			characterMotor.enabled = true;
			aia.gameObject.SetActive(true);
			stateMachine.ChangeActionState(ActionStateRocketRepIdle.GetInstance());
			stateMachine.ChangeGlobalState(ActionStateRocketRepGlobal.GetInstance());
		}
	}
	protected override void ReactVisibility()
	{
		base.ReactVisibility();
		// Physics, motor, hurt box and AI are switched off and the body is put to sleep.
		MessageSystem.Broadcast<GameObject>("ExitGravityKeep", gameObject);
		GetComponent<Rigidbody>().isKinematic = true;
		characterMotor.enabled = false;
		stateMachine.ChangeActionState();
		stateMachine.ChangeGlobalState();
		aia.gameObject.SetActive(false);
		GetComponent<Rigidbody>().Sleep();
	}
}
