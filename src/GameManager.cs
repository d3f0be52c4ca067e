/*
 * Runs one level as a single scene controller: it loads the saved campaign, settings and debug
 * data, generates the level from a seed, and wires HUD buttons to the input manager. Other objects
 * talk to it mostly through string-keyed MessageSystem listeners registered in Awake, and it
 * answers with broadcasts and C# Action events. The level moves through state objects (briefing,
 * game, end, result) via ChangeState, while Update drives the current state, the timed ending, the
 * rumble explosions and the low-time alarm. Detonation, time running out and death by losing every
 * astronaut all end through the isEnding flag, which HandleEnd turns into End after EndDelay
 * seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;

using System;

/// <summary>
/// Also acts as the system-level input receiver, so HandleControls sees escape and detonate presses
/// whichever receiver currently has focus.
/// </summary>
public class GameManager : MonoBehaviour, IInputReceiver
{
    [HideInInspector]
    public int songAmount = 0; // How many song in the Resources/Audio/Music/Approved folder
    internal bool gameMusicStarted = false;
    public AudioClip shipAmbientSound;
    public AudioClip asteroidExplosionLong;
    public AudioClip asteroidExplosionShort;
    public AudioClip whiteNoise;
    public AudioClip alarmSound;
    
    //game
    private AbstractState currentState; // contains Init, Game, End

    /// <summary>
    /// The shared PlayerData object taken from CampaignDataAccess in LoadData; SaveData writes the
    /// same reference back, so edits here persist only after a save.
    /// </summary>
    internal PlayerData playerData;
    internal SettingsData settingsData;
    /// <summary>
    /// Edited in place by the debug checkbox handlers, then rebroadcast whole as
    /// "MSGDebugSettings".
    /// </summary>
    private DebugSettingsData debugSettingsData;
    // GameObjects
    private GameObject debugButtons;
    private GameObject fpsDisplay;

    // Controls
    internal ControlState controlState;
    internal GameObject astronaut; // GameObject
    internal AstronautBehaviour astronautBehaviour;
    internal GameObject trac; // GameObject

    // HUD
    internal HUDBehaviour hudBehaviour;
    internal GUIBehaviour guiBehaviour;
    internal CameraBehaviour cameraBehaviour;
    internal GameObject hudCamera;

    // Level generation
    internal LevelBehaviour2 levelBehaviour;
    internal AsteroidBehaviour asteroidBehaviour;
 
    // Timer
    internal CountTimeTimerBehaviour countdownClock;
    
    // Pause
    internal GameObject pauseMenu;
    /// <summary>
    /// Tracks whether the pause menu is open, separately from Time.timeScale, so pausing still
    /// toggles correctly when a debug time scale is in effect.
    /// </summary>
    private bool isPaused = false;
    public bool IsPaused { get { return isPaused; } }

    // Timer
    private bool alarmSounded = false;
    
    internal MenuNavigator menuNavigator;
    internal BombArmingWindow bombArmingWindow;

    // Deaths screen
    internal GameObject defaultDeathSprite;

    //screens
    private float EndTimer = 0;
    /// <summary>
    /// Seconds between the start of an ending and the switch to the result state; a sacrifice
    /// raises it to 3.37.
    /// </summary>
    private float EndDelay = 2f;
    /// <summary>
    /// Set by detonation or time running out, and cleared in End; while true, pause, death handling
    /// and action music are ignored.
    /// </summary>
    private bool isEnding = false;
    
    internal float endStateTouchTimer = 0f;
    /// <summary>
    /// True while the astronaut is held by the TRAC; at detonation a false value means the
    /// astronaut is left outside and sacrificed.
    /// </summary>
    internal bool playerCatched = true;
    
    // detonation
    internal bool areAllBombsArmed = false;

    //music

    public List<AudioClip> introMusic;
    public AudioClip GameMusic;
    /// <summary>
    /// Index shared by intro and action music selection; -1 until a track is chosen.
    /// </summary>
    public int gameMusicNumber = -1;
    public AudioClip currentIntroMusic;
    public bool actionMusicPlaying = false;

    public AudioClip landerRumbleClip;
    public AudioClip additionalRumbleSound;

    public AudioClip boomClip;

    public AudioClip additionalIntroMusic;

    public bool radioOn = false;

    public bool rumbleStarted = false;
    /// <summary>
    /// Remaining countdown seconds at the moment the rumble started, the reference point for the
    /// explosion intensity ramp.
    /// </summary>
    private float rumbleTimer;

    internal AudioListenerBehaviour listenerObj;

    /// <summary>
    /// Ensures the intro music is scheduled only on the first release from the TRAC, not on every
    /// respawn.
    /// </summary>
    private bool introMusicPlayed;

    internal DialogWindowBehaviour dialogWindow;

    internal GameObject briefingCameraTarget;
    internal Material briefingForegroundMaterial;
    internal Material briefingBackgroundMaterial;

    /// <summary>
    /// Latches after the first accepted detonate press so later presses in this level do nothing.
    /// </summary>
    private bool detonated = false;

    /// <summary>
    /// While true, detonation is blocked; set on unpausing with armed bombs and cleared by allowDet
    /// half a second later.
    /// </summary>
    internal bool detDelayed = false;

    internal InputManager inputManager;
    /// <summary>
    /// Only one previous receiver is remembered, so nested focus changes cannot be unwound beyond
    /// one step.
    /// </summary>
    internal IInputReceiver lastReceiver;

    private bool selectShipAfterLaunch = true;
    internal GameObject plotMachineRoot;

    public AudioClip shutterSound;
    public GameObject bombslotParent; //parent of bombslot SpriteTextBoxes

    public GameObject launchButton;
    public GameObject shipButton;

    public GameObject sacrificeAstronaut;
    public AudioClip[] sacrificeSounds;

    #region EventHandling
    public Action<int> OnDetonation;
    public Action OnEarthExplosion;
    public Action OnGotPlotnium;
    public Action OnSacrifice;
    public Action<string, DamageData> OnEnemyDeath;
    /// <summary>
    /// Object names of every killed enemy, handed to LevelDataAccess.ProcessKilledEnemies when the
    /// level ends.
    /// </summary>
    private List<string> enemiesKilled = new List<string>();
    public Action<GameObject> OnLockBreak;
    public Action OnBarrelExplosion;
    public Action<string> OnBoxOpen;

    public Action<DamageData> OnPlayerDeath;
    public Action OnSafeUnlock;
    public Action OnVanUnlock;
    public Action OnBomberUnlock;
    public Action OnRoverUnlock;
    public Action OnEagleUnlock;
    #endregion

    void Awake()
    {
        // Forces a garbage collection as the level scene starts.
        System.GC.Collect();

        // Each listener is keyed by a message name string; a broadcaster using a different name or
        // parameter types would not reach these handlers.
        MessageSystem.AddListener("AddPlotnium", AddPlotnium);

        MessageSystem.AddListener<DamageData>("PlayerDeath", PlayerDeath);
        MessageSystem.AddListener("AllBombsArmed", AllBombsArmed);
        MessageSystem.AddListener("TimesUp", TimesUp);
        MessageSystem.AddListener("PlayRumble", PlayRumble);
        MessageSystem.AddListener<GameObject, DamageData>("EnemyDeath", EnemyDeath);

        MessageSystem.AddListener("PlayerCatched", PlayerCatched);
        MessageSystem.AddListener("PlayerReleased", OnPlayerReleased);
        MessageSystem.AddListener("OnPause", OnPause);
        MessageSystem.AddListener<GameObject>("PlayerCorpse", PlayerCorpse);
        MessageSystem.AddListener<int>("CapsuleBussDestroyed", CapsuleBussDestroyed);

        MessageSystem.AddListener("GetDebugSettings", GetDebugData);

        MessageSystem.AddListener("TRACArrived", TRACArrived);

        MessageSystem.AddListener("PlayActionMusic", PlayActionMusic);
        MessageSystem.AddListener("RadioOn", RadioOn);

        MessageSystem.AddListener<int>("ControllerChanged", ControllerChanged);

        MessageSystem.AddListener<GameObject>("LockBreak", LockBreak);

        MessageSystem.AddListener("BarrelExplosion", BarrelExplosion);

        MessageSystem.AddListener<string>("BoxOpened", BoxOpened);

        inputManager = GetComponent<InputManager>();
        // Makes this object the system receiver, so escape and detonate go through HandleControls
        // regardless of which receiver has focus.
        inputManager.systemReceiver = this;

        // The HUD, result screen and plot machine scenes are added to the current scene rather
        // than replacing it.
        Application.LoadLevelAdditive("hud");
        Application.LoadLevelAdditive("resultNormal");
        Application.LoadLevelAdditive("PlotMachine");
    }

    // Use this for initialization
    void Start()
    {
        //Step 1 Load in JSON
        LoadData();
        // Plotnium is per level, so it is reset after the saved campaign data is loaded.
        playerData.plotnium = 0;

        LevelDataAccess.ResetLevelData();

        controlState = new ControlState();

        //debug
        debugButtons = GameObject.Find("ScrollableAreaDebugButtons");
        fpsDisplay = GameObject.Find("FPSDisplay");

        //hud
        hudBehaviour = GameObject.Find("HUD").GetComponent<HUDBehaviour>();
        guiBehaviour = GameObject.Find("GUI").GetComponent<GUIBehaviour>();
        menuNavigator = GameObject.Find("LevelInfo").GetComponent<MenuNavigator>();
        // The GUI's exit event starts gameplay, and the vehicle menu's choice is stored in
        // playerData.vehicle for respawn decisions.
        guiBehaviour.OnExitGUI += LaunchTheGame;
        guiBehaviour.vehicleMenu.OnVehicleChoice += OnVehicleChoiceDone;
        
        // Generate Level
        levelBehaviour = GameObject.Find("Level").GetComponent<LevelBehaviour2>();
        cameraBehaviour = GameObject.Find("tk2dCamera").GetComponent<CameraBehaviour>();
        asteroidBehaviour = GameObject.Find("Asteroid").GetComponent<AsteroidBehaviour>();
        countdownClock = GameObject.Find("Clock").GetComponent<CountTimeTimerBehaviour>();

        // HUD
        hudCamera = GameObject.Find("HUDCamera");

        // Controller stuff
        // Controls
        ControlButtonBehaviour buttonJumpThrottle = GameObject.Find("ButtonJumpThrottle").GetComponent<ControlButtonBehaviour>();
        buttonJumpThrottle.OnPressed += inputManager.OnJumpThrottlePressed;
        buttonJumpThrottle.OnReleased += inputManager.OnJumpThrottleReleased;
        
        ControlButtonBehaviour buttonAttack = GameObject.Find("ButtonAttack").GetComponent<ControlButtonBehaviour>();
        buttonAttack.OnPressed += inputManager.OnAttackPressed;
        buttonAttack.OnReleased += inputManager.OnAttackReleased;
        
        ControlButtonBehaviour buttonEject = GameObject.Find("ButtonEject").GetComponent<ControlButtonBehaviour>();
        // The eject button is routed to the same attack handlers as the attack button.
        buttonEject.OnPressed += inputManager.OnAttackPressed;
        buttonEject.OnReleased += inputManager.OnAttackReleased;

        DPadBehaviour dPad = GameObject.Find("HUD/Controls/DPad").GetComponent<DPadBehaviour>();
        dPad.OnDPadUpPressed += inputManager.OnDPadUpPressed;
        dPad.OnDPadDownPressed += inputManager.OnDPadDownPressed;
        dPad.OnDPadLeftPressed += inputManager.OnDPadLeftPressed;
        dPad.OnDPadRightPressed += inputManager.OnDPadRightPressed;
        dPad.OnDPadUpReleased += inputManager.OnDPadUpReleased;
        dPad.OnDPadDownReleased += inputManager.OnDPadDownReleased;
        dPad.OnDPadLeftReleased += inputManager.OnDPadLeftReleased;
        dPad.OnDPadRightReleased += inputManager.OnDPadRightReleased;

        DetonateButtonBehaviour buttonDetonate = GameObject.Find("HUD/Controls/ButtonDetonate").GetComponent<DetonateButtonBehaviour>();
        buttonDetonate.OnPressed += inputManager.OnDetonatePressed;
        buttonDetonate.OnRelease += inputManager.OnDetonateReleased;

        ControlButtonBehaviour buttonArm = GameObject.Find("HUD/Controls/ButtonArmBomb").GetComponent<ControlButtonBehaviour>();
        buttonArm.OnPressed += inputManager.OnArmBombPressed;
        buttonArm.OnReleased += inputManager.OnArmBombReleased;

        // Lets the on-screen controls lay themselves out from the loaded settings.
        MessageSystem.Broadcast<SettingsData>("SetButtons", settingsData);

        //set up screens
        defaultDeathSprite = GameObject.Find("EndScreens/DefaultDeathSprite");
        defaultDeathSprite.GetComponent<ScaleTransition>().InstantHide();

        // Global physics gravity is switched off for the whole scene.
        Physics.gravity = Vector3.zero;

        if (CampaignSeed.hasCampaignSeed)
        {
            // With a campaign seed the level seed is derived from the current level number, so the
            // same campaign reproduces the same levels; otherwise an integer in 0 to 999999 is
            // drawn (the int overload of Random.Range excludes its maximum).
            playerData.levelSeed = CampaignSeed.GetLevelSeed(CampaignDataAccess.Level, 1000000);
        }
        else
        {
            playerData.levelSeed = UnityEngine.Random.Range(0, 1000000);
        }

        // Must be assigned before CreateLevel so level generation can reach back to this manager.
        levelBehaviour.gameManager = this;

        //start level generation
        levelBehaviour.CreateLevel(playerData);


        //trac
        trac = GameObject.Find("TRAC(Clone)");
        Debug.Log("Seed " + playerData.levelSeed + ", Campaign Seed " + CampaignSeed.Seed + ", LevelNumber " + playerData.levelNumber +
                ", Difficulty " + levelBehaviour.levelBlueprint.difficulty + ", Size " + levelBehaviour.levelBlueprint.levelSize);
        astronaut = GameObject.Find("Astronaut");
        astronautBehaviour = astronaut.GetComponent<AstronautBehaviour>();
        // Hidden during the briefing; it is brought back once gameplay starts.
        astronautBehaviour.gameObject.SetActive(false);

        MessageSystem.Broadcast<int, int, int>("LoadDialogByLevel", playerData.levelNumber, playerData.worldNumber, playerData.loops);
        MessageSystem.Broadcast<string>("DisplayDialog", "BriefingStarted");

        GameObject.Find("GUICamera").SetActive(false);

        MessageSystem.Broadcast<int>("SetSeedToHud", playerData.levelSeed);


        //init briefing camera
        cameraBehaviour.rotationTarget = levelBehaviour.gameObject;
        cameraBehaviour.zoomTransitionMode = CamTransitionModes.IMMEDIATE;
        // Immediate zoom to 0 with the camera rotating around the level gives the briefing
        // overview of the whole asteroid.
        cameraBehaviour.Zoom = 0f;
        cameraBehaviour.zoomSpeed = 1f;

        briefingCameraTarget = new GameObject("BriefingCameraTarget");

        briefingForegroundMaterial = Resources.Load<Material>("Materials/BriefingForegroundMaterial");
        briefingBackgroundMaterial = Resources.Load<Material>("Materials/BriefingBackgroundMaterial");

        SetupDebug();

        SetHUD();
        
        bombArmingWindow = GameObject.Find("BombArmingWindow").GetComponent<BombArmingWindow>();

        pauseMenu = GameObject.Find("PauseMenu");
        // Found before being deactivated, since GameObject.Find does not return inactive objects;
        // OnPause later toggles it by reference.
        pauseMenu.SetActive(false);

        MessageSystem.Broadcast<float>("SetMasterVolume", SettingsDataAccess.MasterVolume);
        MessageSystem.Broadcast<float>("SetSoundVolume", SettingsDataAccess.SoundVolume);
        // Music volume is set to 1 here rather than read from settings; master and sound volumes
        // come from SettingsDataAccess.
        MessageSystem.Broadcast<float>("SetMusicVolume", 1f);

        pauseMenu.transform.FindChild("ButtonMuteMusic").GetComponent<tk2dUIItem>().OnUp += OnPauseMuteMusic;

        UpdateMuteGraphic(settingsData.masterVolume);

        listenerObj = GameObject.Find("AudioListenerObject").GetComponent<AudioListenerBehaviour>();
        // Audio is heard from the astronaut's position with the camera's rotation; PlayerCorpse
        // later moves the follow target to the corpse.
        listenerObj.followedObject = astronautBehaviour.gameObject;
        listenerObj.rotationObject = cameraBehaviour.gameObject;
        
        // Chooses the action track now so it is ready for PlayActionMusic and for the radio.
        SelectActionMusic();

        MessageSystem.Broadcast<float>("BrodcastDifficulty",CampaignDataAccess.Difficulty);

        GameObject plotMachine = GameObject.Find("Plotmachine");
        // The plot machine is parked far below the level and its root hidden; transform.FindChild
        // still finds the child while everything is active, before SetActive(false).
        plotMachine.transform.position = new Vector3(0, -200, 0);
        plotMachineRoot = plotMachine.transform.FindChild("PlotMachineRoot").gameObject;
        plotMachineRoot.SetActive(false);

        // Entered last, so the briefing state starts with every reference above already set.
        ChangeState(StateBriefing.GetInstance(this));
    }

    void Update()
    {
        // Requires Start to have set currentState; the state object does the per-frame work for
        // its phase.
        currentState.StateUpdate();

        HandleEnd();

        if (rumbleStarted)
        {
            PlayRandomexplosions();
        }

        // Sounds the alarm once per level when fewer than 10 countdown seconds remain;
        // alarmSounded is never reset here, and StartWhiteEffect stops the sound.
        if (!alarmSounded && countdownClock.TimeInSeconds < 10)
        {
            alarmSounded = true;
            MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", alarmSound, 1f, 1f);
        }
    }

    /// <summary>
    /// Changes the game state. Exits the previous state and enters the new state
    /// </summary>
    /// <param name="newState">State to enter</param>
    public void ChangeState(AbstractState newState)
    {
        // Null only on the first call from Start, when there is no previous state to exit.
        if (currentState != null)
            currentState.StateExit(); // Exit previous state
        currentState = newState;
        currentState.StateEnter(); // Enter new state
    }

    /// <summary>
    /// Loads the .json data
    /// </summary>
    public void LoadData()
    {
        //debugsettings
        debugSettingsData = DebugDataAccess.DebugSettingsObject;

        //settings
        settingsData = SettingsDataAccess.SettingsDataObject;

        //player
        playerData = CampaignDataAccess.PlayerDataObject;

    }

    /// <summary>
    /// Saves the .json data
    /// </summary>
    public void SaveData()
    {
        // Writes the in-memory objects back through the access classes; KillAstronaut and End call
        // this so lives and results persist.
        CampaignDataAccess.PlayerDataObject = playerData;
        SettingsDataAccess.SettingsDataObject = settingsData;
    }

    /// <summary>
    /// Handels player input
    /// </summary>
    /// <param name="controlState">Control states</param>
    public void HandleControls(ControlState controlState)
    {
        //Escape button
        if (controlState.buttonEscape)
        {
            // Escape toggles pause; OnPause itself ignores the request on the result screen or
            // during an ending.
            OnPause();
        }
        //Detonate buttons
        if (controlState.buttonDetonate && areAllBombsArmed && !IsPaused && !detDelayed && !detonated && currentState.GetType() == typeof(StateGame))
        {
            OnDetonatePressed();
            detonated = true;
        }
    }
    public void SetControlFocus(System.Action changeMethod)
    {

    }
    /// <summary>
    /// Changes the active inputReceiver
    /// </summary>
    /// <param name="newReceiver">The new receiver</param>
    internal void ChangeControlFocus(IInputReceiver newReceiver)
    {
        // Remembers the receiver being replaced so OnPause can hand focus back when unpausing.
        lastReceiver = inputManager.InputReceiver;
        inputManager.InputReceiver = newReceiver;
    }

    private void ControllerChanged(int controller)
    {
        // Persists the chosen controller straight into the settings store.
        SettingsDataAccess.Controller = controller;
    }

    /// <summary>
    /// Called with an delay to delay detonation
    /// </summary>
    internal void allowDet()
    {
        detDelayed = false;
    }

    /// <summary>
    /// Make a delay before next state, makes it possible to view something before game ends(animation, effects etc)
    /// </summary>
    private void HandleEnd()
    {
        if (isEnding)
        {
            // Time.deltaTime is scaled, so the delay stretches with Time.timeScale; pausing cannot
            // stop it because OnPause refuses while ending.
            EndTimer += Time.deltaTime;
        }

        // Example: with the default 2 s delay and 60 frames per second, End fires on roughly the
        // 120th frame after isEnding was set; EndTimer is reset so the next ending starts from 0.
        if (EndTimer >= EndDelay)
        {
            End();
            EndTimer = 0f;
        }
    }
    
    /// <summary>
    /// Tell generation about what and how this level ends
    /// </summary>
    internal void End()
    {
        // Cleared first so HandleEnd stops counting and pause and music work again in the result
        // state.
        isEnding = false;

        LevelDataAccess.LevelPlotnium = levelBehaviour.levelBlueprint.totalPlotnium;
        LevelDataAccess.Seed = playerData.levelSeed;
        // Records the countdown's remaining seconds at the end, not the elapsed time.
        LevelDataAccess.TimeSpentSeconds = countdownClock.TimeInSeconds;
        LevelDataAccess.CollectedPlotnium = playerData.plotnium;

        // Runs before SaveData, then listeners collect statistics before the result state is
        // entered, and the time scale is forced back to 1 in case a debug or pause value was still
        // active.
        LevelDataAccess.ProcessKilledEnemies(enemiesKilled);

        SaveData();

        MessageSystem.Broadcast("CollectStatistics");

        ChangeState(StateResult.GetInstance(this));

        Time.timeScale = 1;
    }
    
    /// <summary>
    /// Update:
    /// When all bombs are activated, player can detonate the bombs.
    /// (delay set or AutoDetonation to prevent auto detonation when every bomb activated)
    /// </summary>
    private void AllBombsArmed()
    {
        // areAllBombsArmed becomes true only after a one-second delay, so the arming action itself
        // cannot trigger detonation; the TRAC is unlocked at once.
        Invoke("allowDetonation", 1f);
        MessageSystem.Broadcast("TRACUnlock");

        MessageSystem.Broadcast<string>("DisplayDialog", "AllBombsArmed");
    }

    private void allowDetonation()
    {
        areAllBombsArmed = true;
    }
    
    /// <summary>
    /// Contente about countdown clock. When time up, die.
    /// </summary>
    private void TimesUp()
    {
        KillAstronaut();
        // Running out of time costs both an astronaut and one point of Earth health, marks the
        // level lost and starts the timed ending.
        playerData.earthHealth--;
        LevelDataAccess.Victory = false;
        isEnding = true; 
        
        MessageSystem.Broadcast("StartWhiteEffect");

        // Called on timeout; OnDetonatePressed reaches the same fade through StartWhiteEffect
        // instead.
        MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 1f); // Happen when map explodes.
    }
    
    private void TRACArrived()
    {
        MessageSystem.Broadcast("TRACRelease");
        // The camera switches from the TRAC back to the astronaut once the TRAC releases.
        cameraBehaviour.target = astronaut;
    }

    private void PlayIntroMusic()
    {
        // When the radio is on, the intro music is skipped entirely.
        if (radioOn)
            return;

        if (introMusic.Count > 0)
        {
            // Draws an index in 0 to Count-1; gameMusicNumber is shared with SelectActionMusic, so
            // this overwrites the action-track index that PlayActionMusic later stores in
            // PlayerPrefs.
            gameMusicNumber = UnityEngine.Random.Range(0, introMusic.Count);
            currentIntroMusic = introMusic[gameMusicNumber];
            if (!actionMusicPlaying)
            {
                // If action music already started, the intro track is chosen but not played;
                // introMusicPlayed is set either way.
                MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", currentIntroMusic, true);
            }
            introMusicPlayed = true;
        }
    }
    
    private void RadioOn()
    {
        radioOn = true;
    }

    private void SelectActionMusic()
    {
        // Index of the last action track played, stored by PlayActionMusic; 0 on first run.
        int currentSong = PlayerPrefs.GetInt("Song");

        if (songAmount > 0)
        {
            // Just incase we cave away some song in the middle, we hope the random function will not pass the limit
            gameMusicNumber = UnityEngine.Random.Range(currentSong, songAmount) + currentSong; 
            // Subtracting songAmount once wraps values that run past the last index back to the
            // start of the list.
            if (gameMusicNumber > songAmount - 1)
            {
                gameMusicNumber = gameMusicNumber - songAmount;
            }
            // Tracks are loaded by name "Music" plus the index from Resources.
            GameMusic = Resources.Load<AudioClip>("Audio/Music/Approved/Music" + gameMusicNumber);       
        }
    }

    private void PlayActionMusic()
    {
        // Action music is suppressed while the radio plays or an ending is under way.
        if (radioOn || isEnding)
            return;
        if (!actionMusicPlaying)
        {
            if (currentIntroMusic != null)
            {
                // Fades out the intro track before the action track starts; the chosen index is
                // stored for the next level's selection.
                MessageSystem.Broadcast<AudioClip, float>("StopMusicFadeOut", currentIntroMusic, 1f);
            }
            MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", GameMusic, true);
            PlayerPrefs.SetInt("Song", gameMusicNumber);
            actionMusicPlaying = true;
        }
    }

    private void PlayDetonationSound()
    {
        MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot",asteroidExplosionShort,1f);
    }

    private void PlayRandomexplosions()
    {
        if (isPaused) return;

        // Intensity grows from 0 when the rumble starts to 1 when the countdown reaches 0.
        // Example: rumble started at 60 s and 30 s remain gives (60-30)/60 = 0.5.
        float rumbleScale = Mathf.Clamp(rumbleTimer - countdownClock.TimeInSeconds, 0, rumbleTimer) / rumbleTimer;

        // With intensity 0.5 the threshold is 1.0, so about 0.9% of frames play an explosion; at
        // full intensity about 1.9%.
        if (UnityEngine.Random.Range(0.1f, 100f) < rumbleScale*2f)
        {
            // Volume scale is kept between 0.4 and 1; only scales above 0.8 also shake the camera.
            float randomExploVolScale = Mathf.Clamp(rumbleScale, 0.4f, 1f);

            if (randomExploVolScale > 0.8f)
            {
                ShakeEffect shake = new ShakeEffect(randomExploVolScale / 2f, 0f, 0.5f, 1f);
                MessageSystem.Broadcast<ShakeEffect>("ShakeCamera", shake);
            }

            // Two random values between 0.2 and the scale are passed as the two PlaySound
            // parameters, so quieter explosions appear early in the rumble.
            float rX1 = UnityEngine.Random.Range(0.2f, randomExploVolScale);
            float rX2 = UnityEngine.Random.Range(0.2f, randomExploVolScale);

            MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", additionalRumbleSound, rX1, rX2);
        }
    }
    
    private void KillAstronaut()
    {
        // Each death takes a life, counts toward the level's deaths, saves at once and refreshes
        // the HUD lives counter.
        playerData.astronauts--;
        LevelDataAccess.Deaths++;
        SaveData();

        MessageSystem.Broadcast<int>("SetLives", playerData.astronauts);
    }

    /// <summary>
    /// Player chooses to detonate
    /// </summary>
    internal void OnDetonatePressed()
    {
        // Ignores repeated calls once an ending is under way, whether from detonation or timeout.
        if (isEnding) return;

        MessageSystem.Broadcast("StopDrillSound");
        MessageSystem.Broadcast("BombsDetonated");
        MessageSystem.Broadcast("PauseTimer");
  
        MessageSystem.Broadcast<string>("DisplayDialog", "BombsDetonated");

        ShakeEffect shake = new ShakeEffect(0.5f, 0f, 1f, 3f);
        MessageSystem.Broadcast<ShakeEffect>("ShakeCamera", shake);

        // Delay before the white flash; stays 0 unless the astronaut is sacrificed.
        float whiteTimer = 0;

        if (currentState.GetType() == typeof(StateGame))
        {
            MessageSystem.Broadcast("TRACLeave");

            // The astronaut was outside the TRAC at detonation, so it is hidden, killed and
            // counted as a sacrifice.
            if (!playerCatched)
            {
                astronaut.SetActive(false);
                KillAstronaut();
                LevelDataAccess.Sacrificed = true;
                if (OnSacrifice != null)
                {
                    OnSacrifice();
                }

                sacrificeAstronaut.SetActive(true);
                // The 1.37 s flash delay plus the 2 s remaining gives the 3.37 s end delay, so the
                // result screen still appears 2 s after the flash.
                EndDelay = 3.37f;
                whiteTimer = 1.37f;
                // Picks one sacrifice sound at random; Range with int bounds excludes Length, so
                // every index is valid.
                MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", sacrificeSounds[UnityEngine.Random.Range(0, sacrificeSounds.Length)], 1f, 1f);
            }

            cameraBehaviour.target = trac;
        }

        isEnding = true;
        LevelDataAccess.Victory = true;

        // Detonation counts as victory and advances the campaign level, moving the checkpoint and
        // the record forward when the new level exceeds them.
        CampaignDataAccess.Level++;

        if (CampaignDataAccess.Level > GameDataAccess.LatestCheckPointLevel)
        {
            GameDataAccess.LatestCheckPointLevel = CampaignDataAccess.Level;
        }

        // Stopping the rumble here ends the random explosions driven from Update.
        Invoke("StartWhiteEffect", whiteTimer);
        rumbleStarted = false;

        

        if (CampaignDataAccess.Level > GameDataAccess.RecordLevel)
        {
            GameDataAccess.RecordLevel = CampaignDataAccess.Level;
            GameDataAccess.gotHighscore = true;
            CampaignDataAccess.GotHighScore = true;
        }

        // Subscribers receive the already incremented level number.
        if (OnDetonation != null)
        {
            OnDetonation(CampaignDataAccess.Level);
        }


        //setup end
        bool astronautLeftBehind = AstronautLeftBehindInPartyBus();

        // A passenger astronaut left behind in the party bus costs an extra life on top of any
        // sacrifice.
        if (astronautLeftBehind)
        {
            KillAstronaut();
        }
    }

    private bool AstronautLeftBehindInPartyBus()
    {
        CapsuleBussBehaviour capsule = levelBehaviour.capsule.GetComponent<CapsuleBussBehaviour>();

        
        // No bus, or a bus with no passengers, means nobody can be left behind.
        if (capsule == null || capsule && capsule.Passengers <= 0)
        {
            return false;
        }

        // After a sacrifice the passengers count as left behind.
        if (LevelDataAccess.Sacrificed)
        {
            return true;
        }

        TRACBehaviour2 trac = this.trac.GetComponent<TRACBehaviour2>();
        if (!trac)
        {
            Debug.LogError("No Trac behaviour found");
            return false;
        }

        // If the TRAC caught nothing, the bus was not carried away, so its passengers are left
        // behind.
        if (!trac.LastCathcedObject)
        {
            return true;
        }

        CapsuleBussBehaviour tracCapsule = trac.LastCathcedObject.GetComponent<CapsuleBussBehaviour>();

        // Only when the TRAC's last caught object is a bus with passengers are they considered
        // rescued; any other caught object still counts as leaving them behind.
        if (tracCapsule && tracCapsule.Passengers > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Called with an delay to get some white blink 
    /// </summary>
    private void StartWhiteEffect()
    {
        // Runs via Invoke from OnDetonatePressed, either at once or 1.37 s later after a
        // sacrifice; it fades the music, plays white noise and silences the low-time alarm.
        MessageSystem.Broadcast("StartWhiteEffect");

        MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 1f); // Happen when I choisce to detonate
        MessageSystem.Broadcast<AudioClip,float,float>("PlaySound",whiteNoise,1f,1f);

        MessageSystem.Broadcast<AudioClip>("StopSound", alarmSound);

    }

    /// <summary>
    /// Setup in debug mode
    /// </summary>
    private void SetupDebug()
    {
        // With debug on, each checkbox and the time-scale field are filled from the saved debug
        // data, the settings are broadcast, and the debug buttons start hidden until the game is
        // paused.
        if (debugSettingsData.debugOn)
        {
            GameObject.Find("CheckboxEnemyIgnore").GetComponent<tk2dUIToggleControl>().IsOn = debugSettingsData.enemyIgnore;
            GameObject.Find("CheckboxInfiniteFuel").GetComponent<tk2dUIToggleControl>().IsOn = debugSettingsData.infiniteFuel;
            GameObject.Find("CheckboxInfiniteHealth").GetComponent<tk2dUIToggleControl>().IsOn = debugSettingsData.infiniteHealth;
            GameObject.Find("CheckboxInfiniteOxygen").GetComponent<tk2dUIToggleControl>().IsOn = debugSettingsData.infiniteOxygen;
            GameObject.Find("CheckboxInvincibleEnemies").GetComponent<tk2dUIToggleControl>().IsOn = debugSettingsData.invincibleEnemies;
            GameObject.Find("CheckboxShowFPS").GetComponent<tk2dUIToggleControl>().IsOn = debugSettingsData.showFPS;
            GameObject.Find("CheckboxSpawnEnemies").GetComponent<tk2dUIToggleControl>().IsOn = debugSettingsData.spawnEnemies;
            GameObject.Find("CheckboxVisibleEnemyHealth").GetComponent<tk2dUIToggleControl>().IsOn = debugSettingsData.visibleEnemyHealth;
            GameObject.Find("TextInputTimeScale").GetComponent<tk2dUITextInput>().Text = debugSettingsData.timeScale.ToString();
            GameObject.Find("CheckboxIndestructibleVehicles").GetComponent<tk2dUIToggleControl>().IsOn = debugSettingsData.indestructibleVehicles;

            OnDebugShowFPS(GameObject.Find("CheckboxShowFPS").GetComponent<tk2dUIToggleControl>());

            MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", debugSettingsData);

            debugButtons.SetActive(false);
        }
        else
        {
            // Without debug mode the whole debug UI object is switched off.
            GameObject.Find("Debug").SetActive(false);
        }
    }

    /// <summary>
    /// Some gameObjects need debug data at the start of game, aks for it.
    /// </summary>
    /// <returns>DebugSettingsData</returns>
    public DebugSettingsData GetDebugSettings()
    {
        return debugSettingsData;
    }

    public void AddPlotnium()
    {
        // Both the player's and the level's counters go up; End later overwrites the level's count
        // with playerData.plotnium.
        playerData.plotnium++;
        LevelDataAccess.CollectedPlotnium++;

        MessageSystem.Broadcast<int>("SetPlotnium", playerData.plotnium);
        if (OnGotPlotnium != null)
        {
            OnGotPlotnium();
        }
    }

    public void PlayerCatched()
    {
        playerCatched = true;
        // The countdown pauses while the TRAC holds the player and resumes on release.
        countdownClock.PauseTimer();
    }

    public void OnPlayerReleased()
    {
        playerCatched = false;
        countdownClock.StartTimer();

        foreach (FillMeshDataSet data in asteroidBehaviour.foregroundFillMeshes)
        {
            // Restores each fill mesh's original material and reactivates the surfaces, returning
            // the asteroid to its normal look.
            data.fillMesh.GetComponent<Renderer>().material = data.originalMaterial;
        }
        foreach (FillMeshDataSet data in asteroidBehaviour.backgroundFillMeshes)
        {
            data.fillMesh.GetComponent<Renderer>().material = data.originalMaterial;
        }
        foreach (GameObject surfaceGo in asteroidBehaviour.foregroundSurfaces)
        {
            surfaceGo.SetActive(true);
        }
        foreach (GameObject surfaceGo in asteroidBehaviour.backgroundSurfaces)
        {
            surfaceGo.SetActive(true);
        }

        if (!introMusicPlayed)
        {
            // Intro music starts half a second after the first release only.
            Invoke("PlayIntroMusic", 0.5f);
        }

        if (radioOn)
        {
            // With the radio on, the selected action track is handed to the radio instead of being
            // played here.
            MessageSystem.Broadcast<AudioClip>("SetGameMusic", GameMusic);
        }
    }

    public void PlayerDeath(DamageData dData)
    {        
        if (areAllBombsArmed)
        {
            // Music fades once the bombs are armed, even if an ending is already running.
            MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 1f);
        }
        // A death during an ending is not counted again and does not change state.
        if (!isEnding)
        {
            if (OnPlayerDeath != null)
            {
                OnPlayerDeath(dData);
            }
            KillAstronaut();
            ChangeState(StateEnd.GetInstance(this));
        }
        // Stopps the radio if there are no busses left
        CapsuleBussBehaviour capsule = levelBehaviour.capsule.GetComponent<CapsuleBussBehaviour>();
        // The radio is killed only when a bus exists with exactly zero passengers left; this check
        // runs even during an ending.
        if (capsule && capsule.Passengers == 0)
        {
            MessageSystem.Broadcast("KillRadio");
        }
    }

    public void PlayerCorpse(GameObject corpse)
    {
        if (!isEnding)
        {
            // The camera and audio listener follow the corpse, with camera shaking paused, unless
            // the level is already ending.
            MessageSystem.Broadcast<GameObject, float>("SetCameraTarget", corpse, 10f);
            MessageSystem.Broadcast<float, float>("SetCameraZoom", 1.5f, 1.5f);
            MessageSystem.Broadcast<CamTransitionModes, CameraZoomModes>("SetCameraZoomMode",
                CamTransitionModes.SMOOTH, CameraZoomModes.INDEPENDENT);
            MessageSystem.Broadcast<bool>("SetCameraShakerPause", true);

            listenerObj.setFollowTarget(corpse);
        }
    }

    public void CapsuleBussDestroyed(int lives)
    {
        // A destroyed bus loses all of its passengers at once; unlike KillAstronaut this does not
        // save, so the change persists when a later save runs.
        playerData.astronauts -= lives;
        MessageSystem.Broadcast<int>("SetLives", playerData.astronauts);
        LevelDataAccess.Deaths+=lives;
    }

    public void EnemyDeath(GameObject enemy, DamageData dData)
    {
        // Every kill is recorded by name, but the kill counter skips the grey alien, parasite and
        // space zombie clones.
        enemiesKilled.Add(enemy.name);

        if (enemy.name != "GreyAlien(Clone)" && enemy.name != "Parasite(Clone)" && enemy.name != "SpaceZombie(Clone)")
        {
            LevelDataAccess.KilledEnemiesAmount++;
        }

        if (OnEnemyDeath != null)
        {
            OnEnemyDeath(enemy.name, dData);
        }

    }

    
    
    /* * * * * *
     * Pausing *
     * * * * * */

    public void OnPause()
    {
        // Pausing is refused on the result screen and during an ending.
        if (currentState.GetType() == typeof(StateResult) || isEnding)
        {
            return;
        }


        // Only exact values of 0 and 1 are swapped; any other time scale set from the debug field
        // is left as it is while the menu still toggles.
        if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
        }
        else if (Time.timeScale == 1)
        {
            Time.timeScale = 0;
        }


        pauseMenu.SetActive(!pauseMenu.activeSelf);
        
        if (!isPaused)
        {
            isPaused = true;

            MessageSystem.Broadcast("GamePaused");

            // Input goes to the pause menu's navigator; the previous receiver is kept for
            // unpausing.
            ChangeControlFocus(pauseMenu.GetComponent<MenuNavigator>());
            if (detDelayed)
            {
                // A pending allowDet is cancelled; unpausing schedules it again.
                CancelInvoke("allowDet");
            }

            // All audio is muted while paused and restored to master times sound volume on resume.
            AudioListener.volume = 0f;
        }
        else
        {
            isPaused = false;
            MessageSystem.Broadcast("GameUnPaused");
            ChangeControlFocus(lastReceiver);
            if (areAllBombsArmed)
            {
                // For 0.5 s after resuming, detonation stays blocked in HandleControls.
                detDelayed = true;
                Invoke("allowDet", 0.5f);
            }

            AudioListener.volume = SettingsDataAccess.MasterVolume * SettingsDataAccess.SoundVolume;
        }

        if (debugSettingsData.debugOn)
        {
            // In debug mode the debug buttons show and hide together with the pause menu.
            if (debugButtons.activeSelf)
            {
                debugButtons.SetActive(false);
            }
            else
            {
                debugButtons.SetActive(true);
            }
        }
    }

    private void OnShowDebugButtons()
    {
        if (debugSettingsData.debugOn)
        {
            debugButtons.SetActive(true);
        }
    }

    // *** Debug ***
    
    /* CheckboxShowFPS */
    public void OnDebugShowFPS(tk2dUIToggleButton uIItem)
    {
        if (uIItem.IsOn)
        {
            fpsDisplay.SetActive(true);
        }
        else
        {
            fpsDisplay.SetActive(false);
        }
    }
    /* CheckboxInfiniteHealth */
    public void OnDebugInfiniteHealth(tk2dUIToggleButton uIItem)
    {
        debugSettingsData.infiniteHealth = uIItem.IsOn;
        MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", debugSettingsData);
    }
    /* CheckboxInfiniteFuel */
    public void OnDebugInfiniteFuel(tk2dUIToggleButton uIItem)
    {
        debugSettingsData.infiniteFuel = uIItem.IsOn;
        MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", debugSettingsData);
    }
    /* CheckboxInfiniteOxygen */
    public void OnDebugInfiniteOxygen(tk2dUIToggleButton uIItem)
    {
        debugSettingsData.infiniteOxygen = uIItem.IsOn;
        MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", debugSettingsData);
    }
    /* CheckboxVisibleEnemyHealth */
    public void OnDebugVisibleEnemyHealth(tk2dUIToggleButton uIItem)
    {
        debugSettingsData.visibleEnemyHealth = uIItem.IsOn;
        MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", debugSettingsData);
    }
    /* CheckboxInvincibleEnemies */
    public void OnDebugInvincibleEnemies(tk2dUIToggleButton uIItem)
    {
        debugSettingsData.invincibleEnemies = uIItem.IsOn;
        MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", debugSettingsData);
    }
    /* CheckboxNoEnemies */
    public void OnDebugEnemyIgnore(tk2dUIToggleButton uIItem)
    {
        debugSettingsData.enemyIgnore = uIItem.IsOn;
        MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", debugSettingsData);

    }
    /* CheckboxSpawnEnemies */
    public void OnDebugSpawnEnemies(tk2dUIToggleButton uIItem)
    {
        debugSettingsData.spawnEnemies = uIItem.IsOn;
        MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", debugSettingsData);
    }
    /* CheckboxIndestructibleVehicles */
    public void OnDebugIndestructibleVehicles(tk2dUIToggleButton uIItem)
    {
        debugSettingsData.indestructibleVehicles = uIItem.IsOn;
        MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", debugSettingsData);
    }
    /* TextInputTimeScale */
    public void OnDebugSetTimeScale(tk2dUITextInput uIItem)
    {
        float timeScale = 0f;
        try
        {
            // An unparsable entry is logged and the current time scale is left unchanged; note
            // that values other than 0 and 1 stop OnPause from toggling the time scale.
            timeScale = float.Parse(uIItem.Text);
        }
        catch (Exception e)
        {
            Debug.Log("Invalid text input value: " + e);
            return;
        }

        Time.timeScale = timeScale;
    }
    /* TextInputHealth */
    public void OnDebugSetHealth(tk2dUITextInput uIItem)
    {
        int newHealth = 0;
        try
        {
            // Each debug text field parses its value and returns early on failure, so no broadcast
            // or change happens for bad input.
            newHealth = int.Parse(uIItem.Text);
        }
        catch (Exception e)
        {
            Debug.Log("Invalid text input value: " + e);
            return;
        }

        MessageSystem.Broadcast<int>("DebugHealth", newHealth);
    }
    /* TextInputFuel */
    public void OnDebugSetFuel(tk2dUITextInput uIItem)
    {
        float fuel = 0f;
        try
        {
            fuel = float.Parse(uIItem.Text);
        }
        catch (Exception e)
        {
            Debug.Log("Invalid text input value: " + e);
            return;
        }

        MessageSystem.Broadcast<float>("DebugFuel", fuel);
    }
    /* TextInputOxygen */
    public void OnDebugSetOxygen(tk2dUITextInput uIItem)
    {
        float oxygen = 0f;
        try
        {
            oxygen = float.Parse(uIItem.Text);
        }
        catch (Exception e)
        {
            Debug.Log("Invalid text input value: " + e);
            return;
        }

        MessageSystem.Broadcast<float>("DebugOxygen", oxygen);
    }
    /* TextInputPlotnium */
    public void OnDebugSetPlotnium(tk2dUITextInput uIItem)
    {
        int plotnium = 0;
        try
        {
            plotnium = int.Parse(uIItem.Text);
        }
        catch (Exception e)
        {
            Debug.Log("Invalid text input value: " + e);
            return;
        }

        playerData.plotnium = plotnium;
        MessageSystem.Broadcast<int>("SetPlotnium", plotnium);
    }
    /* TextInputLife */
    public void OnDebugSetLife(tk2dUITextInput uIItem)
    {
        int newLife = 0;
        try
        {
            newLife = int.Parse(uIItem.Text);
        }
        catch (Exception e)
        {
            Debug.Log("Invalid text input value: " + e);
            return;
        }

        // Sets lives in both the player data and the campaign store, then refreshes the HUD.
        playerData.astronauts = newLife;
        CampaignDataAccess.Lives = newLife;
        MessageSystem.Broadcast<int>("SetLives", newLife);
    }
    /* ButtonArmAllBombSlots */
    public void OnDebugArmAllBombSlots()
    {
        // Goes through the same "AllBombsArmed" listener as real arming, including the one-second
        // detonation delay.
        MessageSystem.Broadcast("AllBombsArmed");
    }


    /// <summary>
    /// Setup before game starts
    /// </summary>
    public void SetHUD()
    {
        MessageSystem.Broadcast<int>("SetLives", playerData.astronauts);
        MessageSystem.Broadcast<int>("SetPlotnium", 0);
    }

    /// <summary>
    /// Update:
    /// Send information to HUD
    /// </summary>
    public void UpdateHUD()
    {
        // Pushes current oxygen and hover fuel with their maximums to the HUD gauges.
        hudBehaviour.SetFOGougeAmount(astronautBehaviour.oxygen, AstronautBehaviour.MAX_OXYGEN);
        hudBehaviour.SetHoverAmount(astronautBehaviour.Hover.fuel, astronautBehaviour.Hover.maxFuel);
    }

    /// <summary>
    /// Update:
    /// Send information to HUD about debug settings
    /// </summary>
    public void GetDebugData()
    {
        MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", debugSettingsData);
    }
   
    public void AddAstronaut()
    {
        playerData.astronauts++;
    }

    private void StartLaunchButtonWobble()
    {
        ChangeControlFocus(menuNavigator);
        launchButton.GetComponent<TransformerManager>().PlayTransform("Wobble");
    }

    public void LaunchTheGame()
    {
        // Hooked to the GUI's exit event in Start; gameplay starts at once and one second later
        // the briefing hides and the TRAC arrives and orbits.
        ChangeState(StateGame.GetInstance(this));
        Invoke("ShowBriefingHide", 1f);
    }

    public void OnVehicleChoiceDone(int vehicle)
    {
        playerData.vehicle = vehicle;
    }

    private void ShowBriefingHide()
    {
        MessageSystem.Broadcast("ShowBriefingHide");
        MessageSystem.Broadcast("TRACArrive");
        MessageSystem.Broadcast("TRACOrbit");
    }

    /* * * * * *
     * Level   *
     * * * * * */

    public void OnEndScreenBack()
    {

        // Focus is cleared first; the previous receiver is kept in lastReceiver.
        ChangeControlFocus(null);
        // With no astronauts left the level ends as a loss and also costs Earth health.
        if (playerData.astronauts <= 0)
        {
            LevelDataAccess.Victory = false;
            playerData.earthHealth--;
            MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 1f);
            End();
        }
        else if (playerData.vehicle == 2)
        {
            CapsuleBussBehaviour capsule = null;

            if (levelBehaviour.capsule != null)
            {
                capsule = levelBehaviour.capsule.GetComponent<CapsuleBussBehaviour>();
            }

            // With vehicle 2 and a living bus that still has passengers, one passenger becomes the
            // new player, boards the bus, and play resumes with the timer running.
            if (capsule != null && !capsule.IsDead && capsule.Passengers > 0)
            {
                capsule.Passengers--;
                astronautBehaviour.Reset();
                astronautBehaviour.CharacterVehicleCointrol.ForceBoardVehicle(levelBehaviour.capsule);
                MessageSystem.Broadcast("PlayerSpawnBuss");
                countdownClock.StartTimer();
                ChangeState(StateGame.GetInstance(this));
            }
            else
            {
                // Otherwise play goes back to the briefing state to relaunch.
                ChangeState(StateBriefing.GetInstance(this));
            }
        }
        else
        {
            ChangeState(StateBriefing.GetInstance(this));
        }
    }

    /*
     * Pause Menu Callbacks
     */

    public void OnPauseMainMenuButtonUp()
    {
        // Pausing set time scale and volume to 0, so both are restored before leaving the scene.
        Time.timeScale = 1f;
        AudioListener.volume = SettingsDataAccess.MasterVolume * SettingsDataAccess.SoundVolume;

        SceneLoader.LoadScene("menu");
    }

    public void OnPauseExitGameUp()
    {
        Time.timeScale = 1f;
        Application.Quit();
    }

    public void OnPauseMuteMusic()
    {
        // Muting stores the current master volume and sets it to 0; unmuting restores the stored
        // value. Example: 0.8 becomes 0, then back to 0.8.
        if (settingsData.masterVolume > 0)
        {
            SettingsDataAccess.PrevMasterVolume = SettingsDataAccess.MasterVolume;
            SettingsDataAccess.MasterVolume = 0;
            settingsData.masterVolume = 0;
        }
        else
        {
            float newVolume = SettingsDataAccess.PrevMasterVolume;
            SettingsDataAccess.MasterVolume = newVolume;

            settingsData.masterVolume = newVolume;
        }

        // The new volume is broadcast and the note icon is updated to match.
        MessageSystem.Broadcast<float>("SetMasterVolume", settingsData.masterVolume);
        UpdateMuteGraphic(settingsData.masterVolume);
    }

    private void UpdateMuteGraphic(float volume) {
        // Zero or below shows the crossed-out note.
        if (volume <= 0)
        {
            pauseMenu.transform.Find("ButtonMuteMusic/Note").GetComponent<tk2dSprite>().SetSprite("WhiteNoteDenied");
        }
        else
        {
            pauseMenu.transform.Find("ButtonMuteMusic/Note").GetComponent<tk2dSprite>().SetSprite("WhiteNote");
        }
    }
    

    private void PlayRumble()
    {
        if (landerRumbleClip != null)
        {
            // Starts the looping lander rumble and records the remaining time as the zero point
            // for PlayRandomexplosions.
            MessageSystem.Broadcast<AudioClip,bool,float,float>("PlaySoundWithFadeUp",landerRumbleClip,true,0.1f,0.04f);
            rumbleStarted = true;
            rumbleTimer = countdownClock.TimeInSeconds;
        }
    }

    internal void StartMiniGame(GameObject go1,GameObject go2)
    {
        // Input goes to the bomb-arming window until EndBombArming gives it back to the astronaut.
        ChangeControlFocus(bombArmingWindow);
    }
    internal void EndBombArming()
    {
        ChangeControlFocus(astronautBehaviour);
    }
    /// <summary>
    /// These handlers pass MessageSystem events on to C# Action subscribers, and skip the call when
    /// no one has subscribed.
    /// </summary>
    private void LockBreak(GameObject lockGo)
    {
        if (OnLockBreak != null)
        {
            OnLockBreak(lockGo);
        }
    }
    private void BarrelExplosion()
    {
        if (OnBarrelExplosion != null)
        {
            OnBarrelExplosion();
        }
    }
    private void BoxOpened(string name)
    {
        if (OnBoxOpen != null)
        {
            OnBoxOpen(name);
        }
    }

    private void OnApplicationQuit()
    {
        // Reports the number of ads shown as a custom analytics event when the application quits.
        var properties = new Dictionary<string, object>{
            { "Ads", GameDataAccess.adsShown }
        };

        Analytics.CustomEvent("AdsPerSession", properties);
    }
    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            var properties = new Dictionary<string, object>{
                { "Ads", GameDataAccess.adsShown }
            };

            Analytics.CustomEvent("AdsPerSession", properties);

            // Reported when the application is paused, then the counter is reset, so each report
            // covers ads shown since the last pause.
            GameDataAccess.adsShown = 0;
        }
    }
}
