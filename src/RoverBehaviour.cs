/*
 * Runs the rover's visuals, sound and wheel damage around the physics in RoverMotor. Update plays
 * animations, thruster flames, smoke and engine audio each frame, and FixedUpdate moves the engine
 * body, tracks the fastest wheel spin and turns the wheel strike boxes on or off. Most steps read
 * roverMotor's RoverState, controlAxis and controlThrust, which UpdateControls and ResetControls
 * write. The break handlers set the motor's wheel rigidbody references to null, so every step that
 * touches a wheel through the motor checks for null first. Awake creates the audio sources before
 * base.Awake and looks up child objects by path, and Start subscribes to drive and flight changes
 * and sets up the effect pools.
 */
using UnityEngine;
using System;

public class RoverBehaviour : AbstractVehicle
{
    #region Component and Particle System Prefabs
    /// <summary>
    /// Found on the same object in Awake and read by nearly every method here, so a rover without a
    /// RoverMotor fails on its first Update.
    /// </summary>
    RoverMotor roverMotor;
    protected GameObjectPoolHandle flamePool1;
    protected GameObjectPoolHandle bigExplosionPool;
    /// <summary>
    /// Adds up frame time and is set back to zero when it reaches engineParticleDelay, so flames
    /// are spawned at most once per delay.
    /// </summary>
    float engineparticleTimer;
    #endregion

    #region Local Variables

    /// <summary>
    /// Seconds between flame bursts. At 60 fps a frame lasts about 0.0167 s, so 0.05 is reached
    /// about every third or fourth frame; any overshoot is dropped when the timer is set to zero.
    /// </summary>
    public float engineParticleDelay = 0.05f;

    /// <summary>
    /// Kept across frames because SetEnginePitch ramps it toward a target when there is no input,
    /// instead of setting it outright.
    /// </summary>
    float enginePitch = 1f;
    /// <summary>
    /// Base level for several volumes: reverse is set to this plus 0.2 once in Awake, the main
    /// engine is faded between this minus 0.2 and this plus 0.1, and one-shot sounds use it
    /// directly.
    /// </summary>
    public float engineVolume = 0.5f;
    #endregion

    #region Owner Hierarchy
    Transform wheelFront;
    Transform wheelBack;
    /// <summary>
    /// Thruster nozzle points: TR are under SuspensionFront and TL under SuspensionBack. Flames
    /// spawn at their positions and move along each one's negative up axis.
    /// </summary>
    Transform TRLeft;
    Transform TRMiddle;
    Transform TRRight;
    Transform TLLeft;
    Transform TLMiddle;
    Transform TLRight;
    tk2dSpriteAnimator thrusterAnimatorLeft;
    tk2dSpriteAnimator thrusterAnimatorRight;
    tk2dSpriteAnimator driverAnimator;
    Rigidbody engineRigidBody;
    ParticleSystem smokeParticles;
    #endregion

    #region Sound

    //idle is for engine idling in flight
    //main is for engine on the floor 
    //reverse is in reverse
    AudioSource mainEngineAudio;
    AudioSource idleAudio;
    AudioSource reverseAudio;
    AudioSource thrusterAudio;
    AudioSource gravelAudio;

    public AudioClip driveSound;
    public AudioClip reverseSound;
    public AudioClip idleSound;
    public AudioClip roverBoardingSound;
    public AudioClip revSound;
    public AudioClip handBrakeSound;
    public AudioClip thrustSound;
    public AudioClip sideThrustSound;
    public AudioClip gravelSound;
    public AudioClip backFireSound;
    //float to track previous movement
    float lastDirection = 0f;
    /// <summary>
    /// One-shot latches: idlePlayed stops the idle rev from repeating while stopped, and revPlayed
    /// stops the rev and backfires from repeating while holding one direction.
    /// </summary>
    bool idlePlayed = false;
    bool revPlayed = false;
    /// <summary>
    /// Extra engine pitch that builds up while the wheels spin fast, and drops back to zero when
    /// input stops.
    /// </summary>
    float additionalPitch = 0f;

    #endregion

    #region Strikebox

    public GameObject frontSupportBeam;
    public GameObject backSupportBeam;
    public ParticleSystem frontParticle;
    public ParticleSystem backParticle;

    GameObject frontWheelStrikebox;
    GameObject backWheelStrikebox;
    /// <summary>
    /// True while the strike boxes are active, so ToggleWheelDamage runs only when damage switches
    /// on or off, not on every physics step.
    /// </summary>
    bool wheelDamageFlag = false;
    /// <summary>
    /// Larger absolute z angular velocity of the attached wheels in rad/s, recomputed each
    /// FixedUpdate, or zero when both wheels are gone.
    /// </summary>
    float maxWheelAngularVelocity = 0;
    public float strikeBoxAngularVelocityLimit = 80;
    #endregion

    protected override void Awake()
    {
        MAX_HEALTH = 4;

        #region Sounds

        // The audio sources are created and given their clips here, before base.Awake. Later
        // changes to the clip fields have no effect, except thrusterAudio, whose clip UpdateSounds
        // sets again.
        mainEngineAudio = gameObject.AddComponent<AudioSource>();
        mainEngineAudio.loop = true;
        mainEngineAudio.rolloffMode = AudioRolloffMode.Linear;
        mainEngineAudio.playOnAwake = false;
        mainEngineAudio.clip = driveSound;
        // A starting level only; SetIdleVolume fades it toward its flight or ground target while
        // the rover is controlled.
        mainEngineAudio.volume = 0.3f;
        mainEngineAudio.maxDistance = 30f;

        reverseAudio = gameObject.AddComponent<AudioSource>();
        reverseAudio.loop = true;
        reverseAudio.rolloffMode = AudioRolloffMode.Linear;
        reverseAudio.playOnAwake = false;
        reverseAudio.clip = reverseSound;
        reverseAudio.pitch = 0.8f;
        reverseAudio.maxDistance = 30f;
        // Worked out once from the inspector value, e.g. 0.5 + 0.2 = 0.7; later changes to
        // engineVolume don't change it.
        reverseAudio.volume = engineVolume + 0.2f;

        idleAudio = gameObject.AddComponent<AudioSource>();
        idleAudio.loop = true;
        idleAudio.rolloffMode = AudioRolloffMode.Linear;
        idleAudio.playOnAwake = false;
        idleAudio.clip = idleSound;
        // SetIdleVolume moves this between about 0.2 in flight and 0.5 on the ground.
        idleAudio.volume = 0.2f;

        thrusterAudio = gameObject.AddComponent<AudioSource>();
        thrusterAudio.loop = true;
        thrusterAudio.rolloffMode = AudioRolloffMode.Linear;
        thrusterAudio.playOnAwake = false;
        thrusterAudio.clip = thrustSound;

        gravelAudio = gameObject.AddComponent<AudioSource>();
        gravelAudio.loop = true;
        gravelAudio.rolloffMode = AudioRolloffMode.Linear;
        gravelAudio.playOnAwake = false;
        gravelAudio.clip = gravelSound;
        #endregion
        // Called after the audio sources exist and before the child lookups below.
        base.Awake();
        #region GameObject Setup

        useInvincibility = true;

        roverMotor = GetComponent<RoverMotor>();
        // FindChild returns null for a wrong path. Here that shows up later as a null reference,
        // but on the lookups that chain .gameObject it fails at once in Awake.
        wheelFront = transform.FindChild("SuspensionFront/WheelFront");
        wheelBack = transform.FindChild("SuspensionBack/WheelBack");
        TRLeft = transform.FindChild("SuspensionFront/ThrusterRight/Left");
        TRMiddle = transform.FindChild("SuspensionFront/ThrusterRight/Middle");
        TRRight = transform.FindChild("SuspensionFront/ThrusterRight/Right");
        TLLeft = transform.FindChild("SuspensionBack/ThrusterLeft/Left");
        TLMiddle = transform.FindChild("SuspensionBack/ThrusterLeft/Middle");
        TLRight = transform.FindChild("SuspensionBack/ThrusterLeft/Right");
        thrusterAnimatorLeft = transform.FindChild("SuspensionBack/ThrusterLeft/Sprite").gameObject.GetComponent<tk2dSpriteAnimator>();
        thrusterAnimatorRight = transform.FindChild("SuspensionFront/ThrusterRight/Sprite").gameObject.GetComponent<tk2dSpriteAnimator>();
        driverAnimator = transform.FindChild("Driver").gameObject.GetComponent<tk2dSpriteAnimator>();
        engineRigidBody = transform.FindChild("Engine").gameObject.GetComponent<Rigidbody>();
        smokeParticles = transform.FindChild("SmokeParticles").gameObject.GetComponent<ParticleSystem>();
        // Places the centre of mass 0.6 units along negative transform.up, computed from the
        // rotation at Awake.
        GetComponent<Rigidbody>().centerOfMass = transform.up * -0.6f;
        aia = transform.FindChild("HurtBox").GetComponent<HurtBox>();
        // Hurt events from the HurtBox child go to ProcessDamage in the base class.
        aia.hurtEvent += ProcessDamage;

        // Each suspension reports its own break, so the front and back wheels can come off
        // separately.
        transform.FindChild("SuspensionBack").GetComponent<SuspensionBehaviour>().OnBreak += BackWheelBreak;
        transform.FindChild("SuspensionFront").GetComponent<SuspensionBehaviour>().OnBreak += FronWheelBreak;

        // These stay in whatever active state the scene gives them until UpdateWheelDamage first
        // switches them through ToggleWheelDamage.
        frontWheelStrikebox = transform.FindChild("SuspensionFront/WheelFront/StrikeBox").gameObject;
        backWheelStrikebox = transform.FindChild("SuspensionBack/WheelBack/StrikeBox").gameObject;
        #endregion
    }

    protected override void Start()
    {
        base.Start();
        // The motor raises these when it switches between DRIVE and FLIGHT, and the handlers send
        // gravity settings for the body and the wheels.
        roverMotor.OnDrive += OnDrive;
        roverMotor.OnFlight += OnFlight;
        // The pools exist only after Start, so flames and the death explosion can't be spawned
        // before it runs.
        flamePool1 = GameObjectPool.SetUpPool("Prefabs/Effects/Flamelet1");
        bigExplosionPool = GameObjectPool.SetUpPool("Prefabs/Effects/BigExplosion");
    }

    protected override void Update()
    {
        base.Update();
        UpdateAnimations();
        UpdateParticles();
        UpdateSounds();
    }

    void FixedUpdate()
    {
        // Order matters: the wheel spin is measured before the damage check, so the check uses
        // this step's value.
        UpdateEngine();
        UpdateMaxWheelAngularVelocity();
        UpdateWheelDamage();
    }

    void UpdateMaxWheelAngularVelocity()
    {
        // Handles each case of wheels that have broken off: both present, only one present, or
        // none (zero).
        if (roverMotor.frontWheelRigidbody != null || roverMotor.backWheelRigidbody != null)
        {
            if (roverMotor.frontWheelRigidbody != null && roverMotor.backWheelRigidbody != null)
            {
                // Example: front z = -12 and back z = 9 gives max(12, 9) = 12.
                maxWheelAngularVelocity = Mathf.Max(Mathf.Abs(roverMotor.frontWheelRigidbody.angularVelocity.z), Mathf.Abs(roverMotor.backWheelRigidbody.angularVelocity.z));
            }
            else
            {
                if (roverMotor.frontWheelRigidbody != null)
                {
                    maxWheelAngularVelocity = Mathf.Abs(roverMotor.frontWheelRigidbody.angularVelocity.z);
                }
                else if (roverMotor.backWheelRigidbody != null)
                {
                    maxWheelAngularVelocity = Mathf.Abs(roverMotor.backWheelRigidbody.angularVelocity.z);
                }
            }
        }
        else maxWheelAngularVelocity = 0;
    }

    void UpdateWheelDamage()
    {
        //do wheels do damage?
        bool canDoDamage = false;
        if (roverMotor.frontWheelRigidbody != null || roverMotor.backWheelRigidbody != null)
        {
            // Damage needs fast spin, input in either direction and DRIVE. For example, 85 rad/s
            // against the limit of 80 with an axis of 0.5 turns it on, while the same spin with an
            // axis of 0 does not.
            canDoDamage = (maxWheelAngularVelocity > strikeBoxAngularVelocityLimit && (roverMotor.controlAxis > 0f || roverMotor.controlAxis < 0f) && roverMotor.RoverState == RoverStates.DRIVE);
        }

        // Only a change of state calls ToggleWheelDamage, so the particle Play and Stop calls
        // aren't repeated every step.
        if (canDoDamage && !wheelDamageFlag)
        {
            wheelDamageFlag = true;
            ToggleWheelDamage(true);
        }
        if (!canDoDamage && wheelDamageFlag)
        {
            wheelDamageFlag = false;
            ToggleWheelDamage(false);
        }
    }

    /// <summary>
    /// Switches the wheel particles and both strike boxes together. A strike box stays a child of
    /// its wheel after the wheel breaks off, so it is still switched.
    /// </summary>
    void ToggleWheelDamage(bool damageOn)
    {
        if (damageOn)
        {
            frontParticle.Play();
            backParticle.Play();
        }
        else
        {
            frontParticle.Stop();
            backParticle.Stop();
        }
        frontWheelStrikebox.SetActive(damageOn);
        backWheelStrikebox.SetActive(damageOn);
    }

    void SetEnginePitch()
    {
        //engine sound here
        if (roverMotor.RoverState == RoverStates.DRIVE)
        {
            if (roverMotor.controlAxis != 0)
            {
                // Base pitch is spin / 4 + 0.5, clamped to [0, 3]: 8 rad/s gives 2.5, and 12 rad/s
                // gives 3.5, clamped to 3.
                enginePitch = Mathf.Clamp(maxWheelAngularVelocity / 4 + 0.5f, 0f, 3f);
                // Grows only while the base pitch is strictly between 2.2 and 3, that is, spin
                // between 6.8 and 10 rad/s. At one third per second it reaches the 1.5 cap in
                // about 4.5 s, and can pass it by one frame's step.
                if (enginePitch > 2.2f && enginePitch < 3f && additionalPitch < 1.5f)
                {
                    additionalPitch += Time.deltaTime / 3;
                }
                enginePitch += additionalPitch;
            }
            else
            {
                // With no input, the pitch falls at 3 per second until it is at or below 0.7. The
                // extra pitch is cleared at once, so the next input starts from the base pitch.
                if (enginePitch > 0.7f)
                {
                    enginePitch -= Time.deltaTime * 3;
                }
                additionalPitch = 0; ;
            }
        }
        else
        {
            // Off the ground, the pitch eases into the 0.5 to 0.7 band at 2 per second from either
            // side and stays put inside it.
            if (enginePitch > 0.7)
            {
                enginePitch -= Time.deltaTime * 2;
            }
            else if (enginePitch < 0.5)
            {
                enginePitch += Time.deltaTime * 2;
            }

        }
        mainEngineAudio.pitch = enginePitch;
        // Gravel follows the engine pitch but stays within 0.3 to 1.2.
        gravelAudio.pitch = Mathf.Clamp(enginePitch, 0.3f, 1.2f);
        // Example: a pitch of 1 at speed 1.5 gives 0.5 + 0.5 = 1.0. A pitch of 0.6 at rest gives
        // 0.3. The result is then clamped to [0.1, 1].
        float realVolume = (enginePitch / 2) + (GetComponent<Rigidbody>().velocity.magnitude / 3);
        gravelAudio.volume = Mathf.Clamp(realVolume, 0.1f, 1f);
    }

    /// <summary>
    /// Fades only while controlled, since UpdateSounds calls it. In flight, idle falls toward 0.2
    /// and the main engine toward engineVolume - 0.2 at 0.5 per second. On the ground, idle rises
    /// toward 0.5 and the main engine toward engineVolume + 0.1 at 1 per second. With engineVolume
    /// at 0.5 the main targets are 0.3 and 0.6.
    /// </summary>
    void SetIdleVolume()
    {
        if (roverMotor.RoverState == RoverStates.FLIGHT)
        {
            if (idleAudio.volume > 0.2f)
            {
                idleAudio.volume -= Time.deltaTime / 2;
            }
            if (mainEngineAudio.volume > engineVolume - 0.2f)
            {
                mainEngineAudio.volume -= Time.deltaTime / 2;
            }
        }
        else
        {
            if (idleAudio.volume < 0.5f)
            {
                idleAudio.volume += Time.deltaTime;
            }
            if (mainEngineAudio.volume < engineVolume + 0.1f)
            {
                mainEngineAudio.volume += Time.deltaTime;
            }
        }
    }

    protected override void ResetControls()
    {
        roverMotor.controlAxis = 0f;
        roverMotor.controlThrust = false;
    }

    public override void UpdateControls(Vector2 controlAxis, bool[] actions)
    {
        if (roverMotor != null)
        {
            // Input is cleared before the incapacitated check, so an incapacitated rover gets zero
            // input instead of keeping the last frame's. actions[0] is the thrust button, so
            // actions must have at least one element.
            roverMotor.controlThrust = false;
            roverMotor.controlAxis = 0f;
            if (!isIncapacitated)
            {
                roverMotor.controlAxis = controlAxis.x;
                roverMotor.controlThrust = actions[0];
            }
        }
    }
    //
    //  DAMAGE AND DEATH
    //=====================================
    protected override void ReactDeath(DamageData dData)
    {
        // The explosion is placed before the object is deactivated, so it uses the rover's last
        // position. Deactivating stops this object's Update and FixedUpdate.
        base.ReactDeath(dData);
        MessageSystem.Broadcast("CapsuleDestroyed");
        GameObject explosion = bigExplosionPool.Generate();
        explosion.transform.position = transform.position;
        MessageSystem.Broadcast("ExitGravityKeep", gameObject);
        gameObject.SetActive(false);
    }
    //=====================================

    public override void AttemptBoarding(GameObject sender)
    {
        base.AttemptBoarding(sender);
        // The rest runs only when base.AttemptBoarding left a controller assigned and the rover is
        // alive.
        if (controller != null && !isDead)
        {
            // Releases the hand brake set on Eject by bringing wheel angular drag back to 0.1.
            HandBrake(false);
            if (roverMotor && roverBoardingSound)
            {
                // The boarding sound plays only when boarding on the ground.
                if (roverMotor.RoverState == RoverStates.DRIVE)
                    MessageSystem.Broadcast("PlaySound", roverBoardingSound, engineVolume, 1f);
            }
            if (idleAudio && !idleAudio.isPlaying)
            {
                idleAudio.Play();
            }
            if (!gravelAudio.isPlaying)
            {
                gravelAudio.Play();
            }
        }
    }
    public override void Eject()
    {
        base.Eject();
        // Sounds stop and the brake goes on only if base.Eject actually cleared the controller.
        if (controller == null)
        {
            mainEngineAudio.Stop();
            gravelAudio.Stop();
            idleAudio.Stop();
            reverseAudio.Stop();
            thrusterAudio.Stop();
            HandBrake(true);
            if (handBrakeSound)
            {
                MessageSystem.Broadcast("PlaySound", handBrakeSound, engineVolume + 0.2f, 1f);
            }
        }
    }

    protected override void RightUpImpulse()
    {
        if (!IsDead)
        {
            // With a wheel missing, the base righting impulse is used instead of the per-wheel
            // forces below.
            if (roverMotor.frontWheelRigidbody == null || roverMotor.backWheelRigidbody == null)
            {
                base.RightUpImpulse();
            }
            else
            {
                //If the Rover has wheels, if the wheels are not kinematic apply force.  
                if (roverMotor.frontWheelRigidbody.isKinematic || roverMotor.backWheelRigidbody.isKinematic)
                    return;

                //Find the gravity vector - planar.
                Vector3 gV;
                //If the planet is round
                if (isWorldRound)
                {
                    //find gravity vector by subtracting curent vector3 position from world origin and normalizing
                    gV = new Vector3(transform.position.x, transform.position.y, 0f).normalized;
                }
                else //if planet is not round, gravity vector will always be the same
                {
                    //find gravity vector by subtracting physics gravity from flat surface origin
                    gV = -Physics.gravity.normalized;
                }

                //Find our up vector
                Vector3 uV = transform.up;

                // Vector3.Angle has no sign (0 to 180), so the dot of right with the up direction
                // gives it a sign and also scales it. Tilted so right points partly upward (dot
                // 0.5) at 30 degrees gives 15. Exactly upright or exactly upside down gives a dot
                // of 0, so no force is applied.
                float angleBetween = Vector3.Dot(transform.right, gV) * Vector3.Angle(uV, gV);

                if (angleBetween > 0)
                {
                    // The wheels are pushed in opposite directions along the rover's up axis to
                    // make a turning couple. Acceleration mode ignores the wheel masses.
                    roverMotor.frontWheelRigidbody.AddForce(-transform.up * RightUpForce, ForceMode.Acceleration);
                    roverMotor.backWheelRigidbody.AddForce(transform.up * RightUpForce, ForceMode.Acceleration);
                }
                else if (angleBetween < 0)
                {
                    roverMotor.frontWheelRigidbody.AddForce(transform.up * RightUpForce, ForceMode.Acceleration);
                    roverMotor.backWheelRigidbody.AddForce(-transform.up * RightUpForce, ForceMode.Acceleration);
                }
            }
        }
    }

    #region TRAC Methods

    public override void OnInsideTRAC()
    {
        base.OnInsideTRAC();
    }

    public override void OnOutsideTRAC(Vector3 velocity, Vector3 angularVelocity)
    {
        base.OnOutsideTRAC(velocity, angularVelocity);
        // Invoke looks the method up by name, so renaming PlayIdleSound breaks this without a
        // compile error.
        Invoke("PlayIdleSound", .1f); 
    }

    public override void OnRelease(Vector3 velocity, Vector3 angularVelocity)
    {
        base.OnRelease(velocity, angularVelocity);
        Invoke("PlayIdleSound", .1f); 
    }

    #endregion

    #region Particles
    void UpdateParticles()
    {
        UpdateThrusterParticles();
        UpdateSmokeParticles();
    }

    void UpdateThrusterParticles()
    {
        engineparticleTimer += Time.deltaTime;
        if (engineparticleTimer >= engineParticleDelay)
        {
            engineparticleTimer = 0;
            //LOPA rightwards thrust
            if (roverMotor.RoverState == RoverStates.FLIGHT)
            {
                // Side flames spawn only in flight: positive input fires from the left middle
                // nozzle and negative input from the right one. Each flame gets the rover's
                // velocity plus 5 units/s out of its nozzle, and the StrikeBox on its first child
                // takes the rover's alliance.
                if (roverMotor.controlAxis > 0f)
                {
                    GameObject tempParticle;
                    tempParticle = flamePool1.Generate();
                    tempParticle.transform.position = TLMiddle.position;
                    tempParticle.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity + (-TLMiddle.up * 5);
                    tempParticle.transform.GetChild(0).GetComponent<StrikeBox>().alliance = alliance;
                }
                //LOPA leftwards thrust
                if (roverMotor.controlAxis < 0f)
                {
                    GameObject tempParticle;
                    tempParticle = flamePool1.Generate();
                    tempParticle.transform.position = TRMiddle.position;
                    tempParticle.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity + (-TRMiddle.up * 5);
                    tempParticle.transform.GetChild(0).GetComponent<StrikeBox>().alliance = alliance;
                }
            }

            //ROTATE
            if (roverMotor.controlThrust)
            {
                GameObject tempParticle;
                //Back left
                tempParticle = flamePool1.Generate();
                tempParticle.transform.position = TLLeft.position;
                tempParticle.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity + (-TLLeft.up * 5);
                tempParticle.transform.GetChild(0).GetComponent<StrikeBox>().alliance = alliance;
                //Back right
                tempParticle = flamePool1.Generate();
                tempParticle.transform.position = TLRight.position;
                tempParticle.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity + (-TLRight.up * 5);
                tempParticle.transform.GetChild(0).GetComponent<StrikeBox>().alliance = alliance;
                //Front left
                tempParticle = flamePool1.Generate();
                tempParticle.transform.position = TRLeft.position;
                tempParticle.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity + (-TRLeft.up * 5);
                tempParticle.transform.GetChild(0).GetComponent<StrikeBox>().alliance = alliance;
                //Front right
                tempParticle = flamePool1.Generate();
                tempParticle.transform.position = TRRight.position;
                tempParticle.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity + (-TRRight.up * 5);
                tempParticle.transform.GetChild(0).GetComponent<StrikeBox>().alliance = alliance;
            }
        }
    }
    void UpdateSmokeParticles()
    {
        // Checking isStopped and isPlaying means Play and Stop are called only when the state
        // changes.
        if (Controlled)
        {
            if (smokeParticles.isStopped)
            {
                smokeParticles.Play();
            }
        }
        else
        {
            if (smokeParticles.isPlaying)
            {
                smokeParticles.Stop();
            }
        }
    }
    #endregion

    void UpdateEngine()
    {
        if (Controlled && !IsDead)
        {
            // Applies a velocity change of 20 every physics step, down when above 0.64 local
            // height and up otherwise. The engine body is always pushed back across that height
            // and never comes to rest.
            if (engineRigidBody.transform.localPosition.y > 0.64f)
            {
                engineRigidBody.AddForce(-transform.up * 20, ForceMode.VelocityChange);
            }
            else
            {
                engineRigidBody.AddForce(transform.up * 20, ForceMode.VelocityChange);
            }
        }
    }

    #region Animations
    void UpdateAnimations()
    {
        UpdateThrusterAnimations();
        UpdateDriverAnimations();
    }

    void UpdateThrusterAnimations()
    {
        // In flight: thrust with input sets high on the input side's thruster and low on the
        // other. Input alone sets low on one side and idle on the other, and thrust with no input
        // sets both high. Off the ground both are idle.
        if (roverMotor.RoverState == RoverStates.FLIGHT)
        {
            if (roverMotor.controlThrust)
            {
                if (roverMotor.controlAxis > 0f)
                {
                    thrusterAnimatorLeft.Play("HighThrust");
                    thrusterAnimatorRight.Play("LowThrust");
                }
                else if (roverMotor.controlAxis < 0f)
                {
                    thrusterAnimatorLeft.Play("LowThrust");
                    thrusterAnimatorRight.Play("HighThrust");
                }
                else
                {
                    thrusterAnimatorLeft.Play("HighThrust");
                    thrusterAnimatorRight.Play("HighThrust");
                }
            }
            else
            {
                if (roverMotor.controlAxis > 0f)
                {
                    thrusterAnimatorLeft.Play("LowThrust");
                    thrusterAnimatorRight.Play("Idle");
                }
                else if (roverMotor.controlAxis < 0f)
                {
                    thrusterAnimatorLeft.Play("Idle");
                    thrusterAnimatorRight.Play("LowThrust");
                }
                else
                {
                    thrusterAnimatorLeft.Play("Idle");
                    thrusterAnimatorRight.Play("Idle");
                }
            }
        }
        else
        {
            thrusterAnimatorLeft.Play("Idle");
            thrusterAnimatorRight.Play("Idle");
        }
    }

    void UpdateDriverAnimations()
    {
        // The driver is hidden when no one is aboard. Zero input counts as forward.
        if (Controlled)
        {
            driverAnimator.GetComponent<Renderer>().enabled = true;
            if (roverMotor.controlAxis < 0f)
            {
                driverAnimator.Play("DrivingBackward");
            }
            else
            {
                driverAnimator.Play("DrivingForward");
            }
        }
        else
        {
            driverAnimator.GetComponent<Renderer>().enabled = false;
        }
    }
    #endregion

    #region Sounds
    void UpdateSounds()
    {
        // Sounds are updated only while controlled. When not controlled, they keep their state
        // until Eject stops them.
        if (Controlled)
        {
            //engine sound here
            SetEnginePitch();

            SetIdleVolume();


            if (roverMotor.RoverState == RoverStates.FLIGHT)
            {
                if (roverMotor.controlThrust)
                {
                    if (!idleAudio.isPlaying)
                    {
                        idleAudio.Play();
                    }
                    if(thrustSound)
                    {
                        thrusterAudio.clip = thrustSound;
                        if (!thrusterAudio.isPlaying)
                        {
                            thrusterAudio.Play();
                        }
                    }
                }
                else if (roverMotor.controlAxis > 0f)
                {
                    if (sideThrustSound)
                    {
                        thrusterAudio.clip = sideThrustSound;
                        if (!thrusterAudio.isPlaying)
                        {
                            thrusterAudio.Play();
                        }
                    }
                }
                else if (roverMotor.controlAxis < 0f)
                {
                    if (sideThrustSound)
                    {
                        thrusterAudio.clip = sideThrustSound;
                        if (!thrusterAudio.isPlaying)
                        {
                            thrusterAudio.Play();
                        }
                    }
                }
                else if (thrusterAudio.isPlaying)
                {
                    thrusterAudio.Stop();
                }
                // Reverse and gravel loops only belong on the ground, so flight stops them.
                if (reverseAudio.isPlaying)
                {
                    reverseAudio.Stop();
                }
                if (gravelAudio.isPlaying)
                {
                    gravelAudio.Stop();
                }
            }
            else
            {
                if (thrusterAudio.isPlaying)
                {
                    thrusterAudio.Stop();
                }
                //reset revPlayed if control changes
                if (roverMotor.controlAxis != lastDirection)
                {
                    revPlayed = false;
                }
                
                // Smoke is set to driving levels first, then the idle branch lowers it.
                smokeParticles.emissionRate = 25f;
                smokeParticles.startSpeed = 3f;
                if (roverMotor.controlAxis < 0f)
                {
                    idlePlayed = false;
                    if (revSound && !revPlayed)
                    {
                        revPlayed = true;
                        MessageSystem.Broadcast("PlaySound", revSound, engineVolume, 1f);
                        // Random.Range(int, int) leaves out its upper bound and is rolled again
                        // each pass. Pass 0 continues on 1 or 2, and pass 1 only on 2. That gives
                        // 0 backfires with chance 1/3, 1 with 4/9 and 2 with 2/9, each delayed 0.2
                        // to 0.6 s.
                        for (int i = 0; i < UnityEngine.Random.Range(0, 3); i++)
                        {
                            Invoke("BackFire", UnityEngine.Random.Range(0.2f, 0.6f));
                        }
                    }
                    if (!mainEngineAudio.isPlaying)
                    {
                        mainEngineAudio.Play();
                    }
                    if (!reverseAudio.isPlaying)
                    {
                        reverseAudio.Play();
                    }
                    if (!gravelAudio.isPlaying)
                    {
                        gravelAudio.Play();
                    }
                }
                else if (roverMotor.controlAxis > 0f)
                {
                    idlePlayed = false;
                    if (revSound && !revPlayed)
                    {
                        revPlayed = true;
                        MessageSystem.Broadcast("PlaySound", revSound, engineVolume, 1f);
                        // The bound is again rolled each pass, from -3 to 2. Pass 0 continues only
                        // on 1 or 2 (1/3), and pass 1 only on 2 (1/6). That gives 0 backfires with
                        // chance 2/3, 1 with 5/18 and 2 with 1/18, so forward backfires less often
                        // than reverse.
                        for (int i = 0; i < UnityEngine.Random.Range(0, 6) - 3; i++)
                        {
                            Invoke("BackFire", UnityEngine.Random.Range(0.2f, 0.6f));
                        }
                    }
                    if (!mainEngineAudio.isPlaying)
                    {
                        mainEngineAudio.Play();
                    }
                    if (reverseAudio.isPlaying)
                    {
                        reverseAudio.Stop();
                    }
                    if (!gravelAudio.isPlaying)
                    {
                        gravelAudio.Play();
                    }
                }
                else
                {
                    // The rev plays once when input stops. idlePlayed is cleared when either
                    // direction is pressed again.
                    if (!idlePlayed)
                    {
                        MessageSystem.Broadcast("PlaySound", revSound, engineVolume, 1f);
                        idlePlayed = true;
                    }
                    if (!idleAudio.isPlaying)
                    {
                        idleAudio.Play();
                    }
                    smokeParticles.emissionRate = 5f;
                    smokeParticles.startSpeed = 1f;
                    // Clearing revPlayed makes the next press replay the rev and roll for
                    // backfires.
                    revPlayed = false;
                }
            }
            // Saved in both flight and ground states, so a direction change during flight still
            // counts on landing.
            lastDirection = roverMotor.controlAxis;
        }
    }

    void BackFire()
    {
        // Full volume with a random pitch from 0.6 to 1.4, so repeated backfires sound different.
        MessageSystem.Broadcast("PlaySound", backFireSound, 1f, UnityEngine.Random.Range(0.6f, 1.4f));
    }
    void PlayIdleSound()
    {
        // Restarts both loops without checking whether anyone is aboard.
        idleAudio.Play();
        mainEngineAudio.Play();
    }
    #endregion

    #region Wheel State Change Behaviours
    void HandBrake(bool on)
    {
        if (on)
        {
            // An angular drag of 100 works as a hand brake. The 0.1 set below lets the wheels spin
            // freely.
            wheelBack.GetComponent<Rigidbody>().angularDrag = 100f;
            wheelFront.GetComponent<Rigidbody>().angularDrag = 100f;
        }
        else
        {
            wheelBack.GetComponent<Rigidbody>().angularDrag = 0.1f;
            wheelFront.GetComponent<Rigidbody>().angularDrag = 0.1f;
        }
    }

    void FronWheelBreak()
    {
        // Runs while the motor's rigidbody reference still exists, because it is set to null
        // below. After that, every wheel step skips the front wheel.
        MessageSystem.Broadcast("ChangeGravitySettings", roverMotor.frontWheelRigidbody.gameObject, true, false, true);
        roverMotor.wheelFront = null;
        roverMotor.frontWheelRigidbody = null;

        GameObject suspensionObject = wheelFront.parent.gameObject;
        // Moving the wheel to the rover's parent lets it stay in the scene as a separate object.
        wheelFront.transform.parent = transform.parent;
        
        // Destroy takes effect after this frame. The support beam is shown, and the suspension is
        // attached to it at the beam's origin.
        Destroy(suspensionObject.GetComponent<Rigidbody>());
        frontSupportBeam.SetActive(true);

        suspensionObject.transform.parent = frontSupportBeam.transform;
        suspensionObject.transform.localPosition = Vector3.zero;
    }

    void BackWheelBreak()
    {
        // Same steps as the front break, for the back wheel, beam and suspension.
        MessageSystem.Broadcast("ChangeGravitySettings", roverMotor.backWheelRigidbody.gameObject, true, false, true);
        roverMotor.wheelBack = null;
        roverMotor.backWheelRigidbody = null;

        GameObject suspensionObject = wheelBack.parent.gameObject;
        wheelBack.transform.parent = transform.parent;

        Destroy(suspensionObject.GetComponent<Rigidbody>());
        backSupportBeam.SetActive(true);

        suspensionObject.transform.parent = backSupportBeam.transform;
        suspensionObject.transform.localPosition = Vector3.zero;
    }

    void OnDrive()
    {
        //Toggle the gravity keep setting on the base object and the two wheels.
        MessageSystem.Broadcast("ChangeGravitySettings", gameObject, true, false, true);
        if (roverMotor.frontWheelRigidbody != null)
        {
            MessageSystem.Broadcast("ChangeGravitySettings", roverMotor.frontWheelRigidbody.gameObject, true, false, true);
        }
        if (roverMotor.backWheelRigidbody != null)
        {
            MessageSystem.Broadcast("ChangeGravitySettings", roverMotor.backWheelRigidbody.gameObject, true, false, true);
        }
    }

    void OnFlight()
    {
        MessageSystem.Broadcast("ChangeGravitySettings", gameObject, true, false, false);
        if (roverMotor.frontWheelRigidbody != null)
        {
            MessageSystem.Broadcast("ChangeGravitySettings", roverMotor.frontWheelRigidbody.gameObject, true, false, false);
        }
        if (roverMotor.backWheelRigidbody != null)
        {
            MessageSystem.Broadcast("ChangeGravitySettings", roverMotor.backWheelRigidbody.gameObject, true, false, false);
        }
    }
    #endregion
}
