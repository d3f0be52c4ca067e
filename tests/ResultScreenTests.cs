/*
 * Tests the result screen's state machine on a hand-made copy of the result scene. ResultScene
 * builds each object that the result states look up by name and activates all the roots at the
 * end. StandaloneResult adds a ResultManager2 in debug mode with chosen lives, earth lives and
 * plotnium. Route steps frames and records each change of state, and the tests compare those
 * routes, the wallet, the campaign data and scene objects. The last test instead enters
 * StateResult directly from a GameManager with set campaign values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ResultScreenTests : World
{
	/// <summary>
	/// Short names for the two component types that many of the scene objects carry.
	/// </summary>
	static readonly Type TM = typeof(TransformerManager);
	static readonly Type MR = typeof(MeshRenderer);

	// The result scene's objects that the result states look up by name.
	static void ResultScene() {
		List<GameObject> roots = new List<GameObject>();
		GameObject resultRoot = Prefab.Make("ResultRoot");
		Prefab.Child(resultRoot, "Content");
		// PanelSprite sits under ResultRoot, ResultSwitch and Statistics, and the next-level and
		// main-menu buttons hang under it.
		GameObject panelSprite = Prefab.Child(Prefab.Child(Prefab.Child(resultRoot, "ResultSwitch"), "Statistics"), "PanelSprite", typeof(MenuNavigator));
		GameObject panelContent = Prefab.Child(panelSprite, "PanelContent", typeof(StatsPanelBehaviour));
		StatsPanelBehaviour panel = panelContent.GetComponent<StatsPanelBehaviour>();
		// The border objects are reached through the panel's animator fields right after
		// StatsPanelBehaviour is added, and each gets a sliced sprite.
		panel.statsAnimator.borderAnimator.gameObject.AddComponent<tk2dSlicedSprite>();
		panel.bonusAnimator.borderAnimator.gameObject.AddComponent<tk2dSlicedSprite>();
		Prefab.Child(panelSprite, "NextLevelButton", typeof(MenuNavigatorTrack));
		Prefab.Child(panelSprite, "MainMenuButton", typeof(MenuNavigatorTrack));
		roots.Add(resultRoot);

		roots.Add(Prefab.Make("WhiteCircle", typeof(StateScaler3D), TM, MR));
		roots.Add(Prefab.Make("Background"));
		GameObject explosion = Prefab.Make("DeathStarExplosion", typeof(ParticleSystem));
		Prefab.Child(explosion, "Ring", typeof(DeathStarExplosion2));
		roots.Add(explosion);
		roots.Add(Prefab.Make("BeamsParticles1", typeof(ParticleSystem)));
		GameObject asteroid = Prefab.Make("ResultAsteroid", typeof(ResultAsteroidBehaviour), TM);
		// The asteroid's sprite objects come from its behaviour's fields; each gets a renderer,
		// and the shine sprite also gets a TransformerManager filled with 0.
		asteroid.GetComponent<ResultAsteroidBehaviour>().asteroidSprite.AddComponent<MeshRenderer>();
		asteroid.GetComponent<ResultAsteroidBehaviour>().crackedSprite.AddComponent<MeshRenderer>();
		asteroid.GetComponent<ResultAsteroidBehaviour>().shineSprite.AddComponent<MeshRenderer>();
		Prefab.Fill(asteroid.GetComponent<ResultAsteroidBehaviour>().shineSprite.AddComponent<TransformerManager>(), 0);
		// The wobbler gets one ScaleTransformer for state Y1 that moves only y, at speed 1, toward
		// 1.1; the earth-ending test checks the resulting scale.
		ScaleTransformer wobbleY = ScriptableObject.CreateInstance<ScaleTransformer>();
		wobbleY.stateName = "Y1";
		wobbleY.speed = new Vector3(0, 1, 0);
		wobbleY.targetScale = new Vector3(1, 1.1f, 1);
		asteroid.GetComponent<ResultAsteroidBehaviour>().wobbler.transformers.Add(wobbleY);
		roots.Add(asteroid);
		// Four background asteroids, named BackgroundAsteroid1 through BackgroundAsteroid4.
		for(int i = 1; i <= 4; i++) {
			roots.Add(Prefab.Make("BackgroundAsteroid" + i, typeof(ResultAsteroidBehaviour), TM));
		}
		roots.Add(Prefab.Make("ExplosionCamera", typeof(Shaker)));
		GameObject noCrewText = Prefab.Make("NoGrewTextMesh", typeof(tk2dTextMesh), MR);
		Prefab.Child(noCrewText, "Shadow", MR);
		roots.Add(noCrewText);
		roots.Add(Prefab.Make("PauseSprite", MR));
		roots.Add(Prefab.Make("PlaySprite", MR));
		GameObject reverse = Prefab.Make("ReverseSprite");
		Prefab.Child(reverse, "Sprite1", MR);
		Prefab.Child(reverse, "Sprite2", MR);
		roots.Add(reverse);
		// Two space layers, SpaceLayer2 and SpaceLayer3, each with amountOfShit set to 0 on its
		// spawner.
		for(int i = 2; i <= 3; i++) {
			GameObject layer = Prefab.Make("SpaceLayer" + i, typeof(JunkSpawner));
			layer.GetComponent<JunkSpawner>().amountOfShit = 0;
			roots.Add(layer);
		}
		roots.Add(Prefab.Make("Lightning", typeof(tk2dSpriteAnimator), MR));
		GameObject earth = Prefab.Make("EarthResult", TM, typeof(tk2dSpriteAnimator), MR);
		roots.Add(earth);
		GameObject inpact = Prefab.Make("Inpact", TM, MR);
		Prefab.Child(inpact, "Typetjies");
		roots.Add(inpact);
		roots.Add(Prefab.Make("EarthClouds", MR));
		roots.Add(Prefab.Make("EarthCracks", TM, MR));
		roots.Add(Prefab.Make("ResultCamera", typeof(tk2dCamera), typeof(StateMover)));
		roots.Add(Prefab.Make("ResultBackgroundCamera", typeof(StateMover)));
		roots.Add(Prefab.Make("ResultTextCamera", typeof(Camera)));
		GameObject cardMover = Prefab.Make("CardMover", TM);
		// The card mover gets transformers for the states MoveCenter and MoveLeave; the headline
		// and the amount below get start and end.
		Prefab.Transformers(cardMover, "MoveCenter", "MoveLeave");
		roots.Add(cardMover);
		roots.Add(Prefab.Make("HintText", typeof(tk2dTextMesh), TM));
		roots.Add(Prefab.Make("CardName", typeof(tk2dTextMesh), TM));
		roots.Add(Prefab.Make("AchievementText"));
		GameObject headline = Prefab.Make("HighScroreHeadline", TM);
		Prefab.Transformers(headline, "start", "end");
		roots.Add(headline);
		GameObject amount = Prefab.Make("HighScroreAmount", TM, typeof(tk2dTextMesh));
		Prefab.Transformers(amount, "start", "end");
		roots.Add(amount);
		roots.Add(Prefab.Make("HighscoreEffect"));
		// All the roots are activated together, once the whole scene exists.
		foreach(GameObject go in roots) {
			go.SetActive(true);
		}
	}

	/// <summary>
	/// ResultScene comes first so the states can find their objects. The manager's object stays
	/// inactive until debugg and the three debug values are set, so it wakes with them, and an
	/// InputManager sits beside it.
	/// </summary>
	static ResultManager2 StandaloneResult(int lives, int earthLives, int plotnium) {
		ResultScene();
		GameObject go = new GameObject("ResultManager");
		go.SetActive(false);
		go.AddComponent<InputManager>();
		ResultManager2 manager = go.AddComponent<ResultManager2>();
		manager.debugg = true;
		manager.debugLives = lives;
		manager.debugEarthLives = earthLives;
		manager.debugPlotnium = plotnium;
		go.SetActive(true);
		return manager;
	}

	/// <summary>
	/// The class name of the current state, which is what Route and the asserts compare.
	/// </summary>
	static string Current(StateResult result) {
		return result.stateMachine.CurrentState.GetType().Name;
	}

	// The result states the screen passes through in the given frames.
	static List<string> Route(StateResult result, int frames) {
		// A name is added only when it differs from the last one recorded, so a state held over
		// many frames appears once. For example, frames in A, A, B, B, C give A, B, C.
		List<string> route = new List<string> { Current(result) };
		for(int i = 0; i < frames; i++) {
			EngineLoop.Frame();
			if(Current(result) != route[route.Count - 1]) {
				route.Add(Current(result));
			}
		}
		return route;
	}

	[Fact]
	public void StandaloneResultExplodesTheAsteroidAndPaysTheLevelIntoTheWallet() {
		// Level 0 is a won level with 40 of 100 seconds spent and 60 level money. earned is the
		// score money plus that 60, and it must be above 60 so that the score part is seen to
		// count.
		LevelDataAccess.LevelNumber = 0;
		LevelDataAccess.Victory = true;
		LevelDataAccess.LevelTimeSeconds = 100f;
		LevelDataAccess.TimeSpentSeconds = 40f;
		LevelDataAccess.LevelMoney = 60;
		Wallet.AccessWallet(this).AddMoney(100);
		int earned = ScoreCalculation.MoneyFromScore() + 60;
		Assert.True(earned > 60);

		System.IO.StringWriter log = Prefab.Log();
		ResultManager2 manager = StandaloneResult(2, 3, 0);
		EngineLoop.Frame();
		// After one frame the debug value of 2 lives is in the campaign data, and
		// PlotMachineDebugRoot exists.
		Assert.Equal(2, CampaignDataAccess.Lives);
		StateResult result = manager.stateResult;
		Assert.NotNull(GameObject.Find("PlotMachineDebugRoot"));

		// A won run goes straight from the asteroid explosion to statistics within 600 frames, and
		// the wallet then holds its starting 100 plus earned.
		Assert.Equal(new List<string> { "StateResultAsteroidExplosion", "StateResultStatistics" }, Route(result, 600));
		Assert.Equal(100 + earned, Wallet.AccessWallet(this).Money);
		Assert.True(GameObject.Find("PanelSprite").activeSelf);
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void LostCrewWithoutPlotniumEndsTheEarth() {
		System.IO.StringWriter log = Prefab.Log();
		// With no lives, one earth life and no plotnium, the screen passes through NoGrew and the
		// earth explosion to statistics, leaving EarthLives at 0.
		ResultManager2 manager = StandaloneResult(0, 1, 0);
		EngineLoop.Frame();
		Assert.Equal(new List<string> { "StateResultAsteroidExplosion", "StateResultNoGrew", "StateResultEarthExplosionNGNP", "StateResultStatistics" },
			Route(manager.stateResult, 2000));
		Assert.Equal(0, CampaignDataAccess.EarthLives);
		// The wobble scales only y and leaves the asteroid's x and z as they were.
		Vector3 wobbled = GameObject.Find("ResultAsteroid").GetComponent<ResultAsteroidBehaviour>().wobbler.transform.localScale;
		Assert.Equal(1.1f, wobbled.y, 3);
		Assert.Equal(1f, wobbled.x);
		Assert.Equal(1f, wobbled.z);
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void LostCrewGetsALastChanceInThePlotMachine() {
		System.IO.StringWriter log = Prefab.Log();
		// The same loss with 2 plotnium pauses and opens the plot machine instead of blowing up
		// the earth.
		ResultManager2 manager = StandaloneResult(0, 1, 2);
		EngineLoop.Frame();
		StateResult result = manager.stateResult;

		// The plot machine scene's machine under its root.
		GameObject root = GameObject.Find("PlotMachineDebugRoot").transform.GetChild(0).gameObject;
		PlotMachineManager machine = root.transform.FindChild("PlotMachineManager").GetComponent<PlotMachineManager>();
		// The machine is filled with 2, and a prompt with WatchAd and Skip is built; its root is
		// active but the prompt itself is hidden.
		Prefab.Fill(machine, 2);
		GameObject prompt = Prefab.Child(Prefab.Make("PromptRoot"), "Prompt", typeof(MenuNavigator));
		Prefab.Child(prompt, "WatchAd", typeof(tk2dUIItem));
		tk2dUIItem skip = Prefab.Child(prompt, "Skip", typeof(tk2dUIItem)).GetComponent<tk2dUIItem>();
		prompt.transform.parent.gameObject.SetActive(true);
		prompt.SetActive(false);
		Assert.Equal(new List<string> { "StateResultAsteroidExplosion", "StateResultNoGrew", "StateResultPause", "StateResultPlotMachine" },
			Route(result, 1100));
		Assert.True(root.activeSelf);
		// The machine holds the 2 plotnium, while CampaignPlotnium is at 0.
		Assert.Equal(2, machine.plotniumLeft);
		Assert.Equal(0, CampaignDataAccess.CampaignPlotnium);

		// After one astronaut is added and the machine ends, the prompt shows; Skip closes the
		// machine's root, and the screen rewinds to statistics with 1 life.
		MessageSystem.Broadcast<int>("AddAstronauts", 1);
		MessageSystem.Broadcast("EndPlotMachine");
		Assert.True(prompt.activeSelf);
		skip.SimulateClick();
		Assert.False(root.activeSelf);
		Assert.Equal(new List<string> { "StateResultPlotMachine", "StateResultRewind", "StateResultStatistics" }, Route(result, 300));
		Assert.Equal(1, CampaignDataAccess.Lives);
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void GameOverInTheGameResetsTheCampaignAndBlowsUpTheEarth() {
		ResultScene();
		// The GameManager gets the parts that StateResult uses, and its level object is activated
		// so the test can see it being turned off.
		GameManager gameManager = Prefab.Make("GameManager").AddComponent<GameManager>();
		gameManager.inputManager = gameManager.gameObject.AddComponent<InputManager>();
		gameManager.plotMachineRoot = Prefab.Make("PlotMachineRoot");
		gameManager.levelBehaviour = Prefab.Make("Level").AddComponent<LevelBehaviour2>();
		gameManager.hudBehaviour = Prefab.Make("HUD").AddComponent<HUDBehaviour>();
		gameManager.cameraBehaviour = Prefab.Make("Camera").AddComponent<CameraBehaviour>();
		gameManager.levelBehaviour.gameObject.SetActive(true);
		bool earthExploded = false;
		gameManager.OnEarthExplosion += () => earthExploded = true;
		CampaignDataAccess.CampaignSeed = 1234;
		CampaignDataAccess.Lives = 2;
		CampaignDataAccess.EarthLives = 0;

		GameObject background = GameObject.Find("Background");
		// Entering with 2 lives and no earth lives clears the seed to 0, hides the level and the
		// background, goes to StateResultEarthExplosion and raises OnEarthExplosion.
		StateResult result = StateResult.GetInstance(gameManager);
		result.StateEnter();
		Assert.Same(gameManager, result.gameManager);
		Assert.Equal(0, CampaignDataAccess.CampaignSeed);
		Assert.False(gameManager.levelBehaviour.gameObject.activeSelf);
		Assert.False(background.activeSelf);
		Assert.Equal("StateResultEarthExplosion", Current(result));
		Assert.True(earthExploded);

		// With one earth life and the background back on, entering again keeps the seed at 1234
		// and starts with the asteroid explosion.
		CampaignDataAccess.CampaignSeed = 1234;
		CampaignDataAccess.EarthLives = 1;
		background.SetActive(true);
		result.StateEnter();
		Assert.Equal(1234, CampaignDataAccess.CampaignSeed);
		Assert.Equal("StateResultAsteroidExplosion", Current(result));
	}
}
