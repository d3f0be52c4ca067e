/*
 * Tests that drive the tutorial scenes frame by frame through EngineLoop and check which scene
 * each ending loads. Each test starts from the fresh world that World's constructor sets up.
 * GameDataAccess flags written by the first run of a tutorial ending carry into the second run in
 * the same test, so the second run is expected to go to the menu.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : World
{
	[Fact]
	public void IntroVideosLeadToTheirTutorials() {
		Application.LoadLevel("animation1");
		// After 30 frames the video is still playing; after 90 more, 120 in total, it is expected
		// to have handed over to Tutorial1.
		EngineLoop.Run(30);
		Assert.Equal("animation1", EngineLoop.LoadedScene);
		EngineLoop.Run(90);
		Assert.Equal("Tutorial1", EngineLoop.LoadedScene);

		Application.LoadLevel("animation2");
		EngineLoop.Run(120);
		Assert.Equal("Tutorial2", EngineLoop.LoadedScene);
	}

	[Fact]
	public void AReporterJumpsWithTheAstronautAndAnArmouredOneDiesOfAThrownStone() {
		AstronautBehaviour astronaut = AstronautTests.Astronaut();
		astronaut.name = "Astronaut";
		// The reporter is activated only after its HurtBox and MotionDamper children are attached,
		// so its startup code finds them.
		GameObject go = Prefab.Make("Reporter", typeof(Rigidbody), typeof(tk2dSpriteAnimator), typeof(CharacterMotor), typeof(ReporterBehaviour));
		Prefab.Child(go, "HurtBox", typeof(HurtBox));
		Prefab.Child(go, "MotionDamper");
		go.SetActive(true);
		GameObject armoured = Prefab.Make("ArmoredReporter", typeof(tk2dSpriteAnimator), typeof(ArmoredReporterBehaviour));
		Prefab.Child(armoured, "HurtBox", typeof(HurtBox));
		// The hit mask is narrowed to thrown damage, which matches the DamageType.THROWABLE stone
		// below.
		armoured.GetComponent<ArmoredReporterBehaviour>().damageFlags = DamageType.THROWABLE;
		armoured.SetActive(true);
		int deaths = 0;
		// The listener is registered before the kill, so the death message is counted exactly
		// once.
		MessageSystem.AddListener("ReporterDeath", () => deaths++);
		// One frame lets every new component run its startup before the astronaut gets any input.
		EngineLoop.Frame();

		astronaut.HandleControls(new ControlState { buttonJumpThrottle = true });
		EngineLoop.Frame();
		Assert.True(go.GetComponent<CharacterMotor>().controlJump);

		// One hit of 5 from a GOOD-aligned stone is expected to kill the armoured reporter and
		// send a single ReporterDeath.
		armoured.transform.FindChild("HurtBox").SendMessage("ProcessDamage", new DamageData(new GameObject("Stone"), Alliance.GOOD, 5, 0f, DamageType.THROWABLE));
		Assert.True(armoured.GetComponent<ArmoredReporterBehaviour>().IsDead);
		Assert.Equal(1, deaths);
	}

	// The ending of tutorial 1: the fight is resolved, its dialog ends and the screen fades to black.
	static void FinishTutorial1() {
		Application.LoadLevel("Tutorial1");
		// The fader stays inactive until its sprite is added, so FadeToBlackBehaviour finds the
		// sprite when it starts.
		GameObject fader = new GameObject("FadeToBlack");
		fader.SetActive(false);
		fader.AddComponent<tk2dSprite>();
		fader.AddComponent<FadeToBlackBehaviour>();
		fader.SetActive(true);
		MessageSystem.Broadcast("FightMessage");
		// The fight message goes out first and the dialog that resolves it follows; 90 frames then
		// cover the fade.
		MessageSystem.Broadcast<string>("DialogFinished", "FightResolve");
		EngineLoop.Run(90);
	}

	[Fact]
	public void Tutorial1GoesToTheSecondVideoTheFirstTimeAndToTheMenuAfter() {
		// A nonzero checkpoint lets the test see that finishing the tutorial resets it to 0.
		GameDataAccess.Tutorial1CheckpointId = 3;
		FinishTutorial1();
		Assert.Equal("animation2", EngineLoop.LoadedScene);
		Assert.True(GameDataAccess.Tutorial1Completed);
		Assert.Equal(0, GameDataAccess.Tutorial1CheckpointId);
		Assert.False(GameDataAccess.Tutorial2Completed);

		// Tutorial1Completed is still set from the first run, so this run is expected to go to the
		// menu instead.
		FinishTutorial1();
		Assert.Equal("menu", EngineLoop.LoadedScene);
	}

	// Tutorial 2 with the few inspector fields its start and its ending use.
	static void FinishTutorial2() {
		Application.LoadLevel("Tutorial2");
		// Destroy only takes effect at the end of a frame, so a frame passes before the
		// replacement manager is built.
		Object.Destroy(GameObject.Find("Tutorial2Manager"));
		EngineLoop.Frame();

		GameObject go = new GameObject("Tutorial2Manager");
		go.SetActive(false);
		Tutorial2Manager manager = go.AddComponent<Tutorial2Manager>();
		InputManager input = go.AddComponent<InputManager>();
		go.AddComponent<AudioSource>();
		manager.cardStorageObject = go;
		// An empty card list gives the card storage nothing to load.
		go.AddComponent<CardStorage>().cardData = new CardData[0];
		GameObject trac = new GameObject("TRAC");
		trac.SetActive(false);
		manager.trac = trac.AddComponent<TRACBehaviour2>();
		manager.audioListenerBehaviour = trac.AddComponent<AudioListenerBehaviour>();
		trac.AddComponent<AudioSource>();
		manager.areAllBombsArmed = true;
		go.SetActive(true);
		// The hud's starter has none of the panels its listeners use.
		foreach(HUDBehaviour hud in Object.FindObjectsOfType<HUDBehaviour>()) {
			Object.Destroy(hud);
		}
		EngineLoop.Frame();

		MessageSystem.Broadcast("PlayerCatched");
		// Detonate is held for one frame before release; the following 320 frames cover the
		// ending.
		input.OnDetonatePressed();
		EngineLoop.Frame();
		input.OnDetonateReleased();
		EngineLoop.Run(320);
	}

	[Fact]
	public void Tutorial2GoesToTheGameTheFirstTimeAndToTheMenuAfter() {
		FinishTutorial2();
		Assert.Equal("game", EngineLoop.LoadedScene);
		Assert.True(GameDataAccess.Tutorial2Completed);
		// The first finish is expected to count the TUTORIAL card stat once.
		Assert.Equal(1, StatDataAccess.RetrieveStat(CardType.TUTORIAL));

		FinishTutorial2();
		Assert.Equal("menu", EngineLoop.LoadedScene);
	}
}
