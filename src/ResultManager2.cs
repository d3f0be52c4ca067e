/*
 * Holds the Inspector-tuned timings and audio clips for the result screen and copies them in Awake
 * into static fields, so state classes such as StateResultAsteroidExplosion can read them without
 * a component reference. When no object named GameManager exists, the scene runs on its own: Awake
 * loads PlotMachine additively and can seed campaign data from the debug fields. Start then builds
 * a StateResult, calls its StateEnter and drives it from the UpdateState coroutine. The two
 * navigation buttons log play time for ad pacing and load the target scene either directly or
 * through the ads scene. DoubleTheMoney requests a rewarded ad whose result is handled by
 * OnDoubleResult.
 */
using Stores;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResultManager2 : MonoBehaviour {

	public static float time;

	/// <summary>
	/// Assigned only in Start's standalone path; otherwise it stays null here.
	/// </summary>
	internal StateResult stateResult;

	[Header("Audio")]
	public AudioClip asteroidSound;
	public AudioClip asteroidCracksSound;
	public AudioClip earthInpactSound;
	public AudioClip earthExplosionSound;
	public AudioClip noGrewSound;
	public AudioClip playSound;
	public AudioClip pauseSound;
	public AudioClip rewindSound;
	public AudioClip astExplosionSound;
	public AudioClip highscoreTopTextSound;
	public AudioClip highscoreBottomTextSound;

	[Header("Music")]
	public AudioClip astExplosionMusic;
	public AudioClip victoryMusic;
	public AudioClip loserMusic;
	public AudioClip highscoreMusic;

	[Header("Asteroid Exlposion")]
	public float astExplosionDelay = 2.5f;
	public float astShakerDelay = 5f;
	public float asteroidExplosionSkip = 3f;
	public float astEndDelay = 8f;

	[Header("Earth Exlposion")]
	public float earthInpactDelay = 6f;
	public float earthFlashDelay = 8f;
	public float earthEndDelay = 15f;

	[Header("Plotmachine")]
	public float plotmachineEndingDelay = 1f;

	[Header("No Crew")]
	public float nocrewTextOffDelay = 2f;
	public float nocrewEndDelay = 6f;

	[Header("Pause/Play/Rewind")]
	public float playEndDelay = 3f;
	public float rewindEndDelay = 2f;
	public float pauseVisibleDelay = 1f;
	public float pauseEndDelay = 3f;

	[Header("Statistics")]
	public float statZoomSpeed = 0.25f;
	public float statZoomSkipSpeed = 2f;
	public float statEndZoomfactor = 0.58f;


	/// <summary>
	/// Static fields default to zero or null, so these hold real values only after some instance's
	/// Awake has run; a later Awake overwrites them.
	/// </summary>
	public static float _explosionDelay;
	public static float _shakerDelay;
	public static float _asteroidExplosionSkip;
	public static float _astEnd;

	public static float _earthEndDelay;
	public static float _earthInpactDelay;
	public static float _earthFlashDelay;

	/// <summary>
	/// Filled from the same Inspector fields as the three earth delays above, so both earth
	/// explosion states run on identical timings.
	/// </summary>
	public static float _earthNCNPEndDelay;
	public static float _earthNCNPInpactDelay;
	public static float _earthNCNPFlashDelay;

	public static float _nocrewTextOffDelay;
	public static float _nocrewEndDelay;

	public static float _playEndDelay;
	public static float _rewindEndDelay;
	public static float _pauseVisibleDelay;
	public static float _pauseEndDelay;

	public static float _statZoomSpeed;
	public static float _statZoomSkipSpeed;
	public static float _statEndZoomfactor;

	public static float _plotmachineEndingDelay;

	public static AudioClip _asteroidSound;
	public static AudioClip _asteroidCracksSound;
	public static AudioClip _earthInpactSound;
	public static AudioClip _earthExplosionSound;
	public static AudioClip _noGrewSound;
	public static AudioClip _playSound;
	public static AudioClip _pauseSound;
	public static AudioClip _rewindSound;
	public static AudioClip _astExplosionSound;
	public static AudioClip _highscoreTopTextSound;
	public static AudioClip _highscoreBottomTextSound;

	public static AudioClip _astExplosionMusic;
	public static AudioClip _victoryMusic;
	public static AudioClip _loserMusic;
	public static AudioClip _highscoreMusic;

	[Header("Debug")]
	public bool debugg;
	public int debugLives;
	public int debugEarthLives;
	public int debugPlotnium;
	public bool overrideHighScore;
	private GameObject gameManager;

	private void Awake() {

		_explosionDelay = astExplosionDelay;
		_shakerDelay = astShakerDelay;
		_asteroidExplosionSkip = asteroidExplosionSkip;
		_astEnd = astEndDelay;

		_earthEndDelay = earthEndDelay;
		_earthInpactDelay = earthInpactDelay;
		_earthFlashDelay = earthFlashDelay;

		_earthNCNPEndDelay = earthEndDelay;
		_earthNCNPInpactDelay = earthInpactDelay;
		_earthNCNPFlashDelay = earthFlashDelay;

		_nocrewTextOffDelay = nocrewTextOffDelay;
		_nocrewEndDelay = nocrewEndDelay;

		_playEndDelay = playEndDelay;
		_rewindEndDelay = rewindEndDelay;
		_pauseVisibleDelay = pauseVisibleDelay;
		_pauseEndDelay = pauseEndDelay;

		_statZoomSpeed = statZoomSpeed;
		_statZoomSkipSpeed = statZoomSkipSpeed;
		_statEndZoomfactor = statEndZoomfactor;

		_plotmachineEndingDelay = plotmachineEndingDelay;

		_asteroidSound = asteroidSound;
		_asteroidCracksSound = asteroidCracksSound;
		_earthInpactSound = earthInpactSound;
		_earthExplosionSound = earthExplosionSound;
		_noGrewSound = noGrewSound;
		_playSound = playSound;
		_pauseSound = pauseSound;
		_rewindSound = rewindSound;
		_astExplosionSound = astExplosionSound;
		_highscoreTopTextSound = highscoreTopTextSound;
		_highscoreBottomTextSound = highscoreBottomTextSound;

		_astExplosionMusic = astExplosionMusic;
		_victoryMusic = victoryMusic;
		_loserMusic = loserMusic;
		_highscoreMusic = highscoreMusic;

		// GameObject.Find matches active objects by name; a null result selects the standalone
		// setup below and in Start.
		gameManager = GameObject.Find("GameManager");

		if (gameManager == null) {
			// Additive loading keeps this scene's objects and adds the PlotMachine scene's objects
			// next to them.
			Application.LoadLevelAdditive("PlotMachine");

			// Debug values reach campaign data only in the standalone path, and only when debugg
			// is ticked.
			if (debugg) {
				CampaignDataAccess.Lives = debugLives;
				CampaignDataAccess.EarthLives = debugEarthLives;
				CampaignDataAccess.CampaignPlotnium = debugPlotnium;
				CampaignDataAccess.GotHighScore = overrideHighScore;
			}
		}
	}

	/// <summary>
	/// Does nothing when a GameManager was found. Otherwise it builds the state context with a null
	/// game manager, moves PlotMachineRoot under a new PlotMachineDebugRoot and deactivates it, and
	/// calls StateEnter before the first StateUpdate.
	/// </summary>
	private void Start() {
		if (gameManager == null) {
			stateResult = StateResult.GetInstance(null);
			stateResult.plotmachineRoot = GameObject.Find("PlotMachineRoot");

			GameObject root = new GameObject("PlotMachineDebugRoot");
			stateResult.plotmachineRoot.transform.parent = root.transform;
			stateResult.plotmachineRoot.SetActive(false);

			stateResult.inputManager = GetComponent<InputManager>();

			stateResult.StateEnter();

			StartCoroutine(UpdateState());
		}
	}

	/// <summary>
	/// Waits 0.1 seconds, then calls StateUpdate once per frame for as long as this component's
	/// coroutines keep running.
	/// </summary>
	private IEnumerator UpdateState() {
		yield return new WaitForSeconds(0.1f);
		while (true) {
			stateResult.StateUpdate();
			yield return null;
		}
	}

	/// <summary>
	/// Adds the time since the level loaded to ad tracking. adsShown is raised whenever the ad
	/// interval has passed, before the purchase checks, so it is raised even when the menu loads
	/// directly.
	/// </summary>
	public void OnMainMenuButton() {

		// Remove focus so that objects don't update when switching scenes
		gameManager.GetComponent<GameManager>().ChangeControlFocus(null);

		// Add time played
		AdsTracking.AddTime(Time.timeSinceLevelLoad);
		if (AdsTracking.TimeSinceLastAd > AdsTracking.MinTimeToAd) {
			GameDataAccess.adsShown++;
		}

		// A bought game or removed ads skip the ad and leave the tracking timer untouched.
		if (GameDataAccess.IsGameBought) {
			SceneLoader.LoadScene("menu");
			return;
		}

		if (GameDataAccess.AdsRemoved) {
			SceneLoader.LoadScene("menu");
			return;
		}

		// The ads scene reads AdsManager.nextSceneName to decide where to go next, so it is set
		// before the scene loads. Tracking resets only on this branch.
		if (AdsTracking.TimeSinceLastAd > AdsTracking.MinTimeToAd) {
			AdsManager.nextSceneName = "menu";
			SceneLoader.LoadScene("ads");

			AdsTracking.Reset();
		}
		else {
			SceneLoader.LoadScene("menu");
		}
	}

	/// <summary>
	/// Same flow as OnMainMenuButton, with "game" as the target scene.
	/// </summary>
	public void OnNextAsteroidButton() {

		// Remove focus so that objects don't update when switching scenes
		gameManager.GetComponent<GameManager>().ChangeControlFocus(null);

		AdsTracking.AddTime(Time.timeSinceLevelLoad);
		if (AdsTracking.TimeSinceLastAd > AdsTracking.MinTimeToAd) {
			GameDataAccess.adsShown++;
		}

		if (GameDataAccess.IsGameBought) {
			SceneLoader.LoadScene("game");
			return;
		}

		if (GameDataAccess.AdsRemoved) {
			SceneLoader.LoadScene("game");
			return;
		}

		if (AdsTracking.TimeSinceLastAd > AdsTracking.MinTimeToAd) {
			AdsManager.nextSceneName = "game";
			SceneLoader.LoadScene("ads");

			AdsTracking.Reset();
		}
		else {
			SceneLoader.LoadScene("game");
		}
		
	}

	/// <summary>
	/// Subscribes before showing the ad so the result callback is not missed. The button root is
	/// then hidden, and no path in this class shows it again.
	/// </summary>
	public void DoubleTheMoney() {

		bwAdService.Instance.OnAdResult += OnDoubleResult;
		bwAdService.Instance.ShowRewardedAd();

		// Disable so player can't double up multiple times
		GameObject.Find("DoubleButtonRoot").SetActive(false);
	}

	/// <summary>
	/// On FINISHED it adds MoneyFromScore plus LevelMoney to the wallet a second time and sets the
	/// counter to twice that sum. For example, 40 from score and 60 level money adds 100 and shows
	/// 200. ResetAndSkip is then called on ad tracking.
	/// </summary>
	private void OnDoubleResult(bwAbstractAdProvider.AdResult result) {
		if (result == bwAbstractAdProvider.AdResult.FINISHED) {
			// set total money to now be = totalMoney * 2
			Wallet wallet = Wallet.AccessWallet(this);
			int newTotalMoney = ScoreCalculation.MoneyFromScore() + LevelDataAccess.LevelMoney;

			wallet.AddMoney(newTotalMoney);

			GameObject panelR = GameObject.Find("PanelContent");
			StatsPanelBehaviour stats_panelR = panelR.GetComponent<StatsPanelBehaviour>();

			stats_panelR.totalScoreCounter.SetAmount(newTotalMoney * 2);

			AdsTracking.ResetAndSkip();
		}

		// Only FINISHED and FAILED are handled; any other result just unsubscribes. The button
		// stays hidden either way.
		if (result == bwAbstractAdProvider.AdResult.FAILED) {
			PopupBehaviour.Popup(OnPopupButtonPressed, new Vector3(0f, -105f), "Could not get ad.", "Okey", "Dokey", 8);
		}

		// Unsubscribing on every result means each ad request runs this handler at most once.
		bwAdService.Instance.OnAdResult -= OnDoubleResult;
	}

	/// <summary>
	/// No-op callback for the failure popup; pressing either button only closes it.
	/// </summary>
	private void OnPopupButtonPressed(bool ok) {

	}

}
