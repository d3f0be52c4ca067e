/*
 * Runs the second tutorial level as a message-driven controller. Awake subscribes handlers to
 * MessageSystem events and builds a state machine. Start wires the HUD controls into the
 * InputManager and schedules the opening sequence with timed Invoke calls. Most handlers check
 * whether the FSM is in the start, intro, landing, ground or take-off state before they show
 * hints, advance the dialogue or respawn the capsule. Flags such as boarded, closeToGround,
 * capsuleDestroyed and capsuleOutOfBounds carry progress between handlers and Update. Detonating
 * after the player is caught sets isEnding, after which Update fades the audio and loads the next
 * scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;


/// <summary>
/// Besides driving the level, the manager is an input receiver: InitTutorial registers it as the
/// InputManager's system receiver, and SuperSlowMo briefly makes it the main receiver, so control
/// state reaches HandleControls.
/// </summary>
public class Tutorial2Manager : MonoBehaviour, IInputReceiver
{

    public AstronautBehaviour astronaut;
    public TRACBehaviour2 trac;

    public CameraBehaviour    cameraBehaviour;
    public GravityPoint       gravityPoint;
    public GameObject         planetoid;

    public AudioListenerBehaviour audioListenerBehaviour;
    public AudioClip              tutorialMusic;
    public AudioClip              whiteNoise;

    public GameObject audioListener;

    public AudioClip launchButtonMusic;
    public AudioClip launchPressedMusic;

    public GameObject motherShip;
    public GameObject bombSlot;

    public AudioClip asteroidExplosionLong;

    public GameObject launchButton;

	public tk2dCamera backGroundCamera;
	public BackgroundBehaviour backgroundBehaviour;
    /// <summary>
    /// Seconds HandleEnd waits after detonation before it loads the next scene. The per-frame
    /// volume fade in HandleEnd also spans about five seconds.
    /// </summary>
    private float endDelay = 5.0f;

    /// <summary>
    /// Checked by Update: while this is set and a registered capsule is visible, the capsule is
    /// turned over once and the flag is cleared.
    /// </summary>
    public bool tipOver;
    public float zoomFactor;
    CardStorage cardStorage;

    InputManager inputManager;
    GameObject capsule;
    bool isPaused;
    GameObject pauseMenu;
    bool detonated;

    public bool areAllBombsArmed;
    /// <summary>
    /// Holds the visibility checkers added to each spawned capsule's body sprite.
    /// VisibleCapsulesFound scans the list, and CleanUp clears it when old capsules are destroyed.
    /// </summary>
    public List<VisibilityChecker> capsuleVisibilityList;
    public Transform capsuleParent;

    /// <summary>
    /// Used twice as a delay: from InitTutorial to StartTrac, and again from StartTrac to
    /// ShowLaunchButton. The launch button therefore appears about twice this long after the level
    /// starts.
    /// </summary>
    public float launchTime;

    public GameObject introCameraTarget;
    public GameObject astronautRespawnPoint;
    public GameObject capsuleRespawnPoint;
    public AudioClip  capsuleRespawnSound;

    public GameObject cardStorageObject;

    /// <summary>
    /// Set by OnDetonatePressed. While it is true, Update calls HandleEnd every frame and OnPause
    /// does nothing. endTimer adds up the time spent in the ending.
    /// </summary>
    bool isEnding;
    float endTimer;

    /// <summary>
    /// Seconds each control has been held. When a timer passes 1, the matching hint is hidden and
    /// its flag below is set, so for these three controls a true flag means the hint has already
    /// been dismissed.
    /// </summary>
    float timerLeft;
    float timerRight;
    float timerThrottle;

    bool ejectSignShowed;
    bool punchSignShowed;
    bool throttleSignShowed;
    bool leftSignShowed;
    bool rightSignShowed;

    /// <summary>
    /// These flags keep one capsule loss from being handled twice. Update reacts to an
    /// out-of-bounds capsule only while both are false, and the respawn paths clear them again.
    /// </summary>
    bool capsuleDestroyed;
    bool capsuleOutOfBounds;

    bool launchPressed;
    /// <summary>
    /// Set by OnPlayerCatched. From then on, capsule loss and out-of-bounds are ignored, and
    /// detonate starts the ending instead of showing the early-detonate dialogue.
    /// </summary>
    bool playerCatched;

    /// <summary>
    /// dialogNumber is the current step of DisplayDialog's sequence. dialogNumber2 counts the
    /// reminders about the launch button.
    /// </summary>
    private int  dialogNumber;
    private int  dialogNumber2;

    private HUDBehaviour hudBehaviour;
    /// <summary>
    /// DisplayCumulativeDialogue adds these counters, clamped to 2, to the end of dialogue names.
    /// OnPlayerCatched calls the run perfect only while each counter is below 3.
    /// </summary>
    private int oxygenDeaths;
    private int playersAndCapsulesRespawned;
    private int onlyCapsulesRespawned;

    private bool closeToGround;
    /// <summary>
    /// Starts true because StartTrac force-boards the astronaut into the first capsule.
    /// </summary>
    private bool boarded = true;

    /// <summary>
    /// The receiver that had input focus before the last ChangeControlFocus call. OnPause and
    /// SetNormalSpeed hand focus back to it.
    /// </summary>
    internal IInputReceiver lastReceiver;
    internal SettingsData settingsData;
    public bool introCameraSet = true;
    // The controller behind the minigame
    BombArmingWindow bomb;

    internal GameObject defaultDeathSprite;

    // The FSM controlling the actions behind the tutorial level
    private StateMachine<Tutorial2Manager> stateMachine;

	/// <summary>
	/// Executed when the gameObject is initialized
	/// </summary>
	void Awake()
	{
		// Loads the HUD scene additively. InitTutorial later looks up HUD objects, such as the
		// control buttons and the D-pad, by name.
		Application.LoadLevelAdditive ("hud");
        // Register all relevant messages
        MessageSystem.AddListener("EndBombArming", new Callback(SetControlToAstronaut));
        // SetControlToMinigame ignores both GameObject arguments; it only moves input focus.
        MessageSystem.AddListener<GameObject, GameObject>("StartBombArming", SetControlToMinigame);
        MessageSystem.AddListener("BombSlotArmed", BombSlotArmed);
        MessageSystem.AddListener("PlayerReleased", OnPlayerRelease);
        MessageSystem.AddListener("OnPause", OnPause);
        MessageSystem.AddListener<GameObject>("CharacterEject", CapsuleEject);
        MessageSystem.AddListener("LegsOut", LegsOut);
        MessageSystem.AddListener("LegsIn", LegsIn);

        // Capsule loss, player death and the out-of-bounds check in Update all lead to
        // GetNewCapsule, ReuseCapsule or SpawnPlayerAfterDeath, each scheduled with a delay.
        MessageSystem.AddListener("CapsuleDestroyed", CapsuleDestroyed);

        MessageSystem.AddListener<GameObject, GameObject, AbstractVehicle>("BoardingOk", OnBoardCapsule);
        MessageSystem.AddListener<DamageData>("PlayerDeath", OnPlayerDeath);
        MessageSystem.AddListener("PlayerCatched", OnPlayerCatched);

        MessageSystem.AddListener("CapsuleVisible", CapsuleVisible);
        MessageSystem.AddListener("CapsuleInvisible", CapsuleInvisible);

        // Added for tracking the player's fall, in case of tip over.
        MessageSystem.AddListener<GameObject>("PlayerCorpse", PlayerCorpse);

        // HandleEnd needs the card storage to update stats and unlock achievements when the
        // tutorial finishes.
        cardStorage = cardStorageObject.GetComponent<CardStorage>();

        // Initiate the Finite-State Machine for controlling tutorial event(s)
        stateMachine = new StateMachine<Tutorial2Manager> (this);
	}

    /// <summary>
    /// Called in the first frame update, before Update.
    /// </summary>
    void Start()
    {
        // InitTutorial has to run before the first Update, because Update uses hudBehaviour and
        // the visibility list that InitTutorial creates.
        InitTutorial();

        if (tutorialMusic != null)
        {
            MessageSystem.Broadcast("PlayMusic", tutorialMusic, true);       
        }
    }

    /// <summary>
    /// Update this instance once per frame.
    /// </summary>
    void Update()
    {
        // Invoke update on the FSM
        stateMachine.Update();
        
        // Once detonation has set isEnding, the ending runs on every frame until HandleEnd clears
        // the flag.
        if(isEnding)
        {
            HandleEnd();
        }

        // The flag is cleared before the tip-over, so the capsule is turned over once and not on
        // every frame.
        if (tipOver && VisibleCapsulesFound())
        {
            tipOver = false;
            CapsuleTipOver();
        }

        // Only the first frame out of bounds is handled: capsuleOutOfBounds stays set until
        // ReuseCapsule or CapsuleDestroyed clears it. Nothing happens once the capsule is
        // destroyed or the player is caught.
        if (CapsuleOutOfBounds() && !capsuleDestroyed && !capsuleOutOfBounds && !playerCatched)
        {
            capsuleOutOfBounds = true;

            // Before take-off, the astronaut is put back into the same capsule after 5 seconds and
            // the landing phase restarts.
            if (stateMachine.CurrentState == TutorialStateGround.GetInstance() || stateMachine.CurrentState == TutorialStateLanding.GetInstance())
            {
                stateMachine.ChangeActionState(TutorialStateLanding.GetInstance());
                DisplayCumulativeDialogue("PlayerAndCapsuleRespawn", ref playersAndCapsulesRespawned, 1, 2);
                Invoke("ReuseCapsule", 5);
            }
            else 
            {
                // In take-off, only the capsule comes back. The counter is incremented first, so
                // the first time it reads 1 and the wait is 20 seconds; every later time it is at
                // least 2 and the wait is 7 seconds.
                DisplayCumulativeDialogue("CapsuleRespawn", ref onlyCapsulesRespawned, 1, 2);

                if (onlyCapsulesRespawned < 2)
                {
                    Invoke("DisplayAfterCapsuleRespawn", 20);
                    Invoke("ReuseCapsule", 20);
                }
                else
                {
                    Invoke("DisplayAfterCapsuleRespawn", 7);
                    Invoke("ReuseCapsule", 7);
                }


            }
        }

        UpdateHUD();

        // introCameraSet starts true, so the intro camera easing runs only while it is false.
        // UpdateCameraTarget sets it back to true when it has finished.
        if (!introCameraSet)
        {
            UpdateCameraTarget();
        }
    }

    /// <summary>
    /// Handles the visibility checker's message. The punch and board hints appear only in take-off,
    /// when the astronaut is outside the capsule and LegsIn has not yet set punchSignShowed.
    /// </summary>
    void CapsuleVisible()
    {
        if (stateMachine.CurrentState == TutorialStateTakeOff.GetInstance() && VisibleCapsulesFound() && !boarded && !punchSignShowed)
        {
            ShowSign("ControlImagePunch");
            ShowSign("ControlImageBoard");
        }
    }

    /// <summary>
    /// The hints are hidden only when no registered capsule sprite is still visible, so one capsule
    /// leaving the screen does not hide them while another is on screen.
    /// </summary>
    void CapsuleInvisible()
    {
        if (stateMachine.CurrentState == TutorialStateTakeOff.GetInstance() && !VisibleCapsulesFound())
        {
            HideSign("ControlImagePunch");
            HideSign("ControlImageBoard");
        }
    }

    /// <summary>
    /// Returns true if any checker reports visible; an empty list gives false.
    /// </summary>
    bool VisibleCapsulesFound()
    {
        bool result = false;

        foreach(VisibilityChecker visibilityChecker in capsuleVisibilityList)
        {
            if(visibilityChecker.isVisible)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Called every frame from Update to copy the astronaut's oxygen and hover fuel onto the HUD
    /// gauges.
    /// </summary>
    public void UpdateHUD()
    {
        hudBehaviour.SetFOGougeAmount(astronaut.oxygen, AstronautBehaviour.MAX_OXYGEN);
        hudBehaviour.SetHoverAmount(astronaut.Hover.fuel, astronaut.Hover.maxFuel);
    }

    /// <summary>
    /// Sets the control to astronaut.
    /// </summary>
    private void SetControlToAstronaut()
    {
        inputManager.InputReceiver = astronaut;
    }

    /// <summary>
    /// Sets the control to minigame.
    /// </summary>
    /// <param name="argBomb">Arg bomb.</param>
    /// <param name="currOnlyCorpseInLevel">Curr only corpse in level.</param>
    private void SetControlToMinigame(GameObject argBomb, GameObject currOnlyCorpseInLevel)
    {
        // Both arguments are unused; input moves to the bomb-arming window that InitTutorial
        // found.
        inputManager.InputReceiver = bomb;
    }

    void InitTutorial()
    {
        capsuleVisibilityList = new List<VisibilityChecker>();

        // This Find depends on the HUD scene loaded in Awake.
        hudBehaviour = UnityEngine.GameObject.Find("HUD").GetComponent<HUDBehaviour>();

		// Turn off gravity
		Physics.gravity = new Vector3(0, 0, 0);
        
        // The touch buttons and the D-pad below connect their press and release events to the
        // InputManager's handlers.
        inputManager = GetComponent<InputManager>();
        inputManager.InputReceiver = astronaut;
        // Registers the manager as the InputManager's system receiver, separate from the
        // astronaut, which takes movement input.
        inputManager.systemReceiver = this;
        
        pauseMenu = GameObject.Find ("PauseMenu");
        // GameObject.Find only finds active objects, so the pause menu is looked up while it is
        // still active and hidden afterwards. OnPause toggles it later.
        pauseMenu.SetActive (false);
        
        ControlButtonBehaviour jumpThrottle = GameObject.Find("ButtonJumpThrottle").GetComponent<ControlButtonBehaviour>();
        jumpThrottle.OnPressed += inputManager.OnJumpThrottlePressed;
		jumpThrottle.OnReleased += inputManager.OnJumpThrottleReleased;
        
        ControlButtonBehaviour attack = GameObject.Find("ButtonAttack").GetComponent<ControlButtonBehaviour>();
        attack.OnPressed += inputManager.OnAttackPressed;
        attack.OnReleased += inputManager.OnAttackReleased;
        
        ControlButtonBehaviour jumpTorpedo = GameObject.Find("ButtonEject").GetComponent<ControlButtonBehaviour>();
        jumpTorpedo.OnPressed += inputManager.OnAttackPressed;
		jumpTorpedo.OnReleased += inputManager.OnAttackReleased;

        DPadBehaviour dPad = GameObject.Find("HUD/Controls/DPad").GetComponent<DPadBehaviour>();
        dPad.OnDPadUpPressed += inputManager.OnDPadUpPressed;
        dPad.OnDPadDownPressed += inputManager.OnDPadDownPressed;
        dPad.OnDPadLeftPressed += inputManager.OnDPadLeftPressed;
        dPad.OnDPadRightPressed += inputManager.OnDPadRightPressed;

        dPad.OnDPadUpReleased += inputManager.OnDPadUpReleased;
        dPad.OnDPadDownReleased += inputManager.OnDPadDownReleased;
        dPad.OnDPadLeftReleased += inputManager.OnDPadLeftReleased;
        dPad.OnDPadRightReleased += inputManager.OnDPadRightReleased;

        DetonateButtonBehaviour detonateButton = GameObject.Find("HUD/Controls/ButtonDetonate").GetComponent<DetonateButtonBehaviour>();
        detonateButton.OnPressed += inputManager.OnDetonatePressed;
        detonateButton.OnRelease += inputManager.OnDetonateReleased;

        ControlButtonBehaviour armBombButton = GameObject.Find("HUD/Controls/ButtonArmBomb").GetComponent<ControlButtonBehaviour>();

        armBombButton.OnPressed += inputManager.OnArmBombPressed;
        armBombButton.OnReleased += inputManager.OnArmBombReleased;

        // Pushes the saved settings to listeners so the button layout and volumes match them.
        settingsData = SettingsDataAccess.SettingsDataObject;
        MessageSystem.Broadcast("SetButtons", settingsData);
        MessageSystem.Broadcast("SetMasterVolume", settingsData.masterVolume);
		MessageSystem.Broadcast ("SetSoundVolume", settingsData.soundVolume);
		MessageSystem.Broadcast ("SetMusicVolume", 1f);

        // FindChild looks only at the pause menu's direct children.
        pauseMenu.transform.FindChild("ButtonMuteMusic").GetComponent<tk2dUIItem>().OnUp += OnPauseMuteMusic;
        
        UpdateMuteGraphic(settingsData.masterVolume);
        
        // Set the bomb var with the instance of the minigame BombArmingWindow
        bomb = UnityEngine.GameObject.Find("BombArmingWindow").GetComponent<BombArmingWindow>();

		backgroundBehaviour.scalingActivated = false;

		// Disable GUI Camera (no need for this extra camera atm).
		UnityEngine.GameObject.Find("GUICamera").SetActive(false);
		
        // The launch button stays hidden until ShowLaunchButton runs.
        launchButton.SetActive(false);

        // Start the FSM in tutorial start phase
        stateMachine.ChangeActionState (TutorialStateStart.GetInstance ());

        // StartTrac runs after launchTime seconds. Until then the astronaut is disabled and the
        // TRAC is hidden.
        Invoke("StartTrac", launchTime);

        astronaut.gameObject.SetActive(false);
        MessageSystem.Broadcast("TRACHide");

        // Load audio and visual settings
        MessageSystem.Broadcast ("SetImageToInt", SettingsDataAccess.Controller);
        MessageSystem.Broadcast ("BrodcastSettings", settingsData);
        
        MessageSystem.Broadcast("LoadDialogByName", "flight_tutorial");
        // This first DisplayDialog call shows the briefing only if StartTrac has not yet moved the
        // FSM out of the start state. If it has, dialogNumber stays 0.
        Invoke("DisplayDialog", 4);

		MessageSystem.Broadcast ("SetTimer", new TimeHelper ());
		
		GameObject.Find ("Lives").SetActive (false);

        // The audio listener follows the camera at a fixed depth of 1000 until a new target depth
        // is set.
        audioListenerBehaviour = GameObject.Find("AudioListenerFollower").GetComponent<AudioListenerBehaviour>();
        audioListenerBehaviour.rotationObject = cameraBehaviour.gameObject;
        audioListenerBehaviour.fixedDepth = true;
        audioListenerBehaviour.depthValue = 1000;

        MessageSystem.Broadcast("GameStateBriefingEnter");
    }

    /// <summary>
    /// Each call shows at most one step, and it advances dialogNumber only when the FSM is in that
    /// step's state. In a normal run: 0 shows Briefing in start, 1 is a silent step taken by the
    /// call from ShowLaunchButton, 2 shows Launch in landing, 3 shows Landing on the ground, and 4
    /// shows BombArmed in take-off. A call made in the wrong state does nothing, and the step waits
    /// for a later call.
    /// </summary>
    void DisplayDialog()
    {
        // No dialogue is shown while a destroyed capsule is waiting to be replaced.
        if (capsuleDestroyed)
            return;

        switch(dialogNumber)
        {
            case 0:
                if (stateMachine.CurrentState == TutorialStateStart.GetInstance())
                {
                    MessageSystem.Broadcast("DisplayDialog", "Briefing");
                    dialogNumber++;
                }
                break;

            case 1:
                dialogNumber++;
                break;

            case 2:
                if (stateMachine.CurrentState == TutorialStateLanding.GetInstance())
                {
                    MessageSystem.Broadcast("DisplayDialog", "Launch");
                    dialogNumber++;
                }
                break;

            case 3:
                if (stateMachine.CurrentState == TutorialStateGround.GetInstance() && !capsuleOutOfBounds)
                {
                    MessageSystem.Broadcast("DisplayDialog", "Landing");
                    dialogNumber++;
                }
                break;

            case 4:
                if (stateMachine.CurrentState == TutorialStateTakeOff.GetInstance())
                {
                    MessageSystem.Broadcast("DisplayDialog", "BombArmed");
                    dialogNumber ++;
                }
                break;

        }
    }

    /// <summary>
    /// Adds additiveValue to the counter passed by reference, clamps a copy to the range 0 to
    /// maxValue, and appends it to the name. For example, a counter at 2 with additiveValue 1
    /// becomes 3, and the name ends in 2. The stored counter itself is never clamped.
    /// </summary>
    void DisplayCumulativeDialogue(string dialogueName, ref int myValue, int additiveValue, int maxValue)
    {
        myValue += additiveValue;

        int myIntValue = Mathf.Clamp(myValue, 0, maxValue);

        string actualName = dialogueName + myIntValue.ToString();

        MessageSystem.Broadcast("DisplayDialog", actualName);
    }

    void DisplayAfterCapsuleRespawn()
    {
        // Adding 0 shows the suffix for the current count without counting another respawn. After
        // the first capsule respawn this gives AfterCapsuleRespawn1.
        DisplayCumulativeDialogue("AfterCapsuleRespawn", ref onlyCapsulesRespawned, 0, 2);
    }

    void BombArmedWaiting()
    {      
        MessageSystem.Broadcast("DisplayDialog", "BombArmedWaiting");
    }
    
    /// <summary>
    /// Without a trac reference no capsule is spawned, but the FSM still enters the intro state and
    /// the launch button is still scheduled.
    /// </summary>
    void StartTrac() 
    {
        // Enable the TRACBehaviour instance
        if (trac)
        {	            
            astronaut.gameObject.SetActive(true);

            // Destroys any non-player children of capsuleParent and clears the visibility list
            // before the new capsule is created.
            CleanUp();

            // Instantiate a Capsule game object
            capsule = Instantiate(Resources.Load("Prefabs/Vehicles/Capsule")) as GameObject;

            AddDoorLockToCapsule();

            VisibilityChecker visibilityChecker = capsule.transform.FindChild("BodySprite").gameObject.AddComponent<VisibilityChecker>();
            
            // The astronaut starts inside the capsule, which matches the initial true value of
            // boarded.
            astronaut.CharacterVehicleCointrol.ForceBoardVehicle(capsule);

            // Find the z value of planetoid center.
            Vector2 capsuleTarget = new Vector2(0.0f, 65.0f);

            Vector3 planetoidCenter = planetoid.transform.localPosition;

            float zOffset = -1.0f + UnityEngine.Random.Range(0, 1) * 2.0f;  
            
            // Initialize TRAC and set it to catch the Capsule.
            MessageSystem.Broadcast("TRACInitialize", capsuleTarget, planetoidCenter, zOffset, gravityPoint.gravity, gravityPoint.radius);
            MessageSystem.Broadcast("TRACCatchObject", capsule);
            
            MessageSystem.Broadcast("TRACShow");
            MessageSystem.Broadcast("TRACArrive");
            MessageSystem.Broadcast("TRACOrbit");

            // Add tipover visibility check here
            visibilityChecker.visibleMessage = "CapsuleVisible";
            visibilityChecker.invisibleMessage = "CapsuleInvisible";

            capsuleVisibilityList.Add(visibilityChecker);

            trac.gameObject.GetComponent<AudioSource>().Play();       
        }

        stateMachine.ChangeActionState(TutorialStateIntro.GetInstance());

        // This is the second launchTime delay, counted from when StartTrac runs.
        Invoke("ShowLaunchButton", launchTime);
    }

    void AddDoorLockToCapsule()
    {
        // Adds the door lock only if the capsule does not already have one, so a capsule never
        // gets two.
        if(capsule && capsule.GetComponent<VehicleDoorLockBehaviour>() == null)
        {
            capsule.AddComponent<VehicleDoorLockBehaviour>();
        }
    }

    void ShowLaunchButton()
    {
        if (launchButtonMusic != null)
        {
            MessageSystem.Broadcast("PlayMusic", launchButtonMusic, false);
        }

        launchButton.SetActive(true);

        Invoke("DisplayDialog", 0.1f);
        // The repeat interval is worked out once, here. With dialogNumber2 still 0, the first
        // reminder comes after 15 seconds and then every 20 seconds.
        InvokeRepeating("PointToLaunchButton", 15, 20 + dialogNumber2 * 1.5f);
    }

    /// <summary>
    /// HandleControls calls this on menu select while the launch button is active in the intro
    /// state.
    /// </summary>
    public void OnLaunchPressed()
    {
        launchPressed = true;

        stateMachine.ChangeActionState(TutorialStateLanding.GetInstance());

        MessageSystem.Broadcast ("SetCameraZoom", 0.25f, 0.25f);
        
        // StartLanding checks the state again, so if the FSM leaves landing within these 5.5
        // seconds, StartLanding does nothing.
        Invoke("StartLanding", 5.5f);

        if (audioListener != null)
        {
            audioListenerBehaviour.SetNewTargetDepth(1.0f);
        }

        // The tutorial and launch-button music fade out only when there is launch-pressed music to
        // replace them.
        if (launchPressedMusic != null)
        {
            MessageSystem.Broadcast("StopMusicFadeOut", tutorialMusic, 1.0f);
            MessageSystem.Broadcast("StopMusicFadeOut", launchButtonMusic, 1.0f);
            MessageSystem.Broadcast("PlayMusic", launchPressedMusic, true);
        }

        MessageSystem.Broadcast("GameStateGameEnter");
    }

    /// <summary>
    /// Trace while launch is not pressed: reminders 0, 1 and 2 are shown as dialogNumber2 rises to
    /// 3. On the next call the repeat is cancelled, but reminder 3 is still shown. Once launch is
    /// pressed, the next call cancels the repeat without showing anything.
    /// </summary>
    void PointToLaunchButton()
    {
        if(dialogNumber2 > 2)
        {
            CancelInvoke("PointToLaunchButton");
        }

        if (!launchPressed)
        {
            MessageSystem.Broadcast("DisplayDialog", "BriefingWaiting" + dialogNumber2);
            dialogNumber2++;
        }
        else CancelInvoke("PointToLaunchButton");
    }

    void OnPlayerRelease()
    {
        // Reparenting the released capsule under capsuleParent lets CleanUp find and destroy it
        // later.
        capsule.transform.parent = capsuleParent;
    }

    /// <summary>
    /// Reached from OnLaunchPressed and from both respawn paths. It does nothing unless the FSM is
    /// in landing.
    /// </summary>
    void StartLanding()
    {
        if(stateMachine.CurrentState == TutorialStateLanding.GetInstance())
        {
            MessageSystem.Broadcast("TRACRelease");
            MessageSystem.Broadcast("TRACLock");

            // Resetting the timers and flags lets the thrust and rotate hints be dismissed again
            // by holding those controls for over a second.
            timerLeft = 0;
            timerRight = 0;
            timerThrottle = 0;
            leftSignShowed = false;
            rightSignShowed = false;
            throttleSignShowed = false;

            ShowSign("ControlImageThrust");
            ShowSign("ControlImageRotate");

            Invoke("DisplayDialog", 2);

            capsuleDestroyed = false;

            MessageSystem.Broadcast("GameStateGameEnter");

            MessageSystem.Broadcast("SetTotalBombSlots", 1);

            MessageSystem.Broadcast ("SetCameraZoom", 0.25f, 1.0f);
        }
    }

    /// <summary>
    /// Arming the slot moves the FSM to take-off. The dialogue call 2 seconds later shows BombArmed
    /// at step 4.
    /// </summary>
    void BombSlotArmed()
    {
        stateMachine.ChangeActionState(TutorialStateTakeOff.GetInstance());

        MessageSystem.Broadcast("SetArmedBombSlots", 1);

        Invoke("DisplayDialog", 2);
    }
    /// <summary>
    /// Raises the pause event.
    /// </summary>
    public void OnPause()
    {
        // Pausing is ignored once the ending has started.
        if (isEnding)
        {
            return;
        }
        // Only the exact values 0 and 1 are swapped. A halved value left by SuperSlowMo is not
        // changed, although the menu still toggles.
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
        }
        else if (Time.timeScale == 1)
        {
            Time.timeScale = 0;
        }

        pauseMenu.SetActive (!pauseMenu.activeSelf);
        // Pausing moves focus to the menu's navigator and mutes the listener. Unpausing restores
        // the previous receiver and the master volume.
        if (!isPaused)
        {
            isPaused = true;
            MessageSystem.Broadcast("GamePaused");
            ChangeControlFocus(pauseMenu.GetComponent<MenuNavigator>());
            AudioListener.volume = 0;
        }
        else
        {
            isPaused = false;
            MessageSystem.Broadcast("GameUnPaused");
            ChangeControlFocus(lastReceiver);
            AudioListener.volume = SettingsDataAccess.MasterVolume;
        }

    }

    // Strictly talking, this 2 are not necessaries because the IInputReceiver stored behind
    // inputManager.inputReceiver is already an EscapeReceiver object, so it has all the functionallity to change
    // And restablish the focus to lastReceiver.
    internal void ChangeControlFocus(IInputReceiver newReceiver)
    {
        // Stores the outgoing receiver so that a later call with lastReceiver swaps back. Two
        // calls in a row without a restore overwrite the saved receiver.
        lastReceiver = inputManager.InputReceiver;
        inputManager.InputReceiver = newReceiver;
    }

    public void SetControlFocus(Action changeMethod)
    {

    }

    /// <summary>
    /// Eases the intro camera target's local y up toward -13.1, closing fixedDeltaTime*0.15 of the
    /// gap on each frame. With a fixedDeltaTime of 0.02, each frame closes 0.3% of the remaining
    /// distance.
    /// </summary>
    private void UpdateCameraTarget()
    {
        if (introCameraTarget)
        {
            Vector3 position = introCameraTarget.transform.localPosition;

            if (position.y < -13.1f)
            {
                position.y = Mathf.Lerp(position.y, -13.1f, Time.fixedDeltaTime * 0.15f);
                introCameraTarget.transform.localPosition = position;
            }
            else introCameraSet = true;
        }
    }

    #region Input Events

    /// <summary>
    /// Event that catches the OnDetonatePressed event that is sent by the input manager.
    /// </summary>
    internal void OnDetonatePressed()
    {
        // Starts the ending: the audio listener follows the TRAC, the timer pauses, the camera
        // shakes, music fades, the white effect starts, and isEnding makes Update run HandleEnd.
        MessageSystem.Broadcast("StopDrillSound");

        audioListenerBehaviour.followedObject = trac.gameObject;

        MessageSystem.Broadcast("BombsDetonated");

        MessageSystem.Broadcast("PauseTimer");

        MessageSystem.Broadcast("DisplayDialog", "BombsDetonated");

        ShakeEffect shake = new ShakeEffect(0.50f, 0.0f, 1.0f, 3.0f);

        MessageSystem.Broadcast("TRACLeave");

        MessageSystem.Broadcast("ShakeCamera", shake);

        MessageSystem.Broadcast("PlaySound", whiteNoise, 1.0f, 1.0f);

        MessageSystem.Broadcast("StopAllMusicFadeOut", 2.0f);

        MessageSystem.Broadcast("StartWhiteEffect");

        // The long explosion sound plays 1.5 seconds after the white noise.
        Invoke("PlayExplosionSound", 1.5f);


        // Setup exit sequence coroutine

        isEnding = true;
    }

    /// <summary>
    /// Stops the TRAC's audio, then plays the explosion on this object's own AudioSource, which
    /// HandleEnd then fades.
    /// </summary>
    void PlayExplosionSound()
    {
        trac.gameObject.GetComponent<AudioSource>().Stop();

        if (asteroidExplosionLong != null)
        {
            GetComponent<AudioSource>().PlayOneShot(asteroidExplosionLong);
        }
    }

    #endregion


    #region IInputMethods

    /// <summary>
    /// Event that catches all the input signals (who are being detected by the InputManager) 
    /// related to the game-system controls (otherwise to the astronaut controls).
    ///     - Pause
    /// </summary>
    /// <param name="controlState">The current control state given by the InputManager, who was already
    /// completed with external input signals.</param>
    public void HandleControls (ControlState controlState)
    {
        // Active if controls.escape
        if(controlState.buttonEscape)
        {
            OnPause();
        }

        // Detonation counts only when all bombs are armed, the game is not paused, nothing has
        // been detonated yet, and the Tutorial2 scene is loaded. Before the player is caught it
        // only shows a warning, and not even that if the astronaut is dead. After the catch it
        // runs the ending once.
        if(controlState.buttonDetonate && areAllBombsArmed && !isPaused && !detonated && Application.loadedLevelName == "Tutorial2")
        {
            if (!playerCatched)
            {
                if (!astronaut.IsDead)
                    MessageSystem.Broadcast("DisplayDialog", "EarlyDetonate");
            }
            else
            {                
                OnDetonatePressed();
                detonated = true;
            }
        }

        if(controlState.buttonJumpThrottle)
        {
            // Returning here ends HandleControls for this frame, so while throttle is held after
            // its hint was dismissed, the axis and launch checks below are skipped.
            if (throttleSignShowed)
                return;

            // Held time adds up across separate presses, because the timer is not reset on
            // release.
            timerThrottle += Time.deltaTime;

            if (timerThrottle > 1)
            {
                HideSign("ControlImageThrust");

                throttleSignShowed = true;
            }
        }

        // Left and right share the rotate hint; whichever side first reaches 1 second hides it.
        if (controlState.axis.x < 0)
        {
            if (leftSignShowed)
                return;

            timerLeft += Time.deltaTime;

            if (timerLeft > 1)
            {
                HideSign("ControlImageRotate");

                leftSignShowed = true;
            }
        }
        else if(controlState.axis.x > 0)
        {
            if (rightSignShowed)
                return;

            timerRight += Time.deltaTime;

            if (timerRight > 1)
            {
                HideSign("ControlImageRotate");

                rightSignShowed = true;
            }            
        }

        // Menu select acts as the launch button only in the intro state, while the button is
        // visible and before launch has been pressed.
        if (launchButton.activeSelf && stateMachine.CurrentState == TutorialStateIntro.GetInstance() && !launchPressed && controlState.menuSelect)
        {
            OnLaunchPressed();
        }
    }

    #endregion


    /// <summary>
    /// Handles the end sequence.
    /// </summary>
    void HandleEnd()
    {
        // Lowers each of this object's AudioSources by deltaTime/5 per frame, so a volume of 1
        // reaches 0 in about 5 seconds, the same length as endDelay.
        AudioSource[] audioSources = gameObject.GetComponents<AudioSource>();

        foreach (AudioSource audioSource in audioSources)
        {
            if (audioSource.volume > 0)
            {
                audioSource.volume -= Time.deltaTime / 5;
            }
        }

        // The camera is pointed at the TRAC again on every frame of the ending.
        MessageSystem.Broadcast("SetCameraTarget", trac.gameObject, 1.0f);

        endTimer += Time.deltaTime;

        if(endTimer >= endDelay)
        {
            // The first completion goes to the game scene and records that the tutorial is done;
            // later runs return to the menu.
            if (GameDataAccess.Tutorial2Completed)
            {
                SceneLoader.LoadScene("menu");
            }
            else
            {
                SceneLoader.LoadScene("game");
                GameDataAccess.Tutorial2Completed = true;

                Analytics.CustomEvent("Tutorial2Completed", new Dictionary<string, object>());
            }

            // Stores the tutorial stat and reports every card now unlocked as an achievement.
            StatDataAccess.StoreStat(CardType.TUTORIAL, 1);
            cardStorage.UpdateStats(StatDataAccess.RetrieveAllStats());

            foreach (CardData card in cardStorage.GetUnlockedCardData())
            {
                AchievementRouter.UnlockAchievement(card);
            }

            // Clearing these stops HandleEnd from running again.
            isEnding = false;
            endTimer = 0;
        }
    }
    public void ReceiveGameStartMessage()
    {
        Invoke("ShowBombSlot", 5);
    }

    private void ShowBombSlot()
    {
        bombSlot.SetActive(true);
    }

    /// <summary>
    /// Leaving the capsule during landing counts as having landed only when the legs are out
    /// (closeToGround). In that case the FSM moves to ground, and the Landing dialogue follows
    /// after 2 seconds.
    /// </summary>
    void CapsuleEject(GameObject currAstronaut)
    {
        boarded = false;

        if (stateMachine.CurrentState == TutorialStateLanding.GetInstance())
        {
            if (closeToGround)
            {
                Invoke("DisplayDialog", 2);
                stateMachine.ChangeActionState(TutorialStateGround.GetInstance());
            }
        }
        else if(stateMachine.CurrentState == TutorialStateTakeOff.GetInstance() && !punchSignShowed)
        {
            ShowSign("ControlImagePunch");
            ShowSign("ControlImageBoard");
        }
        
        // The eject hint is hidden once the astronaut is out.
        if (ejectSignShowed)
        {
            HideSign("ControlImageEject");
        }
    }

    /// <summary>
    /// Signs are found by name on every call. A sign that is missing is skipped, and the sign
    /// object handles Show through SendMessage.
    /// </summary>
    private void ShowSign(string signName)
    {
        GameObject sign = GameObject.Find(signName);

        if (sign)
            sign.SendMessage("Show");
    }

    private void HideSign(string signName)
    {
        GameObject sign = GameObject.Find(signName);

        if (sign)
            sign.SendMessage("Hide");
    }

    /// <summary>
    /// Set 1 marks the thrust and left-rotate hints as dismissed and sets their timers to the
    /// 1-second threshold.
    /// </summary>
    private void HideSignSet(int setNumber)
    {
        switch(setNumber)
        {
            case 1:
                HideSign("ControlImageRotate");
                leftSignShowed = true;
                HideSign("ControlImageThrust");
                throttleSignShowed = true;

                timerThrottle = 1;
                timerLeft = 1;
                timerRight = 1;
                break;

            case 2:
                HideSign("ControlImageEject");
                break;

            case 3:
                HideSign("ControlImagePunch");
                HideSign("ControlImageBoard");
                break;

        }
    }

    /// <summary>
    /// When the astronaut is boarded and near the ground in landing or ground, the eject hint
    /// replaces the flight hints. If the astronaut is already outside during landing, touching down
    /// moves the FSM to ground.
    /// </summary>
    void LegsOut()
    {
        if (!ejectSignShowed && boarded)
        {
            if (stateMachine.CurrentState == TutorialStateLanding.GetInstance() ||
                stateMachine.CurrentState == TutorialStateGround.GetInstance())
            {
            	ShowSign ("ControlImageEject");
            	HideSignSet (1);
                ejectSignShowed = true;
            }
            
        }

        if(stateMachine.CurrentState == TutorialStateLanding.GetInstance() && !boarded)
        {
            Invoke("DisplayDialog", 2);
            stateMachine.ChangeActionState(TutorialStateGround.GetInstance());
        }

        // CapsuleEject reads this flag to finish the landing.
        closeToGround = true;
    }    

    /// <summary>
    /// Pulling the legs in hides the eject hint. In take-off it also sets punchSignShowed, after
    /// which CapsuleVisible, CapsuleEject and CapsuleTipOver no longer show the punch and board
    /// hints.
    /// </summary>
    void LegsIn()
    {
        if (ejectSignShowed)
        {
            HideSign("ControlImageEject");

            ejectSignShowed = false;
        }

        if(stateMachine.CurrentState == TutorialStateTakeOff.GetInstance())
        {
            if (!punchSignShowed)
            {
                punchSignShowed = true;
            }
            
        }

        closeToGround = false;
    }

    /// <summary>
    /// Ignored after the player is caught. Both branches give the same dialogues and delays; the
    /// out-of-bounds branch also clears capsuleOutOfBounds. Outside take-off, a new capsule with
    /// the astronaut comes after 2 seconds. In take-off, the first loss waits 20 seconds and later
    /// losses wait 7.
    /// </summary>
    void CapsuleDestroyed()
    {
        if (playerCatched)
            return;

        capsuleDestroyed = true;

        if (capsuleOutOfBounds)
        {
            capsuleOutOfBounds = false;

            if (stateMachine.CurrentState != TutorialStateTakeOff.GetInstance())
            {
                DisplayCumulativeDialogue("PlayerAndCapsuleRespawn", ref playersAndCapsulesRespawned, 1, 2);
                Invoke("GetNewCapsule", 2);
            }
            else
            {
                DisplayCumulativeDialogue("CapsuleRespawn", ref onlyCapsulesRespawned, 1, 2);

                if (onlyCapsulesRespawned < 2)
                {
                    Invoke("DisplayAfterCapsuleRespawn", 20);
                    Invoke("GetNewCapsule", 20);
                }
                else
                {
                    Invoke("DisplayAfterCapsuleRespawn", 7);
                    Invoke("GetNewCapsule", 7);
                }
            }
        }
        else
        {
            if (stateMachine.CurrentState != TutorialStateTakeOff.GetInstance())
            {
                DisplayCumulativeDialogue("PlayerAndCapsuleRespawn", ref playersAndCapsulesRespawned, 1, 2);

                Invoke("GetNewCapsule", 2);
            }
            else
            {
                DisplayCumulativeDialogue("CapsuleRespawn", ref onlyCapsulesRespawned, 1, 2);

                if (onlyCapsulesRespawned < 2)
                {
                    Invoke("DisplayAfterCapsuleRespawn", 20);
                    Invoke("GetNewCapsule", 20);
                }
                else
                {
                    Invoke("DisplayAfterCapsuleRespawn", 7);
                    Invoke("GetNewCapsule", 7);
                }

            }
        }
    }

    void GetNewCapsule()
    {
        // Several handlers schedule this method, so cancelling the pending calls keeps one respawn
        // from being followed by another.
        CancelInvoke("GetNewCapsule");

        audioListenerBehaviour.followedObject = astronaut.gameObject;

        if (astronaut.IsDead)
        {
            astronaut.Reset();
        }

        // Outside take-off the old capsule is destroyed; in take-off it is left in place.
        if (stateMachine.CurrentState != TutorialStateTakeOff.GetInstance())
        {
            CleanUp();
        }

        capsule = Instantiate(Resources.Load("Prefabs/Vehicles/Capsule")) as GameObject;
        capsule.transform.parent = capsuleParent;
        capsule.GetComponent<CapsuleBehaviour>().alliance = Alliance.GOOD;

        VisibilityChecker visibilityChecker = capsule.transform.FindChild("BodySprite").gameObject.AddComponent<VisibilityChecker>();
        visibilityChecker.visibleMessage = "CapsuleVisible";
        visibilityChecker.invisibleMessage = "CapsuleInvisible";

        capsuleVisibilityList.Add(visibilityChecker);

        HideSign("ControlImageEject");
        ejectSignShowed = false;

        if (stateMachine.CurrentState != TutorialStateTakeOff.GetInstance())
        {
            astronaut.CharacterVehicleCointrol.ForceBoardVehicle(capsule);
            // Setting dialogNumber to 3 means the next dialogue shown is the Landing line, once
            // the FSM reaches ground.
            dialogNumber = 3;
            MessageSystem.Broadcast("TRACCatchObject", capsule);
            // The state must be landing before StartLanding runs, because StartLanding checks it.
            stateMachine.ChangeActionState(TutorialStateLanding.GetInstance());
            StartLanding();
            boarded = true;
            closeToGround = false;

            AddDoorLockToCapsule();
        }
        else
        {
            // In take-off, the empty capsule appears at the respawn point, the astronaut stays
            // outside, and closeToGround is set as if the capsule had landed.
            capsule.transform.position = capsuleRespawnPoint.transform.position;
            capsule.transform.eulerAngles = new Vector3(0, 0, capsuleRespawnPoint.transform.eulerAngles.z);

            MessageSystem.Broadcast("PlaySoundOneShot", capsuleRespawnSound, 1.0f);

            boarded = false;
            closeToGround = true;

        }

        capsuleDestroyed = false;
    }

    /// <summary>
    /// Keeps the same capsule instead of spawning a new one: its health is restored. Before
    /// take-off, the astronaut is also reset and boarded again, and landing restarts at dialogue
    /// step 3.
    /// </summary>
    void ReuseCapsule()
    {
        audioListenerBehaviour.followedObject = astronaut.gameObject;

        HideSign("ControlImageEject");
        ejectSignShowed = false;

        CapsuleBehaviour capsuleBehaviour = capsule.GetComponent<CapsuleBehaviour>();
        
        if(capsuleBehaviour != null)
        {
            capsuleBehaviour.Health = capsuleBehaviour.MAX_HEALTH;
        }

        if (stateMachine.CurrentState != TutorialStateTakeOff.GetInstance())
        {
            boarded = true;

            astronaut.Reset();
            astronaut.CharacterVehicleCointrol.ForceBoardVehicle(capsule);
            dialogNumber = 3;
            MessageSystem.Broadcast("TRACCatchObject", capsule);
            stateMachine.ChangeActionState(TutorialStateLanding.GetInstance());
            StartLanding();
            closeToGround = false;
        }
        else
        {
            boarded = false;

            // Velocity is zeroed so the capsule does not keep the motion that carried it out of
            // bounds.
            capsule.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;

            capsule.transform.position = capsuleRespawnPoint.transform.position;          
            MessageSystem.Broadcast("PlaySoundOneShot", capsuleRespawnSound, 1.0f);

            closeToGround = true;
        }

        capsuleDestroyed = false;
        // Clearing both flags lets Update detect the next out-of-bounds event.
        capsuleOutOfBounds = false;
    }

    // Just a proposed method in case the FSM don't work properly.
    void  CapsuleTipOver()
    {
        // Rotate Parent (of the sprite) that is the Rigid Body.
        foreach(VisibilityChecker visChecker in capsuleVisibilityList)
        {
            GameObject capsule = visChecker.transform.parent.gameObject;

            // Each registered capsule's rigidbody is made kinematic while its rotation is written,
            // and released again afterwards.
            capsule.GetComponent<Rigidbody>().isKinematic = true;
            capsule.transform.rotation = Quaternion.Euler(new Vector3(0, 0, this.capsule.transform.rotation.z - 90));
            capsule.GetComponent<Rigidbody>().isKinematic = false;
        }

        if(VisibleCapsulesFound() && !boarded && !punchSignShowed)
        {
            ShowSign("ControlImagePunch");
            ShowSign("ControlImageBoard");
        }
    }

    /// <summary>
    /// The parameters are unused. Boarding marks the astronaut as inside and, in take-off, hides
    /// the punch and board hints.
    /// </summary>
    void OnBoardCapsule(GameObject astro, GameObject veh, AbstractVehicle v)
    {
        boarded = true;

        if(stateMachine.CurrentState == TutorialStateTakeOff.GetInstance())
        {
            HideSign("ControlImagePunch");
            HideSign("ControlImageBoard");
        }
    }

    /// <summary>
    /// Slow motion starts even when the capsule was destroyed. In that case this handler schedules
    /// no respawn, because CapsuleDestroyed has already scheduled one.
    /// </summary>
    void OnPlayerDeath(DamageData dData)
    {
        SuperSlowMo();

        if (capsuleDestroyed)
            return;

        if (astronaut.oxygen <= 0)
        {
            // Only deaths with oxygen at or below zero count toward the out-of-oxygen dialogue.
            DisplayCumulativeDialogue("OutOfOxygen", ref oxygenDeaths, 1, 2);
        }

        // On the ground a new capsule follows in 3 seconds. In take-off only the astronaut
        // respawns, after 2 seconds. Other states schedule nothing.
        if (stateMachine.CurrentState == TutorialStateGround.GetInstance())
        {
            Invoke("GetNewCapsule", 3);
        }
        else if(stateMachine.CurrentState == TutorialStateTakeOff.GetInstance())
        {
            Invoke("SpawnPlayerAfterDeath", 2);
        }

        HideSign("ControlImagePunch");
        HideSign("ControlImageBoard");
    }

    void SuperSlowMo()
    {
        // Halves timeScale and fixedDeltaTime and gives input focus to this manager;
        // SetNormalSpeed doubles them back. Invoke uses scaled time, so the 3-second delay lasts
        // about 6 real seconds at half speed. Two deaths within that window compound to quarter
        // speed, and each restore doubles the speed only once.
        Time.timeScale *= 0.5f;
        Time.fixedDeltaTime *= 0.5f;

        // Pitch is set only on the AudioSources found at this moment; sources created later keep
        // their own pitch.
        AudioSource[] audioSources = FindObjectsOfType<AudioSource>();

        for(int i = 0; i < audioSources.Length; i++)
        {
            audioSources[i].pitch = 0.5f;
        }

        ChangeControlFocus(this);

        Invoke("SetNormalSpeed", 3);
    }

    void SetNormalSpeed()
    {
        Time.timeScale *= 2.0f;
        Time.fixedDeltaTime *= 2.0f;

        AudioSource[] audioSources = FindObjectsOfType<AudioSource>();

        for (int i = 0; i < audioSources.Length; i++)
        {
            audioSources[i].pitch = 1.0f;
        }

        ChangeControlFocus(lastReceiver);
    }

    void SpawnPlayerAfterDeath()
    {
        // Resets the astronaut, moves it to the respawn point, and points the camera, zoom and
        // audio listener back at it after PlayerCorpse had aimed them at the corpse.
        astronaut.Reset();

        astronaut.gameObject.transform.localPosition = astronautRespawnPoint.transform.position;

        MessageSystem.Broadcast("SetCameraTarget", astronaut.gameObject, 1.0f);

        MessageSystem.Broadcast("SetCameraZoom", 1.0f, 1.0f);

        MessageSystem.Broadcast("SetCameraZoomMode", CamTransitionModes.SMOOTH, CameraZoomModes.HEIGHT);

        audioListenerBehaviour.setFollowTarget(astronaut.gameObject);
    }

    /// <summary>
    /// Never reports out of bounds when there is no capsule or during the intro.
    /// </summary>
    bool CapsuleOutOfBounds()
    {
        if (!capsule)
            return false;

        if (stateMachine.CurrentState == TutorialStateIntro.GetInstance())
            return false;

        // Compares squared 2D distances from the planetoid, with z dropped by the conversion to
        // Vector2. The 10 is added to a squared value: with the TRAC 60 units out (3600), the
        // capsule counts as out of bounds beyond about 60.08 units.
        float capsuleRadius = Vector2.SqrMagnitude(capsule.transform.position - planetoid.transform.position);
        float tracRadius = Vector2.SqrMagnitude(trac.gameObject.transform.position - planetoid.transform.position);

        return capsuleRadius > tracRadius + 10;
    }

    /// <summary>
    /// Sets playerCatched, which ends capsule-loss handling and enables detonation. The run counts
    /// as perfect only when every counter is below 3.
    /// </summary>
    void OnPlayerCatched()
    {
        playerCatched = true;

        if (oxygenDeaths < 3 && playersAndCapsulesRespawned < 3 && onlyCapsulesRespawned < 3)
        {
            MessageSystem.Broadcast("DisplayDialog", "SafetyPerfectRun");
        }
        else MessageSystem.Broadcast("DisplayDialog", "SafetyNonPerfectRun");
    }

    /// <summary>
    /// Mutes all music and sound
    /// </summary>
    public void OnPauseMuteMusic()
    {
        // Toggles the master volume between 0 and the value saved before muting, keeping
        // SettingsDataAccess and the local settingsData in step.
        if (settingsData.masterVolume > 0)
        {
            SettingsDataAccess.PrevMasterVolume = SettingsDataAccess.MasterVolume;
            SettingsDataAccess.MasterVolume = 0;
            settingsData.masterVolume = 0;
        }
        else
        {
            float prevVolume = SettingsDataAccess.PrevMasterVolume;
            SettingsDataAccess.MasterVolume = prevVolume;
            settingsData.masterVolume = prevVolume;    
        }

        MessageSystem.Broadcast("SetMasterVolume", settingsData.masterVolume);
        UpdateMuteGraphic(settingsData.masterVolume);
    }

    /// <summary>
    /// Shows the crossed-out note for a volume of zero or below and the plain note otherwise; it is
    /// called at start-up and after each toggle.
    /// </summary>
    private void UpdateMuteGraphic(float volume)
    {
        if (volume <= 0)
        {
            pauseMenu.transform.Find("ButtonMuteMusic/Note").GetComponent<tk2dSprite>().SetSprite("WhiteNoteDenied");
        }
        else
        {
            pauseMenu.transform.Find("ButtonMuteMusic/Note").GetComponent<tk2dSprite>().SetSprite("WhiteNote");
        }
    }

    /// <summary>
    /// Player's corpse is calling for this message from a default death sprite object.
    /// Re-focuses the camera follower and the audio listener to the player's corpse.
    /// </summary>
    /// <param name="corpse">Corpse.</param>
    public void PlayerCorpse(GameObject corpse)
    {
        // During the ending the camera stays on the TRAC, so corpse tracking is skipped.
        if(!isEnding)
        {
            MessageSystem.Broadcast("SetCameraTarget", corpse, 10.0f);

            MessageSystem.Broadcast("SetCameraZoom", 1.5f, 1.5f);
            MessageSystem.Broadcast("SetCameraZoomMode", CamTransitionModes.SMOOTH, CameraZoomModes.INDEPENDENT);
            MessageSystem.Broadcast("SetCameraShakerPause", true);    

            audioListenerBehaviour.setFollowTarget(corpse);
        }
    }

    /// <summary>
    /// Walks the children from the last index down, keeps objects tagged Player, and destroys
    /// everything else under capsuleParent. The visibility list is cleared along with them, since
    /// the capsules holding its checkers are being replaced.
    /// </summary>
    void CleanUp()
    {
        capsuleVisibilityList.Clear();

		for (int i = capsuleParent.childCount - 1; i >= 0; i--)
		{
			if (capsuleParent.GetChild (i).gameObject.tag != "Player")
			{
				Destroy (capsuleParent.GetChild (i).gameObject);
			}
		}
	}
}
