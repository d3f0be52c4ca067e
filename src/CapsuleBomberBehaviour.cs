/*
 * Drives a bomber variant of the capsule. UpdateControls writes the stick x and the first action
 * into the sibling BomberMotor, and each Update reads controlAxis back to show the driver, loop
 * the RCS sound and fire the left or right RCS particles. The main engine is not animated per
 * frame. Instead, Start subscribes PlayThrustSound to the motor's OnThrust event, which plays a
 * one-shot thrust sound and a main particle burst. There are no leg physics; leg sprites are only
 * hidden during the briefing and shown again on player release. Death spawns a big explosion,
 * unsubscribes, broadcasts ExitGravityKeep and deactivates the object.
 */
using UnityEngine;
using Stores;

[RequireComponent(typeof(AudioSource))]
public class CapsuleBomberBehaviour : AbstractVehicle {
    private BomberMotor bomberMotor;

    //sounds
    private AudioSource rcsAudioSource;
    private AudioSource thrustAudioSource;

    public AudioClip sideRocketStartSound;
    public AudioClip sideRocketSound;
    public AudioClip legsOutSound;
    public AudioClip legsInSound;
    public AudioClip damageSound;
    public AudioClip thrustSound;

    // sprites
    private GameObject leftLegSprite;
    private GameObject rightLegSprite;
    private GameObject driverSprite;

    // pools
    protected GameObjectPoolHandle explosionPool;
    protected GameObjectPoolHandle bigExplosionPool;
    protected GameObjectPoolHandle pod;
    protected GameObjectPoolHandle leftLeg;
    protected GameObjectPoolHandle rightLeg;
    protected GameObjectPoolHandle centerLeg;
    protected GameObjectPoolHandle leftTank;
    protected GameObjectPoolHandle rightTank;

    // particles
    protected ParticleSystem thrustParticles;
    protected ParticleSystem leftRCSParticles;
    protected ParticleSystem rightRCSParticles;
    public float engineParticleDelay = 0.05f;

    protected bool legsReady;


    protected override void Awake()
    {
        // sound stuff
        rcsAudioSource = this.gameObject.AddComponent<AudioSource>();
        rcsAudioSource.loop = true;
        rcsAudioSource.volume = 0.5f;
        rcsAudioSource.clip = sideRocketSound;

        thrustAudioSource = this.gameObject.AddComponent<AudioSource>();

        base.Awake();

        // Health is set after base.Awake, so MaxHealt is assigned as well, which keeps both at 4.
        useInvincibility = true;
        MAX_HEALTH = 4;
        MaxHealt = MAX_HEALTH;

        MessageSystem.AddListener("GameStateBriefingEnter", GameStateBriefingEnter);
        MessageSystem.AddListener("PlayerReleased", OnPlayerRelease);

        // find the child
        if (transform.FindChild("LeftLeg") != null)
        {
            this.leftLegSprite = transform.FindChild("LeftLeg").gameObject;
            this.rightLegSprite = transform.FindChild("RightLeg").gameObject;
            
    
            aia = transform.FindChild("HurtBox").GetComponent<HurtBox>();
            aia.hurtEvent += this.ProcessDamage;
        }

        // These children are required. UpdateAnimations, PlayThrustSound, UpdateSounds and
        // UpdateParticles use them without null checks.
        this.driverSprite = transform.FindChild("DriverSprite").gameObject;
        this.thrustParticles = transform.FindChild("MainFarticleSystem").GetComponent<ParticleSystem>();
        this.leftRCSParticles = transform.FindChild("LeftRCSParticleSystem").GetComponent<ParticleSystem>();
        this.rightRCSParticles = transform.FindChild("RightRCSParticleSystem").GetComponent<ParticleSystem>();
    }

    protected override void Start()
    {
        base.Start();

        MessageSystem.Broadcast("EnterGravityKeep", this.gameObject, true, false, false); 
        
        this.bomberMotor = this.gameObject.GetComponent<BomberMotor>();
        // Thrust feedback is event-driven: PlayThrustSound runs whenever BomberMotor raises
        // OnThrust, not every frame.
        bomberMotor.OnThrust += PlayThrustSound;

        explosionPool = GameObjectPool.SetUpPool("Prefabs/Effects/Explosion");
        bigExplosionPool = GameObjectPool.SetUpPool("Prefabs/Effects/BigExplosion");

    }

    protected override void Update()
    {
        base.Update();

        this.UpdateAnimations();
        // Sounds run before particles because the RCS start one-shot fires only on the frame when
        // that side's particles are not yet playing.
        this.UpdateSounds();
        this.UpdateParticles();
    }

    protected override void ResetControls()
    {
        bomberMotor.controlAxis = 0.0f;
        bomberMotor.controlThrust = false;
    }

    public override void UpdateControls(Vector2 controlAxis, bool[] actions)
    {

        // Motor inputs are cleared first, so an incapacitated bomber gets zero axis and no thrust.
        // actions needs at least one element; actions[0] is thrust.
        if (this.bomberMotor != null)
        {
            this.bomberMotor.controlThrust = false;
            this.bomberMotor.controlAxis = 0f;

            if (!this.isIncapacitated)
            {
                bomberMotor.controlAxis = controlAxis.x; 
                bomberMotor.controlThrust = actions[0];
            }
        }
    }

    protected override void CreateExplosions()
    {
        float xRand = UnityEngine.Random.Range(-1f, 1f);
        float yRand = UnityEngine.Random.Range(-1f, 1f);

        GameObject explosion = explosionPool.Generate();
        explosion.transform.position = this.transform.position + new Vector3(xRand, yRand, -1f);
    }

    /// <summary>
    /// Base death handling runs first, then the CapsuleDestroyed message and a big explosion. After
    /// that, listeners are removed, ExitGravityKeep is broadcast and the object is deactivated.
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
    /// Hides the root renderer and both leg sprite objects for the briefing; OnPlayerRelease
    /// restores them. Both handlers need the leg sprites found in Awake, which requires a LeftLeg
    /// child.
    /// </summary>
    protected void GameStateBriefingEnter()
    {
        GetComponent<Renderer>().enabled = false;
        leftLegSprite.SetActive(false);
        rightLegSprite.SetActive(false);
    }

    protected void OnPlayerRelease()
    {
        GetComponent<Renderer>().enabled = true;
        leftLegSprite.SetActive(true);
        rightLegSprite.SetActive(true);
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
    /// Both the sound and the particle burst are gated on thrustSound being assigned, so without a
    /// clip no thrust particles play either.
    /// </summary>
    private void PlayThrustSound()
    {
        if (thrustSound)
        {
            thrustAudioSource.PlayOneShot(thrustSound);
            thrustParticles.Play();
        }
    }

    private void UpdateAnimations()
    {
        //driver
        if(Controlled)
        {
            driverSprite.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            driverSprite.GetComponent<Renderer>().enabled = false;
        }
    }
    private void UpdateSounds()
    {
        //RCS sound
        if (bomberMotor.controlAxis != 0f)
        {
            if (sideRocketSound && !rcsAudioSource.isPlaying)
            {
                rcsAudioSource.Play();
            }

            if (sideRocketStartSound)
            {
                //left
                if (bomberMotor.controlAxis > 0f)
                {
                    if (!leftRCSParticles.isPlaying)
                    {
                        rcsAudioSource.PlayOneShot(sideRocketStartSound);
                    }
                }

                //right
                if (bomberMotor.controlAxis < 0f)
                {
                    if (!rightRCSParticles.isPlaying)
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

    private void UpdateParticles()
    {
        // When the motor is disabled, the particle systems keep their current state. Stopping uses
        // !isStopped, so paused systems are stopped too.
        if (bomberMotor.enabled == false)
            return;
        
        //left RCS burst
        if (bomberMotor.controlAxis > 0f)
        {
            if (!leftRCSParticles.isPlaying)
            {
                leftRCSParticles.Play();
            }
        }
        else
        {
            if (!leftRCSParticles.isStopped)
            {
                leftRCSParticles.Stop();
            }
        }

        //right
        if (bomberMotor.controlAxis < 0f)
        {
            if (!rightRCSParticles.isPlaying)
            {
                rightRCSParticles.Play();
            }
        }
        else
        {
            if (!rightRCSParticles.isStopped)
            {
                rightRCSParticles.Stop();
            }
        }
    }
}
