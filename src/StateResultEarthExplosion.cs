/*
 * Plays the Earth-destruction ending as a state of the StateResult machine. StateEnter zeroes
 * EarthLives, reads timings from ResultManager2's statics, finds scene objects by name and starts
 * their transforms and a looped asteroid sound. It also fires the game manager's OnEarthExplosion
 * hook and sends a one-time Highscore analytics event. StateUpdate runs a single timer: the play
 * sprite hides after playDelay, the impact stage fires once after inpactDelay and the flash stage
 * once after flashDelay. After endDelay the machine moves to StateResultStatistics.
 */
using UnityEngine;
using Stores.Scores.Services;
using UnityEngine.Analytics;
using System.Collections.Generic;

// With crew
public class StateResultEarthExplosion : AbstractActionState<StateResult> {

	private ParticleSystem beams;

	private Blink speedLinesBlinker;

	private float timer;

	/// <summary>
	/// These defaults are overwritten in StateEnter; with the manager's defaults the timeline is
	/// impact at 6, flash at 8 and end at 15 seconds.
	/// </summary>
	private float inpactDelay = 6f;	// Time to activate inpact sprite
	private float flashDelay = 8f;	// Time to activate flash sprite
	private float endDelay = 12f;	// End of state
	/// <summary>
	/// Replaced by ResultManager2._playEndDelay in StateEnter.
	/// </summary>
	private float playDelay = 2f;
	/// <summary>
	/// StateUpdate runs every frame, so these flags keep each stage to a single trigger.
	/// </summary>
	private bool inpacted;		// Used to execetue only once
	private bool flashed;		// --||--

	private StateScaler3D flash;

	private GameObject playSprite;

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

		CampaignDataAccess.EarthLives = 0;

		// Set local variables to external ones
		endDelay= ResultManager2._earthEndDelay;
		inpactDelay = ResultManager2._earthInpactDelay;
		flashDelay = ResultManager2._earthFlashDelay;

		// Asteroid
		mainAst = GameObject.Find("ResultAsteroid").GetComponent<TransformerManager>();
		// Plays "shrink" before "inpact" on the main asteroid, whose renderer is switched back on.
		mainAst.PlayTransform("shrink");
		mainAst.PlayTransform("inpact");
		mainAst.GetComponent<ResultAsteroidBehaviour>().EnableAsteroidRenderer();

		// Beams
		beams = GameObject.Find("BeamsParticles1").GetComponent<ParticleSystem>();
		beams.enableEmission = true;
		beams.Play();

		// White flash
		flash = GameObject.Find("WhiteCircle").GetComponent<StateScaler3D>();
		flash.GetComponent<TransformerManager>().PlayTransform("FadeOut");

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

		// Play sprite
		playDelay = ResultManager2._playEndDelay;
		playSprite = GameObject.Find("PlaySprite");

		MessageSystem.Broadcast<AudioClip, float, float, bool>("PlaySoundLooped", ResultManager2._asteroidSound, 1f, 1f, true);

		// The play sprite, background flights and their sound appear only when the context marks
		// no crew.
		if ( context.noCrew ) {
			// Enable all asteroids and other animations
			ast1.PlayTransform("flight");
			ast2.PlayTransform("flight");
			ast3.PlayTransform("flight");
			ast4.PlayTransform("flight");
			playSprite.GetComponent<Renderer>().enabled = true;

			mainAst.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer();
			ast1.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer();
			ast2.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer();
			ast3.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer();
			ast4.GetComponent<ResultAsteroidBehaviour>().UnPauseAsteroidRenderer();

			MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", ResultManager2._playSound, 1f);
		}

		// The game manager is null when the result scene runs on its own, and the delegate may
		// have no subscribers.
		if ( context.gameManager != null && context.gameManager.OnEarthExplosion != null ) {
			context.gameManager.OnEarthExplosion();
		}

		// Make junk slower
		GameObject.Find("SpaceLayer2").GetComponent<JunkSpawner>().speed = 0.1f;
		GameObject.Find("SpaceLayer3").GetComponent<JunkSpawner>().speed = 0.15f;

		// User defeated an old high score during run
		if (GameDataAccess.gotHighscore) {

			// Sends RecordLevel under "Asteroids". Clearing the flag afterwards stops any later
			// state entry from sending the event again.
			string eventName = "Highscore";

			Dictionary<string, object> param = new Dictionary<string, object>();

			param.Add("Asteroids", GameDataAccess.RecordLevel);

			Analytics.CustomEvent(eventName, param);

			// Revert value so analytics doesn't trigger again
			GameDataAccess.gotHighscore = false;
		}
	}

	public override void StateUpdate( StateResult context ) {

		timer += Time.deltaTime;

		// Turn off 'play' sprite
		if ( timer > playDelay ) {
			// Re-disables the renderer every frame once playDelay has passed, whether or not it
			// was shown.
			playSprite.GetComponent<Renderer>().enabled = false;
		}

		// Show inpact & cracks sprite
		if ( timer > inpactDelay && !inpacted ) {
			// Impact stage: the earth cracks, the main asteroid is hidden, impact effects start,
			// beams stop and the 3D junk halts.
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

			MessageSystem.Broadcast <AudioClip, float>("PlaySoundOneShot", ResultManager2._earthInpactSound, 1f);
		}

		// Disable inpact and earth sprites, turn on shooting stars, white flash
		if (timer > flashDelay && !flashed ) {
			// Flash stage: the earth sprite hides, its children activate, and the white circle
			// fades in and scales while the impact overlays hide.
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
			// With the manager's default of 15 seconds, this hands over on the first frame after
			// 15 seconds have passed.
			context.stateMachine.ChangeActionState(new StateResultStatistics());
		}
	}

	public override void StateExit( StateResult context ) {

	}

}
