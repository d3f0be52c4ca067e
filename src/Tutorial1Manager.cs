/*
 * Runs the first tutorial level. Awake registers message listeners and reads the saved checkpoint
 * id. Start then wires the HUD controls to the InputManager, broadcasts settings and starting
 * state, places the astronaut and begins bouncing the van. After that, messages drive the level:
 * bomb arming moves input between the astronaut and the bomb window, the fight message starts a
 * timed cutscene chain, and deaths lower the rival count. The FightResolve dialog's end fades out
 * and loads the next scene.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
using System;

public class Tutorial1Manager : MonoBehaviour, IInputReceiver {
	public int startAtCheckPoint = 0;
	
	/// <summary>
	/// BounceVan pushes with the negated value, so the default -1 gives an upward force of 1 every
	/// 0.25 seconds.
	/// </summary>
	public float vanBounceForce = -1f;
	
	public AstronautBehaviour astronaut;

	public GameObject confettis;

	public AudioClip victoryPipeSound;
	public AudioClip windowCoverSound;
	public AudioClip bellSound;
	public AudioClip fightingMusic;
	public AudioClip tutorialMusic;
	public AudioClip hitSound;
	public AudioClip victoryMarch;

	public GameObject van;
	public tk2dSprite vanFrontWheel;
	public tk2dSprite vanBackWheel;
	
	public StateMover presidentWindowCoverMover;
	public tk2dSpriteAnimator[] agentAnimators;
	
	private InputManager inputManager = null;
	private bool isPaused = false;
	private bool areAllBombsArmed = false;
	private bool detonated = false;

	private GameObject pauseMenu;
	private HUDBehaviour hudBehaviour;
	private GameObject hoverHud;
	
	/// <summary>
	/// Set from the child count of the Rivals object and lowered by each PlayerDeath message; the
	/// ending fires at two or fewer.
	/// </summary>
	private int rivalCount = 0;
	/// <summary>
	/// Latches the ending so CheckRivalAmount's broadcasts run once although it is polled every
	/// frame.
	/// </summary>
	private bool end = false;

	public TutorialCheckpointBehaviour[] checkpoints;
	
	private StateMachine<Tutorial1Manager> stateMachine;
	
	private BombArmingWindow bomb;
	private ParticleSystem breatheParticles;

	/// <summary>
	/// Reading the saved checkpoint here overwrites any inspector value of startAtCheckPoint before
	/// Start acts on it.
	/// </summary>
	private void Awake(){
		// InitTutorial later looks up HUD, PauseMenu and the control buttons by name.
		Application.LoadLevelAdditive ("hud");
		MessageSystem.AddListener ("EndBombArming", SetControlToAstronaut);
		MessageSystem.AddListener<GameObject, GameObject>("StartBombArming", SetControlToMinigame);

		MessageSystem.AddListener ("BombSlotArmed", BombSlotArmed);
		MessageSystem.AddListener ("OnPause", this.OnPause);

		MessageSystem.AddListener<DamageData>("PlayerDeath", PlayerDeath);
		MessageSystem.AddListener("GotHoverMessage", GotHoverMessage);
		MessageSystem.AddListener("FightMessage", FightMessage);
		LoadCheckpointFromPlayerPrefs ();
	}

	/// <summary>
	/// InitTutorial must run first because it sets inputManager and, for checkpoint zero, schedules
	/// the van intro; LoadCheckPoint then moves the astronaut.
	/// </summary>
	private void Start () {
		InitTutorial();
		LoadCheckPoint();
		InvokeRepeating("BounceVan", 0f, 0.25f);
	}
	
	/// <summary>
	/// If Rivals had two or fewer children at start, the ending triggers on the first frame.
	/// </summary>
	private void Update(){
		UpdateHUD();
		CheckRivalAmount();
	}

	void SetControlToAstronaut(){
		inputManager.InputReceiver = astronaut;
	}
	
	/// <summary>
	/// Both arguments are ignored; input always goes to the bomb window found in InitTutorial.
	/// </summary>
	void SetControlToMinigame(GameObject equip, GameObject ship){
		inputManager.InputReceiver = bomb;
	}

	void LoadCheckpointFromPlayerPrefs() {
		startAtCheckPoint = GameDataAccess.Tutorial1CheckpointId;
	}
	
	void InitTutorial(){
		// The InputManager must sit on this same GameObject; this object becomes its
		// systemReceiver.
		inputManager = GetComponent<InputManager>();
		inputManager.InputReceiver = astronaut;
		inputManager.systemReceiver = this;
		
		hudBehaviour = GameObject.Find("HUD").GetComponent<HUDBehaviour>();
		pauseMenu = GameObject.Find("PauseMenu");
		// The menu is found before being hidden because GameObject.Find does not return inactive
		// objects.
		pauseMenu.SetActive(false);
		// Must be assigned before UpdateMuteGraphic and the mute handler read masterVolume.
		settingsData = SettingsDataAccess.SettingsDataObject;

		//pause mute button
		pauseMenu.transform.FindChild("ButtonMuteMusic").GetComponent<tk2dUIItem>().OnUp += OnPauseMuteMusic;
		UpdateMuteGraphic (settingsData.masterVolume);
		MessageSystem.Broadcast<float>("SetMasterVolume", settingsData.masterVolume);
		MessageSystem.Broadcast<float>("SetSoundVolume", settingsData.soundVolume);
		MessageSystem.Broadcast<bool>("SetMuteMusic", settingsData.musicMute);
		
		if(tutorialMusic){
			MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", tutorialMusic, true);
		}
		
		if(confettis){
			confettis.SetActive(false);
		}
		
		ControlButtonBehaviour button01 = GameObject.Find("ButtonJumpThrottle").GetComponent<ControlButtonBehaviour>();
		button01.OnPressed += inputManager.OnJumpThrottlePressed;
		button01.OnReleased += inputManager.OnJumpThrottleReleased;
		
		ControlButtonBehaviour button02 = GameObject.Find("ButtonAttack").GetComponent<ControlButtonBehaviour>();
		button02.OnPressed += inputManager.OnAttackPressed;
		button02.OnReleased += inputManager.OnAttackReleased;

		ControlButtonBehaviour button03 = GameObject.Find("ButtonEject").GetComponent<ControlButtonBehaviour>();
		button03.OnPressed += inputManager.OnAttackPressed;
		button03.OnReleased += inputManager.OnAttackReleased;

		DPadBehaviour dPadBehaviour = GameObject.Find("HUD/Controls/DPad").GetComponent<DPadBehaviour>();
		dPadBehaviour.OnDPadUpPressed += inputManager.OnDPadUpPressed;
		dPadBehaviour.OnDPadDownPressed += inputManager.OnDPadDownPressed;
		dPadBehaviour.OnDPadLeftPressed += inputManager.OnDPadLeftPressed;
		dPadBehaviour.OnDPadRightPressed += inputManager.OnDPadRightPressed;
		dPadBehaviour.OnDPadUpReleased += inputManager.OnDPadUpReleased;
		dPadBehaviour.OnDPadDownReleased += inputManager.OnDPadDownReleased;
		dPadBehaviour.OnDPadLeftReleased += inputManager.OnDPadLeftReleased;
		dPadBehaviour.OnDPadRightReleased += inputManager.OnDPadRightReleased;
		
		DetonateButtonBehaviour detonateButton = GameObject.Find("HUD/Controls/ButtonDetonate").GetComponent<DetonateButtonBehaviour>();
		detonateButton.OnPressed += inputManager.OnDetonatePressed;
		detonateButton.ActivateTutorialMode();

        ControlButtonBehaviour armBomb = GameObject.Find("HUD/Controls/ButtonArmBomb").GetComponent<ControlButtonBehaviour>();
        armBomb.OnPressed += inputManager.OnArmBombPressed;
        armBomb.OnReleased += inputManager.OnArmBombReleased;

		SettingsData currentSettings = SettingsDataAccess.SettingsDataObject; 
		MessageSystem.Broadcast<SettingsData>("SetButtons", currentSettings);
		
		// Only direct children of Rivals are counted.
		rivalCount = GameObject.Find("Rivals").transform.childCount;
		
		MessageSystem.Broadcast ("GameStateGameEnter");
		MessageSystem.Broadcast ("PlayerReleased");
		MessageSystem.Broadcast<int> ("PlayerExitedVehicle", 3);
		
		GameObject.Find("RightPanel").SetActive(false);
		
		GameObject.Find("Oxygen").SetActive(false);
		
		// The reference is kept because, once deactivated, Hover can no longer be found by name
		// for GotHoverMessage to show it.
		hoverHud = GameObject.Find("Hover");
		hoverHud.SetActive(false);
		
		MessageSystem.Broadcast<int, int>("SetHealth", astronaut.Health, 3);
		MessageSystem.Broadcast<int>("SetImageToInt", SettingsDataAccess.Controller);
		MessageSystem.Broadcast<SettingsData>("BrodcastSettings", currentSettings);
		MessageSystem.Broadcast<TimeHelper>("SetTimer", new TimeHelper());

		MessageSystem.Broadcast<string>("LoadDialogByName", "ground_tutorial");

		bomb = GameObject.Find("BombArmingWindow").GetComponent<BombArmingWindow>();

		//Balance - lower gravity in this level
		if(Application.loadedLevelName == "Tutorial1") {
			Physics.gravity = new Vector3(0f, -9f, 0f);
		}

		MessageSystem.Broadcast<float>("BrodcastDifficulty", 0);

		// At checkpoint zero or below, the van intro plays after 2 seconds. Otherwise the
		// astronaut only becomes non-kinematic at the spot LoadCheckPoint sets.
		if (startAtCheckPoint <= 0) {
			Invoke ("AstronautEnter", 2f);
		}
		else {
			AstronautEnterToCheckpoint();
		}
	}
	
	/// <summary>
	/// A single BombSlotArmed message is enough to rebroadcast AllBombsArmed and let HandleControls
	/// accept detonation.
	/// </summary>
	void BombSlotArmed(){
		MessageSystem.Broadcast("AllBombsArmed");
		areAllBombsArmed = true;
	}

	//lets the player enter the scene
	void AstronautEnter(){
		astronaut.gameObject.GetComponent<Rigidbody>().isKinematic = false;

		//Damage the player a bit for fun
		DamageData dmgData = new DamageData(this.van, Alliance.NEUTRAL, 0, 3);
		// RequireReceiver makes Unity log an error if nothing on the astronaut handles
		// ProcessDamage.
		astronaut.SendMessage("ProcessDamage", dmgData, SendMessageOptions.RequireReceiver);

		if(this.hitSound != null) {
			MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", this.hitSound, 1f);
		}
		
		// VelocityChange adds 3 units per second upward, ignoring mass. Applying it at world point
		// (1,0,0) rather than the centre also gives the van a spin.
		van.GetComponent<Rigidbody>().AddForceAtPosition(new Vector3(0f, 3f, 0f), new Vector3(1f, 0, 0), ForceMode.VelocityChange);
		// A second later the body drops to sort order 0 with the wheels at 1, so the wheels draw
		// over it.
		Invoke ("SetVanLayer", 1f);
		MessageSystem.Broadcast ("DisplayDialog", "Van");
	}
	
	void AstronautEnterToCheckpoint(){
		astronaut.gameObject.GetComponent<Rigidbody>().isKinematic = false;
	}

	void SetVanLayer(){
		van.GetComponent<tk2dSprite>().SortingOrder = 0;
		vanFrontWheel.SortingOrder = 1;
		vanBackWheel.SortingOrder = 1;
	}
	
	void BounceVan(){
		van.GetComponent<Rigidbody>().AddForce(new Vector3(0, -vanBounceForce, 0));
	}
	//toggles control focus between  the astronaut and the pause menu
	internal IInputReceiver lastReceiver;
	/// <summary>
	/// timeScale flips only between exactly 0 and 1; any other value is left alone while the menu
	/// and isPaused still toggle.
	/// </summary>
	public void OnPause() {
		if(Time.timeScale == 0f) {
			Time.timeScale = 1f;
		}
		else if(Time.timeScale == 1f) {
			Time.timeScale = 0f;
		}
		pauseMenu.SetActive(!pauseMenu.activeSelf);
		
		if(!this.isPaused) {
			this.isPaused = true;
			MessageSystem.Broadcast("GamePaused");		
			// ChangeControlFocus stores the current receiver in lastReceiver so unpausing can hand
			// control back. The unpause call overwrites lastReceiver with the menu navigator.
			this.ChangeControlFocus(pauseMenu.GetComponent<MenuNavigator>());
			AudioListener.volume = 0;
		}
		else {
			this.isPaused = false;
			MessageSystem.Broadcast("GameUnPaused");
			ChangeControlFocus(lastReceiver);
			// The volume is read back from SettingsDataAccess, so muting from the pause menu still
			// holds after unpausing.
			AudioListener.volume = SettingsDataAccess.MasterVolume;
		}
	}
	
	internal void ChangeControlFocus(IInputReceiver newReceiver) {
		lastReceiver = inputManager.InputReceiver;
		inputManager.InputReceiver = newReceiver;
	}
	
	public void SetControlFocus(System.Action changeMethod) {
	}
	
	/// <summary>
	/// Escape toggles pause on every press. Detonation happens at most once, and only after bombs
	/// are armed and while unpaused.
	/// </summary>
	public void HandleControls(ControlState controlState) {
		if(controlState.buttonEscape) {
			this.OnPause();
		}	
		if(controlState.buttonDetonate && areAllBombsArmed && !isPaused && !detonated) {
			OnDetonatePressed();
			detonated = true;
		}
	}
	
	/// <summary>
	/// Each call lowers every AudioSource on this object by deltaTime/5, so a full-volume source
	/// called every frame reaches zero in about five seconds.
	/// </summary>
	private void HandleEnd() {
		foreach(AudioSource audio in gameObject.GetComponents<AudioSource>()){
			if(audio.volume > 0){
				audio.volume -= Time.deltaTime / 5;
			}
		}
	}

	public void UpdateHUD() {
		// The fuel bar is updated only while the Hover HUD is shown, which starts with
		// GotHoverMessage.
		if(hoverHud.activeSelf) {
			hudBehaviour.SetHoverAmount(astronaut.Hover.fuel, astronaut.Hover.maxFuel);
		}
	}
	
	void OnDetonatePressed(){
		MessageSystem.Broadcast("BombsDetonated");
		MessageSystem.Broadcast("UnlockDoors");
		MessageSystem.Broadcast ("DisplayDialog", "Detonate");
	}
	
	void GotHoverMessage(){
		MessageSystem.Broadcast ("DisplayDialog", "GotHover");
		hoverHud.SetActive(true);
	}
	
	/// <summary>
	/// DialogFinished is subscribed only here, so dialogs that end before the fight are ignored by
	/// it.
	/// </summary>
	void FightMessage(){
		MessageSystem.AddListener<string>("DialogFinished", DialogFinished);
		
		if(confettis){
			confettis.SetActive(true);
		}
		
		if(victoryPipeSound){
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", victoryPipeSound, 1f, 1f);
		}
		MessageSystem.Broadcast("AstronautsToListen");

		// Sequence from the fight message: victory music at 5.6 s, window cover at 6 s, agents
		// rise at 7 s, the president's speech at 8 s.
		Invoke ("PlayVictoryMusic", 5.6f);
		Invoke ("MoveCover", 6f);
		Invoke ("WakeUpAgents", 7f);
		Invoke ("StartTopFloorDialogue", 8f);
	}

	private void PlayVictoryMusic() {
		MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 1f);
		MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", victoryMarch, true);
	}

	private void MoveCover() {
		if(windowCoverSound){
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", windowCoverSound, 1f, 1f);
		}
	
		if(presidentWindowCoverMover){
			presidentWindowCoverMover.ChangeMovementState("Up");
		}
	}

	private void WakeUpAgents(){
		if(agentAnimators.Length > 0){
			foreach(tk2dSpriteAnimator anim in agentAnimators){
				anim.Play("GetUp");
			}
		}
	}
	
	private void StartTopFloorDialogue() {
		MessageSystem.Broadcast("DisplayDialog", "PresidentSpeech1");
	}
	
	/// <summary>
	/// Ending PresidentSpeech1 starts the brawl. Ending FightResolve fades to black, with
	/// ChangeScene as the fade callback.
	/// </summary>
	void DialogFinished(string dialogName){
		switch(dialogName){
			case "PresidentSpeech1":
				MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 1f);
				MessageSystem.Broadcast("AstronautsToIdle");
				if(bellSound){
					MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", bellSound, 1f, 1f);
				}
				// StartRumble follows 0.8 s after the bell and starts the fighting music.
				Invoke("StartRumble", 0.8f);
				break;
			case "FightResolve":
				MessageSystem.Broadcast<FadeCallback>("FadeToBlack", ChangeScene);
				MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 1f);
				break;
			default:
				break;
		}
	}
	
	void StartRumble(){
		MessageSystem.Broadcast("StartAstronautRumble");
		MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", fightingMusic, true);
	}

	/// <summary>
	/// Every PlayerDeath message counts as one rival down, whatever the DamageData holds.
	/// </summary>
	void PlayerDeath(DamageData dData) {
		rivalCount--;
	}

	void CheckRivalAmount(){
		// For example, with five rivals, the third death brings the count to 2 and triggers the
		// resolution.
		if(rivalCount <= 2 && !end){
			end = true;
			MessageSystem.Broadcast("DisplayDialog", "FightResolve");
			MessageSystem.Broadcast("AstronautsToListen");
			MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", bellSound, 1f, 1f);
			MessageSystem.Broadcast<AudioClip>("StopMusic", fightingMusic);
			MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", victoryMarch, true);		
			MessageSystem.Broadcast<AudioClip, float>("SetVolume", victoryMarch, 0.5f);
		}
	}
	
	void ChangeScene() {
		// Resetting the checkpoint makes a replay start from the beginning.
		GameDataAccess.Tutorial1CheckpointId = 0;
		MessageSystem.CleanUp();
		GameObjectPool.CleanUp();
		// Completed is checked before it is set, so the first completion continues to animation2
		// and later ones return to the menu.
		if(GameDataAccess.Tutorial1Completed) {
			SceneLoader.LoadScene("menu");
		}
		else {
		//load next level
			SceneLoader.LoadScene("animation2");
		}
		GameDataAccess.Tutorial1Completed = true;
		
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		Analytics.CustomEvent("Tutorial1Completed", dictionary);	
	}

	/// <summary>
	/// Checkpoints are searched in array order and the first matching id wins. With no match, the
	/// astronaut stays where the scene placed it.
	/// </summary>
	void LoadCheckPoint() {
		if (startAtCheckPoint <= 0) {
			return;
		}

		TutorialCheckpointBehaviour checkpoint = null;
		bool found = false;

		foreach(TutorialCheckpointBehaviour c in checkpoints) {
			if(c.id == startAtCheckPoint) {
				checkpoint = c;
				found = true;
				break;
			}
		}

		if (found) {
			astronaut.transform.position = new Vector3(checkpoint.SpawnPosition.x, checkpoint.SpawnPosition.y, astronaut.transform.position.z);
			// Jetpack checkpoints grant a full 100-unit fuel tank at once.
			if(checkpoint.hasJetpack) {
				CharacterHover hover = astronaut.GetComponent<CharacterHover>();
				hover.maxFuel = 100f;
				hover.fuel = 100f;
			}
			if(checkpoint.faceLeft) {
				astronaut.GetComponent<AstronautBehaviour>().FacingDirection = -1f;
			}
		}
	}
	#region settings

	internal SettingsData settingsData;
	
	//pause mute button pressed
	public void OnPauseMuteMusic() {
		// Muting saves the current master volume as PrevMasterVolume and sets it to 0; unmuting
		// restores the saved value.
		if (settingsData.masterVolume > 0) {
			SettingsDataAccess.PrevMasterVolume = SettingsDataAccess.MasterVolume;
			SettingsDataAccess.MasterVolume = 0f;
			
			settingsData.masterVolume = 0f;
		} else {
			float newMasterVolume = SettingsDataAccess.PrevMasterVolume;
			SettingsDataAccess.MasterVolume = newMasterVolume;
			settingsData.masterVolume = newMasterVolume;
		}
		
		MessageSystem.Broadcast<float>("SetMasterVolume", settingsData.masterVolume);
		UpdateMuteGraphic (settingsData.masterVolume);
	}

	/// <summary>
	/// Any volume of zero or less shows the crossed-out note, otherwise the plain note.
	/// </summary>
	private void UpdateMuteGraphic(float volume) {
		if (volume <= 0) {
			this.pauseMenu.transform.Find ("ButtonMuteMusic/Note").GetComponent<tk2dSprite>().SetSprite("WhiteNoteDenied");
		} else {
			this.pauseMenu.transform.Find ("ButtonMuteMusic/Note").GetComponent<tk2dSprite>().SetSprite("WhiteNote");
		}
	}
	#endregion
}
