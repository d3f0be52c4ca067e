/*
 * Drives the main menu scene. Start looks up the screens and controls by name, hides most of them,
 * sends out the saved audio volumes and waits for the splash screen before showing the title.
 * After that, menu screens are state objects swapped through ChangeState, and Update forwards each
 * frame to the current one. Handlers route input by setting inputManager.InputReceiver, and they
 * clear it during fades and scene loads so no input lands mid-transition. Starting a game resets
 * campaign data, picks a seed, sends the parallax cameras into their start-game movement and loads
 * the next scene once the camera's StateMover ends its state. Settings, control layout and debug
 * handlers read and write the saved data-access classes directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class MenuManager : MonoBehaviour
{
	#region Variables
	//Game stuff:
	public GameObject[] paralaxCameras;
	public StateMover cameraShaker;

	/// <summary>
	/// Null until the first ChangeState; both Update and ChangeState check for that before using
	/// it.
	/// </summary>
	private AbstractState currentState;

	private PlayerData playerData;
	private DebugSettingsData debugSettingsData;//State Debug
	internal SettingsData settingsData;//State Settings
	private ScoreData scoreData;//State Score

	/// <summary>
	/// Found by name in Start. HardResetButtons saves and restores its position, and the OnStateEnd
	/// event of its StateMover decides when a started game loads its scene.
	/// </summary>
	internal GameObject cam;
	internal GameObject backCam;

	/// <summary>
	/// Input returns to this navigator when the main-menu prompt is closed.
	/// </summary>
	internal MenuNavigator mainNavigator;
	internal MenuNavigator buttonSettingsNavigator;
	internal MenuNavigator campaignNavigator;
	internal MenuNavigator campaignLevelSelectNavigator;
	internal MenuNavigator settingsNavigator;
	internal MenuNavigator creditsNavigator;
	internal InputManager inputManager;

	//States:
	internal GameObject debugScreen;
	internal GameObject mainMenuScreen;
	internal GameObject ButtonSettingsScreen;
	internal GameObject titleScreen;
	internal GameObject background1;
	internal GameObject background2;

	internal GameObject campaignScreen;
	internal GameObject campaignLevelSelectState;
	internal GameObject campaignInfoState;
	internal GameObject versionNumberText;

	internal GameObject settingsMenuScreen;

	internal GameObject buyScreen;
	internal GameObject creditsScreen;

	/// <summary>
	/// The three control-scheme panels start hidden. Toggling the scheme shows only the one
	/// matching SettingsDataAccess.Controller, and PlaceControls(true) shows slideTouch only while
	/// it runs.
	/// </summary>
	internal GameObject slideTouch;
	internal GameObject slideKeyboard;
	internal GameObject slideGamepad;

	internal GameObject tutorial1Button;
	internal GameObject tutorial2Button;
	internal GameObject newGameButton;
	internal GameObject continueButton;

	internal ButtonEnabler levelButton2Enabler;
	internal ButtonEnabler levelButton3Enabler;
	internal ButtonEnabler levelButton4Enabler;
	internal ButtonEnabler levelButton5Enabler;

	/// <summary>
	/// OnEnterLevelSelect uses these to place the level-select cursor on the button whose range
	/// holds the latest checkpoint.
	/// </summary>
	internal MenuNavigatorTrack levelButton1Track;
	internal MenuNavigatorTrack levelButton2Track;
	internal MenuNavigatorTrack levelButton3Track;
	internal MenuNavigatorTrack levelButton4Track;
	internal MenuNavigatorTrack levelButton5Track;

	internal GameObject tutorialText;

	/// <summary>
	/// Shared confirmation prompt for starting a game; while it is visible, its MenuNavigator
	/// receives the input.
	/// </summary>
	internal GameObject promt;
    /// <summary>
    /// Carries the level chosen on the level-select screen. OnCampaignStartLevelNumber subscribes
    /// StartGameFromLevel to its OnStartLevel event, and OnPromtBack unsubscribes it.
    /// </summary>
    internal StartGamePrompt startGamePrompt;
	#endregion

	#region Sound Variables
	public AudioClip menuMusic;
	public AudioClip gameStartClip;
	public AudioSource rumblingSound;

	public GameObject rekKitPrefab;
	internal static GameObject rekKit;
	#endregion

	/// <summary>
	/// The main menu's own prompt, shown and hidden by OnMenuTogglePromt.
	/// </summary>
	public GameObject promtMainMenu;

	#region Start-up
	/// <summary>
	/// Static, so it outlives scene reloads within one run: the title animation plays on the first
	/// visit, and later visits snap straight to the finished title.
	/// </summary>
	static bool titlePlayed = false;

	void Start() {

		GameDataAccess.CheckVehicleUnlock();
		Wallet wallet = Wallet.AccessWallet(this);
		// AddMoney resets a negative balance to 0 first, so a wallet at -500 ends at 20000.
		if (wallet.Money < 0) {
			wallet.AddMoney(20000);
		}

		// A FirstStart of 0 means the game has not launched on this device before, and only then
		// is the achievement router told to sync with the cloud.
		bool firstTimeGreatingGameCenter = (GameDataAccess.FirstStart == 0);

		AchievementRouter.syncWithCloud = firstTimeGreatingGameCenter;
		AchievementRouter.ConnectToDataCenter();

		//This means that the game has been started atleast once on this device.
		GameDataAccess.FirstStart = 1;

		// Time.timeScale is global and persists across scene loads, so setting it to 1 here keeps
		// the menu from inheriting a slowed or stopped time scale from the previous scene.
		Application.targetFrameRate = 60;
		Time.timeScale = 1f;
		//Cameras:
		cam = GameObject.Find("Camera");
		backCam = GameObject.Find("BackgroundCamera");

		//Get Button Game objects:
		slideTouch = GameObject.Find("ButtonSettingsScreen/SlideTouch");
		// Each object is looked up while still active and hidden only afterwards, because
		// GameObject.Find skips inactive objects. The title, the backgrounds, the level-select
		// state and the prompt below follow the same order.
		slideTouch.SetActive(false);
		slideKeyboard = GameObject.Find("ButtonSettingsScreen/SlideKeyboard");
		slideKeyboard.SetActive(false);
		slideGamepad = GameObject.Find("ButtonSettingsScreen/SlideGamepad");
		slideGamepad.SetActive(false);

		debugScreen = GameObject.Find("DebugScreen");
		//Main Menu
		mainMenuScreen = GameObject.Find("MainMenuScreen");
		mainNavigator = mainMenuScreen.GetComponent<MenuNavigator>();
		ButtonSettingsScreen = GameObject.Find("ButtonSettingsScreen");
		buttonSettingsNavigator = ButtonSettingsScreen.GetComponent<MenuNavigator>();
		titleScreen = GameObject.Find("TitleAnchor");
		titleScreen.SetActive(false);
		background1 = GameObject.Find("FarBackground");
		background1.SetActive(false);
		background2 = GameObject.Find("Paralax2");
		background2.SetActive(false);

		versionNumberText = GameObject.Find("VersionNumberText");

		tutorial1Button = GameObject.Find("Tutorial1Button");
		tutorial2Button = GameObject.Find("Tutorial2Button");
		tutorialText = GameObject.Find("TutorialText");

		continueButton = GameObject.Find("ContinueButton");
		newGameButton = GameObject.Find("StartNewGameButton");

		levelButton2Enabler = GameObject.Find("LevelButton2").GetComponent<ButtonEnabler>();
		levelButton3Enabler = GameObject.Find("LevelButton3").GetComponent<ButtonEnabler>();
		levelButton4Enabler = GameObject.Find("LevelButton4").GetComponent<ButtonEnabler>();
		levelButton5Enabler = GameObject.Find("LevelButton5").GetComponent<ButtonEnabler>();

		levelButton1Track = GameObject.Find("LevelButton1").GetComponent<MenuNavigatorTrack>();
		levelButton2Track = GameObject.Find("LevelButton2").GetComponent<MenuNavigatorTrack>();
		levelButton3Track = GameObject.Find("LevelButton3").GetComponent<MenuNavigatorTrack>();
		levelButton4Track = GameObject.Find("LevelButton4").GetComponent<MenuNavigatorTrack>();
		levelButton5Track = GameObject.Find("LevelButton5").GetComponent<MenuNavigatorTrack>();

		//Campaign
		campaignScreen = GameObject.Find("CampaignScreen");
		campaignNavigator = campaignScreen.GetComponent<MenuNavigator>();
		campaignInfoState = GameObject.Find("CampaignInfoState");
		campaignLevelSelectState = GameObject.Find("CampaignLevelSelectState");
		campaignLevelSelectNavigator = campaignLevelSelectState.GetComponent<MenuNavigator>();
		campaignLevelSelectState.SetActive(false);
		//Settings
		settingsMenuScreen = GameObject.Find("SettingsScreen");
		settingsNavigator = settingsMenuScreen.GetComponent<MenuNavigator>();
		//Buy
		buyScreen = GameObject.Find("BuyScreen");
		//Credits
		creditsScreen = GameObject.Find("CreditsScreen");
		creditsNavigator = creditsScreen.GetComponent<MenuNavigator>();

		promt =  GameObject.Find("Promt");
        startGamePrompt = promt.GetComponent<StartGamePrompt>();
		promt.SetActive(false);
		//Get InputManager
		inputManager = GetComponent<InputManager>();

		// Master volume is actually a multiplicator (float factor) and is used in the very end to modify the gain of the audiosource directly
		MessageSystem.Broadcast<float>("SetMasterVolume", SettingsDataAccess.MasterVolume);
		// The sound volume is passed on as saved, while music gets a fixed 1 below.
		MessageSystem.Broadcast<float>("SetSoundVolume", SettingsDataAccess.SoundVolume);
		// Music tracks scale by the saved music volume, so 1 plays at that volume.
		MessageSystem.Broadcast<float>("SetMusicVolume", 1f);

		// If the splash has not finished, SplashEnd waits for its splashEnd event; otherwise the
		// splash object is hidden and SplashEnd runs at once, so the title setup runs once on
		// either path.
		if (!SplashScreenBehaviour.isSpent) {
			GameObject.Find("SplashScreen").GetComponent<SplashScreenBehaviour>().splashEnd += SplashEnd;
		}
		else {
			GameObject.Find("SplashScreen").SetActive(false);
			SplashEnd();
		}
		GameObject.Find("ExitGameButton").SetActive(false);

		//Setup Continue and New Campaign button:
		if (CampaignDataAccess.EarthLives <= 0 || CampaignDataAccess.Lives <= 0) {
			// Continue shows only while both Lives and EarthLives are above 0. For example, Lives
			// 2 with EarthLives 0 hides it.
			continueButton.SetActive(false);
		}
		else {
			continueButton.SetActive(true);
		}

	}//end Start()

	/// <summary>
	/// Called from SplashEnd. Passing true makes PlaceControls show slideTouch just long enough for
	/// its children to be found.
	/// </summary>
	void PlaceControlsDelayed() {
		PlaceControls(true);
	}
	/// <summary>
	/// Resets the button layout to defaults from outside the button settings screen. Entering that
	/// state sets up its objects for OnButtonSettingsReset, and afterwards the saved camera
	/// position and input receiver are put back, so whatever StateEnter and StateExit changed there
	/// is undone.
	/// </summary>
	void HardResetButtons() {
		IInputReceiver receiver = inputManager.InputReceiver;
		Vector3 pos = cam.transform.position;
		StateButtonSettings.GetInstance(this).StateEnter();
		OnButtonSettingsReset();
		StateButtonSettings.GetInstance(this).StateExit();
		cam.transform.position = pos;
		inputManager.InputReceiver = receiver;
	}
	#endregion
	#region Logic
	/// <summary>
	/// Before the first ChangeState there is no state to update and the frame does nothing here.
	/// </summary>
	private void Update() {
		if (currentState != null) {
			currentState.StateUpdate();
		}
	}//End Update()

	/// <summary>
	/// The old state always exits before the new one enters. Passing the current instance again
	/// exits and re-enters it, and passing null throws at StateEnter.
	/// </summary>
	public void ChangeState(AbstractState newState) {
		if (currentState != null) {
			currentState.StateExit();
		}
		currentState = newState;
		currentState.StateEnter();
	}//End ChangeState()

	/// <summary>
	/// Runs once the splash is gone. Both branches end with the title's TittleScreenAnyKeyer
	/// receiving input and the touch controls laid out.
	/// </summary>
	void SplashEnd() {
		titleScreen.SetActive(true);

		// On the first visit both title animations play. On later visits the backgrounds turn on,
		// both animators are disabled, the title text snaps into its final place and the any-key
		// component is enabled directly.
		if (!titlePlayed) {
			titlePlayed = true;
			titleScreen.transform.FindChild("TitleScreen").GetComponent<Animator>().Play("TitleSequence");
			titleScreen.transform.FindChild("TitleText").GetComponent<Animator>().Play("TitleSequence 1");
		}
		else {
			background1.SetActive(true);
			background2.SetActive(true);

			titleScreen.transform.FindChild("TitleScreen").GetComponent<Animator>().enabled = false;
			titleScreen.transform.FindChild("TitleText").GetComponent<Animator>().enabled = false;
			titleScreen.transform.FindChild("TitleText").GetComponent<TitleTextBehaviour>().TextSnap();

			titleScreen.transform.FindChild("TitleScreen").GetComponent<TittleScreenAnyKeyer>().enabled = true;
		}
		inputManager.InputReceiver = titleScreen.transform.FindChild("TitleScreen").GetComponent<TittleScreenAnyKeyer>();
		// The bool cast is Unity's test that a clip is assigned. Music starts one second later
		// through Invoke by method name, so the string must match PlayMenuMusic.
		if ((bool)menuMusic) {
			Invoke("PlayMenuMusic",1f);
		}
		rumblingSound.mute = false;
		PlaceControlsDelayed();
	}
	#endregion
	#region Sound Functions
	void PlayMenuMusic() {
		MessageSystem.Broadcast<AudioClip,bool>("PlayMusic", menuMusic,true);
	}
	#endregion
	#region Debug

	/// <summary>
	/// Copies each saved debug flag, the time scale, the campaign level and the vehicle token count
	/// into the debug screen's controls by object name. GameObject.Find needs those controls active
	/// at call time.
	/// </summary>
	public void SetupDebugButtons() {
		GameObject.Find("CheckboxDebugOn").GetComponent<tk2dUIToggleControl>().IsOn = DebugDataAccess.DebugOn;
		GameObject.Find("CheckboxEnemyIgnore").GetComponent<tk2dUIToggleControl>().IsOn = DebugDataAccess.EnemyIgnore;
		GameObject.Find("CheckboxInfiniteFuel").GetComponent<tk2dUIToggleControl>().IsOn = DebugDataAccess.InfiniteFuel;
		GameObject.Find("CheckboxInfiniteHealth").GetComponent<tk2dUIToggleControl>().IsOn = DebugDataAccess.InfiniteHealth;
		GameObject.Find("CheckboxInfiniteOxygen").GetComponent<tk2dUIToggleControl>().IsOn = DebugDataAccess.InfiniteOxygen;
		GameObject.Find("CheckboxInvincibleEnemies").GetComponent<tk2dUIToggleControl>().IsOn = DebugDataAccess.InvincibleEnemies;
		GameObject.Find("CheckboxShowFPS").GetComponent<tk2dUIToggleControl>().IsOn = DebugDataAccess.ShowFPS;
		GameObject.Find("CheckboxSpawnEnemies").GetComponent<tk2dUIToggleControl>().IsOn = DebugDataAccess.SpawnEnemies;
		GameObject.Find("CheckboxVisibleEnemyHealth").GetComponent<tk2dUIToggleControl>().IsOn = DebugDataAccess.VisibleEnemyHealth;
		GameObject.Find("TextInputTimeScale").GetComponent<tk2dUITextInput>().Text = DebugDataAccess.TimeScale.ToString();
		GameObject.Find("CheckboxIndestructibleVehicles").GetComponent<tk2dUIToggleControl>().IsOn = DebugDataAccess.IndestructibleVehicles;
		GameObject.Find("TextInputLevel").GetComponent<tk2dUITextInput>().Text = CampaignDataAccess.Level.ToString();
		GameObject.Find("TextMeshCogsAmount").GetComponent<tk2dTextMesh>().text = GameDataAccess.VehicleToken.ToString();

	}//End SetupDebugButtons
	#endregion
	#region MainMenu logic

	/// <summary>
	/// These helpers are handed to "FadeToBlackAndBack" as its first callback and carry out the
	/// actual state change.
	/// </summary>
	void FadeToControls() {
		ChangeState(StateButtonSettings.GetInstance(this));
	}
	void FadeToMainMenu() {
		ChangeState(StateMainMenu.GetInstance(this));
	}
	void FadeToSettings() {
		ChangeState(StateSettingsMenu.GetInstance(this));
	}
	void FadeTitleToMainMenu() {
		ChangeState(StateMainMenu.GetInstance(this));
	}
	void FadeToBuyPremium() {
		ChangeState(StateBuyPremium.GetInstance(this));
	}
	void FadeToCredits() {
		ChangeState(StateCredits.GetInstance(this));
	}
	/// <summary>
	/// Music fades over 0.7 seconds and input is cleared before the scene load starts.
	/// </summary>
	private void GoToCardHouse() {
		MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 0.7f);
		inputManager.InputReceiver = null;
		SceneLoader.LoadScene("cardCombined");
	}

	#region Main Menu

	/// <summary>
	/// Enters the campaign state and switches the parallax cameras to their "Campaign" movement.
	/// </summary>
	public void OnMenuStartGame() {
		ChangeState(StateMenuCampaign.GetInstance(this));
		foreach (GameObject paralaxCamera in paralaxCameras) {
			paralaxCamera.BroadcastMessage("ChangeMovementState", "Campaign");
		}
	}
	public void OnMenuToDebug() {
		ChangeState(StateDebugMenu.GetInstance(this));
	}

	public void OnMenuExitGame() {
		Application.Quit();
	}
	/// <summary>
	/// Silences the camera shaker, returns to the main menu and puts the parallax cameras back into
	/// "Menu" movement.
	/// </summary>
	public void OnMenuTitle() {
		cameraShaker.SetVolume(0, 0.2f);
		ChangeState(StateMainMenu.GetInstance(this));
		foreach (GameObject paralaxCamera in paralaxCameras) {
			paralaxCamera.BroadcastMessage("ChangeMovementState", "Menu");
		}
	}
	/// <summary>
	/// These buttons do not change state themselves: the fade message takes the state change as its
	/// first callback and null as its second.
	/// </summary>
	public void OnMenuToBuy() {
		MessageSystem.Broadcast<FadeCallback, FadeCallback>("FadeToBlackAndBack", FadeToBuyPremium, null);
	}
	public void OnMenuToSettings() {
		MessageSystem.Broadcast<FadeCallback, FadeCallback>("FadeToBlackAndBack", FadeToSettings, null);
	}
	/// <summary>
	/// Leaderboards and achievements open AchievementRouter's own UI; the menu state stays as it
	/// is.
	/// </summary>
	public void OnMenuToScore() {
		AchievementRouter.ShowLeaderBoardsUI();
	}
	
	public void OnMenuToAchieves() {
		AchievementRouter.ShowAchievementUI();
	}

	public void OnMenuPublisher() {
		Application.OpenURL("http://publisher.example/other-games/");
	}
	/// <summary>
	/// Input follows whatever is on screen: the prompt's MenuNavigator while the prompt shows,
	/// mainNavigator once it hides.
	/// </summary>
	public void OnMenuTogglePromt() {
		promtMainMenu.SetActive(!promtMainMenu.activeSelf);
		if (promtMainMenu.activeSelf) {
			inputManager.InputReceiver = promtMainMenu.GetComponent<MenuNavigator>();
		}
		else {
			inputManager.InputReceiver = mainNavigator;
		}
	}
	#endregion

	#region Campaign

	/// <summary>
	/// Starts a brand-new campaign. Music fades over 2 seconds, input is blocked, campaign data
	/// resets to 3 Lives and 1 EarthLives, a new seed is drawn, the camera transition starts and
	/// the start sound plays.
	/// </summary>
	public void OnCampaignStartGame() {
		MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 2f);
		inputManager.InputReceiver = null;	// Turn off input listening when fading	

		CampaignDataAccess.ResetData();
		CampaignDataAccess.Lives = 3;
		CampaignDataAccess.EarthLives = 1;

		CampaignSeed.GenerateCampaignSeed();

		StartGameTransition();
		MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", gameStartClip, 1f, 1f);

		// A new game goes to the first unfinished tutorial until both are completed; tutorial 1
		// starts from checkpoint 0. The scene loads when the camera's StateMover reports the end
		// of its state.
		if (!GameDataAccess.Tutorial1Completed) {
			// The handler fires when the camera's StateMover ends its state; LoadTutotial1 ignores
			// the state string it receives.
			cam.GetComponent<StateMover>().OnStateEnd += LoadTutotial1;
			GameDataAccess.Tutorial1CheckpointId = 0;
		}
		else if (!GameDataAccess.Tutorial2Completed) {
			cam.GetComponent<StateMover>().OnStateEnd += LoadTutotial2;
		}
		else {
			cam.GetComponent<StateMover>().OnStateEnd += LoadGameScene;
		}
	}
	/// <summary>
	/// Continues the saved campaign using RetrieveSeed rather than a new seed. Data resets to 3
	/// Lives and 1 EarthLives only when either count is already 0 or below, so a run with Lives 2
	/// and EarthLives 1 carries on untouched.
	/// </summary>
	public void OnCampaignContinue() {
		MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 2f);
		inputManager.InputReceiver = null;	// Turn off input listening when fading	
		if (CampaignDataAccess.EarthLives <= 0 || CampaignDataAccess.Lives <= 0) {
			CampaignDataAccess.ResetData();
			CampaignDataAccess.Lives = 3;
			CampaignDataAccess.EarthLives = 1;
		}

		CampaignSeed.RetrieveSeed();

		StartGameTransition();
		MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", gameStartClip, 1f, 1f);

		// Like a new game, continue resumes whichever tutorial is still unfinished; only continue
		// keeps tutorial 1's checkpoint.
		if (!GameDataAccess.Tutorial1Completed) {
			cam.GetComponent<StateMover>().OnStateEnd += LoadTutotial1;
		}
		else if (!GameDataAccess.Tutorial2Completed) {
			cam.GetComponent<StateMover>().OnStateEnd += LoadTutotial2;
		}
		else {
			cam.GetComponent<StateMover>().OnStateEnd += LoadGameScene;
		}

	}
	/// <summary>
	/// With EarthLives above 0, the player confirms through the prompt first: OnPromtOk starts the
	/// game and OnPromtBack closes the prompt. Otherwise the new game starts at once.
	/// </summary>
	public void OnCampaignStarGamePromt() {
		inputManager.InputReceiver = null;	// Turn off input listening when fading	
		if (CampaignDataAccess.EarthLives > 0) {
			promt.SetActive(true);
			inputManager.InputReceiver = promt.GetComponent<MenuNavigator>();
		}
		else {
			OnCampaignStartGame();
		}
	}

	/// <summary>
	/// While either tutorial is unfinished, level select is skipped and StartGameFromLevel(0) runs,
	/// which diverts to that tutorial. Otherwise input stays off during the fade, and
	/// OnEnterLevelSelect swaps the panels.
	/// </summary>
	public void OnFadeToCampaignLevelSelect() {
		if (!GameDataAccess.Tutorial1Completed || !GameDataAccess.Tutorial2Completed) {
			StartGameFromLevel(0);
		}
		else {
			MessageSystem.Broadcast<FadeCallback, FadeCallback>("FadeToBlackAndBack", OnEnterLevelSelect, null);
			inputManager.InputReceiver = null;	// Turn off input listening when fading	
		}
	}

	/// <summary>
	/// Picks the highlighted button from LatestCheckPointLevel using the thresholds
	/// k*checkPointStepSize-1. With a step size of 5, the thresholds are 4, 9, 14 and 19: levels
	/// 0-3 select button 1, 4-8 button 2, 9-13 button 3, 14-18 button 4, and 19 or more button 5.
	/// </summary>
	public void OnEnterLevelSelect() {
		campaignInfoState.SetActive(false);
		campaignLevelSelectState.SetActive(true);
		int levelNumber = GameDataAccess.LatestCheckPointLevel;
		if (levelNumber < 1*GameDataAccess.checkPointStepSize - 1) {
			campaignLevelSelectNavigator.CurrentPosition = levelButton1Track;
		}
		else if (levelNumber < 2*GameDataAccess.checkPointStepSize - 1) {
			campaignLevelSelectNavigator.CurrentPosition = levelButton2Track;
		}
		else if (levelNumber < 3*GameDataAccess.checkPointStepSize - 1) {
			campaignLevelSelectNavigator.CurrentPosition = levelButton3Track;
		}
		else if (levelNumber < 4*GameDataAccess.checkPointStepSize - 1) {
			campaignLevelSelectNavigator.CurrentPosition = levelButton4Track;
		}
		else {
			campaignLevelSelectNavigator.CurrentPosition = levelButton5Track;
		}
		// Input goes to the level-select navigator only after its cursor has been set.
		inputManager.InputReceiver = campaignLevelSelectNavigator;
		
	}

	/// <summary>
	/// Reverse of OnFadeToCampaignLevelSelect: input stays off during the fade, then
	/// OnLevelSelectBack restores the info panel and its navigator.
	/// </summary>
	public void OnFadeToCampaignInfo() {
		MessageSystem.Broadcast<FadeCallback, FadeCallback>("FadeToBlackAndBack", OnLevelSelectBack, null);
		inputManager.InputReceiver = null;	// Turn off input listening when fading	
	}

	public void OnLevelSelectBack() {
		campaignInfoState.SetActive(true);
		campaignLevelSelectState.SetActive(false);
		inputManager.InputReceiver = campaignNavigator;
	}

	/// <summary>
	/// Maps the pressed button's object name to the first level of its range, which matches the
	/// thresholds in OnEnterLevelSelect. With a step size of 5, LevelButton1 gives 0, LevelButton2
	/// gives 4, LevelButton3 9, LevelButton4 14 and LevelButton5 19. Any other name leaves 0, and a
	/// null item does nothing.
	/// </summary>
	public void OnCampaignStartLevelNumber(tk2dUIItem uiItem) {
		if (uiItem == null) {
			return;
		}
		var name = uiItem.gameObject.name;

		int levelNumber = 0;
		switch (name) {
			case "LevelButton1":
				levelNumber = 0;
				break;
			case "LevelButton2":
				levelNumber = 1*GameDataAccess.checkPointStepSize-1;
				break;
			case "LevelButton3":
				levelNumber = 2*GameDataAccess.checkPointStepSize-1;
				break;
			case "LevelButton4":
				levelNumber = 3*GameDataAccess.checkPointStepSize-1;
				break;
			case "LevelButton5":
				levelNumber = 4*GameDataAccess.checkPointStepSize-1;
				break;
		}
		inputManager.InputReceiver = null;	// Turn off input listening when fading	
		// As in OnCampaignStarGamePromt, EarthLives above 0 routes through the prompt. The prompt
		// keeps the chosen level, and its OnStartLevel event is wired to StartGameFromLevel.
		if (CampaignDataAccess.EarthLives > 0) {
			promt.SetActive(true);
			startGamePrompt.levelNumber = levelNumber;
			startGamePrompt.OnStartLevel += this.StartGameFromLevel;
			inputManager.InputReceiver = promt.GetComponent<MenuNavigator>();
		}
		else {
			StartGameFromLevel(levelNumber);
		}
	}

	/// <summary>
	/// Replays tutorial 1 from checkpoint 0; tutorial 2 loads without any checkpoint reset.
	/// </summary>
	public void OnCampaignTutorial1() {
		GameDataAccess.Tutorial1CheckpointId = 0;
		SceneLoader.LoadScene("animation1");
	}
	public void OnCampaignTutorial2() {
		SceneLoader.LoadScene("animation2");
	}
	public void OnCampaignBack() {
		ChangeState(StateMainMenu.GetInstance(this));
		foreach (GameObject paralaxCamera in paralaxCameras) {
			paralaxCamera.BroadcastMessage("ChangeMovementState", "Menu");
		}
	}

	/// <summary>
	/// The prompt's OK always goes to OnCampaignStartGame; a level picked on level select reaches
	/// StartGameFromLevel only through startGamePrompt's OnStartLevel.
	/// </summary>
	public void OnPromtOk() {
		OnCampaignStartGame();
	}

	public void OnPromtBack() {
        // Removing a handler that was never added leaves a C# event unchanged, so this is harmless
        // after the Start Game path. Input then returns to whichever campaign panel is active.
        startGamePrompt.OnStartLevel -= this.StartGameFromLevel;
		promt.SetActive(false);
		inputManager.InputReceiver = campaignLevelSelectState.activeSelf ? campaignLevelSelectNavigator : campaignNavigator;
	}

	/// <summary>
	/// Starts a fresh campaign at the given level, with the plot-machine wins and speed derived
	/// from that level. It still diverts to the first unfinished tutorial.
	/// </summary>
	void StartGameFromLevel(int levelNumber) {
		// Unlike OnCampaignStartGame, this sets Level before the plot-machine values are derived
		// from it, so Level must be assigned first.
		MessageSystem.Broadcast<float>("StopAllMusicFadeOut", 2f);
		inputManager.InputReceiver = null;	// Turn off input listening when fading	

		CampaignDataAccess.ResetData();
		CampaignDataAccess.Lives = 3;
		CampaignDataAccess.EarthLives = 1;
		CampaignDataAccess.Level = levelNumber;
		CampaignDataAccess.PlotMachineWins = CampaignDataAccess.CalcPlotMachineWins(CampaignDataAccess.Level);
		CampaignDataAccess.CalcPlotMachineSpeed(CampaignDataAccess.Level);

		CampaignSeed.GenerateCampaignSeed();

		StartGameTransition();
		MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", gameStartClip, 1f, 1f);
		if (!GameDataAccess.Tutorial1Completed) {
			cam.GetComponent<StateMover>().OnStateEnd += LoadTutotial1;
			GameDataAccess.Tutorial1CheckpointId = 0;
		}
		else if (!GameDataAccess.Tutorial2Completed) {
			cam.GetComponent<StateMover>().OnStateEnd += LoadTutotial2;
		}
		else {
			cam.GetComponent<StateMover>().OnStateEnd += LoadGameScene;
		}
	}

	/// <summary>
	/// Sends each parallax camera into its "StartGame" movement; the callers add the OnStateEnd
	/// handlers that load the scene.
	/// </summary>
	private void StartGameTransition() {
		foreach (GameObject paralaxCamera in paralaxCameras) {
			paralaxCamera.BroadcastMessage("ChangeMovementState", "StartGame");
		}
	}

	/// <summary>
	/// OnStateEnd handler: blocks input, then loads the game scene 0.6 seconds later through the
	/// parameterless overload named in Invoke.
	/// </summary>
	void LoadGameScene(string state) {
		inputManager.InputReceiver = null;
		Invoke("LoadGameScene", 0.6f);
	}

	void LoadGameScene() {
		SceneLoader.LoadScene("game");
	}

	/// <summary>
	/// The tutorial handlers load immediately, with no delay.
	/// </summary>
	void LoadTutotial1(string state) {
		inputManager.InputReceiver = null;
		SceneLoader.LoadScene("animation1");
	}
	void LoadTutotial2(string state) {
		inputManager.InputReceiver = null;
		SceneLoader.LoadScene("animation2");
	}
	public void LoadResultNormal() {
		inputManager.InputReceiver = null;
		SceneLoader.LoadScene("resultNormal");
	}

	#endregion

	#region Settings
	public void OnSettingsToControls() {
		MessageSystem.Broadcast<FadeCallback, FadeCallback>("FadeToBlackAndBack", FadeToControls, null);
	}
	public void OnControlsToSettings() {
		MessageSystem.Broadcast<FadeCallback, FadeCallback>("FadeToBlackAndBack", FadeToSettings, null);
	}
	public void OnSettingsBack() {
		MessageSystem.Broadcast<FadeCallback, FadeCallback>("FadeToBlackAndBack", FadeToMainMenu, null);
	}

	public void OnSettingsToCredits() {
		MessageSystem.Broadcast<FadeCallback, FadeCallback>("FadeToBlackAndBack", FadeToCredits, null);
	}

	#endregion
	#region Button Settings
	/// <summary>
	/// Resets only the active scheme. Touch (0) zeroes the positions so PlaceControls recomputes
	/// the defaults, and restores the listed sprite scales. Keyboard (1) restores the default keys.
	/// Every call ends with the SettingsChanged broadcast.
	/// </summary>
	public void OnButtonSettingsReset() {
		//Defaults:
		if (SettingsDataAccess.Controller == 0) {
			SettingsDataAccess.AttackButtonPosition = Vector2.zero;
			SettingsDataAccess.DetonateButtonPosition = Vector2.zero;
			SettingsDataAccess.JumpButtonPosition = Vector2.zero;
			SettingsDataAccess.DPadPosition = Vector2.zero;
			SettingsDataAccess.AttackButtonSpriteScale = 1.2f;
			SettingsDataAccess.DetonateButtonSpriteScale = 1.0f;
			SettingsDataAccess.JumpButtonSpriteScale = 1.2f;
			SettingsDataAccess.DPadSpriteScale = 1.6f;
			PlaceControls(false);
		}
		if (SettingsDataAccess.Controller == 1) {
			KeyboardBindings bindings = SettingsDataAccess.KeyboardBindingsObject;
			bindings.attackEjectKey = KeyCode.D;
			bindings.jumpThrottleKey = KeyCode.S;
			bindings.detonateKey = KeyCode.Return;
			bindings.leftKey = KeyCode.LeftArrow;
			bindings.rightKey = KeyCode.RightArrow;
			bindings.upKey = KeyCode.UpArrow;
			bindings.downKey = KeyCode.DownArrow;
			// Writing the bindings back through the property is how the edited keys reach
			// SettingsDataAccess.
			SettingsDataAccess.KeyboardBindingsObject = bindings;
		}
		MessageSystem.Broadcast("SettingsChanged");
	}
	/// <summary>
	/// Steps the scheme forward, skipping 1 and wrapping past 2: 0 becomes 1 and then 2, while 2
	/// becomes 3 and then 0. Only the panel and label of the resulting scheme are shown, and the
	/// touch scheme also reruns PlaceControls.
	/// </summary>
	public void OnButtonSettingsKeyboardToggle() {


		SettingsDataAccess.Controller++;

		if (SettingsDataAccess.Controller == 1) {
			SettingsDataAccess.Controller++;
		}
		if (SettingsDataAccess.Controller > 2) {
			SettingsDataAccess.Controller -= 3;
		}

		//Disable ControlSchemes:
		slideTouch.SetActive(false);
		slideKeyboard.SetActive(false);
		slideGamepad.SetActive(false);

		if (SettingsDataAccess.Controller == 0) {
			GameObject.Find("ButtonKeyboardToggle/ButtonGraphic/Text").GetComponent<tk2dTextMesh>().text="Touch";
			slideTouch.SetActive(true);
			PlaceControls(false);
		}
		if (SettingsDataAccess.Controller == 1) {
			GameObject.Find("ButtonKeyboardToggle/ButtonGraphic/Text").GetComponent<tk2dTextMesh>().text = "Keyboard";
			slideKeyboard.SetActive(true);
		}
		if (SettingsDataAccess.Controller == 2) {
			GameObject.Find("ButtonKeyboardToggle/ButtonGraphic/Text").GetComponent<tk2dTextMesh>().text = "Controller";
			slideGamepad.SetActive(true);
		}
		MessageSystem.Broadcast("SettingsChanged");//This propably should be the only one needed, but there are things about resetting the rumbler and placing the control objects that happens right there...
	}
	/// <summary>
	/// Lays out the four touch controls the same way. A stored position of Vector2.zero counts as
	/// unset: the default comes from a corner or the bottom centre of the controller camera's pixel
	/// rect, converted from screen to world to the camera's local space, offset, applied and saved,
	/// so later calls reuse the saved value. Sprite scale, collider size and resize handle all
	/// follow the saved scale.
	/// </summary>
	public void PlaceControls(bool isInitialization) {
		// At start-up slideTouch is hidden, and the GameObject.Find calls below need it active; it
		// is hidden again at the end.
		if (isInitialization) {
			slideTouch.SetActive(true);
		}
		//PlaceTouchControls
		Camera controllerCamera = GameObject.Find("ControllerCamera").GetComponent<Camera>();
		Rect camRect = controllerCamera.pixelRect;
		Vector3 pos;
		Vector2 tempVector;
		float scale;
		Transform DPad = GameObject.Find("SlideTouch/DraggableDpad").transform;
		tempVector = SettingsDataAccess.DPadPosition;
		if (tempVector != Vector2.zero) {
			pos = new Vector3(tempVector.x, tempVector.y, DPad.position.z);
			DPad.localPosition = pos;
		}
		else {
			// Default D-pad: the bottom-left corner, moved 0.49 right and 0.5 up in camera-local
			// units.
			pos = new Vector3(camRect.xMin, camRect.yMin, 0);
			pos = controllerCamera.transform.InverseTransformPoint(controllerCamera.ScreenToWorldPoint(pos));
			pos.x += 0.49f;
			pos.y += 0.5f;
			pos.z = DPad.position.z;
			DPad.localPosition = pos;
			SettingsDataAccess.DPadPosition = new Vector2(pos.x, pos.y);
		}
		scale = SettingsDataAccess.DPadSpriteScale;
		DPad.transform.FindChild("Sprite").localScale = new Vector3(scale, scale, 1);
		Vector3 spriteSize = DPad.FindChild("Sprite").GetComponent<tk2dSprite>().GetBounds().size;
		// The collider covers the sprite bounds times the sprite's local scale, so scaling the
		// sprite scales the touch area too.
		DPad.GetComponent<BoxCollider>().size = new Vector3(spriteSize.x * DPad.FindChild("Sprite").localScale.x, spriteSize.y * DPad.FindChild("Sprite").localScale.y, 1);
		// The resize handle sits at a quarter of the scale: the default D-pad scale of 1.6 puts it
		// at (0.4, -0.4, -1).
		DPad.transform.FindChild("Resizer").transform.localPosition = new Vector3(scale / 4, -scale / 4, -1);

		Transform JumpThrottle = GameObject.Find("SlideTouch/DraggableJumpThrottle").transform;
		tempVector = SettingsDataAccess.JumpButtonPosition;
		if (tempVector != Vector2.zero) {
			pos = new Vector3(tempVector.x, tempVector.y, JumpThrottle.position.z);
			JumpThrottle.localPosition = pos;
		}
		else {
			// Default jump/throttle: the bottom-right corner, 0.53 left and 0.25 up.
			pos = new Vector3(camRect.xMax, camRect.yMin, 0);
			pos = controllerCamera.transform.InverseTransformPoint(controllerCamera.ScreenToWorldPoint(pos));
			pos.x -= 0.53f;
			pos.y += 0.25f;
			pos.z = JumpThrottle.position.z;
			JumpThrottle.localPosition = pos;
			SettingsDataAccess.JumpButtonPosition = new Vector2(pos.x, pos.y);
		}
		scale = SettingsDataAccess.JumpButtonSpriteScale;
		JumpThrottle.transform.FindChild("Sprite").localScale = new Vector3(scale, scale, 1);
		spriteSize = JumpThrottle.FindChild("Sprite").GetComponent<tk2dSprite>().GetBounds().size;
		JumpThrottle.GetComponent<BoxCollider>().size = new Vector3(spriteSize.x * JumpThrottle.FindChild("Sprite").localScale.x, spriteSize.y * JumpThrottle.FindChild("Sprite").localScale.y, 1);
		JumpThrottle.transform.FindChild("Resizer").transform.localPosition = new Vector3(scale / 4, -scale / 4, -1);

		Transform AttackEjectButton = GameObject.Find("SlideTouch/DraggableStrike").transform;
		tempVector = SettingsDataAccess.AttackButtonPosition;
		if (tempVector != Vector2.zero) {
			pos = new Vector3(tempVector.x, tempVector.y, AttackEjectButton.position.z);
			AttackEjectButton.localPosition = pos;
		}
		else {
			// Default attack: also from the bottom-right corner, 0.25 left and 0.63 up, which
			// places it above the jump button.
			pos = new Vector3(camRect.xMax, camRect.yMin, 0);
			pos = controllerCamera.transform.InverseTransformPoint(controllerCamera.ScreenToWorldPoint(pos));
			pos.x -= 0.25f;
			pos.y += 0.63f;
			pos.z = AttackEjectButton.position.z;
			AttackEjectButton.localPosition = pos;
			SettingsDataAccess.AttackButtonPosition = new Vector2(pos.x, pos.y);
		}
		scale = SettingsDataAccess.AttackButtonSpriteScale;
		AttackEjectButton.transform.FindChild("Sprite").localScale = new Vector3(scale, scale, 1);
		spriteSize = AttackEjectButton.FindChild("Sprite").GetComponent<tk2dSprite>().GetBounds().size;
		AttackEjectButton.GetComponent<BoxCollider>().size = new Vector3(spriteSize.x * AttackEjectButton.FindChild("Sprite").localScale.x, spriteSize.y * AttackEjectButton.FindChild("Sprite").localScale.y, 1);
		AttackEjectButton.transform.FindChild("Resizer").transform.localPosition = new Vector3(scale / 4, -scale / 4, -1);

		Transform DetonateBombButton = GameObject.Find("SlideTouch/DraggableDetonateBomb").transform;
		tempVector = SettingsDataAccess.DetonateButtonPosition;
		if (tempVector != Vector2.zero) {
			pos = new Vector3(tempVector.x, tempVector.y, DetonateBombButton.position.z);
			DetonateBombButton.localPosition = pos;
		}
		else {
			// Default detonate: the bottom centre of the rect, 0.3 up.
			pos = new Vector3(camRect.center.x, camRect.yMin, 0);
			pos = controllerCamera.transform.InverseTransformPoint(controllerCamera.ScreenToWorldPoint(pos));
			pos.y += 0.3f;
			pos.z = DetonateBombButton.position.z;
			DetonateBombButton.localPosition = pos;
			SettingsDataAccess.DetonateButtonPosition = new Vector2(pos.x, pos.y);
		}
		scale = SettingsDataAccess.DetonateButtonSpriteScale;
		DetonateBombButton.transform.FindChild("Sprite").localScale = new Vector3(scale, scale, 1);
		spriteSize = DetonateBombButton.FindChild("Sprite").GetComponent<tk2dSprite>().GetBounds().size;
		DetonateBombButton.GetComponent<BoxCollider>().size = new Vector3(spriteSize.x * DetonateBombButton.FindChild("Sprite").localScale.x, spriteSize.y * DetonateBombButton.FindChild("Sprite").localScale.y, 1);
		DetonateBombButton.transform.FindChild("Resizer").transform.localPosition = new Vector3(scale / 4, -scale / 4, -1);
		if (isInitialization) {
			slideTouch.SetActive(false);
		}
	}

	#endregion
	#region Debugscreen
	public void OnDebugMenuBack() {
		ChangeState(StateMainMenu.GetInstance(this));
	}

	public void OnDebugMenuDebugOn(tk2dUIToggleButton uIItem) {
		DebugDataAccess.DebugOn = uIItem.IsOn;
	}
	public void OnDebugMenuShowFps(tk2dUIToggleButton uIItem) {
		DebugDataAccess.ShowFPS = uIItem.IsOn;
	}
	public void OnDebugMenuInfiniteHealth(tk2dUIToggleButton uIItem) {
		DebugDataAccess.InfiniteHealth = uIItem.IsOn;
	}
	public void OnDebugMenuInfiniteFuel(tk2dUIToggleButton uIItem) {
		DebugDataAccess.InfiniteFuel = uIItem.IsOn;
	}

	public void OnDebugMenuInfiniteOxygen(tk2dUIToggleButton uIItem) {
		DebugDataAccess.InfiniteOxygen = uIItem.IsOn;
	}

	public void OnDebugMenuVisibleEnemyealth(tk2dUIToggleButton uIItem) {
		DebugDataAccess.VisibleEnemyHealth = uIItem.IsOn;
	}

	public void OnDebugMenuInvincibleEnemys(tk2dUIToggleButton uIItem) {
		DebugDataAccess.InvincibleEnemies = uIItem.IsOn;
	}

	public void OnDebugMenuEnemyIgnore(tk2dUIToggleButton uIItem) {
		DebugDataAccess.EnemyIgnore = uIItem.IsOn;
	}

	public void OnDebugMenuSpawnEnemies(tk2dUIToggleButton uIItem) {
		DebugDataAccess.SpawnEnemies = uIItem.IsOn;
	}

	/// <summary>
	/// Empty text keeps the stored time scale. Other text goes through float.Parse, which throws
	/// FormatException on text that is not a number.
	/// </summary>
	public void OnDebugMenuTimeScale(tk2dUITextInput uIItem) {
		if (uIItem.Text!=string.Empty) {
			DebugDataAccess.TimeScale = float.Parse(uIItem.Text);
		}
	}

	public void OnDebugIndestructibleVehicles(tk2dUIToggleButton uIItem) {
		DebugDataAccess.IndestructibleVehicles = uIItem.IsOn;
	}
	/// <summary>
	/// Raising the level also sets EarthLives to 1 and refills Lives to 3 if they had run out, so
	/// the chosen level can be played.
	/// </summary>
	public void OnDebugMenuLevelPlus() {
		CampaignDataAccess.Level++;
		GameObject.Find("TextInputLevel").GetComponent<tk2dUITextInput>().Text = CampaignDataAccess.Level.ToString();
		CampaignDataAccess.EarthLives = 1;
		if (CampaignDataAccess.Lives <= 0) {
			CampaignDataAccess.Lives = 3;
		}
	}
	/// <summary>
	/// The level never drops below 0, yet the lives are restored the same way even when it was
	/// already 0.
	/// </summary>
	public void OnDebugMenuLevelMinus() {
		if (CampaignDataAccess.Level > 0) {
			CampaignDataAccess.Level--;
			GameObject.Find("TextInputLevel").GetComponent<tk2dUITextInput>().Text = CampaignDataAccess.Level.ToString();
		}
		//When retrying level 1, not as clear if next time should still be able to retry level one.
		CampaignDataAccess.EarthLives = 1;
		if (CampaignDataAccess.Lives <= 0) {
			CampaignDataAccess.Lives = 3;
		}
	}
	public void OnDebugMenuCogPlus() {
		GameDataAccess.VehicleToken++;
		GameObject.Find("TextMeshCogsAmount").GetComponent<tk2dTextMesh>().text = GameDataAccess.VehicleToken.ToString();
	}
	public void OnDebugMenuCogMinus() {
		// The token count never drops below 0, and the label only updates when it changes.
		if (GameDataAccess.VehicleToken > 0) {
			GameDataAccess.VehicleToken--;
			GameObject.Find("TextMeshCogsAmount").GetComponent<tk2dTextMesh>().text = GameDataAccess.VehicleToken.ToString();
		}
	}
	/// <summary>
	/// Loads the game scene directly with the saved seed, skipping the camera transition and the
	/// tutorial checks.
	/// </summary>
	public void OnDebugMenuStartLevel() {
		CampaignSeed.RetrieveSeed();
		SceneLoader.LoadScene("game");
	}
	public void OnDebugMenuClearMemory() {
		// PlayerPrefs.DeleteAll erases every saved preference, which is why the booster slots are
		// initialised again right after.
		PlayerPrefs.DeleteAll();
		GameDataAccess.InitBoosterSlots();
	}
	public void OnDebugMenuCardHouse() {
		SceneLoader.LoadScene("cardCombined", false);
	}
	public void OnDebugClearAchievements() {
		StatDataAccess.ClearStats();
	}
	public void GenerateCampaignSeed() {
		// System.Random.Next(1, int.MaxValue) returns a value from 1 to int.MaxValue - 1, so this
		// seed is never 0.
		CampaignDataAccess.CampaignSeed = new System.Random().Next(1, int.MaxValue);
	}

	/// <summary>
	/// Empty text stores 0 as the seed. Other text goes through int.Parse, which throws on
	/// non-integers or values outside the int range.
	/// </summary>
	public void OnDebugMenuSetSeed(tk2dUITextInput uiItem) {
		if (uiItem.Text == string.Empty) {
			CampaignDataAccess.CampaignSeed = 0;
		}
		else {
			CampaignDataAccess.CampaignSeed = int.Parse(uiItem.Text);
		}
	}
	public void OnDebugMenuResetIOSAchievements() {
		AchievementRouter.ResetAllAchivementsForIOS();
	}
	public void OnDebugMenuCompleteTutorials() {
		GameDataAccess.Tutorial1Completed = true;
		GameDataAccess.Tutorial2Completed = true;
	}

	#region BuyScreen
	public void OnBuyPremiumBuy() {
		GameDataAccess.IsGameBought = !GameDataAccess.IsGameBought;
		Debug.Log("Game is Bought = " + GameDataAccess.IsGameBought.ToString());
	}
	#endregion
	//Credits
	public void OnCreditsLaunchFB() {
		Application.OpenURL("https://www.facebook.com/examplestudio/");
	}

	public void OnCreditsLaunchTwitter() {
		Application.OpenURL("https://twitter.com/examplestudio");
	}

	public void OnCreditsLaunchWeb() {
		Application.OpenURL("http://www.studio.example/");
	}

	/// <summary>
	/// On quit the session's ad count is reported without being reset.
	/// </summary>
	private void OnApplicationQuit() {
		string eventName = "AdsPerSession";
		Dictionary<string, object> payload = new Dictionary<string, object>();
		payload.Add("Ads", GameDataAccess.adsShown);
		Analytics.CustomEvent(eventName, payload);
	}

	/// <summary>
	/// On pause the count is reported and reset to 0, so each pause closes a session. For example,
	/// 3 ads followed by a pause sends 3, and the next report counts from 0.
	/// </summary>
	private void OnApplicationPause(bool isPaused) {
		if (isPaused) {
			string eventName = "AdsPerSession";
			Dictionary<string, object> payload = new Dictionary<string, object>();
			payload.Add("Ads", GameDataAccess.adsShown);
			Analytics.CustomEvent(eventName, payload);
			GameDataAccess.adsShown = 0;
		}
	}

	public void On3dTouchTest() {
		SceneLoader.LoadScene("3dTouch");
	}
	#endregion
	#endregion
}
