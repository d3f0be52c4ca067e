/*
 * Drives a player-controllable landing capsule. UpdateControls writes the stick x and the first
 * action into the sibling CapsuleMotor's controlAxis and controlThrust. Each Update reads those
 * two fields back to pick the thruster animation, the looping engine and RCS audio, main-engine
 * flame spawning and the left or right RCS particles. Landing legs are polled on a timer by
 * raycasting toward the ground, which swings the leg hinge springs out or in. Leg sounds and the
 * LegsIn/LegsOut hooks stay silent until legsReady is set three seconds after Start. Death spawns
 * a big explosion, unsubscribes from messages, broadcasts ExitGravityKeep and deactivates the
 * object.
 */
using UnityEngine;
using Stores;

[RequireComponent(typeof(AudioSource))]
public class CapsuleBehaviour : AbstractVehicle
{
    private CapsuleMotor capsuleMotor;

    private AudioSource thrusterAudioSource;
    private AudioSource rcsAudioSource;

    public float mainEngineFuelConsumption;
    public float rcsFuelConsumption;
    /// <summary>
    /// Seconds accumulated since the last flame burst; it is compared against engineParticleDelay
    /// in UpdateMainThrusterParticles.
    /// </summary>
    private float engineparticleTimer;
    /// <summary>
    /// Interval between flame bursts while thrust is held: 0.05 s gives about 20 bursts per second,
    /// with three flames in each burst.
    /// </summary>
    public float engineParticleDelay = 0.05f;

    //sounds
    public AudioClip sideRocketStartSound;
    public AudioClip sideRocketSound;
    public AudioClip mainRocketSound;
    public AudioClip legsOutSound;
    public AudioClip legsInSound;
    public AudioClip damageSound;

    protected tk2dSpriteAnimator driverSpriteAnimator;
    protected tk2dSpriteAnimator thrusterAnimator;

    private Rigidbody leftLegRigidBody;
    private Rigidbody rightLegRigidbody;
    /// <summary>
    /// Starts true, so the first leg check that finds no ground within reach retracts the legs.
    /// </summary>
    public bool legsOut = true;
    private EventTimer legRaycastTimer;
    /// <summary>
    /// The ray reaches 5 units (legRetractAltitude), but the legs extend only for a hit closer than
    /// 4.5. A hit between 4.5 and 5 changes nothing, so the legs hold their state near the
    /// threshold instead of toggling.
    /// </summary>
    private float legExtendAltitude = 4.5f;
    private float legRetractAltitude = 5f;
    /// <summary>
    /// Hinge spring target angle for the retracted left leg; the right leg uses the negated value.
    /// Subclasses overwrite it, for example with -118 or -117.
    /// </summary>
    protected float legRetractPosition = -90f;

    protected GameObjectPoolHandle flamePool1;
    protected GameObjectPoolHandle explosionPool;
    protected GameObjectPoolHandle bigExplosionPool;

    /// <summary>
    /// False until SetLegsReady runs through Invoke three seconds after Start. It gates the leg
    /// sounds and the LegsIn/LegsOut hooks, not the leg movement itself.
    /// </summary>
    protected bool legsReady;

    // Particles
    private ParticleSystem leftRCSParticleSystem;
    private ParticleSystem rightRCSParticleSystem;

    /// <summary>
    /// useInvincibility and MAX_HEALTH are set before base.Awake, which runs at the end of this
    /// method.
    /// </summary>
    protected override void Awake()
    {
        useInvincibility = true;
        MAX_HEALTH = 3;

        MessageSystem.AddListener("GameStateBriefingEnter", GameStateBriefingEnter);
        MessageSystem.AddListener("PlayerReleased", OnPlayerRelease);

        // The legs, the leg timer and the damage wiring are set up only when a LeftLeg child
        // exists. RightLeg and HurtBox are then looked up without checks, so they must exist as
        // well.
        if (transform.FindChild("LeftLeg") != null)
        {
            this.leftLegRigidBody = transform.FindChild("LeftLeg").GetComponent<Rigidbody>();
            this.rightLegRigidbody = transform.FindChild("RightLeg").GetComponent<Rigidbody>();
            // UpdateLandingLegs runs through this timer, which Update advances each frame. Without
            // a LeftLeg child the timer stays null and Update skips it.
            this.legRaycastTimer = new EventTimer(0.5f, UpdateLandingLegs);
            this.legRaycastTimer.Start();

            // Damage reported by the HurtBox child's hurtEvent is routed into ProcessDamage.
            aia = transform.FindChild("HurtBox").GetComponent<HurtBox>();
            aia.hurtEvent += this.ProcessDamage;
        }

        if (transform.FindChild("DriverSprite"))
        {
            this.driverSpriteAnimator = transform.FindChild("DriverSprite").gameObject.GetComponent<tk2dSpriteAnimator>();
        }

        if (transform.FindChild("ThrusterSprite"))
        {
            this.thrusterAnimator = transform.FindChild("ThrusterSprite").gameObject.GetComponent<tk2dSpriteAnimator>();
        }

        // Two extra looping sources let the engine loop and the RCS loop start and stop
        // independently of each other.
        thrusterAudioSource = this.gameObject.AddComponent<AudioSource>();
        thrusterAudioSource.loop = true;
        thrusterAudioSource.volume = 0.7f;
        thrusterAudioSource.clip = mainRocketSound;

        rcsAudioSource = this.gameObject.AddComponent<AudioSource>();
        rcsAudioSource.loop = true;
        rcsAudioSource.volume = 0.5f;
        rcsAudioSource.clip = sideRocketSound;

        // Unlike the legs, these RCS particle children are required, because UpdateSound and
        // UpdateRCSParticles use them every frame without checks.
        leftRCSParticleSystem = transform.FindChild("LeftRCSParticleSystem").GetComponent<ParticleSystem>();
        rightRCSParticleSystem = transform.FindChild("RightRCSParticleSystem").GetComponent<ParticleSystem>();

        base.Awake();
    }


    protected override void Start()
    {
        base.Start();

        // Start broadcasts EnterGravityKeep for this object; ReactDeath and OnDestroy broadcast
        // the matching ExitGravityKeep.
        MessageSystem.Broadcast("EnterGravityKeep", this.gameObject, true, false, false);

        // This lookup must succeed before the first Update, which reads controlThrust and
        // controlAxis from the motor without a null check.
        this.capsuleMotor = this.gameObject.GetComponent<CapsuleMotor>();

        explosionPool = GameObjectPool.SetUpPool("Prefabs/Effects/Explosion");
        bigExplosionPool = GameObjectPool.SetUpPool("Prefabs/Effects/BigExplosion");
        flamePool1 = GameObjectPool.SetUpPool("Prefabs/Effects/Flamelet1");

        // The string must match the method name SetLegsReady. Any leg extend or retract in the
        // first three seconds happens without sound or hook calls.
        Invoke("SetLegsReady", 3f);
    }

    protected override void Update()
    {
        base.Update();

        if (this.legRaycastTimer != null)
        {
            this.legRaycastTimer.Update();
        }

        // UpdateSound runs before UpdateRCSParticles. The RCS start sound fires only while the
        // matching particle system is not yet playing, which holds only on the first frame of
        // input, before UpdateRCSParticles starts it.
        this.UpdateAnimations();
        this.UpdateSound();

        this.UpdateMainThrusterParticles();
        this.UpdateRCSParticles();
    }

    protected override void ResetControls()
    {
        // Zeroes the motor inputs, so the motor applies no thrust and no torque.
        this.capsuleMotor.controlAxis = 0.0f;
        this.capsuleMotor.controlThrust = false;
    }

    private void SetLegsReady()
    {
        legsReady = true;
    }

    public override void UpdateControls(Vector2 controlAxis, bool[] actions)
    {

        // Inputs are cleared first, so an incapacitated vehicle ends up with zero axis and no
        // thrust rather than keeping its last input. actions must have at least one element;
        // actions[0] is the thrust button.
        if (this.capsuleMotor != null)
        {
            this.capsuleMotor.controlThrust = false;
            this.capsuleMotor.controlAxis = 0f;

            if (!this.isIncapacitated)
            {
                // Only the horizontal stick axis is used. A positive value fires the left RCS
                // particles and a negative value fires the right ones.
                capsuleMotor.controlAxis = controlAxis.x; 
                capsuleMotor.controlThrust = actions[0];
            }
        }
    }

    public void UpdateLandingLegs()
    {
        if (this.leftLegRigidBody != null)
        {
            RaycastHit rHit = new RaycastHit();
            // Only colliders on layer 12 are tested (mask 4096).
            int hitMask = 1 << 12;
            Vector3 dir;
            
            // In the tutorial level the ray points straight down. Elsewhere it points from the
            // capsule toward the world origin: from (0, 20, 0) that is straight down, and from
            // (20, 0, 0) it is toward -x.
            if (Application.loadedLevelName == "NewTutorial")	{
            	dir = -Vector3.up;
            }else{
            	dir = Vector3.zero - this.transform.position;
            }
            

            // The ray length is legRetractAltitude (5). No hit within 5 units retracts the legs; a
            // hit extends them only if its distance is under 4.5.
            if(Physics.Raycast(this.transform.position, dir, out rHit, this.legRetractAltitude, hitMask))
            {
                // The z difference is dropped, so the distance compared is measured in the xy
                // plane only.
                Vector3 hitVector = new Vector3(rHit.point.x - this.transform.position.x, rHit.point.y - this.transform.position.y, 0f);

                if (hitVector.magnitude < legExtendAltitude)
                {
                    // legsOut is set even before legsReady, but the sound and the LegsOut hook are
                    // skipped then and are not played later.
                    if (!this.legsOut)
                    {
                        JointSpring legHingeJointSpring = this.leftLegRigidBody.GetComponent<HingeJoint>().spring;
                        legHingeJointSpring.targetPosition = 0f;
                        this.leftLegRigidBody.GetComponent<HingeJoint>().spring = legHingeJointSpring;

                        legHingeJointSpring = this.rightLegRigidbody.GetComponent<HingeJoint>().spring;
                        legHingeJointSpring.targetPosition = 0f;
                        this.rightLegRigidbody.GetComponent<HingeJoint>().spring = legHingeJointSpring;

                        this.legsOut = true;

                        //play lander out sound
                        if (legsOutSound && legsReady)
                        {
                            MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", legsOutSound, 0.5f, 1f);

                            LegsOut();
                        }
                    }
                }
            }
            else
            {
                if (this.legsOut)
                {
                    // The left leg gets legRetractPosition and the right leg gets its negation,
                    // for example -90 and 90.
                    JointSpring legHingeJointSpring = this.leftLegRigidBody.GetComponent<HingeJoint>().spring;
                    legHingeJointSpring.targetPosition = legRetractPosition;
                    this.leftLegRigidBody.GetComponent<HingeJoint>().spring = legHingeJointSpring;

                    legHingeJointSpring = this.rightLegRigidbody.GetComponent<HingeJoint>().spring;
                    legHingeJointSpring.targetPosition = -legRetractPosition;
                    this.rightLegRigidbody.GetComponent<HingeJoint>().spring = legHingeJointSpring;

                    this.legsOut = false;

                    if (legsInSound)
                    {
                        // play lander in sound if not in track
                        if (transform.parent == null || (transform.parent != null && transform.parent.name != "TRACK"))
                        {
                            if (legsReady)
                            {
                                MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", legsInSound, 0.5f, 1f);
                                LegsIn();
                            }
                        }
                    }
                }
            }
        }
    }

    protected virtual void LegsIn()
    {
        MessageSystem.Broadcast("LegsIn");
    }

    protected virtual void LegsOut()
    {
        MessageSystem.Broadcast("LegsOut");
    }


    protected override void CreateExplosions()
    {
        // Random offset within ±1 in x and y, with a fixed z offset of -1.
        float xRand = UnityEngine.Random.Range(-1f, 1f);
        float yRand = UnityEngine.Random.Range(-1f, 1f);

        GameObject explosion = explosionPool.Generate();
        explosion.transform.position = this.transform.position + new Vector3(xRand, yRand, -1f);
    }

    /// <summary>
    /// Base death handling runs first, then the CapsuleDestroyed message and a big explosion at the
    /// capsule. Listeners are removed last and the object is deactivated, which stops Update.
    /// </summary>
    protected override void ReactDeath(DamageData dData)
    {
        base.ReactDeath(dData);
        MessageSystem.Broadcast("CapsuleDestroyed");

        GameObject explosion = bigExplosionPool.Generate();
        explosion.transform.position = this.transform.position;

        MessageSystem.RemoveListener("GameStateBriefingEnter", GameStateBriefingEnter);
        MessageSystem.RemoveListener("PlayerReleased", OnPlayerRelease);

        MessageSystem.Broadcast("ExitGravityKeep", this.gameObject);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides every sprite renderer in spriteArray during the briefing; OnPlayerRelease enables them
    /// again.
    /// </summary>
    protected void GameStateBriefingEnter()
    {
        foreach (tk2dSprite spriteComp in spriteArray)
        {
            spriteComp.GetComponent<Renderer>().enabled = false;
        }
    }

    protected void OnPlayerRelease()
    {
        foreach (tk2dSprite spriteComp in spriteArray)
        {
            spriteComp.GetComponent<Renderer>().enabled = true;
        }
    }

    protected override void ReactDamage(DamageData dData)
    {
        base.ReactDamage(dData);

        if (damageSound)
        {
            GetComponent<AudioSource>().PlayOneShot(damageSound);
        }
    }

    /// <summary>
    /// Virtual so subclasses can add per-frame visuals after it. The driver sprite is shown only
    /// while Controlled, and the thruster animation follows controlThrust.
    /// </summary>
    protected virtual void UpdateAnimations()
    {
        //driver
        if (driverSpriteAnimator)
        {
            if (Controlled)
            {
                driverSpriteAnimator.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                driverSpriteAnimator.GetComponent<Renderer>().enabled = false;
            }
        }

        if (thrusterAnimator)
        {
            if (capsuleMotor.controlThrust)
            {
                thrusterAnimator.Play("HighThrust");
            }
            else
            {
                thrusterAnimator.Play("Idle");

            }
        }
    }
    /// <summary>
    /// Each loop starts on the first frame of input and stops on the first frame without it. The
    /// isPlaying checks keep the loop from restarting every frame.
    /// </summary>
    private void UpdateSound()
    {
        //main thrust sound
        if (capsuleMotor.controlThrust)
        {
            if (mainRocketSound && !thrusterAudioSource.isPlaying)
            {
                thrusterAudioSource.Play();
            }
        }
        else
        {
            if (thrusterAudioSource.isPlaying)
            {
                thrusterAudioSource.Stop();
            }
        }

        //RCS sound
        if (capsuleMotor.controlAxis != 0f)
        {
            if (sideRocketSound && !rcsAudioSource.isPlaying)
            {
                rcsAudioSource.Play();
            }

            // A one-shot start burst plays over the RCS loop when a side begins firing. That
            // moment is detected by the side's particles not playing yet.
            if (sideRocketStartSound)
            {
                //left
                if (capsuleMotor.controlAxis > 0f)
                {
                    if (!leftRCSParticleSystem.isPlaying)
                    {
                        rcsAudioSource.PlayOneShot(sideRocketStartSound);
                    }
                }

                //right
                if (capsuleMotor.controlAxis < 0f)
                {
                    if (!rightRCSParticleSystem.isPlaying)
                    {
                        rcsAudioSource.PlayOneShot(sideRocketStartSound);
                    }
                }
            }
        }
        else
        {
            if (rcsAudioSource.isPlaying)
            {
                rcsAudioSource.Stop();
            }
        }
    }

    /// <summary>
    /// The timer advances and resets even without thrust, so the first burst after thrust is
    /// pressed comes within one delay. At 60 fps (deltaTime about 0.0167) a three-flame burst
    /// spawns about every third frame.
    /// </summary>
    private void UpdateMainThrusterParticles()
    {
        //main boosters
        this.engineparticleTimer += Time.deltaTime;
        if (this.engineparticleTimer >= this.engineParticleDelay)
        {
            this.engineparticleTimer = 0f;

            if (this.capsuleMotor.controlThrust)
            {
                GameObject flame = flamePool1.Generate();
                // One flame sits 1.5 units along local down, and two sit 1.25 down offset ±0.1
                // sideways, each shifted one unit along forward. All three inherit the capsule
                // velocity plus 8 units/s along local down.
                flame.transform.position = this.transform.position + this.transform.up * -1.5f + this.transform.forward;
                flame.GetComponent<Rigidbody>().velocity = this.GetComponent<Rigidbody>().velocity + this.transform.up * -8f;
                // Each flame's StrikeBox child takes the capsule's alliance.
                flame.transform.GetChild(0).GetComponent<StrikeBox>().alliance = this.alliance;

                flame = flamePool1.Generate();

                flame.transform.position = this.transform.position + this.transform.up * -1.25f + this.transform.right * 0.1f + this.transform.forward;
                flame.GetComponent<Rigidbody>().velocity = this.GetComponent<Rigidbody>().velocity + this.transform.up * -8f;
                flame.transform.GetChild(0).GetComponent<StrikeBox>().alliance = this.alliance;

                flame = flamePool1.Generate();

                flame.transform.position = this.transform.position + this.transform.up * -1.25f + this.transform.right * -0.1f + this.transform.forward;
                flame.GetComponent<Rigidbody>().velocity = this.GetComponent<Rigidbody>().velocity + this.transform.up * -8f;
                flame.transform.GetChild(0).GetComponent<StrikeBox>().alliance = this.alliance;
            }
        }
    }

    private void UpdateRCSParticles()
    {
        // While the motor is disabled, both particle systems keep their current state.
        if (this.capsuleMotor.enabled == false)
            return;

        //left RCS burst
        if (this.capsuleMotor.controlAxis > 0f)
        {
            if (!leftRCSParticleSystem.isPlaying)
            {
                leftRCSParticleSystem.Play();
            }
        }
        else
        {
            // The check uses !isStopped rather than isPlaying, so a paused system is stopped too.
            if (!leftRCSParticleSystem.isStopped)
            {
                leftRCSParticleSystem.Stop();
            }
        }

        //right
        if (this.capsuleMotor.controlAxis < 0f)
        {
            if (!rightRCSParticleSystem.isPlaying)
            {
                rightRCSParticleSystem.Play();
            }
        }
        else
        {
            if (!rightRCSParticleSystem.isStopped)
            {
                rightRCSParticleSystem.Stop();
            }
        }
    }

    /// <summary>
    /// Covers destruction that does not go through ReactDeath; after ReactDeath it repeats the same
    /// broadcast and removals.
    /// </summary>
    void OnDestroy()
    {
        MessageSystem.Broadcast("ExitGravityKeep", this.gameObject);
        MessageSystem.RemoveListener("PlayerReleased", OnPlayerRelease);
        MessageSystem.RemoveListener("GameStateBriefingEnter", GameStateBriefingEnter);
    }
}
