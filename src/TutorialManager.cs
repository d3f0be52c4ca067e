/*
 * Drives the tutorial scene through a StateMachine. Awake registers message listeners, most of
 * which switch to the matching tutorial state, then sets gravity and additively loads the hud
 * scene. Start loads settings and wires the HUD buttons and DPad into a shared ControlState. It
 * also finds the astronaut, camera, spawn points and walls by name, hides the pause menu and
 * clock, and enters StateSetupStage. Update ticks the state machine each frame. The remaining
 * methods respawn the player, respawn the capsule after it is destroyed, handle ejecting and
 * boarding, and toggle pause.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {
	// Fields:
	#region Public Fields
	public float tutorialCapsuleThrust = 700.0f;
	public float tutorialCapsuleTorque = 100.0f;

    public float astronautJumpForce = 5f;

	#endregion


	#region Internal Fields
	/// <summary>
	/// Created in Awake and ticked from Update. Start puts it in its first state once every
	/// reference below is set.
	/// </summary>
	internal StateMachine<TutorialManager> stateMachine;
	internal DebugSettingsData debugSettingsData;
	internal SettingsData settingsData;
	/// <summary>
	/// Written by the button and DPad handlers below. It holds the current axis and button flags.
	/// </summary>
	internal ControlState controlState;

	internal GameObject pauseMenu;
	
	/// <summary>
	/// Toggled by OnPause, separately from Time.timeScale.
	/// </summary>
	private bool isPaused = false;
	
	internal AstronautBehaviour astronautBehaviour;
	internal DialogWindowBehaviour dialogWindow;
	internal CameraBehaviour cameraBehaviour;
	/// <summary>
	/// Respawn position for the astronaut. If the object is not found, PlayerDeath leaves the
	/// position unchanged.
	/// </summary>
	internal GameObject spawnPoint;
	internal GameObject capsuleSpawnPoint;

    internal DPadBehaviour dPadBehaviour;
    internal ControlButtonBehaviour buttonAttack;
    internal ControlButtonBehaviour buttonJumpThrottle;
    internal ControlButtonBehaviour buttonEject;
    internal DetonateButtonBehaviour detonate;

    /// <summary>
    /// All start enabled. Of these, the code shown changes only DetonatebuttonEnabled: detonating
    /// clears it and a successful bomb mini game sets it again.
    /// </summary>
    internal bool UpbuttonEnabled = true;
    internal bool DownbuttonEnabled = true;
    internal bool RightbuttonEnabled = true;
    internal bool LeftbuttonEnabled = true;
    internal bool AttackbuttonEnabled = true;
    internal bool JumpbuttonEnabled = true;
    internal bool EjectbuttonEnabled = true;
    internal bool DetonatebuttonEnabled = true;

    /// <summary>
    /// Looked up by name in Start. Any missing wall stays null.
    /// </summary>
    internal GameObject wall1;
    internal GameObject wall2;
    internal GameObject wall3;
    internal GameObject wall4;
    internal GameObject wall5;
    internal GameObject wall6;
    internal GameObject wall7;
    internal GameObject wall8;
    internal GameObject wall9;
    internal GameObject wall10;
    internal GameObject wall11;
    internal GameObject wall12;
    internal GameObject wall13;
    /// <summary>
    /// Raised by CollectablePlusPlus. LandingSuccess2 needs at least 4.
    /// </summary>
    internal int collectables = 0;

    /// <summary>
    /// Set by CharacterEject. CreateCapsule reads it to choose the landing dialog, then resets it.
    /// </summary>
    internal bool ejected = false;

	#endregion

	#region Private Fields
    /// <summary>
    /// Holds the ejected vehicle between CharacterEject and the DestroyCapsule call 0.1 s later.
    /// </summary>
    private AbstractVehicle capsule;	
	#endregion

	// Constructors:
	#region Public Constructors
	#endregion
	
	#region Protected Constructors	
	#endregion
	
	#region  Private Constructors
	#endregion
	
	// Methods:
	#region Public Methods	
	#endregion
	
	
	#region Protected Methods
	#endregion
	
	
	#region Private Methods
	
	// Called on script instantiation.
	private void Awake () {
		// Registered in Awake so the listeners are in place before any Start runs.
		MessageSystem.AddListener<DamageData> ("PlayerDeath", PlayerDeath);
		MessageSystem.AddListener("CapsuleDestroyed", CapsuleDestroyed);
		
		MessageSystem.AddListener ("StateChangeFreeRoam", StateChangeFreeRoam);
		MessageSystem.AddListener ("StateChangeJump", StateChangeJump);
		MessageSystem.AddListener ("StateChangeAttack", StateChangeAttack);
        MessageSystem.AddListener("StateChangeThrow", StateChangeThrow);
        MessageSystem.AddListener("StateChangeBomb", StateChangeBomb);
        MessageSystem.AddListener("StateChangeCapsule", StateChangeCapsule);
        MessageSystem.AddListener("StateChangeCapsuleHard", StateChangeCapsuleHard);
        MessageSystem.AddListener("StateChangeCapsuleGravity", StateChangeCapsuleGravity);
        MessageSystem.AddListener("StateChangeEpilogue", StateChangeEpilogue);

		MessageSystem.AddListener ("OnPause", OnPause);

		stateMachine = new StateMachine<TutorialManager>(this);
		
		// Tutorial gravity. CharacterBoard lowers it to −1 and CharacterEject restores −8.
		Physics.gravity = new Vector3(0.0f, -8.0f, 0.0f);

		Application.LoadLevelAdditive("hud");
	}
	
	// Called before first update.
	private void Start () {
		// Must run before the broadcast so settingsData exists, falling back to defaults if
		// needed.
		LoadData();
		MessageSystem.Broadcast("Settings",settingsData);

		controlState = new ControlState();

        // Button Up
        buttonJumpThrottle = GameObject.Find("ButtonJumpThrottle").GetComponent<ControlButtonBehaviour>();
        buttonJumpThrottle.OnPressed += OnJumpThrottlePressed;
        buttonJumpThrottle.OnReleased += OnJumpThrottleReleased;

        // Button Attack
        buttonAttack = GameObject.Find("ButtonAttack").GetComponent<ControlButtonBehaviour>();
        buttonAttack.OnPressed += OnAttackPressed;
        buttonAttack.OnReleased += OnAttackReleased;

        //Button Eject
        buttonEject = GameObject.Find("ButtonEject").GetComponent<ControlButtonBehaviour>();
        // The eject button shares the attack handlers, so both buttons drive buttonAttackEject.
        buttonEject.OnPressed += OnAttackPressed; ;
        buttonEject.OnReleased += OnAttackReleased;

        // DPad
        dPadBehaviour = GameObject.Find("HUD/Controls/DPad").GetComponent<DPadBehaviour>();
        dPadBehaviour.OnDPadUpPressed += OnDPadUpPressed;
        dPadBehaviour.OnDPadDownPressed += OnDPadDownPressed;
        dPadBehaviour.OnDPadLeftPressed += OnDPadLeftPressed;
        dPadBehaviour.OnDPadRightPressed += OnDPadRightPressed;
        dPadBehaviour.OnDPadUpReleased += OnDPadUpReleased;
        dPadBehaviour.OnDPadDownReleased += OnDPadDownReleased;
        dPadBehaviour.OnDPadLeftReleased += OnDPadLeftReleased;
        dPadBehaviour.OnDPadRightReleased += OnDPadRightReleased;

        //Campaign Logic Detonate Button
        detonate = GameObject.Find("HUD/Controls/ButtonDetonate").GetComponent<DetonateButtonBehaviour>();
        detonate.OnPressed += OnDetonatePressed;

        // Buttons
        MessageSystem.Broadcast("SetButtons", settingsData);

		// Astronaut initialisation

		astronautBehaviour = GameObject.Find("Astronaut").GetComponent<AstronautBehaviour>();
		// At zero the tutorial does not use up the astronaut's oxygen.
		astronautBehaviour.oxygenConsumption = 0.0f;
				
		// Camera initialisation
		
		cameraBehaviour = GameObject.Find("tk2dCamera").GetComponent<CameraBehaviour>();
		// The camera smoothly follows the astronaut. CameraTargetPlayer restores this target and
		// mode later.
		cameraBehaviour.cameraPositionMode = CameraPositionModes.FOLLOW;
		cameraBehaviour.target = astronautBehaviour.gameObject;
		cameraBehaviour.positionMode = CamTransitionModes.SMOOTH;
		cameraBehaviour.Zoom = 0.4f;
		
		spawnPoint = GameObject.Find("SpawnPointPrologue");
        capsuleSpawnPoint = GameObject.Find("SpawnPointCapsule");

		MessageSystem.Broadcast("LoadDialogByName","tutorial");

        // Walls
        wall1 = GameObject.Find("Wall1");
        wall2 = GameObject.Find("Wall2");
        wall3 = GameObject.Find("Wall3");
        wall4 = GameObject.Find("Wall4");
        wall5 = GameObject.Find("Wall5");
        wall6 = GameObject.Find("Wall6");
        wall7 = GameObject.Find("Wall7");
        wall8 = GameObject.Find("Wall8");
        wall9 = GameObject.Find("Wall9");
        wall10 = GameObject.Find("Wall10");
        wall11 = GameObject.Find("Wall11");
        wall12 = GameObject.Find("Wall12");
        wall13 = GameObject.Find("Wall13");
		
        //pause menu
		pauseMenu = GameObject.Find("PauseMenu");
		// The menu is found while still active, because GameObject.Find does not return inactive
		// objects, and only then hidden.
		pauseMenu.SetActive(false);
        GameObject.Find("Clock").SetActive(false);
		
		// Entered last, after every reference the states may need has been set.
		stateMachine.ChangeActionState(StateSetupStage.GetInstance());
	}

	// Called once per frame.
	private void Update () {
		stateMachine.Update();
	}
	
	public void LoadData() {
		// If XmlReader returns false, a default instance is used, so neither field is left unset.
		if (!FileUtilities.XmlReader<DebugSettingsData>(Application.persistentDataPath + "/debugSettingsData.xml",out debugSettingsData)) {
			debugSettingsData = new DebugSettingsData();
		}	

		if (!FileUtilities.XmlReader<SettingsData>(Application.persistentDataPath + "/SettingsData.xml",out settingsData)) {
			settingsData = new SettingsData();
		}	
	}

    void OnDPadUpPressed()
    {
        // A press sets the axis outright. A release clears it only if it still points the released
        // way. Holding down and then releasing up therefore keeps y at −1.
        controlState.axis.y = 1.0f;
    }
    void OnDPadDownPressed()
    {
        controlState.axis.y = -1.0f;
    }
    void OnDPadLeftPressed()
    {
        controlState.axis.x = -1.0f;
    }
    void OnDPadRightPressed()
    {
        controlState.axis.x = 1.0f;
    }
    void OnJumpThrottlePressed()
    {
        controlState.buttonJumpThrottle = true;
    }
    void OnAttackPressed()
    {
        controlState.buttonAttackEject = true;
    }
    void OnDPadUpReleased()
    {
        if (controlState.axis.y>0.0f)
        {
            controlState.axis.y = 0.0f;
        }
    }
    void OnDPadDownReleased()
    {
        if (controlState.axis.y < 0.0f)
        {
            controlState.axis.y = 0.0f;
        }
    }
    void OnDPadLeftReleased()
    {
        if (controlState.axis.x < 0.0f)
        {
            controlState.axis.x = 0.0f;
        }
    }
    void OnDPadRightReleased()
    {
        if (controlState.axis.x > 0.0f)
        {
            controlState.axis.x = 0.0f;
        }
    }
    void OnJumpThrottleReleased()
    {
        controlState.buttonJumpThrottle = false;
    }
    void OnAttackReleased()
    {
        controlState.buttonAttackEject = false;
    }
    /// <summary>
    /// Returns to free roam, disables the detonate flag and announces the detonation.
    /// </summary>
    void OnDetonatePressed()
    {
        StateChangeFreeRoam();
        DetonatebuttonEnabled = false;
        MessageSystem.Broadcast("BombsDetonated");
	}

	public void OnPause() {
		// Toggles only between 0 and 1. Any other time scale is left as it is, while the pause
		// flag and menu still toggle.
		if (Time.timeScale == 0.0) {
			Time.timeScale = 1.0f;
		} else if (Time.timeScale == 1.0) {
			Time.timeScale = 0.0f;
		}

		if(!isPaused){
			isPaused=true;
			MessageSystem.Broadcast("GamePaused");
		}
		else {
			isPaused=false;
			MessageSystem.Broadcast("GameUnPaused");
		}
		pauseMenu.SetActive(!pauseMenu.activeSelf);
	}
	
	public void OnPauseMainMenuButtonUp() {
        // Time is restored first so the menu scene is not loaded while time is stopped.
        Time.timeScale = 1.0f;
        SceneLoader.LoadScene("menu");
	}
	
	internal void PlayerDeath (DamageData dData) {
		// The two-argument Vector3 sets z to 0, so the astronaut respawns on the z = 0 plane at
		// the spawn point's x and y.
		if (spawnPoint != null) astronautBehaviour.gameObject.transform.position = new Vector3(spawnPoint.transform.position.x, spawnPoint.transform.position.y);
		astronautBehaviour.Reset();
		astronautBehaviour.gameObject.SetActive(true);
	}
    internal void PlayerDeathTutorial(string deathMessage)
    {
        if (spawnPoint != null) astronautBehaviour.gameObject.transform.position = new Vector3(spawnPoint.transform.position.x, spawnPoint.transform.position.y);
        astronautBehaviour.Reset();
        astronautBehaviour.gameObject.SetActive(true);
        MessageSystem.Broadcast("DisplayDialog", deathMessage);
    }

    /// <summary>
    /// Deals 100 damage to the astronaut, then broadcasts PlayerDeath, which this class handles by
    /// respawning, and shows the WrongExit dialog.
    /// </summary>
    internal void WrongWayDeath()
    {
        astronautBehaviour.ProcessDamage(new DamageData(astronautBehaviour.gameObject,Alliance.EVIL,100, 0));
        MessageSystem.Broadcast<DamageData>("PlayerDeath", default(DamageData));
        MessageSystem.Broadcast("DisplayDialog", "WrongExit");
    }

    internal void StateChangeFreeRoam()
    {
        stateMachine.ChangeActionState(StateFreeRoam.GetInstance());    
    }
    internal void StateChangeJump()
    {
        stateMachine.ChangeActionState(StateJumpTest.GetInstance());
    }
    internal void StateChangeAttack()
    {
        stateMachine.ChangeActionState(StateAttackTest.GetInstance());
    }

    internal void StateChangeThrow( )
    {
        stateMachine.ChangeActionState(StateThrowTest.GetInstance());
    }
    internal void StateChangeBomb()
    {
        stateMachine.ChangeActionState(StateBombTest.GetInstance());
    }
    internal void StateChangeCapsule()
    {
        stateMachine.ChangeActionState(StateCapsuleTest.GetInstance());
    }
    internal void StateChangeCapsuleHard()
    {
        stateMachine.ChangeActionState(StateCapsuleHard.GetInstance());
    }
    internal void StateChangeCapsuleGravity()
    {
        stateMachine.ChangeActionState(StateCapsuleGravity.GetInstance());
    }
    internal void StateChangeEpilogue()
    {
        stateMachine.ChangeActionState(StateEpilogue.GetInstance());
    }
    internal void CameraTargetPlayer()
    {
        cameraBehaviour.target = astronautBehaviour.gameObject;
        cameraBehaviour.cameraPositionMode = CameraPositionModes.FOLLOW;
    }

    internal void MiniGameSuccess()
    {
        MessageSystem.Broadcast("DisplayDialog","BombMiniGameSuccess");
        MessageSystem.Broadcast("AllBombsArmed");
        DetonatebuttonEnabled = true;
    }

    /// <summary>
    /// On failure the astronaut takes 100 damage after the failure dialog is shown.
    /// </summary>
    internal void MiniGameFailure()
    {
        MessageSystem.Broadcast("DisplayDialog","BombMiniGameFailure");
        astronautBehaviour.ProcessDamage(new DamageData(astronautBehaviour.gameObject, Alliance.EVIL, 100, 0));
    }
    private void CapsuleDestroyed()
    {
        // The capsule respawns 0.2 s after destruction.
        Invoke("CreateCapsule", 0.2f);
    }

    private void CreateCapsule()
    {
        // Loads the prefab from Resources each time and places it unrotated at the capsule spawn
        // point with the tutorial thrust and torque.
        GameObject capsule = Instantiate(Resources.Load<GameObject>("Prefabs/Vehicles/Capsule"));
        capsule.transform.position = capsuleSpawnPoint.transform.position; ;
        capsule.transform.rotation = Quaternion.identity;
        capsule.GetComponent<CapsuleMotor>().maxThrust = tutorialCapsuleThrust;
        capsule.GetComponent<CapsuleMotor>().maxTorque = tutorialCapsuleTorque;
        // Shows LandingEject if the last capsule was left by ejecting, otherwise LandingFailure.
        if (!ejected)
        {
            MessageSystem.Broadcast("DisplayDialog", "LandingFailure");
        }
        else
        {
            MessageSystem.Broadcast("DisplayDialog", "LandingEject");
        }
        ejected = false;

    }

    internal void LandingSuccess(LandingTriggerBehaviour trigger)
    {
            // The trigger is ignored here. Any landing returns to free roam.
            StateChangeFreeRoam();
    }

    internal void LandingSuccess2(LandingTriggerBehaviour trigger)
    {
        // Needs at least 4 collectables. The trigger is marked spent only on success, so an early
        // landing can be tried again.
        if (this.collectables >= 4)
        {
            StateChangeFreeRoam();
            trigger.isSpent = true;
        }
    }

    internal void CharacterEject(GameObject character)
    {
        // Acts only while the astronaut controls a vehicle. Otherwise ejected is cleared.
        if (astronautBehaviour.CharacterVehicleCointrol.VehicleControl != null)
        {
            ejected = true;
            capsule = astronautBehaviour.CharacterVehicleCointrol.VehicleControl;
            astronautBehaviour.ProcessDamage(new DamageData(astronautBehaviour.gameObject, Alliance.EVIL, 100, 0));
            astronautBehaviour.GetComponent<Rigidbody>().velocity = Vector3.zero;
            // The vehicle's invinvibleDelay is set to 0 before DestroyCapsule damages it 0.1 s
            // later.
            astronautBehaviour.CharacterVehicleCointrol.VehicleControl.invinvibleDelay = 0.0f;
            Invoke("DestroyCapsule", 0.1f);
        }
        else
        {
            ejected = false;
        }
        // Gravity returns to −8 whether or not a vehicle was left.
        Physics.gravity = new Vector3(0.0f, -8.0f, 0.0f);
    }

    private void DestroyCapsule()
    {
        capsule.ProcessDamage(new DamageData(astronautBehaviour.gameObject, Alliance.EVIL, 100, 0));
        capsule = null;
    }

    internal void CharacterBoard(GameObject character)
    {
        // Gravity drops to −1 while aboard, until CharacterEject restores it.
        Physics.gravity = new Vector3(0.0f, -1.0f, 0.0f);
    }

    internal void CollectablePlusPlus()
    {
        collectables++;
    }

    #endregion

}
