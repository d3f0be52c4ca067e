using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// the behaviour for the player
/// 
/// </summary>
public class AstronautBehaviour : EntityBase, IInputReceiver
{
    /// <summary>
    /// Maximum health for the astronaut.
    /// </summary>
    public const int MAX_HEALTH = 3;
    
    /// <summary>
    /// The base amount of oxygen an astronaut has.
    /// </summary>
    public const float OXYGEN_BASE = 1000f;
    
    /// <summary>
    /// How low on oxygen to consider the player low enough to be warned.
    /// As a ratio of maxOxygenRemaining.
    /// </summary>
    public const float OXYGEN_WARNING_RATIO = 0.25f;

    /// <summary>
    /// True when the debug settings wants us to have infinite oxygen.
    /// </summary>
    private bool infiniteOxygen = false;
    
    /// <summary>
    /// The max oxygen remaining in the player's tank. This value would depend on factors like the astronaut's
    /// talents or upgrades, etc. It's upper limit may be indirectly affected by the planet difficulty.
    /// </summary>
    public static float MAX_OXYGEN = 1000f; 
    /// <summary>
    /// The amount of oxygen the player has.
    /// </summary>
    public float oxygen = MAX_OXYGEN;
    
    /// <summary>
    /// The amount of oxygen the player consumes per second.
    /// </summary>
    public float oxygenConsumption = 5f;
    
    /// <summary>
    /// The amount of oxygen the player replenishes per second while inside the vehicle.
    /// </summary>
    public float oxygenReplenish = 100f;

    /// <summary>
    /// The current time untill the next suffocation damage happens.
    /// </summary>
    private float suffocationTimer = 0f;
    public int carriedPlotnium = 0;

    /// <summary>
    /// The delay after which the player will suffcate and need to retreat to a vehicle to get oxygen.
    /// No oxygen is not something temporary.
    /// </summary>
    private float suffocationDamageDelay = 2f;

    /// <summary>
    /// The corpse prefab.
    /// </summary>
    public GameObject corpsePrefab;
    
    /// <summary>
    /// The corpse prefab to use when the player dies because of a parasite bite.
    /// </summary>
    public GameObject parasiteCorpsePrefab;

    /// <summary>
    /// A reference to the character motor.
    /// </summary>
    private CharacterMotor4 characterMotor;
    
    /// <summary>
    /// A reference to the character strye component.
    /// </summary>
    private CharacterStrike characterStrike;
    
    /// <summary>
    /// A reference to the character throw component.
    /// </summary>
    private CharacterThrow characterThrow;
    
    /// <summary>
    /// A reference to the character vehicle control component.
    /// </summary>
    private CharacterVehicleControl characterVehicleControl;
    
    /// <summary>
    /// A reference to the character hover component.
    /// </summary>
    private CharacterHover characterHover;

    /// <summary>
    /// A reference to the TRAC handle component.
    /// </summary>
    private TRACHandle tracHandle;
    
    /// <summary>
    /// The info about power ups that the player is carrying.
    /// </summary>
    internal AbstractPunchPowerup powerUpBeh;

    /// <summary>
    /// A reference to the tk2d animator.
    /// </summary>
    internal tk2dSpriteAnimator animator;

    /// <summary>
    /// The transform which includes all the effects that mirror the players flipping.
    /// </summary>
    private Transform flipRoot;

    /// <summary>
    /// The breathe particles.
    /// </summary>
    public ParticleSystem breatheParticles;

    /// <summary>
    /// During bombarming this is a reference to the bombslot.
    /// </summary>
    private GameObject tempBombslot = null;
    
    /// <summary>
    /// Wether the animation control is in the ai.
    /// </summary>
    internal bool AiAnimationControl = false;

    /// <summary>
    /// Flag for picking up more items.
    /// </summary>
    private bool pickupFlag = false;

    /// <summary>
    /// Flag for wether this player is allowed to drop a carried object.
    /// </summary>
    private bool canDropFlag = false;

    /// <summary>
    /// The player's feet physics material.
    /// </summary>
    private PhysicMaterial feetMaterial;
    
    /// <summary>
    /// The players feet friction when he is standing still.
    /// </summary>
    private float stillFriction;

    /// <summary>
    /// the astronauts audiosource.
    /// </summary>
	internal AudioSource audioSourceStrike;
    
    /// <summary>
    /// The random sounds that can accompany the strike hit sound.
    /// These sounds are to be played after a successfull strike.
    /// </summary>
    public List<AudioClip> strikeHitSounds;
   
    /// <summary>
    /// The strike sound.
    /// </summary>
	public AudioClip strikeSound;
    
    /// <summary>
    /// Steps sounds
    /// </summary>
	public AudioClip stepSound1;
	public AudioClip stepSound2;

    /// <summary>
    /// The throw sound.
    /// </summary>
    public AudioClip throwSound;
    
    /// <summary>
    /// the breathe sound.
    /// </summary>
    public AudioClip breatheSound;

    /// <summary>
    /// The bomb arming sound.
    /// </summary>
	public AudioClip bombArmingSound;
	
    /// <summary>
    /// The hurt sound.
    /// </summary>
    public AudioClip hurtSound;
    
    /// <summary>
    /// The death sound.
    /// </summary>
    public AudioClip deathSound;
   
    /// <summary>
    /// The zombification sound. 
    /// </summary>
	public AudioClip zombifySound;
	
    /// <summary>
    /// The jump sound.
    /// </summary>
    public AudioClip jumpSound;

    /// <summary>
    /// The lift up sound. This is the sound that is played when the astronaut lifts up an object.
    /// </summary>
    public AudioClip liftUpSound;

    /// <summary>
    /// This action is called after the astronaut has been granted an item.
    /// </summary>
    public System.Action<ResourceTypes> onAstronautGotItem;

    /// <summary>
    /// The control state of the astronaut.
    /// </summary>
    /// <value>The controls.</value>
    private ControlState previousControls = new ControlState();
    public ControlState Controls
    {
        get
        {
            return previousControls;
        }
    }
    
    /// <summary>
    /// the character vehicle control component.
    /// </summary>
    /// <value>The character vehicle cointrol.</value>
    public CharacterVehicleControl CharacterVehicleCointrol
    {
        get
        {
            return characterVehicleControl;
        }
    }
    
    /// <summary>
    /// The character hover component.
    /// </summary>
    /// <value>The hover.</value>
    public CharacterHover Hover
    {
        get
        {
            return characterHover;
        }
    }
    
    /// <summary>
    /// The direction the avatar is facing in, this vairable is set by either
    /// the flipping function or the Ai. Will tell the strike component in
    /// which direction it should hit, else it uses the Appearance direction.
    /// </summary>
    /// <value>The facing direction.</value>
    private float facingDirection = 1f;
    public float FacingDirection
    {
        get
        {
            return facingDirection;
        }
        set
        {
            facingDirection = value;
        }
    }
	
    protected override void Awake()
    {
        base.Awake();

        MaxHealt = MAX_HEALTH;

        // Lets subscribe the the settings udpates related to health and damage
        // to get live updates for testing.
        MessageSystem.AddListener<int>("DebugHealth", DebugHealth);
        MessageSystem.AddListener<float>("DebugFuel", DebugFuel);
        MessageSystem.AddListener<float>("DebugOxygen", DebugOxygen);
        
        MessageSystem.AddListener<GameObject>("StartBombArmingAnimations", StartBombArmingAnimations);
		MessageSystem.AddListener("PlayerLeftBombSlot", PlayerLeftBombSlot);
		MessageSystem.AddListener("EndBombArming", EndBombArming);
		
        alliance = Alliance.GOOD;

        MessageSystem.AddListener<DebugSettingsData>("MSGDebugSettings", HandleDebugData);

        characterMotor = gameObject.GetComponent<CharacterMotor4>();
        characterStrike = gameObject.GetComponent<CharacterStrike>();
        characterThrow = gameObject.GetComponent<CharacterThrow>();
        characterVehicleControl = gameObject.GetComponent<CharacterVehicleControl>();
        characterHover = gameObject.GetComponent<CharacterHover>();
        // Hover needs the motor, so this assignment must come after both components are fetched.
        characterHover.Motor = characterMotor;
        tracHandle = gameObject.GetComponent<TRACHandle>();
        tracHandle.OnInsideTRAC += OnInsideTRAC;
        tracHandle.OnOutsideTRAC += OnOutsideTRAC;
        tracHandle.OnBeingCatched += OnBeingCatched;
        tracHandle.OnBeingReleased += OnBeingReleased;
        tracHandle.follow = true;
        animator = gameObject.GetComponent<tk2dSpriteAnimator>();
        animator.AnimationEventTriggered = TriggerAnimEvents;
        useInvincibility = true;
        flipRoot = transform.FindChild("FlipEffects");
        
        // Make sure the player can't colide with hie own strikes.
        Collider hurtBoxCol = transform.FindChild("HurtBox").GetComponent<Collider>();
        Collider leftStrikeBoxCol = transform.FindChild("LeftStrikeBox").GetComponent<Collider>();
        Collider rightStrikeBoxCol = transform.FindChild("RightStrikeBox").GetComponent<Collider>();
        // Without this the player's own strike boxes would register hits on his hurt box.
        Physics.IgnoreCollision(leftStrikeBoxCol, hurtBoxCol);
        Physics.IgnoreCollision(rightStrikeBoxCol, hurtBoxCol);
        // Damage taken by the hurtbox is processed here.
        HurtBox hBox = transform.FindChild("HurtBox").GetComponent<HurtBox>();
        hBox.hurtEvent += ProcessDamage;
        
        audioSourceStrike = GetComponent<AudioSource>();
        feetMaterial = GetComponent<SphereCollider>().material;
        // Friction when standing still; HandleFeetMaterial zeroes friction while moving and
        // restores this value when the stick is released.
        stillFriction = feetMaterial.dynamicFriction;
    }
	
	void Start()
	{
		// Let the the gravity keep know that the player is there

		    MessageSystem.Broadcast<GameObject, bool, bool, bool>
                ("EnterGravityKeep",
				gameObject,
				true,
				true,
				true);
		// Sound and particles share a 4 s period, with the particles 0.1 s behind the sound.
		InvokeRepeating("Breathe", 0, 4);
		InvokeRepeating("GenerateBreathe", 0.1f, 4);
    }
	
    protected override void Update()
    {
        base.Update();
        if (!AiAnimationControl)
        {
            UpdateAnimations();
        }
        
        // Handle oxygen level depletion.
        if (!infiniteOxygen)
        {
            if (characterVehicleControl.Vehicle == null)
            {
                // Oxygen can dip slightly below zero on the last frame; the else branch treats any
                // value at or below zero as empty.
                if (oxygen > 0)
                {
                    oxygen -= oxygenConsumption * Time.deltaTime;
                }
                else
                {
                    if (!isDead)
                    {
                        // No oxygen nd not in the vehicle.
                        if (suffocationTimer < suffocationDamageDelay)
                        {
                            suffocationTimer += Time.deltaTime;
                        }
                        else
                        {
                            suffocationTimer = 0f;
                            // The damage source is this object and its alliance is EVIL so it
                            // passes the same-side check; ReactDeath relies on the source being
                            // this object to report suffocation.
                            DamageData dData = new DamageData(gameObject, Alliance.EVIL, 1, 0f);
                            ProcessDamage(dData);
                        }
                    }
                }
            }
            else
            {
                // We are in the vehicle so replenish the oxygen.
                if (oxygen < MAX_OXYGEN)
                {
                    // Replenishing can overshoot MAX_OXYGEN by one frame's worth; the next frame
                    // clamps it back.
                    oxygen += oxygenReplenish * Time.deltaTime;
                }
                else if (oxygen > MAX_OXYGEN)
                {
                    oxygen = MAX_OXYGEN;
                }
            }
        }
    }

    /// <summary>
    /// Resets the astronaut. Perform this one when you would like to respawn the player.
    /// </summary>
    public void Reset()
    {
        gameObject.SetActive(true);
        // Health and MAX_HEALTH are both 3 here; changing one needs the other, as does the
        // health-pack check.
        Health = 3;
        oxygen = MAX_OXYGEN;
        suffocationTimer = 0f;


        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        characterMotor.controlJump = false;
        characterMotor.ControlAxis = 0f;
        animator.Play("Idle");
        MessageSystem.Broadcast<int, int>("SetHealth", Health, MAX_HEALTH);
        
        if (invincible)
        {
            // A respawn during invincibility gets the full invincible duration again.
            invincibleTimer = invinvibleDelay;
        }

        tracHandle.locked = false;
    }

    /// <summary>
    /// Handles the controls to control the avatar.
    /// </summary>
    /// <param name="controls">The controll state.</param>
    public void HandleControls(ControlState controls)
    {
        // No control over the avatar if dead and if there is a bomb being armed.
        if (!isDead && !animator.IsPlaying("BombArming"))
        {
            HandleMovement(controls);
            // Handle Throw first, so the throwing habdle can take prioratie over the strike attack.
            if (!HandleThrow2(controls))
            {
                HandleStrike(controls);
            }
            HandleBombCheck2(controls);
            HandleVehicleControl(controls);
            HandleHover(controls);

            // Only these fields are recorded and only while control is allowed, so press edges
            // compare against the last accepted input.
            previousControls.axis = controls.axis;
            previousControls.buttonAttackEject = controls.buttonAttackEject;
            previousControls.buttonJumpThrottle = controls.buttonJumpThrottle;
            previousControls.buttonDetonate = controls.buttonDetonate;
            previousControls.buttonArmBomb = controls.buttonArmBomb;
        }
    }

    /// <summary>
    /// Set the method of controlling this input.
    /// </summary>
    /// <param name="changeMethod">Callback to change to this class.</param>
    public void SetControlFocus(System.Action changeMethod)
    {
    }
    
    public void HandleFeetMaterial(ControlState controls)
    {
        if (controls.axis.x != 0)
        {
            feetMaterial.dynamicFriction = 0;
            feetMaterial.staticFriction = 0;
        }
        else
        {
            feetMaterial.dynamicFriction = stillFriction;
            feetMaterial.staticFriction = stillFriction;
        }
    }

    #region animation support
    /// <summary>
    /// Updates the animations to the current state of the astronaut.
    /// </summary>
    private void UpdateAnimations()
    {
        // We don't want to immediately jump into an ko state for now while hurt.
        if (!animator.IsPlaying("Hurt") && !animator.IsPlaying("BombArming") && !animator.IsPlaying("Throw"))
        {
            // Switching animation
            if (!characterStrike.IsStriking)
            {
                // Walking or horizontal standstill.
                if (characterMotor.OnGround)
                {
                    // Walking
                    if (characterMotor.controlAxis < 0f || characterMotor.controlAxis > 0f)
                    {
                        if (!characterThrow.IsCarrying)
                        {
                            animator.Play("Walk");
                        }
                        else
                        {
                            animator.Play("Carry walk");
                        }
                    }
                    else
                    {
                        if (!characterThrow.IsCarrying)
                        {
                            if (!animator.IsPlaying("Strike"))
                            {
                                if (Controls.axis.y > 0)
                                {
                                    animator.Play("LookUp");
                                }
                                else if (Controls.axis.y < 0)
                                {
                                    animator.Play("Crouch");
                                }
                                else
                                {
                                    animator.Play("Idle");
                                }
                            }
                        }
                        else
                        {
                            animator.Play("Carry idle");
                        }
                    }
                }
                else
                {
                    // Vertical movement.
                    if (characterMotor.RelativeVelocity.y > 0f)
                    {
                        // Jumping
                        if (!characterThrow.IsCarrying)
                        {
                            animator.Play("Jump");
                        }
                        else
                        {
                            animator.Play("Carry jump");
                        }
                    }
                    else
                    {
                        // Falling.
                        if (!characterThrow.IsCarrying)
                        {
                            animator.Play("Fall");
                        }
                        else
                        {
                            animator.Play("Carry fall");
                        }
                    }
                }
            }
            else
            {
                // Striking.
                if (characterMotor.OnGround)
                {
                    // do a striking idle or walk.
                    // Walking 
                    if (characterMotor.controlAxis < 0f || characterMotor.controlAxis > 0f)
                    {
                        if (!animator.IsPlaying("Strike") && !animator.IsPlaying("AirStrike"))
                        {
                            animator.Play("WalkStrike");
                        }
                    }
                    else
                    {
                        if (!animator.IsPlaying("WalkStrike") && !animator.IsPlaying("AirStrike"))
                        {
                            if (!animator.IsPlaying("Strike"))
                            {
                                animator.Play("Strike");
                            }
                            else if (animator.CurrentFrame > 4)
                            {
                                animator.PlayFromFrame("Strike", 0);
                            }
                        }
                    }
                }
                else
                {
                    // Jumping striking.
                    if (!animator.IsPlaying("Strike") && !animator.IsPlaying("WalkStrike"))
                    {
                        animator.Play("AirStrike");
                    }
                }
            }

            // Face the way we are moving.
            if (characterMotor.controlAxis > 0f)
            {
                facingDirection = 1f;
            }
            if (characterMotor.controlAxis < 0f)
            {
                facingDirection = -1f;
            }
            // Flip the tk2d animator.
            if (facingDirection > 0f)
            {
                animator.Sprite.FlipX = false;
                flipRoot.localScale = new Vector3(1f, 1f, 1f);
            }
            else if (facingDirection < 0f)
            {
                animator.Sprite.FlipX = true;
                flipRoot.localScale = new Vector3(-1f, 1f, 1f);
            }
        }
    }
	
	private void PlayStepSound(int frame)
	{
	    // Step sounds are tied to walk frames 2 and 6, so a step event on any other frame plays
	    // nothing.
	    if (frame == 2 && stepSound1)
	    {
	        audioSourceStrike.PlayOneShot(stepSound1);
	    }
        if (frame == 6 && stepSound2)
        {
            audioSourceStrike.PlayOneShot(stepSound2);
        }
	}
	
	#endregion animations
    
    /// <summary>
    /// Handles horizontal movement.
    /// </summary>
    /// <param name="controls">The controlstate.</param>
    private void HandleMovement(ControlState controls)
    {
        if (!characterVehicleControl.InVehicle)
        {
            characterMotor.ControlAxis = controls.axis.x;
            characterMotor.controlJump = controls.buttonJumpThrottle;

            if (jumpSound && !previousControls.buttonJumpThrottle && controls.buttonJumpThrottle)
            {
                if (characterMotor.OnGround)
                {
                    audioSourceStrike.PlayOneShot(jumpSound);
                }
            } 
        }
    }

    /// <summary>
    /// Handles the strike controls.
    /// In here we are also going to handle the strike "bump" that the player gives himself when hitting the
    /// ground below him, because it would be annoying if you strike something that is perfectly aligned with yourself,
    /// so you could easily be omit a lot of strikes because the player's movement wasn't predictable enough.
    /// </summary>
    /// <param name="controls">The controls.</param>
    private void HandleStrike(ControlState controls)
    {
        if (!characterVehicleControl.InVehicle)
        {
            characterStrike.ControlAxis = controls.axis.x;
            // While carrying an object the player cannot attack.
            if (!characterThrow.IsCarrying)
            {
                // Strike on button press once.
                if (controls.buttonAttackEject && !previousControls.buttonAttackEject)
                {
                    characterStrike.ActionStrike(true);

                    // Fire power ups.
                    if (powerUpBeh != null)
                    {
                        powerUpBeh.Fire(FacingDirection);
                    }
                    
                    // Code to push the player towards the faceing direction
                    // the player will be pushed forward a bit when the player
                    // strikes while slower than the bump speed.
                    float strikeBump = characterMotor.Direction * 4f;
                    if (characterMotor.Direction > 0f &&
                        characterMotor.RelativeVelocity.x < 4f)
                    {
                        if (characterMotor.RelativeVelocity.x > 0f)
                        {
                            // Handle this discrepancy for exact 4 strike bump.
                            strikeBump = 4f - characterMotor.RelativeVelocity.x;
                        }
                        GetComponent<Rigidbody>().AddForce(transform.right * strikeBump, ForceMode.VelocityChange);
                    }
                    else if (characterMotor.Direction < 0f &&
                        characterMotor.RelativeVelocity.x > -4f)
                    {
                        if (characterMotor.RelativeVelocity.x < 0f)
                        {
                            // Handle this discrepancy for exact 4 strike bump.
                            strikeBump = -4f - characterMotor.RelativeVelocity.x;
                        }
                        GetComponent<Rigidbody>().AddForce(transform.right * strikeBump, ForceMode.VelocityChange);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Handles the bomb check controls.
    /// </summary>
    /// <param name="controls">The controls.</param>
    private void HandleBombCheck(ControlState controls)
    {
        if (!characterVehicleControl.InVehicle)
        {
            if (!controls.buttonAttackEject && controls.axis.y < 0f && previousControls.axis.y >= 0f)
            {
                MessageSystem.Broadcast<GameObject>("AttemptArming", gameObject);
            }
        }
    }

    /// <summary>
    /// Handles the bomb check controls.
    /// Only works when out of the vehicle.
    /// Test non-directional bomb arming on out-of-vehicle state.
    /// </summary>
    /// <param name="controls">Controls.</param>
    private void HandleBombCheck2(ControlState controls)
    {
        // A held attack button blocks arming so a strike press and an arm press on the same frame
        // do not both act.
        if (!characterVehicleControl.InVehicle && (!controls.buttonAttackEject && controls.buttonArmBomb && !previousControls.buttonArmBomb))
        {
            MessageSystem.Broadcast<GameObject>("AttemptArming", gameObject);
        }
    }
    
    /// <summary>
    /// Handles the throw controls. What happens when a player is carrying an object is explained by the 
    /// character throw component.
    /// </summary>
    private bool HandleThrow2(ControlState controls)
    {
        bool didIHandle = false;
        if (!characterVehicleControl.InVehicle)
        {
            characterThrow.ControlAxis = controls.axis.x;
            characterThrow.ControlAxisY = controls.axis.y;
            // Pick-up fires on the frame the stick first goes down, and pickupFlag blocks a second
            // attempt until the stick comes back up.
            if (controls.axis.y < 0f && previousControls.axis.y >= 0f && !animator.IsPlaying("Hurt"))
            {
                if (!pickupFlag)
                {
                    pickupFlag = true;
                    if (!characterThrow.IsCarrying)
                    {
                        didIHandle = characterThrow.ActionPickUp();
                        // After a pick-up, drop is disallowed until the stick has returned to
                        // neutral or up, so the same down press that lifted an object cannot also
                        // drop it.
                        canDropFlag = false;
                        if (liftUpSound && didIHandle)
                        {
                            audioSourceStrike.PlayOneShot(liftUpSound);
                        }
                    }
                }
            }
            else
            {
                if (controls.axis.y >= 0f)
                {
                    canDropFlag = true;
                }
                pickupFlag = false;
            }

            // Throw
            if (controls.buttonAttackEject && !previousControls.buttonAttackEject && characterThrow.IsCarrying)
            {
                // make sure we're holding the arrow down when we throw to avoid accidental releasing
                // when still holding dropping button. 
                if (controls.axis.y < 0f)
                {
                    if (canDropFlag)
                    {
                        characterThrow.ActionDrop();
                    }
                    didIHandle = true;
                }
                else
                {
                    didIHandle = true;
                    characterThrow.ActionThrow();
                    animator.Play("Throw");
                    if (throwSound)
                    {
                        audioSourceStrike.PlayOneShot(throwSound);
                    }    
                }
            }
        }
        return didIHandle;
    }

    /// <summary>
    /// Handles the throw controls. What happens when a player is carrying an object is explained by the 
    /// character throw component.
    /// </summary>
    private bool HandleThrow(ControlState controls)
    {
        bool didIHandle = false;
        if (!characterVehicleControl.InVehicle)
        {
            characterThrow.ControlAxis = controls.axis.x;
            characterThrow.ControlAxisY = controls.axis.y;
            if (controls.buttonAttackEject && !previousControls.buttonAttackEject)
            {
                if (controls.axis.y < 0f)
                {
                    if (characterThrow.IsCarrying)
                    {
                        characterThrow.ActionDrop();
                        didIHandle = true;
                    }
                    else
                    {
                        didIHandle = characterThrow.ActionPickUp();
                        if (liftUpSound && didIHandle)
                        {
                            audioSourceStrike.PlayOneShot(liftUpSound);
                        }
                    }
                }
                else if (characterThrow.IsCarrying)
                {
                    didIHandle = true;
                    characterThrow.ActionThrow();
                    animator.Play("Throw");
                    if (throwSound)
                    {
                        audioSourceStrike.PlayOneShot(throwSound);
                    }    
                }
            }
        }
        return didIHandle;
    }

    /// <summary>
    /// Handles the vehicle control.
    /// </summary>
    /// <param name="controls">The controls.</param>
    private void HandleVehicleControl(ControlState controls)
    {
        if (!characterVehicleControl.InVehicle)
        {
            // Take on action on button press.
            if (!characterThrow.IsCarrying && controls.axis.y > 0f && previousControls.axis.y <= 0f)
            {
                characterVehicleControl.ActionBoard();
            }
        }
        else
        {
            characterVehicleControl.UpdateControls(controls.axis, new bool[] {controls.buttonJumpThrottle});

            // Take on action on button press.
            if (controls.buttonAttackEject && !previousControls.buttonAttackEject)
            {
                characterVehicleControl.ActionEject();
            }
        }
    }

    /// <summary>
    /// Handles the control for the hover component.
    /// </summary>
    /// <param name="controls">The controls.</param>
    private void HandleHover(ControlState controls)
    {
        if (!CharacterVehicleCointrol.InVehicle)
        {
            characterHover.Controlstate = controls;
        }
        // Set every call, in or out of a vehicle, while the control state is only passed on when
        // on foot.
        characterHover.InVehicle = CharacterVehicleCointrol.InVehicle;
    }

    /// <summary>
    /// Actions happnening when the avatar steps into the vehicle.
    /// </summary>
    public void VehicleBoard()
    {
        // Set the current health to the one in the vehicle control component.
        MessageSystem.Broadcast<int, int>("PlayerEnteredVehicle", characterVehicleControl.VehicleControl.Health, characterVehicleControl.VehicleControl.MAX_HEALTH);
        transform.FindChild("HurtBox").gameObject.SetActive(false);
        CharacterVehicleCointrol.VehicleControl.playerOnboard = true;
        CharacterVehicleCointrol.VehicleControl.ChangeAlliance(alliance);
        tracHandle.locked = true;

		// Boarding while standing in a bomb slot cancels the arming so the slot is not left held
		// by a player inside the vehicle.
		if (tempBombslot != null) 
		{
			MessageSystem.Broadcast("PlayerLeftBombSlot");
		}
    }

    /// <summary>
    /// Actions happening when the avatar steps out of the vehicle.
    /// </summary>
    public void VehicleEject()
    {
        if (!isDead)
        {
            MessageSystem.Broadcast<int>("PlayerExitedVehicle", Health);
        }
        transform.FindChild("HurtBox").gameObject.SetActive(true);
        CharacterVehicleCointrol.VehicleControl.playerOnboard = false;
        tracHandle.locked = false;
        // Items dropped under the player while in the vehicle already overlap the player on eject
        // and so raise no new contact, so they are collected by an explicit overlap check.
        PickUpIntemsInPlayerSurroundings();
    }

    // Alright so sometimes we need to pick up items in the player's surroundings. The items are dropped on the ground when the
    // player ejects, but the way the collider collision events work is that the item doesn't know when the astronaut is using a vehicle
    // (and thus not allowing item pickup) and therefore when the player ejects the item already may have been overlapping the item
    // collider. The item in turn reports to be currently "overlapping" with the item collider.

    /// <summary>
    /// The size of the box to pick up items in the player's vicinity.
    /// </summary>
    private Vector3 itemCollectionBoxOverlapSize = new Vector3(0.5f, 0.5f, 0.5f);

    /// <summary>
    /// What layer to pick items from.
    /// </summary>
    private LayerMask itemCollectionBoxLayermask = 1 << 13;

    /// <summary>
    /// This method forces the player to check if there are
    /// items around him in a small box, and to stimulate item collection when necessary.
    /// </summary>
    public void PickUpIntemsInPlayerSurroundings()
    {
        // Axis-aligned box with half extents 0.5, so a 1 by 1 by 1 cube around the player's
        // position, limited to layer 13.
        Collider[] cols = Physics.OverlapBox(transform.position, itemCollectionBoxOverlapSize, Quaternion.identity, itemCollectionBoxLayermask);
        if(cols.Length > 0)
        {
            foreach (Collider col in cols)
            {
                CollectableBehaviour cb = col.gameObject.GetComponent<CollectableBehaviour>();
                if(cb != null)
                {
                    // This is where we will magically make the player collect the item that he is standing on.
                    cb.ReTrigger(GetComponent<Collider>());
                }
            }
        }

    }

    /// <summary>
    /// Handles the debug data.
    /// </summary>
    /// <param name="data">The debug data.</param>
    public void HandleDebugData(DebugSettingsData data)
    {
        immortality = data.infiniteHealth;
        infiniteOxygen = data.infiniteOxygen;
    }

    /// <summary>
    /// Processes damage done to the player.
    /// 
    /// If the player has an Oxygen type damage then it depletes oxygen instead of health.
    /// This damage type isn't prevented and it doesn't turn on the damaging cooldown.
    /// </summary>
    /// <param name="dData">Damage Data.</param>
    public override void ProcessDamage(DamageData dData)
    {
        // Oxygen damage only drains the tank: it skips the base damage handling, so it starts no
        // invincibility and cannot kill directly.
        if (dData.damageType == DamageType.OXYGEN)
        {
            // Can't hit same sides.
            if (!immortality && alliance != dData.alliance)
            {
                oxygen -= dData.damage;
            }
        }
        else
        {
            // Leave the bomb slot when getting hurt.
			if (tempBombslot != null) 
			{
				MessageSystem.Broadcast("PlayerLeftBombSlot");
			}
			
            base.ProcessDamage(dData);
            if (tag == "Player")
            {
                MessageSystem.Broadcast<int, int>("SetHealth", Health, MAX_HEALTH);
            }
        }
    }
    
	/// <summary>
	/// Plays the hurt animation and sound and knocks the player back.
	/// </summary>
    protected override void ReactDamage(DamageData dData)
    {
        animator.Play("Hurt");

        // Play the Hurt sound.
        if (hurtSound)
        {
            audioSourceStrike.PlayOneShot(hurtSound);
        }

        KnockBack(dData);

        // Drop the carried object when hurt by something else.
        if (characterThrow.IsCarrying && dData.col != gameObject)
        {
            characterThrow.ActionDrop();
        }
    }

    protected override void ReactDeath(DamageData dData)
    {
        base.ReactDeath(dData);

        KnockBack(dData);

        characterMotor.controlJump = false;
        characterMotor.controlAxis = 0f;
        // Drop whatever we are carrying.
        if (characterThrow.IsCarrying)
        {
            characterThrow.ActionDrop();
        }

        GameObject corpseInstance = null; 
        // Captured before the object is deactivated so the corpse takes over pose and velocity.
        Vector3 direction = transform.rotation.eulerAngles;

        if (dData.damageType == DamageType.PARASITEBITE)
        {
            // We died because of a parasite bite, zombify our player leaving his corpse behind as a zombie.
            corpseInstance = GameObject.Instantiate(parasiteCorpsePrefab);
            if (zombifySound)
            {
                MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", zombifySound, 1f, 1f);
            }
        }
        else
        {
            corpseInstance = GameObject.Instantiate(corpsePrefab);
            if (deathSound)
            {
                MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", deathSound, 1f, 1f);
            }
        }

        // parent object will help to keep the hierarchy tidy
        GameObject throwablesParent = GameObject.Find("Throwables");
        // Without that parent object the corpse stays at the scene root.
        if (throwablesParent != null)
        {
            corpseInstance.transform.parent = throwablesParent.transform;
        }

        corpseInstance.transform.position = transform.position;
        corpseInstance.transform.eulerAngles = direction;
        corpseInstance.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;

        DeadAstronautBehaviour deadAstronautBehaviour = corpseInstance.GetComponent<DeadAstronautBehaviour>();
        // Corpse prefabs without this component still spawn, only without a set direction.
        if (deadAstronautBehaviour != null)
        {
            // Points the corpse against the motion at death, e.g. moving right gives -1;
            // Mathf.Sign returns 1 at zero, so a standstill gives -1.
            deadAstronautBehaviour.Direction = -(Mathf.Sign(characterMotor.RelativeVelocity.x));
        }

        tracHandle.locked = true;

        // Deactivation stops Update and the repeating breathe calls also check activeSelf, so
        // nothing plays after death; Reset reactivates the object.
        gameObject.SetActive(false);

        // Self inflicted damage without oxygen means we suffocated.
        if (dData.col == gameObject && oxygen <= 0f)
        {
            dData.damageType = DamageType.OXYGEN;
        }
        MessageSystem.Broadcast<DamageData>("PlayerDeath", dData);

        // Let others know about the corpse.
        MessageSystem.Broadcast<GameObject>("PlayerCorpse", corpseInstance);
    }

    /// <summary>
    /// Taking the current health from the debug settings inside the game.
    /// </summary>
    /// <param name="health">Health.</param>
    public void DebugHealth(int health)
    {
        Health = health;
        MessageSystem.Broadcast<int, int>("SetHealth", Health, MAX_HEALTH);
    }

    /// <summary>
    /// Debug fuel the specified fuel.
    /// </summary>
    /// <param name="fuel">Fuel.</param>
    public void DebugFuel(float fuel)
    {
        if (CharacterVehicleCointrol.InVehicle)
        {
            CharacterVehicleCointrol.VehicleControl.fuel = fuel;
        }
    }
    
    /// <summary>
    /// Debug oxygen.
    /// </summary>
    /// <param name="oxygen">Oxygen.</param>
    public void DebugOxygen(float oxygen)
    {
        this.oxygen = oxygen;
    }

    /// <summary>
    /// set up the animations for a dude getting ready to fight a bomb.
    /// </summary>
    private void StartBombArmingAnimations(GameObject bombSlot)
    {
        if (characterThrow.IsCarrying)
        {
            characterThrow.ActionDrop();
        }

        if (!animator.IsPlaying("BombArming"))
        {
            PlayBombArmingSound();
        }

        animator.Play("BombArming");
        
        characterMotor.ControlAxis = 0;
        tempBombslot = bombSlot;
    }

    /// <summary>
    /// Plays the bomb arming sound.
    /// </summary>
    private void PlayBombArmingSound()
    {
        if (bombArmingSound)
        {
            audioSourceStrike.PlayOneShot(bombArmingSound);
        }
    }

    /// <summary>
    /// this gets called from the message system to avoid letting a player get stuck on a slot.
    /// </summary>
    private void PlayerLeftBombSlot()
    {
        if (tempBombslot != null)
        {
            if (!animator.IsPlaying("Hurt"))
            {
                animator.Play("Idle");
            }
            tempBombslot = null;
        }
    }

    /// <summary>
    /// Ends the bomb arming.
    /// </summary>
    private void EndBombArming()
    {
        tempBombslot = null;
        animator.Play("Idle");
    }


    /// <summary>
    /// Handles the plotnuim retrieval and the oxygen packs.
    /// </summary>
    /// <param name="rData">The resource data.</param>
    private void TakeItem(ResourceData rData)
    {
        // Cannot pick up stuff inside a vehicle
        if (CharacterVehicleCointrol.VehicleControl != null && CharacterVehicleCointrol.VehicleControl.playerOnboard && rData.resource != ResourceTypes.PLOTNIUM)
        {
            return;
        }

        switch (rData.resource)
        {
            case ResourceTypes.PLOTNIUM:
                MessageSystem.Broadcast("AddPlotnium");
                break;
            case ResourceTypes.OXYGEN:
                oxygen += rData.amount;
                if (oxygen > MAX_OXYGEN)
                {
                    oxygen = MAX_OXYGEN;
                }
                break;
            case ResourceTypes.POWERUP:
                if (powerUpBeh == null)
                {
                    powerUpBeh = gameObject.AddComponent<PowerupProjectileBehaviour>();
                    powerUpBeh.AddPowerup(rData);
                }
                else
                {
                    powerUpBeh.AddPowerup(rData);
                }
                rData.origin.SendMessage("ItemReply");
                break;
            case ResourceTypes.SHIELD:

                if (GetComponent<ShieldBehaviour>() == null)
                {
                    ShieldBehaviour shldBeh = gameObject.AddComponent<ShieldBehaviour>();
                    shldBeh.AddShields(rData);
                }
                else
                {
                    GetComponent<ShieldBehaviour>().AddShields(rData);
                }
                rData.origin.SendMessage("ItemReply");
                break;
            case ResourceTypes.HEALTH:
                // Health can pass the maximum, e.g. 2 plus a pack of 2 gives 4, since only the
                // value before adding is checked.
                if (Health < 3)
                {
                    Health += rData.amount;
                    rData.origin.SendMessage("ItemReply");
                    MessageSystem.Broadcast<int, int>("SetHealth", Health, MAX_HEALTH);
                }
                break;
            case ResourceTypes.TIME:
                MessageSystem.Broadcast<float>("PauseTimerFor", (float)rData.amount);
                rData.origin.SendMessage("ItemReply");
                break;
        }

        // Raised for every resource type reaching here, even a health pack refused at full health.
        if (onAstronautGotItem != null)
        {
            onAstronautGotItem(rData.resource);
        }
    }

    /// <summary>
    /// Strikes the occurred.
    /// Plays a random strike hit sound when the strike did damage.
    /// </summary>
    /// <param name="hit">Hit.</param>
    void StrikeOccurred(DamageResult hit)
    {
        // Unlike the other sounds, strikeHitSounds is read without a null check, so an unassigned
        // list fails here.
        if (hit.didDamage && strikeHitSounds.Count > 0)
        {
            audioSourceStrike.PlayOneShot(strikeHitSounds[Random.Range(0, strikeHitSounds.Count)]);
        }
    }

  
    /// <summary>
    /// Breathes.
    /// </summary>
    private void Breathe()
    {
        if (!IsDead && !characterVehicleControl.InVehicle && breatheSound)
        {
            if (gameObject.activeSelf)
            {
                audioSourceStrike.PlayOneShot(breatheSound);
            }
        }
    }

    private void GenerateBreathe()
    {
        if (!IsDead && !characterVehicleControl.InVehicle && breatheParticles != null && gameObject.activeSelf)
        {
            if (facingDirection > 0f)
            {
                breatheParticles.transform.localRotation = Quaternion.Euler(0, -90, 0);
            }
            else if (facingDirection < 0f)
            {
                breatheParticles.transform.localRotation = Quaternion.Euler(0, 90, 0);
            }
            breatheParticles.Play();
        }
    }
    
    /// <summary>
    /// Raises the anim event for strike.
    /// </summary>
    /// <param name="animator">Animator.</param>
    /// <param name="clip">Clip.</param>
    /// <param name="frame">Frame.</param>
    private void TriggerAnimEvents(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
    {
        switch(clip.frames[frame].eventInfo)
        {
            case "Strike":
                // The strike anim.
                audioSourceStrike.PlayOneShot(strikeSound);
                break;
            case "Step":
                // The step sound.
                PlayStepSound(frame);
                break;
            case "BombArmed":
                // The moment the bomb arming ends.
                MessageSystem.Broadcast<GameObject, GameObject>("StartBombArming", tempBombslot, gameObject);
                break;
        }
    }

    public void OnInsideTRAC()
    {
        // While inside the TRAC the body is kinematic and vehicle control is off; OnOutsideTRAC
        // restores physics only when on foot.
        GetComponent<Rigidbody>().isKinematic = true;
        characterVehicleControl.Controlled = false;
    }

    public void OnOutsideTRAC(Vector3 velocity, Vector3 angularVelocity)
    {
        characterVehicleControl.Controlled = true;
        if (!characterVehicleControl.InVehicle)
        {
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().velocity = velocity;
            GetComponent<Rigidbody>().angularVelocity = angularVelocity;    
        }
        
    }

    public void OnBeingCatched()
    {
        GetComponent<Rigidbody>().isKinematic = true;
        characterVehicleControl.Controlled = false;
    }

    public void OnBeingReleased()
    {
        
    }

    public override void OnTrackInit()
    {
        GetComponent<Rigidbody>().isKinematic = true;
        characterVehicleControl.Controlled = false;
    }

    public override void OnCatch()
    {
        characterVehicleControl.Controlled = false;
    }

    public override void OnRelease(Vector3 velocity, Vector3 angularVelocity)
    {
        // In a vehicle the vehicle keeps its own body, so only control is handed back; on foot the
        // release velocity is applied.
        if (characterVehicleControl.InVehicle)
        {
            characterVehicleControl.Controlled = true;
        }
        else
        {
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().velocity = velocity;
            GetComponent<Rigidbody>().angularVelocity = angularVelocity;
        }
    }

}
