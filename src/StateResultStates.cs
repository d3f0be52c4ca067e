/*
 * Five timed states of the result screen, each run by the state machine in the StateResult
 * context. On entry a state finds its scene objects by name and reads its delays from
 * ResultManager2 static fields. Each frame it adds Time.deltaTime to a timer, and once the timer
 * passes a delay it hands control on with ChangeActionState. NoGrew goes to Pause or
 * EarthExplosionNGNP. Pause goes to PlotMachine, Play goes to EarthExplosion, and PlotMachine goes
 * to Rewind, Statistics or EarthExplosion. Rewind goes to Statistics, and the context.noCrew flag
 * set in NoGrew decides the first of PlotMachine's three routes.
 */
using UnityEngine;

/// <summary>
/// Shows the no-crew text on entry, hides it after textDelay and leaves after endDelay. Where it
/// goes next depends on whether any campaign plotnium is left.
/// </summary>
public class StateResultNoGrew : AbstractActionState<StateResult> {

	private float timer;
	/// <summary>
	/// Both defaults are replaced in StateEnter by ResultManager2 values before the first update
	/// reads them.
	/// </summary>
	private float endDelay = 6f;
	private float textDelay = 2f;
	/// <summary>
	/// Set only by ShowAsteroids. Until it is true, every frame past textDelay disables the text
	/// renderers again.
	/// </summary>
	private bool astShown;

	private Blink speedLinesBlinker;
	private ParticleSystem beams;
	private TransformerManager ast1;
	private TransformerManager ast2;
	private TransformerManager ast3;
	private TransformerManager ast4;
	private TransformerManager mainAst;
	private tk2dTextMesh noGrewText;

	public StateResultNoGrew()
	{

	}

	public override void StateEnter(StateResult context)
	{
		endDelay = ResultManager2._nocrewEndDelay;
		textDelay = ResultManager2._nocrewTextOffDelay;
		// GameObject.Find only finds active objects with these exact names. A missing one makes
		// the GetComponent call throw before the state finishes entering.
		mainAst = GameObject.Find("ResultAsteroid").GetComponent<TransformerManager>();
		ast1 = GameObject.Find("BackgroundAsteroid1").GetComponent<TransformerManager>();
		ast2 = GameObject.Find("BackgroundAsteroid2").GetComponent<TransformerManager>();
		ast3 = GameObject.Find("BackgroundAsteroid3").GetComponent<TransformerManager>();
		ast4 = GameObject.Find("BackgroundAsteroid4").GetComponent<TransformerManager>();
		beams = GameObject.Find("BeamsParticles1").GetComponent<ParticleSystem>();

		noGrewText = GameObject.Find ("NoGrewTextMesh").GetComponent<tk2dTextMesh> ();
		// The text mesh and its first child are always enabled and disabled together in this
		// class, so they show and hide as one.
		noGrewText.GetComponent<Renderer> ().enabled = true;
		noGrewText.transform.GetChild (0).GetComponent<Renderer> ().enabled = true;

		// Read later by StateResultPlotMachine.NextState, which sends a no-crew result to the
		// rewind state instead of straight to statistics.
		context.noCrew = true;

        MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", ResultManager2._noGrewSound, 0.4f);
	}

	public override void StateUpdate(StateResult context)
	{
		// Every transition creates a new state object, so the timer starts at zero on entry. For
		// example, with delays of 2 and 6 the text hides after 2 seconds and End runs after 6.
		timer += Time.deltaTime;

		if(timer > textDelay && !astShown)
		{
			noGrewText.GetComponent<Renderer> ().enabled = false;
			noGrewText.transform.GetChild (0).GetComponent<Renderer> ().enabled = false;

		}

		if(timer > endDelay)
		{
			End (context);
		}


	}

	public override void StateExit(StateResult context)
	{
		// Covers leaving before textDelay has passed, for example when endDelay is not larger than
		// textDelay, so the text never stays on screen into the next state.
		if (noGrewText.GetComponent<Renderer> ().enabled) {
			noGrewText.GetComponent<Renderer> ().enabled = false;
			noGrewText.transform.GetChild (0).GetComponent<Renderer> ().enabled = false;
		}
	}

    
	/// <summary>
	/// Plotnium above zero leads to the pause and plot machine sequence. Zero or less skips
	/// straight to the explosion variant.
	/// </summary>
	public void End(StateResult context)
	{
		if (CampaignDataAccess.CampaignPlotnium > 0) {
			context.stateMachine.ChangeActionState(new StateResultPause ());
		} else {
			context.stateMachine.ChangeActionState (new StateResultEarthExplosionNGNP ());
		}
	}

	/// <summary>
	/// Asteroids are animated in only when plotnium is positive. In both cases astShown is set,
	/// beam emission is turned on and the looped asteroid sound starts.
	/// </summary>
	public void ShowAsteroids()
	{
		if(CampaignDataAccess.CampaignPlotnium > 0)
		{
			ast1.PlayTransform ("show");
			ast2.PlayTransform ("show");
			ast3.PlayTransform ("show");
			ast4.PlayTransform ("show");

			ast1.GetComponent<ResultAsteroidBehaviour> ().UnPauseAsteroidRenderer ();
			ast2.GetComponent<ResultAsteroidBehaviour> ().UnPauseAsteroidRenderer ();
			ast3.GetComponent<ResultAsteroidBehaviour> ().UnPauseAsteroidRenderer ();
			ast4.GetComponent<ResultAsteroidBehaviour> ().UnPauseAsteroidRenderer ();

			mainAst.PlayTransform ("show");
			mainAst.GetComponent<ResultAsteroidBehaviour> ().EnableAsteroidRenderer ();

		}
		else
		{

		}

		astShown = true;

		beams.enableEmission = true;

        MessageSystem.Broadcast<AudioClip, float, float, bool>("PlaySoundLooped", ResultManager2._asteroidSound, 1f, 1f, true);


    }

}

/// <summary>
/// On entry shows the asteroids, starts the beams and scrolls the junk layers. Once startDelay
/// passes it freezes everything a single time, and after endDelay it moves to the plot machine.
/// With both delays at 2, the same frame that freezes the scene also calls End.
/// </summary>
public class StateResultPause : AbstractActionState<StateResult> {

	private float timer;
	/// <summary>
	/// Keeps Pause from running more than once while the timer stays above startDelay.
	/// </summary>
	private bool pausedAsteroids;
	private GameObject ast1;
	private GameObject ast2;
	private GameObject ast3;
	private GameObject ast4;
	private GameObject mainAst;
	private GameObject pauseSprite;
	private ParticleSystem beams;

	private float startDelay = 2f;
	private float endDelay = 2f;

	public StateResultPause()
	{

	}

	public override void StateEnter(StateResult context)
	{
		endDelay = ResultManager2._pauseEndDelay;
		startDelay = ResultManager2._pauseVisibleDelay;
		ast1 = GameObject.Find("BackgroundAsteroid1");
		ast2 = GameObject.Find("BackgroundAsteroid2");
		ast3 = GameObject.Find("BackgroundAsteroid3");
		ast4 = GameObject.Find("BackgroundAsteroid4");
		mainAst = GameObject.Find("ResultAsteroid");
		pauseSprite = GameObject.Find("PauseSprite");
		beams = GameObject.Find("BeamsParticles1").GetComponent<ParticleSystem>();

		ast1.GetComponent<TransformerManager>().PlayTransform ("show");
		ast2.GetComponent<TransformerManager>().PlayTransform ("show");
		ast3.GetComponent<TransformerManager>().PlayTransform ("show");
		ast4.GetComponent<TransformerManager>().PlayTransform ("show");

		ast1.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();
		ast2.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();
		ast3.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();
		ast4.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();

		mainAst.GetComponent<TransformerManager>().PlayTransform ("show");
		mainAst.GetComponent<ResultAsteroidBehaviour>().EnableAsteroidRenderer ();

		beams.enableEmission = true;

		// These junk scroll speeds are set to zero when the pause hits, restored to the same
		// values by StateResultPlay and negated by StateResultRewind.
		GameObject.Find("SpaceLayer2").GetComponent<JunkSpawner>().speed = 0.1f;
		GameObject.Find("SpaceLayer3").GetComponent<JunkSpawner>().speed = 0.15f;

        MessageSystem.Broadcast<AudioClip, float, float, bool>("PlaySoundLooped", ResultManager2._asteroidSound, 1f, 1f, true);
    }

	public override void StateUpdate(StateResult context)
	{
		timer += Time.deltaTime;

		if(timer > startDelay && !pausedAsteroids)
		{
			Pause ();
			pausedAsteroids = true;
			// Stopping the junk layers makes the background still along with the frozen asteroids
			// and beams.
			GameObject.Find("SpaceLayer2").GetComponent<JunkSpawner>().speed = 0f;
			GameObject.Find("SpaceLayer3").GetComponent<JunkSpawner>().speed = 0f;
		}

		if(timer > endDelay)
		{
			End (context);
		}
	}

	public override void StateExit(StateResult context)
	{
		// Hides the pause sprite that Pause showed. If the state exits before startDelay, it was
		// never shown.
		GameObject.Find("PauseSprite").GetComponent<Renderer>().enabled = false;
	}



	private void End(StateResult context)
	{
		context.stateMachine.ChangeActionState(new StateResultPlotMachine());
	}

	/// <summary>
	/// Shows the pause sprite, pauses every asteroid renderer and the beams, plays the pause sound
	/// and stops the looped asteroid sound that StateEnter started.
	/// </summary>
	private void Pause()
	{
		pauseSprite.GetComponent<Renderer>().enabled = true;
		ast1.GetComponent<ResultAsteroidBehaviour>().PauseAsteroidRenderer ();
		ast2.GetComponent<ResultAsteroidBehaviour>().PauseAsteroidRenderer ();
		ast3.GetComponent<ResultAsteroidBehaviour>().PauseAsteroidRenderer ();
		ast4.GetComponent<ResultAsteroidBehaviour>().PauseAsteroidRenderer ();
		mainAst.GetComponent<ResultAsteroidBehaviour>().PauseAsteroidRenderer ();
		beams.Pause();

        MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", ResultManager2._pauseSound, 1f);
        MessageSystem.Broadcast<AudioClip>("StopSound", ResultManager2._asteroidSound);

    }
}

/// <summary>
/// Shows the play sprite, restarts the looped sound and restores the junk speeds. It moves to
/// EarthExplosion after endDelay.
/// </summary>
public class StateResultPlay : AbstractActionState<StateResult> {

	private float timer;
	private float endDelay = 2f;
	private ParticleSystem beams;

	public StateResultPlay()
	{

	}

	public override void StateEnter(StateResult context)
	{
		endDelay = ResultManager2._playEndDelay;
		GameObject.Find("PlaySprite").GetComponent<Renderer>().enabled = true;
        beams = GameObject.Find("BeamsParticles1").GetComponent<ParticleSystem>();
        MessageSystem.Broadcast<AudioClip, float, float, bool>("PlaySoundLooped", ResultManager2._asteroidSound, 1f, 1f, true);

        MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", ResultManager2._playSound, 1f);
		GameObject.Find("SpaceLayer2").GetComponent<JunkSpawner>().speed = 0.1f;
		GameObject.Find("SpaceLayer3").GetComponent<JunkSpawner>().speed = 0.15f;
	}

	public override void StateUpdate(StateResult context)
	{
		timer += Time.deltaTime;

		if(timer > endDelay)
		{
			End (context);
		}
	}

	/// <summary>
	/// Unpausing happens here rather than on entry, so the asteroids and beams stay frozen for all
	/// of endDelay while the play sprite shows.
	/// </summary>
	public override void StateExit(StateResult context)
	{
		GameObject.Find("PlaySprite").GetComponent<Renderer>().enabled = false;
		GameObject.Find("ResultAsteroid").GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer();
		GameObject.Find("BackgroundAsteroid1").GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();
		GameObject.Find("BackgroundAsteroid2").GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();
		GameObject.Find("BackgroundAsteroid3").GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();
		GameObject.Find("BackgroundAsteroid4").GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();

        // beams was found in StateEnter, so this relies on StateEnter having run first. Play
        // resumes a particle system that Pause had paused.
        beams.Play();
	}

	private void End(StateResult context)
	{
		context.stateMachine.ChangeActionState(new StateResultEarthExplosion());
	}
}

/// <summary>
/// Plays a lightning animation. When it completes, this activates the plot machine and moves all
/// campaign plotnium into it as credits. Once the machine root is deactivated, reverse lightning
/// plays, and its completion starts a countdown of endingDelay before NextState runs. The four
/// message listeners added on entry are removed on exit.
/// </summary>
public class StateResultPlotMachine : AbstractActionState<StateResult> {

    private GameObject plotmachineRoot;
	private tk2dSpriteAnimator lightningAnim;
	private float timer;
	/// <summary>
	/// This picks which LightningEnd branch runs and gates both the reverse lightning and
	/// controller input. It is held false while the ad prompt is open.
	/// </summary>
	private bool plotMachineInitialized;
	private bool end;
	private bool touchDown;
	private StateScaler3D flash;
	private float endingDelay = 1f;
	private bool askedForPlotnium;
	private GameObject resultmanager;
	private GameManager gm;
    private bool ending = false;
    private float endingTimer;
	/// <summary>
	/// Only values 1 and 2 have input forwarded to the slot machine in StateUpdate.
	/// </summary>
	private int conrollerType;

	public StateResultPlotMachine()
	{

	}

	public override void StateEnter(StateResult context)
	{
		MessageSystem.AddListener("EndPlotMachine", EndPlotMachine);
		MessageSystem.AddListener<int> ("AddAstronauts", AddAstronauts);
		MessageSystem.AddListener<int> ("AddVehicleToken", AddVehicleToken);
		MessageSystem.AddListener<int> ("AddLevelMoney", AddLevelMoney);

		gm = context.gameManager;
		plotmachineRoot = context.plotmachineRoot;
		lightningAnim = GameObject.Find("Lightning").GetComponent<tk2dSpriteAnimator>();
		lightningAnim.AnimationCompleted = LightningEnd;
		lightningAnim.GetComponent<Renderer>().enabled = true;
		lightningAnim.Play("Lightning");
		flash = GameObject.Find("WhiteCircle").GetComponent<StateScaler3D>();

        context.skip = false;

		resultmanager = GameObject.Find("ResultManager");
		endingDelay = ResultManager2._plotmachineEndingDelay;

		conrollerType = SettingsDataAccess.Controller;
	}

	public override void StateUpdate(StateResult context)
	{
		// Once end is set, NextState runs on the next frame. Once ending is set, no other update
		// logic runs.
		if(end)
		{
			NextState(context);
			return;
		}
        else if (ending)
        {
            endingTimer += Time.deltaTime;
            if (endingTimer > endingDelay)
                end = true;
            return;
        }
        else
        {
            // The plot machine has been opened and then closed by EndPlotMachine, so the lightning
            // runs backward. Its completion comes back to LightningEnd's else branch.
            if (plotMachineInitialized && !plotmachineRoot.activeSelf)
            {
                lightningAnim.GetComponent<Renderer>().enabled = true;
                lightningAnim.Play("ReverseLightning");
            }
        }

		if(conrollerType == 1 || conrollerType == 2)
		{
			if(plotMachineInitialized && plotmachineRoot.activeSelf)
			{
				// Any key press while the machine is open and accepting input is rebroadcast as a
				// slot machine input.
				if(Input.anyKeyDown)
				{
					MessageSystem.Broadcast ("SlotMachineInput");
				}
			}
		}

	}

	public override void StateExit(StateResult context)
	{
		MessageSystem.RemoveListener("EndPlotMachine", EndPlotMachine);
		MessageSystem.RemoveListener<int> ("AddAstronauts", AddAstronauts);
		MessageSystem.RemoveListener<int> ("AddVehicleToken", AddVehicleToken);
		MessageSystem.RemoveListener<int> ("AddLevelMoney", AddLevelMoney);
	}

	/// <summary>
	/// The first completion is the opening lightning and sets up the machine. Any later one is the
	/// reverse lightning and starts the ending countdown.
	/// </summary>
	private void LightningEnd(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		lightningAnim.GetComponent<Renderer>().enabled = false;

		if(!plotMachineInitialized)
		
		{
            flash.ChangeScalingState("FlashOn");
			plotmachineRoot.SetActive(true);
			// Credits are added before plotnium is cleared, so the amount is moved exactly once.
			// For example, 3 plotnium becomes AddCreditsFast(3) and then 0.
			plotmachineRoot.transform.FindChild("PlotMachineManager").GetComponent<PlotMachineManager>().AddCreditsFast(CampaignDataAccess.CampaignPlotnium);
			plotMachineInitialized = true;
			CampaignDataAccess.CampaignPlotnium = 0;
		}

        else
        {
            ending = true;
        }
	}

	private void NextState(StateResult context)
	{
		// Lives can grow during the machine through AddAstronauts before this check. Zero or fewer
		// lives leads to the explosion whether or not there was crew.
		if(CampaignDataAccess.Lives > 0)
		{
			if(context.noCrew)
			{
				context.stateMachine.ChangeActionState(new StateResultRewind());
			}
			else
			{
				context.stateMachine.ChangeActionState(new StateResultStatistics());
			}
		}
		else
		{
			context.stateMachine.ChangeActionState(new StateResultEarthExplosion());
		}

	}

	/// <summary>
	/// The first call opens the ad prompt, wires its two buttons and moves control focus to it. Any
	/// later call closes the machine root, and with initialized now true, StateUpdate plays the
	/// reverse lightning. askedForPlotnium becomes true after either branch, so the prompt opens at
	/// most once.
	/// </summary>
	private void EndPlotMachine()
	{
		if(askedForPlotnium)
		{
			plotmachineRoot.SetActive(false);
			plotMachineInitialized = true;
		}
		else
		{	
			GameObject plotniumPrompt = GameObject.Find("PromptRoot");
			plotniumPrompt.transform.GetChild(0).gameObject.SetActive(true);
			plotniumPrompt.transform.GetChild(0).GetChild(0).GetComponent<tk2dUIItem>().OnUp += WatchAds;
			plotniumPrompt.transform.GetChild(0).GetChild(1).GetComponent<tk2dUIItem>().OnUp += SkipPrompt;
            plotMachineInitialized = false;

            if (gm != null)
			    gm.ChangeControlFocus(plotniumPrompt.transform.GetChild(0).GetComponent<MenuNavigator>());

            // Broadcast right after the prompt opens so the slot machine drops any pressed state
            // while input is blocked.
            MessageSystem.Broadcast("SlotMachineUnclick");
        }

		askedForPlotnium = true;
	}

	/// <summary>
	/// askedForPlotnium is already true here, so EndPlotMachine closes the machine instead of
	/// reopening the prompt.
	/// </summary>
	private void SkipPrompt()
	{
		if(gm != null)
			gm.ChangeControlFocus(null);
		
		EndPlotMachine();
		GameObject plotniumPrompt = GameObject.Find("PromptRoot");
		plotniumPrompt.transform.GetChild(0).gameObject.SetActive(false);
		plotMachineInitialized = true;
	}

	private void WatchAds()
	{
		// The result handler is subscribed before the ad is requested so that the result event is
		// caught.
		bwAdService.Instance.OnAdResult += RewardCallBack;
		bwAdService.Instance.ShowRewardedAd();

		if(gm != null)
		{
			gm.ChangeControlFocus(null);
		}
	}

	/// <summary>
	/// A finished ad grants one more credit and reopens input with the machine still active, so the
	/// player can spin again. A skipped ad or any other result closes the machine, and a failed ad
	/// closes it after the popup calls OnAdFailed. The handler unsubscribes itself, so each ad
	/// result is handled once.
	/// </summary>
	private void RewardCallBack(bwAbstractAdProvider.AdResult result)
	{
		switch(result)
		{
			case bwAbstractAdProvider.AdResult.FINISHED:
			//give one spin to the plotmachine
			plotmachineRoot.transform.FindChild("PlotMachineManager").GetComponent<PlotMachineManager>().AddCredits(1);
			plotMachineInitialized = true;
                
			AdsTracking.ResetAndSkip();
			break;
			case bwAbstractAdProvider.AdResult.SKIPPED:
			EndPlotMachine();
			break;
			case bwAbstractAdProvider.AdResult.FAILED:
			PopupBehaviour.Popup(OnAdFailed, new Vector3(0, -200), "Could not get ad.", "Okey", "Dokey", 5);
			break;
			default:
			EndPlotMachine();
			break;
		}
		bwAdService.Instance.OnAdResult -= RewardCallBack;

		GameObject plotniumPrompt = GameObject.Find("PromptRoot");
		plotniumPrompt.transform.GetChild(0).gameObject.SetActive(false);
	}

	private void OnAdFailed(bool okCancel)
	{	
		EndPlotMachine();
	}

	private void AddAstronauts(int lives)
	{
		CampaignDataAccess.Lives += lives;
	}

	/// <summary>
	/// Both branches apply the same rule: tokens are added only while the count is below 50, and
	/// one add can go past it, for example 48 + 5 = 53.
	/// </summary>
	private void AddVehicleToken(int tokens)
	{
		if(GameDataAccess.IsGameBought)
		{
			if(GameDataAccess.VehicleToken < 50)
			{
				GameDataAccess.VehicleToken += tokens;
			}
		}
		else
		{
			if(GameDataAccess.VehicleToken < 50)
			{
				GameDataAccess.VehicleToken += tokens;
			}
		}
	}

	private void AddLevelMoney(int amount)
	{
		LevelDataAccess.LevelMoney += amount;
	}

}

/// <summary>
/// Hides the asteroids and resumes the beams with emission off. It runs the junk layers at negative
/// speeds to scroll backward and shows the reverse sprites, then moves to statistics after
/// endDelay.
/// </summary>
public class StateResultRewind : AbstractActionState<StateResult> {

	private float timer;
	private float endDelay = 2f;
	private TransformerManager ast1;
	private TransformerManager ast2;
	private TransformerManager ast3;
	private TransformerManager ast4;
	private TransformerManager mainAst;
	private tk2dTextMesh noGrewText;
	private ParticleSystem beams;

	public StateResultRewind()
	{
	
	}

	public override void StateEnter(StateResult context)
	{
		endDelay = ResultManager2._rewindEndDelay;
		mainAst = GameObject.Find("ResultAsteroid").GetComponent<TransformerManager>();
		ast1 = GameObject.Find("BackgroundAsteroid1").GetComponent<TransformerManager>();
		ast2 = GameObject.Find("BackgroundAsteroid2").GetComponent<TransformerManager>();
		ast3 = GameObject.Find("BackgroundAsteroid3").GetComponent<TransformerManager>();
		ast4 = GameObject.Find("BackgroundAsteroid4").GetComponent<TransformerManager>();
		beams = GameObject.Find("BeamsParticles1").GetComponent<ParticleSystem>();

		HideAsteroids();

		// Play resumes particles paused earlier, and turning off emission lets existing particles
		// continue without spawning new ones.
		beams.Play ();
		beams.enableEmission = false;

		mainAst.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();
		ast1.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();
		ast2.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();
		ast3.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();
		ast4.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer ();

		GameObject.Find("ReverseSprite/Sprite1").GetComponent<Renderer> ().enabled = true;
		GameObject.Find("ReverseSprite/Sprite2").GetComponent<Renderer> ().enabled = true;

		GameObject.Find("SpaceLayer2").GetComponent<JunkSpawner>().speed = -0.1f;
		GameObject.Find("SpaceLayer3").GetComponent<JunkSpawner>().speed = -0.15f;

		MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", ResultManager2._rewindSound, 1f);
	}

	public override void StateUpdate(StateResult context)
	{
		timer += Time.deltaTime;

		if(timer > endDelay)
		{
			End (context);
		}

	}

	public override void StateExit(StateResult context)
	{
		GameObject.Find("ReverseSprite/Sprite1").GetComponent<Renderer> ().enabled = false;
		GameObject.Find("ReverseSprite/Sprite2").GetComponent<Renderer> ().enabled = false;
	}

	private void End(StateResult context)
	{
		context.stateMachine.ChangeActionState(new StateResultStatistics());
	}

	/// <summary>
	/// Plays the hide transform on all five asteroids and also enables the main asteroid renderer,
	/// as ShowAsteroids does for the show transform.
	/// </summary>
	public void HideAsteroids()
	{
		ast1.PlayTransform ("hide");
		ast2.PlayTransform ("hide");
		ast3.PlayTransform ("hide");
		ast4.PlayTransform ("hide");
		mainAst.PlayTransform ("hide");
		mainAst.GetComponent<ResultAsteroidBehaviour>().EnableAsteroidRenderer ();
	}
}
