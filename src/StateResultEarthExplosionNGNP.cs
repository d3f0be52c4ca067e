/*
 * Distant variant of the Earth-destruction ending, run as a StateResult state with the timings
 * stored under ResultManager2's NCNP statics. Unlike the close version, StateEnter always sends
 * the background asteroids on "farFlight" and the main asteroid on "farInpact". It has no play
 * sprite and does not check context.noCrew. StateUpdate follows the same timer pattern: impact
 * once after inpactDelay, flash once after flashDelay, and StateResultStatistics after endDelay.
 */
using UnityEngine;
using Stores.Scores.Services;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class StateResultEarthExplosionNGNP : AbstractActionState<StateResult> {
	
	private ParticleSystem beams;

	private Blink speedLinesBlinker;

	private float timer;

	/// <summary>
	/// Defaults replaced in StateEnter by the NCNP statics, which carry the same values as the
	/// close version's timings.
	/// </summary>
	private float inpactDelay = 5f;	// Time to activate inpact sprite
	private float flashDelay = 7f;	// Time to activate flash sprite
	private float endDelay = 10f;	// End of state
	/// <summary>
	/// Guard the one-shot stages against the per-frame StateUpdate calls.
	/// </summary>
	private bool inpacted;		// Used to execetue only once
	private bool flashed;		// --||--

	private StateScaler3D flash;

	// Asteroids
	private TransformerManager ast1;
	private TransformerManager ast2;
	private TransformerManager ast3;
	private TransformerManager ast4;
	private TransformerManager ast5;
	private TransformerManager mainAst;

	// Earth
	private GameObject earth;
	private GameObject inpact;
	private GameObject earthCloud;
	private GameObject earthCracks;

	public override void StateEnter( StateResult context ) {

		// Campaign
		CampaignDataAccess.EarthLives = 0;

		// Set local variables to external ones
		endDelay = ResultManager2._earthNCNPEndDelay;
		inpactDelay = ResultManager2._earthNCNPInpactDelay;
		flashDelay = ResultManager2._earthNCNPFlashDelay;

		// Asteroid
		mainAst = GameObject.Find("ResultAsteroid").GetComponent<TransformerManager>();
		mainAst.PlayTransform("shrink");
		// "farInpact" in place of the close version's "inpact" transform.
		mainAst.PlayTransform("farInpact");
		mainAst.GetComponent<ResultAsteroidBehaviour>().EnableAsteroidRenderer();

		// Beams
		beams = GameObject.Find("BeamsParticles1").GetComponent<ParticleSystem>();
		beams.enableEmission = true;

		// White flash
		flash = GameObject.Find("WhiteCircle").GetComponent<StateScaler3D>();

		// Earth
		earth = GameObject.Find("EarthResult");
		earth.GetComponent<TransformerManager>().PlayTransform("close");

		// Earth inpact
		inpact = GameObject.Find("Inpact");
		earthCloud = GameObject.Find("EarthClouds");
		earthCracks = GameObject.Find("EarthCracks");

		// Background asteroids
		ast1 = GameObject.Find("BackgroundAsteroid1").GetComponent<TransformerManager>();
		ast2 = GameObject.Find("BackgroundAsteroid2").GetComponent<TransformerManager>();
		ast3 = GameObject.Find("BackgroundAsteroid3").GetComponent<TransformerManager>();
		ast4 = GameObject.Find("BackgroundAsteroid4").GetComponent<TransformerManager>();

			// Enable all asteroids and other animations
			ast1.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer();
			ast2.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer();
			ast3.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer();
			ast4.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer();

			ast1.PlayTransform("farFlight");
			ast2.PlayTransform("farFlight");
			ast3.PlayTransform("farFlight");
			ast4.PlayTransform("farFlight");

			// Skipped when the scene runs without a game manager or the hook has no subscribers.
			if ( context.gameManager != null && context.gameManager.OnEarthExplosion != null ) {
			context.gameManager.OnEarthExplosion();
		}

		// Make junk slower
		GameObject.Find("SpaceLayer2").GetComponent<JunkSpawner>().speed = 0.1f;
		GameObject.Find("SpaceLayer3").GetComponent<JunkSpawner>().speed = 0.15f;

		MessageSystem.Broadcast<AudioClip, float, float, bool>("PlaySoundLooped", ResultManager2._asteroidSound, 1f, 1f, true);

		// User defeated an old high score during run
		if (GameDataAccess.gotHighscore) {

			// The analytics event is sent once; the flag is cleared right after sending.
			string eventName = "Highscore";

			Dictionary<string, object> param = new Dictionary<string, object>();

			param.Add("Asteroids", GameDataAccess.RecordLevel);

			Analytics.CustomEvent(eventName, param);


			// Revert value so analytics doesn't trigger again
			GameDataAccess.gotHighscore = false;
		}
	}

	/// <summary>
	/// A single timer drives all stages, and each stage checks its threshold on its own.
	/// </summary>
	public override void StateUpdate( StateResult context ) {

		timer += Time.deltaTime;

		// Show inpact & cracks sprite
		if ( timer > inpactDelay && !inpacted ) {
			// Impact stage: cracks, the hidden main asteroid, impact effects, stopped beams and
			// junk, and the impact sound.
			inpacted = true;
			
			earth.GetComponent<tk2dSpriteAnimator>().Play("EarthCracked");

			mainAst.GetComponent<ResultAsteroidBehaviour>().DisableAsteroidRenderer();

			// Turn on inpact sprite
			inpact.GetComponent<Renderer>().enabled = true;
			inpact.transform.GetChild(0).gameObject.SetActive(true);	// Child of typetjie esque things
			inpact.GetComponent<TransformerManager>().PlayTransform("ScaleUp");
			earthCloud.GetComponent<Renderer>().enabled = true;
			earthCracks.GetComponent<TransformerManager>().PlayTransform("FadeIn");

			beams.enableEmission = false;

			// Stop 3D junk
			GameObject.Find("SpaceLayer2").GetComponent<JunkSpawner>().speed = 0;
			GameObject.Find("SpaceLayer3").GetComponent<JunkSpawner>().speed = 0;

			MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", ResultManager2._earthInpactSound, 1f);
		}

		// Disable inpact and earth sprites, turn on shooting stars, white flash
		if (timer > flashDelay && !flashed ) {
			// Flash stage: hides the earth and its overlays, activates its children and brings up
			// the white flash.
			flashed = true;

			earth.GetComponent<Renderer>().enabled = false;		// Earth collider disabled
			foreach ( Transform child in earth.transform ) {
				child.gameObject.SetActive(true);				// typetjie esque things enabled
			}
			flash.GetComponent<TransformerManager>().PlayTransform("FadeInFast");
			flash.ChangeScalingState("FlashOn");
			flash.GetComponent<Renderer>().enabled = true;
			inpact.GetComponent<Renderer>().enabled = false;
			earthCloud.GetComponent<Renderer>().enabled = false;
			earthCracks.GetComponent<Renderer>().enabled = false;

			MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", ResultManager2._earthExplosionSound, 1f);
		}

		// End of explosion sequence
		if ( timer > endDelay ) {
			// Hands over to the statistics state once endDelay has elapsed.
			context.stateMachine.ChangeActionState(new StateResultStatistics());
		}
	}

	public override void StateExit( StateResult context ) {

	}

}
