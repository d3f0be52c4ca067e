/*
 * A parasite enemy, spawned as an egg, that hatches when woken and then jumps at its target until
 * it dies, its lifetime runs out or one of its strikes deals damage. Awake connects the strike
 * box, the hurt box and the debug listener. Update runs the state machine, counts down lifetime
 * once the parasite is activated, and re-enables the character motor after each jump.
 * WakeUpParasite starts the hatch, which the Idle state finishes, and OnHatchAnimationCompleted
 * then moves it to the Aggressive state. DoDeath builds a damage record and passes it to
 * ReactDeath, which plays either a death or a contact ending depending on that record's source.
 */
using UnityEngine;

public class EnemyParasite : EntityBase
{
    internal StateMachine<EnemyParasite> stateMachine;
    internal tk2dSpriteAnimator animator;
    internal float jumpTimer = 0.0f;
    internal float decisionTimer = 1.0f;
    public float decisionDelay = 1.75f;
    internal float jumpDelay = 1.0f;
    public float jumpSpeed = 4.0f;
    internal bool isJumping = false;
    internal CharacterMotor3 characterMotor;
    internal bool enemyIgnore = false;
    internal bool isAttacking = false;
    public float losDistance;
    internal float sqrLosDistance;
    internal GameObject target;
    internal Vector3 direction = new Vector3(1.0f, 0.0f, 0.0f);
    internal GameObject strikeBox;
    internal bool isHatching = false;
    internal float hatchTimer = 0.0f;
    internal bool isActivated = false;
    private tk2dTextMesh debugTextbox;
    internal AudioSource audioSourceSounds;
    public AudioClip birthSound;
    public AudioClip jumpSound;
    public AudioClip deathSound;
    public AudioClip contactSound;

    public float lifetime = 10.0f;

    internal bool isEgg = true;
    internal float hatchDelay = 0.5f;
    
    protected override void Awake()
    {
        base.Awake();
        MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", HandleDebugData);
        stateMachine = new StateMachine<EnemyParasite>(this);
        animator = GetComponent<tk2dSpriteAnimator>();
        characterMotor = GetComponent<CharacterMotor3>();
        audioSourceSounds = GetComponent<AudioSource>();

        alliance = Alliance.EVIL;

        // set up the strikebox that is a trigger for the character
        strikeBox = transform.FindChild("StrikeBox").gameObject;
        // alliance is assigned just above, so the strike box's damage record carries EVIL together
        // with 100 damage of type PARASITEBITE.
        strikeBox.GetComponent<StrikeBox>().dData = new DamageData(gameObject, alliance, 100, 0.0f, DamageType.PARASITEBITE);

        HurtBox hBox = transform.FindChild("HurtBox").GetComponent<HurtBox>();
        // prevent a strike against myself while i'm jumping on the player
        Physics.IgnoreCollision(strikeBox.GetComponent<Collider>(), hBox.GetComponent<Collider>());
        // start off inactive
        strikeBox.SetActive(false);
        // Damage reaching the hurt box goes through the inherited ProcessDamage, which leads to
        // the ReactDamage and ReactDeath overrides below.
        hBox.hurtEvent += ProcessDamage;

        // The egg stays kinematic and fixed in place until WakeUpParasite or ReactDeath turns
        // physics on.
        GetComponent<Rigidbody>().isKinematic = true;

        // The range is squared once so it can be compared with sqrMagnitude without a square root.
        // For example, a losDistance of 5 is stored as 25. Changes to losDistance after Awake are
        // not picked up.
        sqrLosDistance = losDistance * losDistance;
        debugTextbox = transform.FindChild("DebugTextbox").GetComponent<tk2dTextMesh>();
        debugTextbox.text = "H: " + Health;
        // The health readout stays hidden until HandleDebugData shows it.
        debugTextbox.gameObject.SetActive(false);
    }

    void Start()
    {
        MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, false, true);
        // The listener added in Awake receives the reply to this request, so it must be registered
        // before Start runs.
        MessageSystem.Broadcast("GetDebugSettings");
    }

    protected override void Update()
    {
        base.Update();
        stateMachine.Update();
        // lifetime only counts down after the Aggressive state sets isActivated, so an unhatched
        // egg never expires.
        if (isActivated == true && IsDead == false)
        {
            lifetime -= Time.deltaTime;
            if (lifetime < 0.0f)
            {
                // Once lifetime is at or below zero, ReactDeath takes the death-animation branch
                // even though DoDeath names this object as the source.
                DoDeath(gameObject);
            }

            if (isJumping == true)
            {
                jumpTimer += Time.deltaTime;

                // The motor comes back after jumpDelay whether or not the parasite has landed, and
                // this also ends the isJumping lock that the Aggressive state checks.
                if (jumpTimer > jumpDelay)
                {
                    jumpTimer = 0.0f;
                    characterMotor.enabled = true;
                    isJumping = false;
                }
            }
        }
    }

    /// <summary>
    /// Only isHatching is set here. The Idle state waits hatchDelay before the hatch clip plays.
    /// The upward VelocityChange of 3 units per second along local up makes the egg pop off the
    /// plant.
    /// </summary>
    public void WakeUpParasite(GameObject target)
    {
        isHatching = true;
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().AddForce(transform.up * 3.0f, ForceMode.VelocityChange);

        this.target = target;
        MessageSystem.Broadcast<GameObject, bool, bool, bool>("ChangeGravitySettings", gameObject, true, true, true);
    }

    protected override void OnBecameVisible()
    {
        base.OnBecameVisible();
        // A dead parasite keeps both states null, so reappearing on screen does not revive its
        // behaviour.
        if (IsDead == false)
        {
            stateMachine.ChangeActionState(ActionStateParasiteIdle.GetInstance());
            stateMachine.ChangeGlobalState(ActionStateParasiteGlobal.GetInstance());
        }
    }

    protected override void ReactVisibility()
    {
        base.ReactVisibility();
        stateMachine.ChangeGlobalState(null);
        stateMachine.ChangeActionState(null);
    }

    protected override void ReactDamage(DamageData dData)
    {
        base.ReactDamage(dData);
        debugTextbox.text = "H: " + Health;
    }

    protected override void ReactDeath(DamageData dData)
    {
        base.ReactDeath(dData);
        // Inputs are zeroed before the motor is disabled, so they are not left set on the motor.
        characterMotor.ControlAxis = 0;
        characterMotor.controlJump = false;
        isAttacking = false;
        stateMachine.ChangeActionState(null);
        stateMachine.ChangeGlobalState(null);
        characterMotor.enabled = false;

        // turn off the strikebox
        strikeBox.SetActive(false);

        GetComponent<Rigidbody>().isKinematic = false;
        MessageSystem.Broadcast<GameObject, bool, bool, bool>("ChangeGravitySettings", gameObject, true, false, true);

        Rigidbody rigidbody = GetComponent<Rigidbody>();
        // Lifting the Z rotation lock lets the 8 rad/s spin below tumble the body, clockwise or
        // counter-clockwise depending on which way the motor faced.
        rigidbody.constraints -= RigidbodyConstraints.FreezeRotationZ;

        if (characterMotor.Direction > 0.0f)
        {
            GetComponent<Rigidbody>().angularVelocity = new Vector3(0.0f, 0.0f, 8.0f);
        }
        else
        {
            GetComponent<Rigidbody>().angularVelocity = new Vector3(0.0f, 0.0f, -8.0f);
        }
        // col is the first object given to the DamageData constructor. DoDeath(gameObject) after a
        // hit on the Player lands in the else branch, which hides the parasite and gives no
        // EnemyDeath broadcast. Outside damage, a hit on another object, or an expired lifetime
        // plays the death clip.
        if ((dData.col != gameObject) || (lifetime <= 0.0f))
        {
            if (deathSound)
            {
                audioSourceSounds.PlayOneShot(deathSound);
            }
            MessageSystem.Broadcast<GameObject, DamageData>("EnemyDeath", gameObject, dData);
            animator.Play("ParasiteDeath");
        }
        else
        {
            if (contactSound)
            {
                audioSourceSounds.PlayOneShot(contactSound);
            }
            GetComponent<Renderer>().enabled = false;
            // Invoke finds the method by name, so SetInactive must keep this exact name.
            Invoke("SetInactive", 1.5f);
        }
    }

    void SetInactive()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The Idle state assigns this as the animator's AnimationCompleted handler, so it runs when
    /// the hatch clip ends.
    /// </summary>
    public void OnHatchAnimationCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        stateMachine.ChangeActionState(ActionStateParasiteAggressive.GetInstance());
        isEgg = false;
    }

    void StrikeOccurred(DamageResult whoGotHit)
    {
        // Both branches kill this parasite. Only the recorded source differs, and that source
        // decides which ending ReactDeath plays.
        if (whoGotHit.didDamage)
        {
            if (whoGotHit.whatGotHit.tag == "Player")
            {
                DoDeath(gameObject);
            }
            else
            {
                DoDeath(whoGotHit.whatGotHit);
            }
        }
    }

    internal void DoDeath(GameObject go)
    {
        if (go == null)
            go = gameObject;

        // Health is zeroed directly and ReactDeath is called, so damage processing and immortality
        // are bypassed.
        Health = 0;
        ReactDeath(new DamageData(go, Alliance.GOOD, 100, 0.0f));
    }

    /// <summary>
    /// Spawn the shell empty body that pops off when it hatches from the parasite plant
    /// </summary>
    public void SpawnShell()
    {
        GameObject shell = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Enemies/ParasiteShell"));
        // The shell spawns slightly below and behind the parasite's position, in world axes.
        shell.transform.position = (transform.position + new Vector3(-0.1f, -0.045f, 0));
        shell.transform.rotation = transform.rotation;
        // When facing right or at zero, the shell flies toward local left with a spin of -10.
        // Facing left mirrors its scale and flips both its velocity and its spin.
        if (characterMotor.Direction >= 0.0f)
        {
            shell.GetComponent<Rigidbody>().velocity = -transform.right;
            shell.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, -10);
        }
        else
        {
            shell.transform.localScale = new Vector3(-1, 1, 1);
            shell.GetComponent<Rigidbody>().velocity = transform.right;
            shell.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 10);
        }
    }

    public void HandleDebugData(DebugSettingsData data)
    {
        debugTextbox.gameObject.SetActive(data.visibleEnemyHealth);
        // The debug immortality flag is copied onto the inherited field used by damage handling.
        immortality = data.invincibleEnemies;
        enemyIgnore = data.enemyIgnore;
    }
}
