/*
 * Runs the end-of-level results panel. Init sets the result texts, computes the total score and
 * hides everything. ShowAnimated then plays a chain of steps: the mission result, the stats, the
 * bonus, the total score counter, then the buttons, each starting after a delay once the one
 * before it has finished. ShowImmediate jumps to the final state and cancels any pending steps,
 * and ShowButtons ends both paths by raising OnAnimationEnd.
 */
using UnityEngine;

public class StatsPanelBehaviour : MonoBehaviour {
	public MenuNavigator menuNavigator;
	
	public GameObject missionResultObject;
	public tk2dTextMesh missionResultText;
	public TransformerManager missionTransformerManager;
	public tk2dTextMesh checkPointTextMesh;

	public StatsAndScoreAnimator statsAnimator;
	public StatsBonusAnimator bonusAnimator;

	public GameObject totalScoreObject;
	public AnimatedTextMeshCounter totalScoreCounter;

	public GameObject buttonMainMenu;
	public GameObject buttonNextLevel;
	public GameObject buttonDouble;

	public AudioClip missionResultSound;
	public AudioClip missionResultMoveSound;
	public AudioClip animationFinishedSound;

	public float statsDelay;
	public float bonusDelay;
	public float totalScoreDelay;
	public float buttonDelay;

	private int totalScore;

	public System.Action OnAnimationEnd;

	private bool running;

	public bool IsRunning{
		get { return running; }
	}

	// Use this for initialization
	void Start () {
		// These subscriptions link the animation chain. The stats finishing starts the bonus
		// delay, the bonus finishing starts the total score delay, and the counter finishing
		// starts the button delay. ShowAnimated only progresses past the stats once Start has run.
		statsAnimator.OnAnimationFinished += StartBonusDelay;
		bonusAnimator.OnAnimationFinished += StartTotalScoreDelay;
		totalScoreCounter.OnFinished += StartButtonDelay;
	}
	
	/// <summary>
	/// Must run before ShowAnimated or ShowImmediate, since it computes totalScore, which both of
	/// them display.
	/// </summary>
	public void Init(){
		// The result counts as successful only when the level was won and lives remain. A win with
		// no lives left shows "MISSION TERMINATED".
		if(LevelDataAccess.Victory && CampaignDataAccess.Lives>0){
			missionResultText.text = "MISSION SUCCESSFUL";
		}else{
			missionResultText.text = "MISSION TERMINATED";
		}

		checkPointTextMesh.text = string.Empty;

		if(LevelDataAccess.Victory){
			if(CampaignDataAccess.Lives<=0){
				checkPointTextMesh.text = "Asteroid Destroyed. All crew was lost\n";
			}else if(LevelDataAccess.Sacrificed){
				checkPointTextMesh.text = "But at what cost...\n";
			}
		}else{
			if (LevelDataAccess.TimeSpentSeconds <= 0f) {
				checkPointTextMesh.text = "Zero barrier reached\n";
			} else if(CampaignDataAccess.Lives<=0){
				checkPointTextMesh.text = "All crew was lost\n";
			}
		}

		// The checkpoint tag is added only when this level is before the latest checkpoint level
		// and the campaign has just reached that checkpoint.
		if (LevelDataAccess.LevelNumber < GameDataAccess.LatestCheckPointLevel && CampaignDataAccess.Level == GameDataAccess.LatestCheckPointLevel) {
			checkPointTextMesh.text += "-Checkpoint-";
		}

		totalScore = ScoreCalculation.MoneyFromScore() + LevelDataAccess.LevelMoney;

		missionResultObject.transform.localPosition = Vector3.zero;
		missionResultObject.SetActive(false);
		missionTransformerManager.StopAll();
		totalScoreCounter.SetAmountImmediate(0);
		totalScoreObject.SetActive(false);

		statsAnimator.Init();
		bonusAnimator.Init();
		
		buttonMainMenu.SetActive(false);
		buttonNextLevel.SetActive(false);
		buttonDouble.SetActive(false);
		
	}

	/// <summary>
	/// Skips to the end state in one frame: it places the result banner at its final spot, fills
	/// the animators and the counter, and shows the buttons.
	/// </summary>
	public void ShowImmediate(){
		missionTransformerManager.StopAll();
		missionResultObject.transform.localPosition = new Vector3(0, 1.36f, 0);
		missionResultObject.SetActive(true);
		statsAnimator.ShowImmediate();
		bonusAnimator.ShowImmediate();
		totalScoreCounter.SetAmountImmediate(totalScore);
		totalScoreObject.SetActive(true);
		ShowButtons();

		// Cancels every scheduled step so that a pending invoke cannot replay part of the sequence
		// after the jump to the end.
		CancelInvoke("PlaySoundMissionResultMove");
		CancelInvoke("ShowStats");
		CancelInvoke("ShowBonus");
		CancelInvoke("ShowTotalScore");
		CancelInvoke("ShowButtons");

		running = false;
	}

	/// <summary>
	/// Starts only the first steps. The later ones are started by the animator and counter
	/// callbacks subscribed in Start.
	/// </summary>
	public void ShowAnimated(){
		ResetObjects();
		ShowMissionResult();
		Invoke("ShowStats", statsDelay);
		running = true;
	}

	private void StartBonusDelay(){
		Invoke("ShowBonus", bonusDelay);
	}

	private void StartTotalScoreDelay(){
		Invoke("ShowTotalScore", totalScoreDelay);
	}

	private void StartButtonDelay(){
		Invoke("ShowButtons", buttonDelay);
	}

	private void ShowMissionResult(){
		missionResultObject.SetActive(true);
		missionTransformerManager.PlayTransform("Top");
		//play sound
		if (missionResultSound != null){
			MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", missionResultSound, 1.0f);
		}
		//play second sound
		Invoke("PlaySoundMissionResultMove", 0.75f);
	}

	private void PlaySoundMissionResultMove(){
		if (missionResultMoveSound != null){
			MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", missionResultMoveSound, 1.0f);
		}
	}

	private void ShowStats(){
		statsAnimator.ShowAnimated();
	}

	private void ShowBonus(){
		bonusAnimator.ShowAnimated();
	}

	private void ShowTotalScore(){
		totalScoreObject.SetActive(true);
		totalScoreCounter.SetAmount(totalScore);
	}

	private void ShowButtons(){
		// With both Earth lives and crew lives left, it offers Next Level and gives it the menu
		// focus. Otherwise only Main Menu gets shown and focused.
		if(CampaignDataAccess.EarthLives>0 && CampaignDataAccess.Lives>0){
			buttonMainMenu.SetActive(true);
			buttonNextLevel.SetActive(true);
			menuNavigator.SetCurrentPosition(buttonNextLevel.GetComponent<MenuNavigatorTrack>(), true, false);
		}else{
			buttonMainMenu.SetActive(true);
			buttonNextLevel.SetActive(false);
			menuNavigator.SetCurrentPosition(buttonMainMenu.GetComponent<MenuNavigatorTrack>(), true, false);
		}
		buttonDouble.SetActive(true);
		//play the finish sound
		if(animationFinishedSound && totalScore>0){
			//don't play the sound if the end result is 0
			MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", animationFinishedSound, 0.7f);
		}

		// Clearing running before the callback means a handler that reads IsRunning sees the
		// sequence as finished.
		running = false;

		if(OnAnimationEnd != null){
			OnAnimationEnd();
		}
	}

	/// <summary>
	/// Puts the panel back in its hidden starting state without recomputing the texts or the score,
	/// so that ShowAnimated can replay from the start.
	/// </summary>
	public void ResetObjects(){
		missionResultObject.transform.localPosition = Vector3.zero;
		missionResultObject.SetActive(false);
		missionTransformerManager.StopAll();
		totalScoreCounter.SetAmountImmediate(0);
		totalScoreObject.SetActive(false);
		
		statsAnimator.ResetObjects();
		bonusAnimator.ResetObjects();
		
		buttonMainMenu.SetActive(false);
		buttonNextLevel.SetActive(false);
	}

}
