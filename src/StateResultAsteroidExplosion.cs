using UnityEngine;

/// <summary>
/// First result state when the asteroid is destroyed. Plays the detonation with camera shake, then
/// moves to the plot machine, statistics or no-crew state.
/// </summary>
public class StateResultAsteroidExplosion : AbstractActionState<StateResult> {

	private ResultAsteroidBehaviour asteroid;
	private ParticleSystem deathStarExplosion;
	private ParticleSystem beams;

	private float timer;

	// Explosion delays
	private float explosionDelay = 2.5f;
	private float skipDelay = 3f;					// delay untill skip is ready
	private float asteroidVanishDelayAdditive = 1f;	// delay additive for disappearing asteroid texture after asteroid explodes
	private float asteroidExplEndDelay = 8f;		// end timer of asteroid explosion state
	private float shakeDelay = 5f;					// time to start camera shake

	private bool explOnce;					// used to execute commands only once

	private GameObject explCamera;  // shake camera
	private Shaker shaker;
	private Vector3 zeroPos;        // camera original position

	/// <summary>
	/// Delays come from ResultManager2 statics, so its Awake must already have run.
	/// asteroidVanishDelayAdditive is not overridden.
	/// </summary>
	public override void StateEnter( StateResult context ) {

		// Set local variables to external variables
		explosionDelay = ResultManager2._explosionDelay;
		skipDelay = ResultManager2._asteroidExplosionSkip;
		shakeDelay = ResultManager2._shakerDelay;
		asteroidExplEndDelay = ResultManager2._astEnd;

		deathStarExplosion = GameObject.Find("DeathStarExplosion").GetComponent<ParticleSystem>();
		beams = GameObject.Find("BeamsParticles1").GetComponent<ParticleSystem>();
		beams.enableEmission = true;

		asteroid = GameObject.Find("ResultAsteroid").GetComponent<ResultAsteroidBehaviour>();
		asteroid.gManager = context.gameManager;
		asteroid.deathStarExplosion = deathStarExplosion;
		asteroid.DelaydDetonation(explosionDelay, asteroidVanishDelayAdditive);

		// Play sounds
		MessageSystem.Broadcast<AudioClip, float, float, bool>("PlaySoundLooped", ResultManager2._asteroidSound, 1f, 1f, true);
		MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", ResultManager2._asteroidCracksSound, 1f);
		MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", ResultManager2._astExplosionMusic, 1f);

		// Gather camera shake
		explCamera = GameObject.Find("ExplosionCamera");
		// Rest position keeps only the camera's z; x and y are treated as zero when the shake
		// offset is reapplied.
		zeroPos = new Vector3(0, 0, explCamera.transform.localPosition.z);
		shaker = explCamera.GetComponent<Shaker>();
		// Shake is added paused and starts only once shakeDelay has elapsed in StateUpdate.
		shaker.IsPaused = true;

		// Add camera shake
		ShakeEffect SE = new ShakeEffect(0.5f, 1f, 1f, 1f);
		shaker.AddShakeEffect(SE);

		context.whiteCircle.GetComponent<StateScaler3D>().ChangeScalingState("Off");
	}

	public override void StateUpdate( StateResult context ) {
		
		timer += Time.deltaTime;

		// Do once
		if ( timer > explosionDelay && !explOnce) {
			explOnce = true;
			beams.enableEmission = false;
			MessageSystem.Broadcast<AudioClip>("StopSound", ResultManager2._asteroidSound);
		}

		// Start shake
		if (timer > shakeDelay) {
			shaker.IsPaused = false;

			// Update position for effect
			explCamera.transform.localPosition = zeroPos;
			explCamera.transform.localPosition += shaker.DeltaPosition;
		}

		// Past skip delay and input pressed -> skip
		if ( timer > skipDelay ) {

			if ( Input.anyKeyDown || Input.touchCount > 0 ) { 
				context.skip = true;

				// Simulate event
				asteroid.SkipDetonation();

				context.stateMachine.ChangeActionState(GetNextState(context));
				return;
			}
		}

		// Timer runs to end delay, skip finished explosion sequence
		if (timer > asteroidExplEndDelay && explOnce) {
			context.stateMachine.ChangeActionState(GetNextState(context));
			return;
		}
	}

	public override void StateExit( StateResult context ) {
		beams.enableEmission = false;

		// Reset camera
		explCamera.transform.localPosition = zeroPos;
	}

	// Result states depending on CampaignData
	private AbstractActionState<StateResult> GetNextState(StateResult context) {
		AbstractActionState<StateResult> next = null;

		if ( CampaignDataAccess.Lives > 0 ) { // Plot machine
			if (CampaignDataAccess.CampaignPlotnium > 0) {
				next = new StateResultPlotMachine();
			}
			else {
				next = new StateResultStatistics();
			}
			
		}
		else { // No crew
			next = new StateResultNoGrew(); 
		}

		return next;
	}
}
