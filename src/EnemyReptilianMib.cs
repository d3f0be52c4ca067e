/*
 * Melee reptilian enemy that holds the shared data the ActionStateReptilian states read and write,
 * and steps their state machine each frame. One EventTimer is reused for both phases of an attack.
 * Windup starts it with windupDelay and OnAttack; OnAttack opens the strike zone and re-arms it
 * with attackDelay and OnEndAttack; OnEndAttack restores windupDelay and OnAttack. Damage, death
 * and leaving view clear both states. The hurt animation ending or the body becoming visible
 * restores the idle and global states.
 */
using UnityEngine;

public class EnemyReptilianMib : EntityBase
{
    internal StateMachine<EnemyReptilianMib> stateMachine;

    internal bool enemyIgnore;

    internal float sightCheckTimer;
    /// <summary>
    /// Seconds between sight checks in the global state.
    /// </summary>
    internal float sightCheckDelay = 0.25f;
    internal tk2dSpriteAnimator animator;

    public float idleDecisionDelay;
    /// <summary>
    /// Overwritten on entry by the idle and aggressive states with their own delays.
    /// </summary>
    internal float decisionDelay = 1.5f;
    internal float decisionTimer;

    internal bool isJumping;
    public float jumpOffDelay = 0.5f;
    internal float jumpOffTimer;
    internal int jumpCount;
    public float jumpDecisionDelay = 3f;
    internal float jumpDecisionTimer;

    internal Vector3 lastPos = Vector3.zero;
    /// <summary>
    /// 0.005 squared. This is the per-frame movement below which the global state counts the body
    /// as stuck.
    /// </summary>
    internal float sqrMinMoveDist = 0.000025f;
    internal float isStuckDelay = 0.5f;
    internal float isStuckTimer;

    internal CharacterMotor3 characterMotor;

    /// <summary>
    /// Only x is used for facing. The states keep it at ±1.
    /// </summary>
    internal Vector3 direction = new Vector3(1, 0, 0);
    public int damage = 5;
    public float strikeForce = 2f;
    internal bool isAttacking = false;
    internal GameObject leftStrikeZone;
    internal GameObject rightStrikeZone;
    public float losDistance = 5.0f;
    /// <summary>
    /// Computed once in Awake from losDistance (5 gives 25), so changing losDistance afterwards has
    /// no effect.
    /// </summary>
    internal float sqrLosDistance;
    internal GameObject target;
    internal float targetFadeTimer;
    internal float targetFadeDelay = 1.0f;
    internal bool isTargetFading;
    public float aggroDecisionDelay;
    public float attackDistance = 2.0f;
    /// <summary>
    /// Computed in Awake as well: the default attackDistance of 2 gives 4.
    /// </summary>
    internal float sqrAttackDistance;

    public float windupDelay = 0.4f;
    public float attackDelay = 1f;
    internal EventTimer attackTimer;

    internal AudioSource audioSourceSounds;
    public AudioClip windupSound;
    public AudioClip noticeSound;
    public AudioClip attackSound;
    public AudioClip hurtSound;
    public AudioClip deathSound;

    internal tk2dTextMesh debugTextbox;

    protected override void Awake()
    {
        base.Awake();

        stateMachine = new StateMachine<EnemyReptilianMib>(this);

        debugTextbox = transform.FindChild("DebugTextbox").GetComponent<tk2dTextMesh>();
        debugTextbox.text = "H: " + Health;
        debugTextbox.gameObject.SetActive(false);
        MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", HandleDebugData);

        useInvincibility = true;
        leftStrikeZone = transform.FindChild("LeftStrikeBox").gameObject;
        rightStrikeZone = transform.FindChild("RightStrikeBox").gameObject;
        alliance = Alliance.EVIL;
        // The damage data is built here with the current damage and strikeForce, so later changes
        // to those fields do not reach the strike boxes.
        leftStrikeZone.GetComponent<StrikeBox>().dData = new DamageData(gameObject, this.alliance, damage, strikeForce);
        rightStrikeZone.GetComponent<StrikeBox>().dData = new DamageData(gameObject, this.alliance, damage, strikeForce);
        // The timer starts in the windup phase, with OnAttack firing after windupDelay.
        attackTimer = new EventTimer(windupDelay, OnAttack);
        Collider hurtBox = transform.FindChild("HurtBox").GetComponent<Collider>();
        // Keeps this reptilian's own strike zones from hitting its own hurt box.
        Physics.IgnoreCollision(leftStrikeZone.GetComponent<Collider>(), hurtBox);
        Physics.IgnoreCollision(rightStrikeZone.GetComponent<Collider>(), hurtBox);
        leftStrikeZone.SetActive(false);
        rightStrikeZone.SetActive(false);

        animator = GetComponent<tk2dSpriteAnimator>();
        characterMotor = GetComponent<CharacterMotor3>();

        aia = transform.FindChild("HurtBox").GetComponent<HurtBox>();
        aia.hurtEvent += ProcessDamage;

        audioSourceSounds = GetComponent<AudioSource>();

        sqrLosDistance = losDistance * losDistance;
        sqrAttackDistance = attackDistance * attackDistance;
    }
	
	// Use this for initialization
	void Start () 
    {
        // The body stays kinematic with its motor off until OnBecameVisible enables them.
        MessageSystem.Broadcast("EnterGravityKeep", gameObject, true, true, true);
        GetComponent<Rigidbody>().isKinematic = true;
        characterMotor.enabled = false;
	}
	
	// Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // The attack timer updates before the state machine, so a phase change that fires this
        // frame is already reflected in isAttacking when the states run.
        attackTimer.Update();

        stateMachine.Update();

        // In the air, a dead body shows a rising or falling pose depending on vertical velocity.
        if (IsDead)
        {
            if (!characterMotor.OnGround)
            {
                if (characterMotor.RelativeVelocity.y > 0)
                {
                    animator.Play("DeadRising");
                }
                else
                {
                    animator.Play("DeadFalling");
                }
            }
            else
            {
                // On the ground it switches to DeadGround unless DeadRising is still in its first
                // three frames.
                if (!animator.IsPlaying("DeadRising") || animator.CurrentFrame >= 3)
                    animator.Play("DeadGround");
            }
        }
    }

    private void HandleDebugData(DebugSettingsData dData)
    {
        debugTextbox.gameObject.SetActive(dData.visibleEnemyHealth);
        immortality = dData.invincibleEnemies;
        enemyIgnore = dData.enemyIgnore;
    }

    public override void ProcessDamage(DamageData dData)
    {
        base.ProcessDamage(dData);
        debugTextbox.text = "H: " + Health;
    }

    /// <summary>
    /// Cancels any windup or strike and zeroes input. It then clears both states, so the AI stays
    /// stopped until the hurt animation completes.
    /// </summary>
    protected override void ReactDamage(DamageData dData)
    {
        base.ReactDamage(dData);
        if (!isDead)
        {
            OnEndAttack();
            characterMotor.ControlAxis = 0;
            characterMotor.controlJump = false;
            stateMachine.ChangeActionState(null);
            stateMachine.ChangeGlobalState(null);
            animator.Play("Hurt");
            animator.AnimationCompleted = OnHurtAnimationEnd;

            if (hurtSound)
            {
                audioSourceSounds.PlayOneShot(hurtSound);
            }
        }
    }

    /// <summary>
    /// Runs as the hurt animation's completion callback. It unhooks itself first so later clips do
    /// not call it again, then restores the idle and global states.
    /// </summary>
    public void OnHurtAnimationEnd(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        this.animator.AnimationCompleted = null;
        stateMachine.ChangeActionState(ActionStateReptilianIdle.GetInstance());
        stateMachine.ChangeGlobalState(ActionStateReptilianGlobal.GetInstance());
    }

    /// <summary>
    /// Sets isAttacking before starting the timer, so the aggressive state will not start a second
    /// windup.
    /// </summary>
    public void Windup()
    {
        animator.Play("Windup");
        isAttacking = true;
        attackTimer.Start();

        if (windupSound)
        {
            audioSourceSounds.PlayOneShot(windupSound);
        }
    }

    /// <summary>
    /// Only the zone on the facing side is activated. A direction.x of zero activates neither.
    /// </summary>
    public void OnAttack()
    {
        if (direction.x > 0)
        {
            rightStrikeZone.SetActive(true);
        }
        if (direction.x < 0)
        {
            leftStrikeZone.SetActive(true);
        }

        animator.Play("Attack");
        // The timer is stopped and its handlers cleared before re-arming, so only OnEndAttack
        // fires after attackDelay.
        attackTimer.Stop();
        attackTimer.delay = attackDelay;
        attackTimer.ClearEvents();
        attackTimer.eventHandlers += OnEndAttack;
        attackTimer.Start();

        if (attackSound)
        {
            audioSourceSounds.PlayOneShot(attackSound);
        }
    }

    /// <summary>
    /// Also runs from damage and death to cancel an attack at any phase. It always leaves the timer
    /// stopped and ready for the next Windup.
    /// </summary>
    public void OnEndAttack()
    {
        isAttacking = false;
        rightStrikeZone.SetActive(false);
        leftStrikeZone.SetActive(false);
        attackTimer.Stop();
        attackTimer.delay = windupDelay;
        attackTimer.ClearEvents();
        attackTimer.eventHandlers += OnAttack;
    }

    /// <summary>
    /// Clearing AnimationCompleted keeps a pending hurt callback from restoring the AI after death.
    /// </summary>
    protected override void ReactDeath(DamageData dData)
    {
        base.ReactDeath(dData);
        MessageSystem.Broadcast("EnemyDeath", gameObject, dData);
        OnEndAttack();
        characterMotor.ControlAxis = 0;
        characterMotor.controlJump = false;
        stateMachine.ChangeActionState(null);
        stateMachine.ChangeGlobalState(null);
        animator.AnimationCompleted = null;
        animator.Play("DeadRising");

        if (deathSound)
        {
            audioSourceSounds.PlayOneShot(deathSound);
        }
    }

    /// <summary>
    /// Only a live, active enemy is woken. The rigidbody turns dynamic, the motor and hurt box are
    /// enabled, and the AI starts in idle.
    /// </summary>
    protected override void OnBecameVisible()
    {
        base.OnBecameVisible();
        if (!isDead && gameObject.activeInHierarchy)
        {
            MessageSystem.Broadcast("EnterGravityKeep", gameObject, true, true, true);
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().WakeUp();
            characterMotor.enabled = true;
            aia.gameObject.SetActive(true);
            stateMachine.ChangeActionState(ActionStateReptilianIdle.GetInstance());
            stateMachine.ChangeGlobalState(ActionStateReptilianGlobal.GetInstance());
        }
    }

    /// <summary>
    /// Reverses OnBecameVisible: the body becomes kinematic, its motor and hurt box are disabled,
    /// and both states are cleared.
    /// </summary>
    protected override void ReactVisibility()
    {
        base.ReactVisibility();
        MessageSystem.Broadcast("ExitGravityKeep", gameObject);
        GetComponent<Rigidbody>().isKinematic = true;
        characterMotor.enabled = false;
        stateMachine.ChangeActionState(null);
        stateMachine.ChangeGlobalState(null);
        aia.gameObject.SetActive(false);

        //For physics performance
        GetComponent<Rigidbody>().Sleep();
    }
}
