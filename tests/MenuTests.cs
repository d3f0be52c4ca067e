/*
 * Runs the menu scene's MenuManager through the splash, title, main menu, campaign, settings,
 * controls, buy, debug and language features. Each test loads the scene with LoadMenu, usually
 * through ToMainMenu, then calls the manager's handlers directly or presses keys with Press. Fade
 * or EngineLoop.Run lets fades and scene loads finish before the input receiver, camera position,
 * loaded scene and stored data are checked.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests : World
{
	MenuManager menu;

	// The menu scene's objects that MenuManager.Start, SplashEnd and PlaceControls look up, each with the components fetched from it.
	void LoadMenu() {
		// The scene is loaded first, so GameObject.Find locates its MenuManager and Make reuses
		// scene objects that already carry the names below.
		Application.LoadLevel("menu");
		menu = GameObject.Find("MenuManager").GetComponent<MenuManager>();
		GameObject cam = Make("Camera", typeof(Camera), typeof(StateMover));
		cam.GetComponent<StateMover>().movementStates = new[] { new MovementState { name = "StartGame", targetPosition = new Vector2(0, 10), movementSpeed = 4 } };
		Make("BackgroundCamera");
		Make("ControllerCamera", typeof(Camera));
		// Screens are placed apart: settings at (10,0), button settings at (20,0), debug at
		// (0,-20) and buy at (0,20). The camera position asserted later, at z -100 and (0,0) for
		// the main menu, then shows which screen is in view.
		Make("ButtonSettingsScreen", typeof(MenuNavigator)).transform.position = new Vector3(20, 0, 0);
		Make("ButtonSettingsScreen/SlideKeyboard");
		Make("ButtonSettingsScreen/SlideGamepad");
		// Each touch control gets a collider, a Sprite child with a tk2dSprite and a Resizer
		// child; the controls test moves DraggableDpad and scales its Sprite.
		foreach(string control in new[] { "DraggableDpad", "DraggableJumpThrottle", "DraggableStrike", "DraggableDetonateBomb" }) {
			Make("ButtonSettingsScreen/SlideTouch/" + control, typeof(BoxCollider));
			Make("ButtonSettingsScreen/SlideTouch/" + control + "/Sprite", typeof(tk2dSprite));
			Make("ButtonSettingsScreen/SlideTouch/" + control + "/Resizer");
		}
		Make("ButtonKeyboardToggle/ButtonGraphic/Text", typeof(tk2dTextMesh));
		Make("DebugScreen").transform.position = new Vector3(0, -20, 0);
		Make("MainMenuScreen", typeof(MenuNavigator));
		Make("TitleAnchor/TitleScreen", typeof(Animator), typeof(TittleScreenAnyKeyer));
		Make("TitleAnchor/TitleText", typeof(Animator), typeof(TitleTextBehaviour)).GetComponent<TitleTextBehaviour>().target = Make("TitleTarget").transform;
		foreach(string name in new[] { "FarBackground", "Paralax2", "VersionNumberText", "Tutorial1Button", "Tutorial2Button", "TutorialText", "ContinueButton", "StartNewGameButton", "CampaignInfoState", "ExitGameButton", "PromtMainMenu" }) {
			Make(name);
		}
		Make("LevelButton1", typeof(MenuNavigatorTrack));
		// Buttons 2 to 5 get an enabler wired to their own tk2dUIItem and collider, which the
		// level select test reads; button 1 gets only a track.
		for(int i = 2; i <= 5; i++) {
			GameObject button = Make("LevelButton" + i, typeof(tk2dUIItem), typeof(BoxCollider), typeof(MenuNavigatorTrack), typeof(ButtonEnabler));
			button.GetComponent<ButtonEnabler>().uiItem = button.GetComponent<tk2dUIItem>();
			button.GetComponent<ButtonEnabler>().itemCollider = button.GetComponent<BoxCollider>();
		}
		Make("CampaignScreen", typeof(MenuNavigator));
		Make("BuyScreen").transform.position = new Vector3(0, 20, 0);
		Make("CampaignLevelSelectState", typeof(MenuNavigator));
		Make("SettingsScreen", typeof(MenuNavigator)).transform.position = new Vector3(10, 0, 0);
		Make("CreditsScreen", typeof(MenuNavigator));
		Make("CreditsRoot");
		Make("Promt", typeof(StartGamePrompt), typeof(MenuNavigator));
		foreach(string name in new[] { "CogTextMesh", "CardTextMesh", "RecordText", "LastText", "TextMeshCogsAmount" }) {
			Make(name, typeof(tk2dTextMesh));
		}
		foreach(string name in new[] { "DebugOn", "EnemyIgnore", "InfiniteFuel", "InfiniteHealth", "InfiniteOxygen", "InvincibleEnemies", "ShowFPS", "SpawnEnemies", "VisibleEnemyHealth", "IndestructibleVehicles" }) {
			Make("Checkbox" + name, typeof(tk2dUIToggleControl));
		}
		Make("TextInputTimeScale", typeof(tk2dUITextInput));
		Make("TextInputLevel", typeof(tk2dUITextInput));
		Make("FadeToBlack", typeof(tk2dSprite), typeof(FadeToBlackBehaviour)).GetComponent<FadeToBlackBehaviour>().fadeSpeed = 5;

		// The splash is built inactive so SplashScreenBehaviour does not start until its
		// TransformerManager holds both states; crescentUp names bitWeirdAway as its next state.
		GameObject splash = new GameObject("SplashScreen");
		splash.SetActive(false);
		TransformerManager transformers = splash.AddComponent<TransformerManager>();
		MoveTransformer crescentUp = ScriptableObject.CreateInstance<MoveTransformer>();
		crescentUp.stateName = "crescentUp";
		crescentUp.speed = 4;
		crescentUp.nextState = "bitWeirdAway";
		MoveTransformer bitWeirdAway = ScriptableObject.CreateInstance<MoveTransformer>();
		bitWeirdAway.stateName = "bitWeirdAway";
		bitWeirdAway.speed = 4;
		transformers.transformers = new System.Collections.Generic.List<BaseTransformer> { crescentUp, bitWeirdAway };
		splash.AddComponent<SplashScreenBehaviour>();
		splash.SetActive(true);

		// Assigned after the scene load: the parallax camera, a shaker with a Rumble state, a
		// rumble sound source, and the exit prompt, which gets a navigator and starts hidden.
		menu.paralaxCameras = new[] { cam };
		menu.cameraShaker = Make("CameraShaker", typeof(StateMover)).GetComponent<StateMover>();
		menu.cameraShaker.movementStates = new[] { new MovementState { name = "Rumble" } };
		menu.rumblingSound = menu.gameObject.AddComponent<AudioSource>();
		menu.promtMainMenu = GameObject.Find("PromtMainMenu");
		menu.promtMainMenu.AddComponent<MenuNavigator>();
		menu.promtMainMenu.SetActive(false);
	}

	/// <summary>
	/// Walks the path one name at a time. The first name is looked up scene-wide with
	/// GameObject.Find, which sees only active objects, and each later name only among the previous
	/// object's children; any missing one is created. Each object is parented to the one before it,
	/// so a found first object is moved to the scene root. Components go on the last object only,
	/// on every call.
	/// </summary>
	static GameObject Make(string path, params Type[] components) {
		Transform parent = null;
		GameObject go = null;
		foreach(string part in path.Split('/')) {
			Transform found = parent == null ? (GameObject.Find(part) != null ? GameObject.Find(part).transform : null) : parent.FindChild(part);
			go = found != null ? found.gameObject : new GameObject(part);
			go.transform.parent = parent;
			parent = go.transform;
		}
		foreach(Type t in components) {
			go.AddComponent(t);
		}
		return go;
	}

	/// <summary>
	/// The key is down for exactly one frame and is up again when Press returns.
	/// </summary>
	void Press(KeyCode key) {
		Input.SetKey(key, true);
		EngineLoop.Frame();
		Input.SetKey(key, false);
		EngineLoop.Frame();
	}

	[Fact]
	public void SplashEndsOnTheTitleAndAKeyOpensTheMainMenu() {
		// isSpent is static, so each test sets it: false here so the splash plays, and true in
		// ToMainMenu to skip it.
		SplashScreenBehaviour.isSpent = false;
		SettingsDataAccess.Controller = 1;
		LoadMenu();
		EngineLoop.Run(120);

		// After the splash, the flag is set, the splash object destroyed, the title shown and its
		// any-key component taking the input.
		Assert.True(SplashScreenBehaviour.isSpent);
		Assert.Null(GameObject.Find("SplashScreen"));
		Assert.True(menu.titleScreen.activeSelf);
		Assert.IsType<TittleScreenAnyKeyer>(menu.inputManager.InputReceiver);

		Press(KeyCode.Return);
		Assert.Same(menu.mainNavigator, menu.inputManager.InputReceiver);
	}

	void ToMainMenu() {
		SplashScreenBehaviour.isSpent = true;
		LoadMenu();
		EngineLoop.Frame();
		menu.OnMenuTitle();
	}

	// Lets the menu's fade to black and back run its callbacks.
	static void Fade() {
		EngineLoop.Run(30);
	}

	[Fact]
	public void MainMenuGoesToSettingsAndBackAndTheExitPromptTakesTheInput() {
		ToMainMenu();
		// Without the stored lives that the next test sets, the continue button is hidden.
		Assert.False(menu.continueButton.activeSelf);

		menu.OnMenuToSettings();
		Fade();
		Assert.Same(menu.settingsNavigator, menu.inputManager.InputReceiver);
		Assert.Equal(new Vector3(10, 0, -100), menu.cam.transform.position);
		// Escape in settings goes back to the main screen after a fade; Escape on the main screen
		// opens the exit prompt at once, without a fade.
		Press(KeyCode.Escape);
		Fade();
		Assert.Same(menu.mainNavigator, menu.inputManager.InputReceiver);
		Assert.Equal(new Vector3(0, 0, -100), menu.cam.transform.position);

		Press(KeyCode.Escape);
		Assert.True(menu.promtMainMenu.activeSelf);
		Assert.Same(menu.promtMainMenu.GetComponent<MenuNavigator>(), menu.inputManager.InputReceiver);
		menu.OnMenuTogglePromt();
		Assert.Same(menu.mainNavigator, menu.inputManager.InputReceiver);
		menu.OnMenuExitGame();
		Assert.True(EngineLoop.QuitRequested);
	}

	[Fact]
	public void ContinueIsShownWhileTheCampaignHasLives() {
		CampaignDataAccess.Lives = 2;
		CampaignDataAccess.EarthLives = 1;
		ToMainMenu();
		Assert.True(menu.continueButton.activeSelf);
	}

	void StartFromCampaign(Action start) {
		ToMainMenu();
		menu.OnMenuStartGame();
		start();
		EngineLoop.Run(40);
	}

	[Fact]
	public void NewGameStartsAFreshCampaignInTheFirstTutorial() {
		// Level 12 is stored so the reset shows: a new game sets level 0, 3 lives, 1 earth life
		// and a positive seed, then plays animation1 and Tutorial1.
		CampaignDataAccess.Level = 12;
		StartFromCampaign(() => menu.OnCampaignStarGamePromt());
		Assert.Equal("animation1", EngineLoop.LoadedScene);
		Assert.Equal(3, CampaignDataAccess.Lives);
		Assert.Equal(1, CampaignDataAccess.EarthLives);
		Assert.Equal(0, CampaignDataAccess.Level);
		Assert.True(CampaignDataAccess.CampaignSeed > 0);
		EngineLoop.Run(80);
		Assert.Equal("Tutorial1", EngineLoop.LoadedScene);
	}

	[Fact]
	public void NewGameAfterTheTutorialsAsksFirstThenGoesToTheGame() {
		// With both tutorials done, a new game asks through the prompt first; after OK the menu
		// still shows at the first check, and the game loads only after more loop time.
		GameDataAccess.Tutorial1Completed = true;
		GameDataAccess.Tutorial2Completed = true;
		CampaignDataAccess.EarthLives = 1;
		StartFromCampaign(() => menu.OnCampaignStarGamePromt());
		Assert.True(menu.promt.activeSelf);
		Assert.Equal("menu", EngineLoop.LoadedScene);

		menu.OnPromtOk();
		EngineLoop.Run(30);
		Assert.Equal("menu", EngineLoop.LoadedScene);
		EngineLoop.Run(40);
		Assert.Equal("game", EngineLoop.LoadedScene);
	}

	[Fact]
	public void AnUnfinishedSecondTutorialIsResumedByNewGameAndContinue() {
		// With only the first tutorial done, new game and continue both resume with animation2,
		// and continue keeps the stored single life.
		GameDataAccess.Tutorial1Completed = true;
		StartFromCampaign(() => menu.OnCampaignStarGamePromt());
		Assert.Equal("animation2", EngineLoop.LoadedScene);

		CampaignDataAccess.Lives = 1;
		StartFromCampaign(() => menu.OnCampaignContinue());
		Assert.Equal("animation2", EngineLoop.LoadedScene);
		Assert.Equal(1, CampaignDataAccess.Lives);
	}

	[Fact]
	public void BackingOutOfTheNewGamePromptGivesTheInputBackToTheCampaignMenu() {
		CampaignDataAccess.EarthLives = 1;
		ToMainMenu();
		menu.OnMenuStartGame();
		menu.OnCampaignStarGamePromt();
		Assert.True(menu.promt.activeSelf);

		menu.OnPromtBack();
		Assert.False(menu.promt.activeSelf);
		Assert.Same(menu.campaignNavigator, menu.inputManager.InputReceiver);
	}

	[Fact]
	public void LevelSelectOpensTheReachedCheckpointsAndStartsThere() {
		GameDataAccess.Tutorial1Completed = true;
		GameDataAccess.Tutorial2Completed = true;
		// Checkpoint 12 is expected to enable level buttons 2 and 3 only and to put the navigator
		// on button 3. Starting there stores level 9, plot machine wins -7 and 3 lives.
		GameDataAccess.LatestCheckPointLevel = 12;
		CampaignDataAccess.EarthLives = 1;
		ToMainMenu();
		menu.OnMenuStartGame();
		Assert.True(menu.levelButton2Enabler.IsEnabled);
		Assert.True(menu.levelButton3Enabler.IsEnabled);
		Assert.False(menu.levelButton4Enabler.IsEnabled);
		Assert.False(menu.levelButton5Enabler.IsEnabled);

		menu.OnFadeToCampaignLevelSelect();
		Fade();
		Assert.Same(menu.levelButton3Track, menu.campaignLevelSelectNavigator.CurrentPosition);
		// The first pick only opens the prompt; after backing out, picking again and confirming
		// through the start prompt starts the level.
		menu.OnCampaignStartLevelNumber(GameObject.Find("LevelButton3").GetComponent<tk2dUIItem>());
		Assert.True(menu.promt.activeSelf);
		menu.OnPromtBack();
		menu.OnCampaignStartLevelNumber(GameObject.Find("LevelButton3").GetComponent<tk2dUIItem>());
		menu.startGamePrompt.OnStartGame();
		Assert.Equal(9, CampaignDataAccess.Level);
		Assert.Equal(-7, CampaignDataAccess.PlotMachineWins);
		Assert.Equal(3, CampaignDataAccess.Lives);
		EngineLoop.Run(70);
		Assert.Equal("game", EngineLoop.LoadedScene);
	}

	[Fact]
	public void TutorialReplayButtonsLoadTheirAnimations() {
		GameDataAccess.Tutorial1CheckpointId = 3;
		ToMainMenu();
		menu.OnCampaignTutorial1();
		Assert.Equal("animation1", EngineLoop.LoadedScene);
		Assert.Equal(0, GameDataAccess.Tutorial1CheckpointId);
		ToMainMenu();
		menu.OnCampaignTutorial2();
		Assert.Equal("animation2", EngineLoop.LoadedScene);
	}

	[Fact]
	public void ControlsScreenCyclesTouchAndGamepadAndSavesTheTouchLayout() {
		// Touch scheme 0 opens the touch slide; the toggle then goes from 0 to 2 and back to 0,
		// switching the label and slides each time.
		SettingsDataAccess.Controller = 0;
		ToMainMenu();
		menu.OnSettingsToControls();
		Fade();
		Assert.Same(menu.buttonSettingsNavigator, menu.inputManager.InputReceiver);
		Assert.True(menu.slideTouch.activeSelf);
		Vector2 defaultDPad = SettingsDataAccess.DPadPosition;
		Assert.NotEqual(Vector2.zero, defaultDPad);

		tk2dTextMesh label = GameObject.Find("ButtonKeyboardToggle/ButtonGraphic/Text").GetComponent<tk2dTextMesh>();
		menu.OnButtonSettingsKeyboardToggle();
		Assert.Equal(2, SettingsDataAccess.Controller);
		Assert.Equal("Controller", label.text);
		Assert.True(menu.slideGamepad.activeSelf);
		Assert.False(menu.slideTouch.activeSelf);
		menu.OnButtonSettingsKeyboardToggle();
		Assert.Equal(0, SettingsDataAccess.Controller);
		Assert.Equal("Touch", label.text);

		Transform dPad = GameObject.Find("SlideTouch/DraggableDpad").transform;
		// Moving the DPad and scaling its sprite, then leaving with Escape, is expected to store
		// both, as the asserts after Restart() read back (1.5, 2) and scale 2.
		dPad.localPosition = new Vector3(1.5f, 2f, 0);
		dPad.FindChild("Sprite").localScale = new Vector3(2f, 2f, 1);
		Press(KeyCode.Escape);
		Fade();
		Assert.Same(menu.settingsNavigator, menu.inputManager.InputReceiver);
		Restart();
		Assert.Equal(new Vector2(1.5f, 2f), SettingsDataAccess.DPadPosition);
		Assert.Equal(2f, SettingsDataAccess.DPadSpriteScale);

		menu.OnButtonSettingsReset();
		Assert.Equal(defaultDPad, SettingsDataAccess.DPadPosition);
		Assert.Equal(1.6f, SettingsDataAccess.DPadSpriteScale);
	}

	[Fact]
	public void VolumeSliderAndKeyBinderSaveTheirSettings() {
		ToMainMenu();
		float broadcast = -1;
		MessageSystem.AddListener<float>("SetMusicVolume", v => broadcast = v);
		GameObject sliderObject = new GameObject("MusicSlider");
		tk2dUIScrollbar scrollbar = sliderObject.AddComponent<tk2dUIScrollbar>();
		AudioSliderBehaviour slider = sliderObject.AddComponent<AudioSliderBehaviour>();
		slider.slider = scrollbar;
		slider.sliderType = AudioSliderBehaviour.SliderType.MUSIC;
		SettingsDataAccess.MusicVolume = 0.7f;
		SettingsDataAccess.KeyboardBindingsObject = new KeyboardBindings();
		KeyBinder binder = Make("JumpKey", typeof(KeyBinder)).GetComponent<KeyBinder>();
		binder.textMesh = binder.gameObject.AddComponent<tk2dTextMesh>();
		binder.control = ControlsEnum.JUMP;
		// One frame lets slider and binder start: the slider shows the stored 0.7 and the binder
		// the default jump key S.
		EngineLoop.Frame();
		Assert.Equal(0.7f, scrollbar.Value);
		Assert.Equal("S", binder.textMesh.text);

		// Setting the scrollbar to 0.4 is expected to broadcast 1, leave slider.RIGHT null and
		// store music volume 0.5 to four decimals.
		scrollbar.Value = 0.4f;
		Assert.Equal(1f, broadcast);
		Assert.Null(slider.RIGHT);
		Assert.Equal(0.5f, SettingsDataAccess.MusicVolume, 4);

		// While the binder waits for a key, the menu's input manager is disabled. Pressing W binds
		// it, shows W, re-enables input and stores the binding across Restart().
		binder.StartKeyCheck();
		Assert.False(menu.inputManager.enabled);
		Press(KeyCode.W);
		Assert.Equal("W", binder.textMesh.text);
		Assert.True(menu.inputManager.enabled);
		Restart();
		Assert.Equal(KeyCode.W, SettingsDataAccess.KeyboardBindingsObject.jumpThrottleKey);
		Assert.Equal(0.5f, SettingsDataAccess.MusicVolume, 4);
	}

	[Fact]
	public void BuyScreenIsReachedAndItsButtonTogglesTheBoughtFlag() {
		ToMainMenu();
		menu.OnMenuToBuy();
		Fade();
		Assert.Equal(new Vector3(0, 20, -100), menu.cam.transform.position);
		menu.OnBuyPremiumBuy();
		Assert.True(GameDataAccess.IsGameBought);
		menu.OnBuyPremiumBuy();
		Assert.False(GameDataAccess.IsGameBought);
	}

	[Fact]
	public void DebugMenuShowsAndWritesTheDebugSettings() {
		// Set before loading, so the debug screen shows them: InfiniteFuel checked, DebugOn
		// unchecked and the level text 3.
		DebugDataAccess.InfiniteFuel = true;
		CampaignDataAccess.Level = 3;
		ToMainMenu();
		menu.OnMenuToDebug();
		Assert.Equal(new Vector3(0, -20, -100), menu.cam.transform.position);
		Assert.True(GameObject.Find("CheckboxInfiniteFuel").GetComponent<tk2dUIToggleControl>().IsOn);
		Assert.False(GameObject.Find("CheckboxDebugOn").GetComponent<tk2dUIToggleControl>().IsOn);
		tk2dUITextInput levelText = GameObject.Find("TextInputLevel").GetComponent<tk2dUITextInput>();
		Assert.Equal("3", levelText.Text);

		tk2dUIToggleControl debugOn = GameObject.Find("CheckboxDebugOn").GetComponent<tk2dUIToggleControl>();
		debugOn.IsOn = true;
		// The handlers take the control as their argument, so its IsOn or Text is set first.
		menu.OnDebugMenuDebugOn(debugOn);
		Assert.True(DebugDataAccess.DebugOn);
		tk2dUITextInput timeScale = GameObject.Find("TextInputTimeScale").GetComponent<tk2dUITextInput>();
		timeScale.Text = "0.5";
		menu.OnDebugMenuTimeScale(timeScale);
		Assert.Equal(0.5f, DebugDataAccess.TimeScale);

		// Level plus raises the level and its text and sets 3 lives and 1 earth life; level minus
		// at 0 stays at 0.
		menu.OnDebugMenuLevelPlus();
		Assert.Equal(4, CampaignDataAccess.Level);
		Assert.Equal("4", levelText.Text);
		Assert.Equal(3, CampaignDataAccess.Lives);
		Assert.Equal(1, CampaignDataAccess.EarthLives);
		CampaignDataAccess.Level = 0;
		menu.OnDebugMenuLevelMinus();
		Assert.Equal(0, CampaignDataAccess.Level);
		menu.OnDebugMenuCogPlus();
		Assert.Equal(1, GameDataAccess.VehicleToken);
		Assert.Equal("1", GameObject.Find("TextMeshCogsAmount").GetComponent<tk2dTextMesh>().text);

		// Clearing memory turns debug off and stores GDBoosterSlot0Locked as 0 and
		// GDBoosterSlot1Locked as 1.
		menu.OnDebugMenuClearMemory();
		Assert.False(DebugDataAccess.DebugOn);
		Assert.Equal(0, PlayerPrefs.GetInt("GDBoosterSlot0Locked"));
		Assert.Equal(1, PlayerPrefs.GetInt("GDBoosterSlot1Locked"));

		// The seed comes from the level text input, 1234 here, and starting the level then loads
		// the game scene.
		levelText.Text = "1234";
		menu.OnDebugMenuSetSeed(levelText);
		menu.OnDebugMenuStartLevel();
		Assert.Equal(1234, CampaignSeed.Seed);
		Assert.Equal("game", EngineLoop.LoadedScene);
	}

	[Fact]
	public void LocalizedTextFollowsTheChosenLanguage() {
		// ChangeLanguage sets the static language used by GetText, and an unknown key returns an
		// error text that names the key.
		LocalizedTextLoader.ChangeLanguage(2);
		Assert.Equal("Fang an, du Narr!", LocalizedTextLoader.GetText("START"));
		Assert.Equal("Error! Key [NONE] not found!", LocalizedTextLoader.GetText("NONE"));
		// A loader with key SUN fills its text mesh after one frame and is expected to follow each
		// later language change.
		LocalizedTextLoader loader = Make("StartText", typeof(tk2dTextMesh), typeof(LocalizedTextLoader)).GetComponent<LocalizedTextLoader>();
		loader.key = "SUN";
		loader.textMesh = loader.GetComponent<tk2dTextMesh>();
		EngineLoop.Frame();
		Assert.Equal("Preiset die Sonne!", loader.textMesh.text);

		LocalizedTextLoader.ChangeLanguage(1);
		Assert.Equal("Ylistäkää aurinkoa!", loader.textMesh.text);
		loader.ChangeToEnglish();
		Assert.Equal("Praise The Sun!", loader.textMesh.text);
		LocalizedTextLoader.ChangeLanguage(3);
		Restart();
		Assert.Equal(3, LocalizedTextLoader.language);
		Assert.Equal("¡Empieza, insensato!", LocalizedTextLoader.GetText("START"));
	}
}
