/*
 * Drives the game scene through its briefing, play and the ways a level ends, checking broadcast
 * messages, stored data, Time.timeScale and the input manager's receiver. Stored values go into
 * PlayerPrefs before GameScene.Load. Launch passes the three briefing screens and Playing does
 * both. Heard records only messages broadcast after it subscribes, and State reads the manager's
 * private current state by reflection.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameSceneTests : World
{
	/// <summary>
	/// Each lambda captures its own loop variable, so each broadcast appends its own name, in the
	/// order the messages arrive.
	/// </summary>
	static List<string> Heard(params string[] messages) {
		List<string> heard = new List<string>();
		foreach(string message in messages) {
			MessageSystem.AddListener(message, () => heard.Add(message));
		}
		return heard;
	}

	// The briefing's three screens passed with their next buttons: briefing, boosters, vehicle.
	static void Launch(GameManager gameManager) {
		for(int i = 0; i < 3; i++) {
			gameManager.guiBehaviour.OnNextButton();
		}
	}

	[Fact]
	public void BriefingLeadsThroughBoostersAndVehicleIntoPlay() {
		PlayerPrefs.SetInt("CDLives", 3);
		// Subscribed before Load, because the briefing's enter message is broadcast during loading
		// and the first assert expects it.
		List<string> heard = Heard("GameStateBriefingEnter", "GameStateGameEnter", "TRACArrive");
		GameManager gameManager = GameScene.Load();
		GUIBehaviour gui = gameManager.guiBehaviour;

		Assert.Equal(new[] { "GameStateBriefingEnter" }, heard);
		// In the briefing the camera is expected at zoom 0.07, to three decimals, on the level
		// object, with the menu navigator holding input and the astronaut hidden.
		Assert.Equal(0.07f, gameManager.cameraBehaviour.Zoom, 3);
		Assert.Same(gameManager.levelBehaviour.gameObject, gameManager.cameraBehaviour.target);
		Assert.True(gui.briefingMenu.gameObject.activeSelf);
		Assert.True(gui.briefingMenu.nextButton.activeSelf);
		Assert.Same(gameManager.menuNavigator, gameManager.inputManager.InputReceiver);
		Assert.False(gameManager.astronaut.activeSelf);

		// Each next advances one screen: the booster state first, then the vehicle menu's
		// navigator takes input, then play begins and the astronaut appears.
		gui.OnNextButton();
		Assert.Same(GUIBoosterState.GetInstance, gui.SMachine.CurrentState);
		Assert.True(gui.boosterMenu.IsInitialized);
		Assert.False(gui.briefingMenu.gameObject.activeSelf);
		gui.OnNextButton();
		Assert.Same(gui.vehicleMenu.menuNavigator, gameManager.inputManager.InputReceiver);
		gui.OnNextButton();

		Assert.Equal(new[] { "GameStateBriefingEnter", "GameStateGameEnter" }, heard);
		Assert.False(gui.vehicleMenu.gameObject.activeSelf);
		Assert.True(gameManager.astronaut.activeSelf);
		Assert.Same(gameManager.astronautBehaviour, gameManager.inputManager.InputReceiver);
		// TRACArrive is not among the messages when play starts; it is expected only after the
		// loop has run.
		EngineLoop.Run(70);
		Assert.Contains("TRACArrive", heard);
	}

	static GameManager Playing(int lives, int earthLives = 1) {
		PlayerPrefs.SetInt("CDLives", lives);
		PlayerPrefs.SetInt("CDEarthLives", earthLives);
		GameManager gameManager = GameScene.Load();
		Launch(gameManager);
		return gameManager;
	}

	/// <summary>
	/// If the private field is renamed, GetField returns null and the GetValue call throws
	/// NullReferenceException instead of failing an assert.
	/// </summary>
	static object State(GameManager gameManager) {
		return typeof(GameManager).GetField("currentState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gameManager);
	}

	[Fact]
	public void DetonationAdvancesTheCampaignAndEndsInTheResults() {
		// Campaign level 4, record 9 and checkpoint 14 are stored first; after the win the level
		// is expected at 5 while record and checkpoint keep 9 and 14 and no high score is flagged.
		PlayerPrefs.SetInt("CDLevel", 4);
		PlayerPrefs.SetInt("GDRecordLevel", 9);
		PlayerPrefs.SetInt("GDCheckPoint", 14);
		GameManager gameManager = Playing(3);
		List<string> heard = Heard("BombsDetonated", "PauseTimer", "TRACLeave");

		gameManager.HandleControls(new ControlState { buttonDetonate = true });
		Assert.Empty(heard);
		MessageSystem.Broadcast("AllBombsArmed");
		EngineLoop.Run(65);
		// Two presses after arming give each of the three messages exactly once, so the second
		// press adds nothing.
		gameManager.HandleControls(new ControlState { buttonDetonate = true });
		gameManager.HandleControls(new ControlState { buttonDetonate = true });

		Assert.Equal(new[] { "BombsDetonated", "PauseTimer", "TRACLeave" }, heard);
		Assert.Equal(5, CampaignDataAccess.Level);
		Assert.Equal(14, GameDataAccess.LatestCheckPointLevel);
		Assert.Equal(9, GameDataAccess.RecordLevel);
		Assert.False(CampaignDataAccess.GotHighScore);
		Assert.False(LevelDataAccess.Sacrificed);
		Assert.True(LevelDataAccess.Victory);
		MessageSystem.Broadcast("AddPlotnium");
		EngineLoop.Run(125);

		// At the results, lives stay at 3, the player's level seed is copied to LevelDataAccess
		// and time scale is back at 1.
		Assert.IsType<StateResult>(State(gameManager));
		Assert.Equal(3, CampaignDataAccess.Lives);
		Assert.Equal(1, LevelDataAccess.CollectedPlotnium);
		Assert.Equal(gameManager.playerData.levelSeed, LevelDataAccess.Seed);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void DetonatingOutsideTheTracSacrificesTheAstronautAndSetsARecord() {
		GameManager gameManager = Playing(3);
		// Released outside the TRAC, detonating costs a life (3 to 2), swaps in the sacrifice
		// object and sets record level 1 with the high score flag.
		MessageSystem.Broadcast("PlayerReleased");
		MessageSystem.Broadcast("AllBombsArmed");
		EngineLoop.Run(65);

		gameManager.HandleControls(new ControlState { buttonDetonate = true });

		Assert.True(LevelDataAccess.Sacrificed);
		Assert.Equal(2, CampaignDataAccess.Lives);
		Assert.False(gameManager.astronaut.activeSelf);
		Assert.True(gameManager.sacrificeAstronaut.activeSelf);
		Assert.Equal(1, GameDataAccess.RecordLevel);
		Assert.True(CampaignDataAccess.GotHighScore);
		// The sacrifice plays out while still in the game state; the results state comes only
		// after more loop time.
		EngineLoop.Run(125);
		Assert.IsType<StateGame>(State(gameManager));
		EngineLoop.Run(80);
		Assert.IsType<StateResult>(State(gameManager));
	}

	[Fact]
	public void TimeRunningOutCostsACrewmanAndTheEarth() {
		// Earth lives start at 2 so their drop is visible: TimesUp takes a life at once, while the
		// earth life is gone by the time the results show.
		GameManager gameManager = Playing(3, 2);

		MessageSystem.Broadcast("TimesUp");
		Assert.Equal(2, CampaignDataAccess.Lives);
		Assert.False(LevelDataAccess.Victory);
		EngineLoop.Run(125);

		Assert.IsType<StateResult>(State(gameManager));
		Assert.Equal(1, CampaignDataAccess.EarthLives);
	}

	[Fact]
	public void DeathShowsTheEndScreenThenRebriefsOrEndsWithoutCrew() {
		// Two lives and two earth lives: the first death leaves one life and returns to the
		// briefing, and the second leaves none and ends in the results.
		GameManager gameManager = Playing(2, 2);

		MessageSystem.Broadcast<DamageData>("PlayerDeath", new DamageData());
		Assert.IsType<StateEnd>(State(gameManager));
		Assert.Equal(0.5f, Time.timeScale);
		// Death enters the end state at half speed; a select at once is ignored, and only a select
		// after the loop has run moves on and restores time scale 1.
		gameManager.inputManager.InputReceiver.HandleControls(new ControlState { menuSelect = true });
		Assert.IsType<StateEnd>(State(gameManager));
		EngineLoop.Run(130);
		gameManager.inputManager.InputReceiver.HandleControls(new ControlState { menuSelect = true });
		Assert.IsType<StateBriefing>(State(gameManager));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, CampaignDataAccess.Lives);

		Launch(gameManager);
		MessageSystem.Broadcast<DamageData>("PlayerDeath", new DamageData());
		EngineLoop.Run(130);
		gameManager.inputManager.InputReceiver.HandleControls(new ControlState { menuSelect = true });
		Assert.IsType<StateResult>(State(gameManager));
		Assert.Equal(0, CampaignDataAccess.Lives);
		Assert.Equal(1, CampaignDataAccess.EarthLives);
		Assert.False(LevelDataAccess.Victory);
	}

	[Fact]
	public void PauseFreezesAndMutesTheGameAndIsRefusedOnceItEnds() {
		GameManager gameManager = Playing(3);
		List<string> heard = Heard("GamePaused", "GameUnPaused");
		GameObject pauseMenu = gameManager.pauseMenu;

		// Pause toggles: the first call freezes time, shows the pause menu, mutes the audio
		// listener and gives input to the menu's navigator; the second call undoes all four.
		Object.FindObjectOfType<PauseButtonBehaviour>().Pause();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(pauseMenu.activeSelf);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Same(pauseMenu.GetComponent<MenuNavigator>(), gameManager.inputManager.InputReceiver);
		Object.FindObjectOfType<PauseButtonBehaviour>().Pause();

		Assert.Equal(new[] { "GamePaused", "GameUnPaused" }, heard);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pauseMenu.activeSelf);
		Assert.Equal(SettingsDataAccess.MasterVolume * SettingsDataAccess.SoundVolume, AudioListener.volume);
		Assert.Same(gameManager.astronautBehaviour, gameManager.inputManager.InputReceiver);

		// Once TimesUp has ended the game, an OnPause broadcast leaves time scale and pause menu
		// untouched.
		MessageSystem.Broadcast("TimesUp");
		MessageSystem.Broadcast("OnPause");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pauseMenu.activeSelf);
	}

	[Fact]
	public void PauseMenuMutesTheMusicAndLeavesForTheMenu() {
		PlayerPrefs.SetFloat("SDMasterVolume", 0.8f);
		GameManager gameManager = Playing(3);
		tk2dSprite note = gameManager.pauseMenu.transform.Find("ButtonMuteMusic/Note").GetComponent<tk2dSprite>();
		MessageSystem.Broadcast("OnPause");

		// The first toggle, a click on the mute button, sets master volume to 0, keeps 0.8 as the
		// previous value and shows WhiteNoteDenied; calling OnPauseMuteMusic toggles back to 0.8
		// and WhiteNote.
		gameManager.pauseMenu.transform.FindChild("ButtonMuteMusic").GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Equal(0f, SettingsDataAccess.MasterVolume);
		Assert.Equal(0.8f, SettingsDataAccess.PrevMasterVolume);
		Assert.Equal("WhiteNoteDenied", note.CurrentSprite.name);
		gameManager.OnPauseMuteMusic();
		Assert.Equal(0.8f, SettingsDataAccess.MasterVolume);
		Assert.Equal("WhiteNote", note.CurrentSprite.name);

		gameManager.OnPauseMainMenuButtonUp();
		EngineLoop.Run(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("menu", EngineLoop.LoadedScene);
	}

	[Fact]
	public void HudShowsLivesPlotniumBombsAndHealth() {
		GameManager gameManager = Playing(3);
		Transform hud = gameManager.hudBehaviour.transform;

		Assert.Equal("3", hud.Find("MiddlePanel/Group/Lives/LifeUnits").GetComponent<tk2dTextMesh>().text);
		Assert.Equal("/" + LevelDataAccess.TotalBombslots, hud.Find("RightPanel/Group/Bombs/BombsAll").GetComponent<tk2dTextMesh>().text);
		MessageSystem.Broadcast("AddPlotnium");
		MessageSystem.Broadcast("AddPlotnium");
		MessageSystem.Broadcast<int>("SetArmedBombSlots", 2);
		// After SetHealth with 1 and 2, the first health child shows the filled barlet, the second
		// its background, and the third is inactive.
		MessageSystem.Broadcast<int, int>("SetHealth", 1, 2);

		Assert.Equal("2", hud.Find("RightPanel/Group/Plotnium/PlotniumUnits").GetComponent<tk2dTextMesh>().text);
		Assert.Equal("2", hud.Find("RightPanel/Group/Bombs/BombUnits").GetComponent<tk2dTextMesh>().text);
		Transform health = hud.Find("LeftPanel/Group/Health");
		Assert.Equal("health barlet", health.GetChild(0).GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal("health barlet background", health.GetChild(1).GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.False(health.GetChild(2).gameObject.activeSelf);
	}
}
