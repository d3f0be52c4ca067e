/*
 * Shield reptilian enemy that holds the data the ActionStateReptilianShield states use and runs
 * their state machine each frame. Its attack is a charge. DoWindup stops the body, opens the
 * strike box on the facing side and starts attackTimer with windupDelay and DoAttack. DoAttack
 * raises maxSpeed to attackSpeed and drives along direction.x, then re-arms the timer with
 * attackDelay and EndAttack. EndAttack restores speed and timer, hides both strike boxes and
 * returns to idle. The strike box stays active through both windup and dash.
 */
using UnityEngine;

public class EnemyReptilianShield : EntityBase
{
    internal StateMachine<EnemyReptilianShield> stateMachine;
    internal tk2dSpriteAnimator animator;

    internal bool enemyIgnore;

    public float idleDecisionDelay;
    internal float decisionDelay = 1.5f;
    internal float decisionTimer;

    /// <summary>
    /// Seconds between the idle state's target checks.
    /// </summary>
    public float idleEnemyCheckDelay = 0.15f;
    internal float idleEnemyCheckTimer;

    internal CharacterMotor3 characterMotor;

    internal Vector3 direction = new Vector3(1, 0, 0);
    public float losDistance = 5.0f;
    internal float sqrLosDistance;
    internal GameObject target;
    public float turnDelay = 2f;
    internal bool isAttacking = false;

    public float windupDelay = 0.4f;
    public float attackDelay = 1f;
    public float attackSpeed = 5f;
    internal EventTimer attackTimer;
    internal float origSpeed;
    internal GameObject strikeBoxLeft;
    internal GameObject strikeBoxRight;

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

        stateMachine = new StateMachine<EnemyReptilianShield>(this);

        animator = GetComponent<tk2dSpriteAnimator>();
        characterMotor = GetComponent<CharacterMotor3>();

        debugTextbox = transform.FindChild("DebugTextBox").GetComponent<tk2dTextMesh>();
        debugTextbox.text = "H: " + Health;
        debugTextbox.gameObject.SetActive(false);
        MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", HandleDebugData);

        alliance = Alliance.EVIL;
        useInvincibility = true;

        strikeBoxLeft = transform.FindChild("StrikeBoxLeft").gameObject;
        strikeBoxLeft.SetActive(false);
        strikeBoxRight = transform.FindChild("StrikeBoxRight").gameObject;
        strikeBoxRight.SetActive(false);

        aia = transform.FindChild("HurtBox").GetComponent<HurtBox>();
        aia.hurtEvent += ProcessDamage;

        audioSourceSounds = GetComponent<AudioSource>();

        sqrLosDistance = losDistance * losDistance;

        attackTimer = new EventTimer(windupDelay, DoAttack);

        // Captures the motor's normal speed before any dash. DoAttack captures it again each time.
        origSpeed = characterMotor.maxSpeed;
    }
	
	// Use this for initialization
    void Start()
    {
        MessageSystem.Broadcast("EnterGravityKeep", gameObject, true, true, true);
        GetComponent<Rigidbody>().isKinematic = true;
        characterMotor.enabled = false;
    }
	
	// Update is called once per frame
	protected override void Update () 
    {
        // The target is looked up by name every frame until it is found.
        if (target == null)
            target = GameObject.Find("Astronaut");
        base.Update();
        stateMachine.Update();
        // Here the timer runs after the state machine, so a handler that fires this frame acts
        // after the states have already run.
        attackTimer.Update();
	}

    private void HandleDebugData(DebugSettingsData dData)
    {
        debugTextbox.gameObject.SetActive(dData.visibleEnemyHealth);
        immortality = dData.invincibleEnemies;
        enemyIgnore = dData.enemyIgnore;
    }

    internal void DoWindup()
    {
        animator.Play("ShieldReptilianWindup");
        attackTimer.Start();
        characterMotor.ControlAxis = 0;
        isAttacking = true;

        // A direction.x of zero or less opens the left box.
        if (direction.x > 0)
        {
            strikeBoxRight.SetActive(true);
        }
        else
        {
            strikeBoxLeft.SetActive(true);
        }

        if (windupSound)
        {
            audioSourceSounds.PlayOneShot(windupSound);
        }
    }
    private void DoAttack()
    {
        animator.Play("ShieldReptilianDash");
        // Saves the current maxSpeed so EndAttack can restore it. For example, a motor at 3 dashes
        // at attackSpeed 5 and then returns to 3.
        origSpeed = characterMotor.maxSpeed;
        characterMotor.maxSpeed = attackSpeed;
        characterMotor.ControlAxis = direction.x;
        attackTimer.Stop();
        attackTimer.delay = attackDelay;
        attackTimer.ClearEvents();
        attackTimer.eventHandlers += EndAttack;
        attackTimer.Start();

        if (attackSound)
        {
            audioSourceSounds.PlayOneShot(attackSound);
        }
        
    }
    /// <summary>
    /// Also called from damage and death. There, its switch to idle is replaced immediately by
    /// clearing both states.
    /// </summary>
    internal void EndAttack()
    {
        attackTimer.Stop();
        attackTimer.delay = windupDelay;
        attackTimer.ClearEvents();
        attackTimer.eventHandlers += DoAttack;
        characterMotor.maxSpeed = origSpeed;
        characterMotor.ControlAxis = 0;
        isAttacking = false;
        strikeBoxRight.SetActive(false);
        strikeBoxLeft.SetActive(false);
        stateMachine.ChangeActionState(ActionStateReptilianShieldIdle.GetInstance());
    }

    public override void ProcessDamage(DamageData dData)
    {
        base.ProcessDamage(dData);
        debugTextbox.text = "H: " + health;
    }

    /// <summary>
    /// Cancels the attack and stops the AI until the hurt animation ends. The hurt sound check sits
    /// outside the isDead test, so it plays on every hit.
    /// </summary>
    protected override void ReactDamage(DamageData dData)
    {
        base.ReactDamage(dData);
        if (!isDead)
        {
            EndAttack();
            stateMachine.ChangeActionState(null);
            stateMachine.ChangeGlobalState(null);
            animator.Play("ShieldReptilianHurt");
            animator.AnimationCompleted = HurtAnimationEnd;
        }

        if (hurtSound)
        {
            audioSourceSounds.PlayOneShot(hurtSound);
        }
    }

    protected override void ReactDeath(DamageData dData)
    {
        base.ReactDeath(dData);
        MessageSystem.Broadcast("EnemyDeath", gameObject, dData);
        EndAttack();
        stateMachine.ChangeActionState(null);
        stateMachine.ChangeGlobalState(null);
        strikeBoxLeft.SetActive(false);
        strikeBoxRight.SetActive(false);
        animator.AnimationCompleted = null;
        animator.Play("ShieldReptilianDead");
        // Unlike the melee reptilian, the motor is disabled at death.
        characterMotor.enabled = false;

        if (deathSound)
        {
            audioSourceSounds.PlayOneShot(deathSound);
        }
    }    

    /// <summary>
    /// Unhooks itself from the animator, then restores the idle and global states.
    /// </summary>
    private void HurtAnimationEnd(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        animator.AnimationCompleted = null;
        stateMachine.ChangeActionState(ActionStateReptilianShieldIdle.GetInstance());
        stateMachine.ChangeGlobalState(ActionStateReptilianShieldGlobal.GetInstance());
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
            stateMachine.ChangeActionState(ActionStateReptilianShieldIdle.GetInstance());
            stateMachine.ChangeGlobalState(ActionStateReptilianShieldGlobal.GetInstance());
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
