/*
 * Runs the statistics result screen as a series of phases. StateEnter credits the wallet, looks up
 * scene objects, wires transformer, mover and panel callbacks and chooses music; StateUpdate zooms
 * the result camera, then starts the camera movers. When the camera movement ends, moveDone
 * presents each newly unlocked card, then the high-score banner if one was earned, and last the
 * animated stats panel, whose end hands menu focus to the buttons. Key presses or touches speed up
 * the zoom and advance whichever phase is waiting, and the flags below record what is in motion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StateResultStatistics : AbstractActionState<StateResult> {
	
	/// <summary>
	/// Fraction of the zoom done per second; 0.25 takes four seconds. StateEnter replaces these
	/// defaults with the values from ResultManager2.
	/// </summary>
	float zoomSpeed =0.25f;
	float endZoom=0.58f;
	/// <summary>
	/// Zoom progress passed to SmoothStep as t; Unity clamps t to 0..1, and the zoom counts as
	/// finished once this reaches 1.
	/// </summary>
	float duration;
	bool hasZoomed=false;
	
	float zoomSkipSpeed=2;
	
	/// <summary>
	/// Set by context.skip or by any key press or touch; it switches the zoom to zoomSkipSpeed and
	/// selects the "consoleFast" camera movement.
	/// </summary>
	bool isSkipped = false;
	bool moveInitilized = false;
	
	float timer;
	
	tk2dCamera camera;
	
	float startZoom;
	
	/// <summary>
	/// Zoom factor at or below which the ambient sound starts.
	/// </summary>
	float windowPosition = 0.91f;
	
	GameObject returnToCampagne;
	GameObject mainMenu;
	
	MenuNavigator menuNavigator;
	
	GameManager gManager;

	CardStorage cardStorage;
	
	TransformerManager cardTM;
	
	/// <summary>
	/// isTweening is true while a card or high-score transform plays; isTweeningToCenter tells
	/// whether the current card is moving in (true) or out (false), and StopedTweening uses it to
	/// choose what follows.
	/// </summary>
	bool isTweening=false;
	bool isTweeningToCenter=false;
	
	/// <summary>
	/// True while cards are being presented, so that key presses go to HandleAchievements.
	/// </summary>
	bool showAchievements = false;
	
	/// <summary>
	/// Newly unlocked cards still to present; the card phase ends when the list is empty.
	/// </summary>
	List<GameObject> unlockedCards = new List<GameObject>();
	
	CardHandBehaviour cardHand;
	
	GameObject hintText;
	GameObject cardName;
	GameObject achievementText;
	
	TransformerManager highScoreHeadline;
	TransformerManager highScoreAmount;
	
	/// <summary>
	/// showHighscore means a banner is due or still in its intro; allowShowHighscore lets a key
	/// press dismiss it. HighscoreEnd shows the order.
	/// </summary>
	bool showHighscore = false;
	bool allowShowHighscore = false;
	
	GameObject highscoreEffect;
	
	StatsPanelBehaviour statsPanel;
	
	public override void StateEnter(StateResult context) {
		
		Wallet wallet = Wallet.AccessWallet(this);
		// The wallet is credited on entry, before any text is built; DoScoreTextWithStats relies
		// on this to show the balance before and after.
		wallet.AddMoney(ScoreCalculation.MoneyFromScore() + LevelDataAccess.LevelMoney);
		
		context.resultRoot.transform.FindChild("ResultSwitch/Statistics/PanelSprite").gameObject.SetActive(true);

		zoomSpeed = ResultManager2._statZoomSpeed;
		zoomSkipSpeed = ResultManager2._statZoomSkipSpeed;
		endZoom = ResultManager2._statEndZoomfactor;

		gManager = context.gameManager;
		
		// moveDone is hooked to the end of the camera mover's movement, which StateUpdate starts
		// after the zoom; it opens the card, high-score and panel phases.
		camera = GameObject.Find("ResultCamera").GetComponent<tk2dCamera>();
		((StateMover)camera.GetComponent(typeof(StateMover))).OnStateEnd += moveDone;
		
		// Starting zoom, used as the SmoothStep origin in StateUpdate.
		startZoom = camera.ZoomFactor;
		
		
		Camera textCam = GameObject.Find("ResultTextCamera").GetComponent<Camera>();
		// The field of view is divided by the aspect ratio, so a wider screen gets a smaller
		// angle; the text builders below repeat this.
		textCam.fieldOfView = 44.444447f/textCam.aspect;
		
		
		returnToCampagne = GameObject.Find("NextLevelButton");
		mainMenu = GameObject.Find("MainMenuButton");
		
		menuNavigator = GameObject.Find("PanelSprite").GetComponent<MenuNavigator>();
		
		cardTM = GameObject.Find("CardMover").GetComponent<TransformerManager>();
		// Both the arriving and the leaving move report to StopedTweening, which tells them apart
		// by isTweeningToCenter.
		cardTM.GetTransformer("MoveCenter").OnDone += StopedTweening;
		cardTM.GetTransformer("MoveLeave").OnDone += StopedTweening;
		
		hintText = GameObject.Find("HintText");
		hintText.SetActive(false);
		cardName = GameObject.Find("CardName");
		cardName.SetActive(false);
		achievementText = GameObject.Find("AchievementText");
		achievementText.SetActive(false);
		
		highScoreHeadline = GameObject.Find("HighScroreHeadline").GetComponent<TransformerManager>();
		// The end of the headline's intro only plays a sound, while the end of the amount's intro
		// and of its outro both go to HighscoreEnd, which advances the high-score phase.
		highScoreHeadline.GetTransformer("start").OnDone += TopHighScoreEnd;
		highScoreAmount = GameObject.Find("HighScroreAmount").GetComponent<TransformerManager>();
		highScoreAmount.GetTransformer("start").OnDone += HighscoreEnd;
		highScoreAmount.GetTransformer("end").OnDone += HighscoreEnd;
		
		highscoreEffect = GameObject.Find("HighscoreEffect");
		
		highScoreAmount.gameObject.SetActive(false);
		highScoreHeadline.gameObject.SetActive(false);
		highscoreEffect.SetActive(false);
		
		statsPanel = GameObject.Find("PanelContent").GetComponent<StatsPanelBehaviour>();
		// When the panel animation finishes, menu focus moves to the buttons after a delay.
		statsPanel.OnAnimationEnd += GiveControlFocusToButtonsDelayed;
		statsPanel.Init();
		
		GameObject cardStorageObject = GameObject.Find("CardStorage");
		// Without a CardStorage in the scene, unlockedCards stays empty and the card phase is
		// skipped.
		if(cardStorageObject != null) {
			cardStorage=cardStorageObject.GetComponent<CardStorage>();
			cardStorage.UpdateStats(StatDataAccess.RetrieveAllStats());
			unlockedCards = new List<GameObject>(cardStorage.GetNewlyUnlocked3DCards());
			
			foreach(GameObject c in unlockedCards) {
				// Kinematic bodies are not moved by physics, so only the transforms position the
				// cards.
				c.GetComponent<Rigidbody>().isKinematic=true;
			}
			
			cardHand = GameObject.Find("CardHand").GetComponent<CardHandBehaviour>();
			
			cardHand.AddCards(unlockedCards);
		}
		
		// A high-score banner is shown only when Earth has no lives left and the campaign reports
		// a high score.
		if(CampaignDataAccess.EarthLives <= 0 &&
			CampaignDataAccess.GotHighScore) {
			showHighscore = true;
		}
		
		// The achievement label shows only when there are cards to present; a high score alone
		// leaves it off.
		if((cardStorageObject != null
					&& unlockedCards.Count > 0) ||
			showHighscore) {
			if(unlockedCards.Count <= 0) {
				achievementText.SetActive(false);
			} else {
				achievementText.SetActive(true);
			}
			
			
		} else {
		}

		// A skip request from the context makes the zoom run at the faster speed from the first
		// frame.
		if(context.skip) {
			isSkipped = true;
			zoomSpeed = zoomSkipSpeed;
		}
		
		MessageSystem.Broadcast<AudioClip>("StartFadingSound", ResultManager2._asteroidSound);
		MessageSystem.Broadcast<AudioClip>("FadeDownSound", ResultManager2._asteroidSound);
		// Victory music plays whenever Earth survives; loser music plays only when no high-score
		// banner follows, because StartHighScore plays its own music.
		if(CampaignDataAccess.EarthLives > 0) {
			if(ResultManager2._victoryMusic != null) {
				MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", ResultManager2._victoryMusic, true);
			}
		} else
		{
			if(!showHighscore && ResultManager2._loserMusic != null) {
				MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", ResultManager2._loserMusic, false);
			}
		}
	}
	
	bool ambientStarted=false;
	
	public override void StateUpdate(StateResult context) {
		if(!hasZoomed) {
			// duration grows by deltaTime times zoomSpeed each frame; e.g. at 0.25 and 60 frames
			// per second it adds about 0.0042 per frame and reaches 1 after four seconds.
			camera.ZoomFactor = Mathf.SmoothStep(startZoom, endZoom, duration+=(Time.deltaTime*zoomSpeed));
			
			if(duration>=1) {
				hasZoomed=true;
			}
			
			// The ambient sound starts only once, on the first frame the zoom factor is at or
			// below windowPosition.
			if(!ambientStarted && camera.ZoomFactor <= windowPosition) {
				ambientStarted = true;
				MessageSystem.Broadcast("PlayAmbientSound");
			}
		} else if(!(moveInitilized)) {
			
			
			// Runs a single time after the zoom: the camera mover starts its fast or normal path
			// and the background camera its normal path, and the camera's end calls moveDone.
			if(isSkipped) {	
				((StateMover)camera.GetComponent(typeof(StateMover))).ChangeMovementState("consoleFast");
			} else {
				((StateMover)camera.GetComponent(typeof(StateMover))).ChangeMovementState("console");
			}
			GameObject resultBackGround = GameObject.Find("ResultBackgroundCamera");
			((StateMover)resultBackGround.GetComponent(typeof(StateMover))).ChangeMovementState("console");
			moveInitilized=true;
		}
		
			// Input is checked on every frame in every phase, so a press during the zoom speeds it
			// up by switching to zoomSkipSpeed, and a held touch counts on each frame it lasts.
			if(Input.anyKeyDown|| Input.touchCount>0){
				isSkipped=true;
				zoomSpeed = zoomSkipSpeed;
				if(showAchievements) {
					HandleAchievements();
				}
				
				if(allowShowHighscore) {
					HandleHighScore();
				}
				
				// Skipping the panel animation shows the panel at once and starts the delayed
				// focus handover directly.
				if(statsPanel.IsRunning)
				{
					statsPanel.ShowImmediate();
					GiveControlFocusToButtonsDelayed();
				}
			}
	}
	
	public override void StateExit(StateResult context) {
	}
	
	/// <summary>
	/// Hides the background asteroids and Earth, then starts the first phase that applies, in the
	/// order cards, high score, stats panel.
	/// </summary>
	private void moveDone(string stateName) {
		
		GameObject.Find("BackgroundAsteroid1").SetActive(false);
		GameObject.Find("BackgroundAsteroid2").SetActive(false);
		GameObject.Find("BackgroundAsteroid3").SetActive(false);
		GameObject.Find("BackgroundAsteroid4").SetActive(false);
		GameObject.Find("EarthResult").SetActive(false);
		
		
		if(unlockedCards.Count > 0) {
			//play card stuff:
			GameObject card = cardHand.RemoveCard();
			// The card is parented to the card mover and reset to its origin so the transforms
			// move it from there; StopedTweening later finds it as child 0.
			card.transform.parent = cardTM.transform;
			card.transform.localRotation = Quaternion.identity;
			card.transform.localPosition = Vector3.zero;
			cardTM.PlayTransform("MoveCenter");
			isTweening=true;
			isTweeningToCenter=true;
			
			showAchievements = true;
		} else if(showHighscore) {
			StartHighScore();
		}else {
			DoEndText2();
		}
	}
	
	
	/// <summary>
	/// Acts only after a card has finished arriving at the center, so presses during a move are
	/// ignored; it sends the card out and hides its texts.
	/// </summary>
	private void HandleAchievements() {
		if(!isTweening && isTweeningToCenter) {
			isTweeningToCenter=false;
			cardTM.PlayTransform("MoveLeave");
			isTweening=true;
			hintText.SetActive(false);
			cardName.SetActive(false);
		}
	}
	
	private void LauchCard() {
		
		cardTM.PlayTransform("MoveCenter");
		
		isTweening=true;
	}
	
	/// <summary>
	/// After a leaving move, the card under the mover is dropped from the list and destroyed, and
	/// the next card comes in or, when none remain, the high score or stats panel follows. After an
	/// arriving move, the card's hint and name are shown with a scale effect.
	/// </summary>
	private void StopedTweening() {
		isTweening=false;
		if(!isTweeningToCenter) {
			
			
			// The card must be removed from the list before the count check below, or the same
			// count would keep the loop going.
			unlockedCards.Remove(cardTM.transform.GetChild(0).gameObject);
			
			GameObject.Destroy(cardTM.transform.GetChild(0).gameObject);
			
			if(unlockedCards.Count > 0) {
				GameObject card = cardHand.RemoveCard();
				card.transform.parent = cardTM.transform;
				card.transform.localRotation = Quaternion.identity;
				card.transform.localPosition = Vector3.zero;
				cardTM.PlayTransform("MoveCenter");
				isTweening=true;
				isTweeningToCenter=true;
			} else {
				if(showHighscore) {
					StartHighScore();
				} else {
					DoEndText2();
				}
				showAchievements=false;
			}
		} else {
			hintText.SetActive(true);
			hintText.GetComponent<TransformerManager>().PlayTransform("Scale");
			hintText.GetComponent<tk2dTextMesh>().text = cardTM.transform.GetChild(0).GetComponent<CardBehaviour>().cardData.hint;
			cardName.SetActive(true);
			cardName.GetComponent<TransformerManager>().PlayTransform("Scale");
			cardName.GetComponent<tk2dTextMesh>().text = cardTM.transform.GetChild(0).GetComponent<CardBehaviour>().cardData.name;
		}
	}
	
	/// <summary>
	/// Dismisses the banner by playing both "end" transforms, but only after the intro has
	/// finished; HighscoreEnd then hides it and shows the stats panel.
	/// </summary>
	private void HandleHighScore() {
		if(!isTweening) {
			highScoreHeadline.StopAll();
			highScoreHeadline.PlayTransform("end");
			highScoreAmount.StopAll();
			highScoreAmount.PlayTransform("end");
			allowShowHighscore=false;
		}
	}
	
	private void StartHighScore() {
		achievementText.SetActive(false);
		
		highScoreAmount.gameObject.SetActive(true);
		highScoreHeadline.gameObject.SetActive(true);
		
		highScoreHeadline.PlayTransform("start");
		highScoreAmount.PlayTransform("start");
		
		// The amount label shows CampaignDataAccess.Level as the high-score value.
		highScoreAmount.GetComponent<tk2dTextMesh>().text = ""+CampaignDataAccess.Level;
		
		
		highscoreEffect.SetActive(true);
		
		// isTweening keeps HandleHighScore from acting until the amount's intro ends in
		// HighscoreEnd.
		isTweening=true;
		allowShowHighscore=true;
		
		if(ResultManager2._highscoreMusic != null) {
			MessageSystem.Broadcast<AudioClip, bool>("PlayMusic", ResultManager2._highscoreMusic, true);
		}
	}
	
	private void TopHighScoreEnd() {
		
		if(ResultManager2._highscoreTopTextSound != null) {
			MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", ResultManager2._highscoreTopTextSound , 1.5f);
		}
	} 
	
	/// <summary>
	/// Handles both ends of the amount transform in turn: after the intro, showHighscore is still
	/// true, so it is cleared and dismissal is allowed; after the outro it is already false, so the
	/// banner is hidden and the stats panel starts. E.g. intro done, key press, outro done leads to
	/// the panel.
	/// </summary>
	private void HighscoreEnd() {
		isTweening=false;
		if(showHighscore) {
			showHighscore=false;
			allowShowHighscore=true;
			
			if(ResultManager2._highscoreBottomTextSound != null) {
				MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", ResultManager2._highscoreBottomTextSound , 1.5f);
			}
			
		} else {
			
			highScoreHeadline.gameObject.SetActive(false);
			highScoreAmount.gameObject.SetActive(false);
			DoEndText2();
		}
	}
	
	/// <summary>
	/// Waits half a second, then moves control focus to the menu navigator; with no game manager
	/// nothing happens.
	/// </summary>
	IEnumerator GiveControlFocusToButtons() {
		yield return new WaitForSeconds(0.5f);
		if(gManager != null) {
			gManager.ChangeControlFocus(menuNavigator);
		}
	}
	
	/// <summary>
	/// The coroutine runs through gManager's StartCoroutine; with no game manager, focus is never
	/// handed over.
	/// </summary>
	private void GiveControlFocusToButtonsDelayed() {
		if(gManager != null) {
			gManager.StartCoroutine(GiveControlFocusToButtons());
		}
	}
	
	/// <summary>
	/// The campaign button appears only when Earth and the player both have lives; otherwise only
	/// Main Menu is shown and selected.
	/// </summary>
	private void EnableButtons() {
		if(CampaignDataAccess.EarthLives > 0 && CampaignDataAccess.Lives > 0) {
			returnToCampagne.SetActive(true);
			mainMenu.SetActive(true);
			menuNavigator.SetCurrentPosition(returnToCampagne.GetComponent<MenuNavigatorTrack>(), true, false);
		} else {
			returnToCampagne.SetActive(false);
			mainMenu.SetActive(true);
			menuNavigator.SetCurrentPosition(mainMenu.GetComponent<MenuNavigatorTrack>(), true, false);
		}
	}
	
	private void DoEndText() {
		achievementText.SetActive(false);
		Camera textCam = GameObject.Find("ResultTextCamera").GetComponent<Camera>();
		textCam.fieldOfView = 44.444447f/textCam.aspect;
		
		string text = string.Empty;
		string headline = string.Empty;
		
		if(LevelDataAccess.Victory) {
			headline = "MISSION SUCCESSFUL";
		} else {
			headline = "MISSION TERMINATED";
		}
		
		text += "Asteroids Destroyed: "+CampaignDataAccess.Level+"\n";
		// Times are shown as minutes:seconds from Floor(s/60) and s%60; e.g. 125 seconds gives
		// 02:05.
		text += "Time Until Impact: "+string.Format("{0:00}:{1:00}",Mathf.Floor(LevelDataAccess.TimeSpentSeconds/60),
					LevelDataAccess.TimeSpentSeconds%60)+" / "+string.Format("{0:00}:{1:00}",Mathf.Floor(LevelDataAccess.LevelTimeSeconds/60),
					LevelDataAccess.LevelTimeSeconds%60)+"\n";
		// Zero deaths read as None, and a sacrifice is appended after the count.
		text += "Lost Crew: "+((LevelDataAccess.Deaths==0) ? "None" : ""+LevelDataAccess.Deaths)+
			((LevelDataAccess.Sacrificed) ? " - SACRIFICED" : string.Empty)+"\n";
		text += "Killed Lifeforms: "+(LevelDataAccess.KilledEnemiesAmount)+" / "+
			(LevelDataAccess.CreatedEnemiesAmount)+"\n";
		text += "Collected Plotnium: "+(LevelDataAccess.CollectedPlotnium)+" / "+
			(LevelDataAccess.LevelPlotnium)+"\n";
		text += "Armed Bombs: "+(LevelDataAccess.ArmedBombslots)+" / "+
			(LevelDataAccess.TotalBombslots)+"\n";
		
		GameObject.Find("PanelHeadline").GetComponent<tk2dTextMesh>().text = headline;
		GameObject.Find("PanelText").GetComponent<tk2dTextMesh>().text = text;
		// This layout puts all text in PanelText and clears PanelTextScore; the score builders do
		// the reverse.
		GameObject.Find("PanelTextScore").GetComponent<tk2dTextMesh>().text = "";
	}
	
	/// <summary>
	/// Ends the card and high-score paths by animating the stats panel; its OnAnimationEnd hands
	/// focus to the buttons.
	/// </summary>
	private void DoEndText2() {
		achievementText.SetActive(false);
		statsPanel.ShowAnimated();
	}
	
	private void DoScoreText() {
		achievementText.SetActive(false);
		Camera textCam = GameObject.Find("ResultTextCamera").GetComponent<Camera>();
		textCam.fieldOfView = 44.444447f/textCam.aspect;
		
		string headline = "SCORE: "+ScoreCalculation.TotalScore()+"";
		string score = "";
		
		score += "Remaining Seconds: "+(ScoreCalculation.ScoreTime)+"\n";			
		score += "Killed Enemies: "+ScoreCalculation.GetScoreKilledEnemies()+"\n";
		score += "Collected Plotnium: "+ScoreCalculation.ScorePlotnium+"\n";
		score += "Armed Bombs: "+ScoreCalculation.ScoreBombs+"\n";
		
		
		// Each bonus line appears only when that bonus is positive.
		score += (ScoreCalculation.BonusKilledAllEnemies > 0) ? "Bonus! Killed All Enemies: "+(ScoreCalculation.BonusKilledAllEnemies)+"\n" : string.Empty;
		score += (ScoreCalculation.BonusNoSacrifice > 0) ? "Bonus! No Sacrifice: "+(ScoreCalculation.BonusNoSacrifice)+"\n" : string.Empty;
		score += (ScoreCalculation.BonusNoDeath > 0) ? "Bonus! No Deaths: "+(ScoreCalculation.BonusNoDeath)+"\n" : string.Empty;
		score += (ScoreCalculation.BonusAllPlotnium > 0) ? "Bonus! Collected All Plotnium: "+(ScoreCalculation.BonusAllPlotnium)+"\n" : string.Empty;
		score += (ScoreCalculation.BonusLevelCompleted > 0) ?"Bonus! Level "+CampaignDataAccess.Level+" Completed: "+(ScoreCalculation.BonusLevelCompleted)+"\n" : string.Empty;
		
		GameObject.Find("PanelHeadline").GetComponent<tk2dTextMesh>().text = headline;
		GameObject.Find("PanelText").GetComponent<tk2dTextMesh>().text = "";
		GameObject.Find("PanelTextScore").GetComponent<tk2dTextMesh>().text = score;
	}
	
	private void DoScoreTextWithStats() {
		achievementText.SetActive(false);
		Camera textCam = GameObject.Find("ResultTextCamera").GetComponent<Camera>();
		textCam.fieldOfView = 44.444447f/textCam.aspect;
		
		string headline = "SCORE: "+ScoreCalculation.TotalScore()+"";
		string score = "";
		string text = "";
		
		text += "Asteroids Destroyed: "+CampaignDataAccess.Level+"\n";
		text += "Time Until Impact: "+
				""+string.Format("{0:00}:{1:00}",Mathf.Floor(LevelDataAccess.TimeSpentSeconds/60),LevelDataAccess.TimeSpentSeconds%60)+
				" / "+string.Format("{0:00}:{1:00}",Mathf.Floor(LevelDataAccess.LevelTimeSeconds/60),LevelDataAccess.LevelTimeSeconds%60);
		text+= " - Score: "+ScoreCalculation.ScoreTime;
		
		text += "\n";
		text += "Lost Crew: "+((LevelDataAccess.Deaths==0) ? "None" : ""+LevelDataAccess.Deaths)+
			((LevelDataAccess.Sacrificed) ? " - SACRIFICED" : string.Empty);
		text += (ScoreCalculation.BonusNoDeath > 0) ? " - Bonus! "+(ScoreCalculation.BonusNoDeath) : string.Empty;
		text += (ScoreCalculation.BonusNoSacrifice > 0) ? " - Bonus! "+(ScoreCalculation.BonusNoSacrifice) : string.Empty;
		
		text += "\n";
		text += "Killed Lifeforms: "+(LevelDataAccess.KilledEnemiesAmount)+" / "+
				(LevelDataAccess.CreatedEnemiesAmount);
		text += " - Score: "+ScoreCalculation.GetScoreKilledEnemies();
		text += (ScoreCalculation.BonusKilledAllEnemies > 0) ? " - Bonus! "+(ScoreCalculation.BonusKilledAllEnemies) : string.Empty;
		
		text += "\n";
		text += "Collected Plotnium: "+(LevelDataAccess.CollectedPlotnium)+" / "+
				(LevelDataAccess.LevelPlotnium);
		text += " - Score: "+ScoreCalculation.ScorePlotnium;
		text += (ScoreCalculation.BonusAllPlotnium > 0) ? " - Bonus! "+(ScoreCalculation.BonusAllPlotnium) : string.Empty;
		
		text += "\n";
		text += "Armed Bombs: "+(LevelDataAccess.ArmedBombslots)+" / "+
				(LevelDataAccess.TotalBombslots);
		text += " - Score: "+ScoreCalculation.ScoreBombs;
		text += (ScoreCalculation.BonusLevelCompleted > 0) ?" - Bonus! "+(ScoreCalculation.BonusLevelCompleted) : string.Empty;
		
		text += "\n\n";
		Wallet wallet = Wallet.AccessWallet(this);
		// The starting balance is found by subtracting what StateEnter added; e.g. a wallet at 150
		// after adding 50 prints "100 + 50 = 150".
		text += "Money: "+(wallet.Money-ScoreCalculation.MoneyFromScore()-LevelDataAccess.LevelMoney)+" + "+(ScoreCalculation.MoneyFromScore()+LevelDataAccess.LevelMoney)+" = "+wallet.Money;
		
		GameObject.Find("PanelHeadline").GetComponent<tk2dTextMesh>().text = headline;
		GameObject.Find("PanelText").GetComponent<tk2dTextMesh>().text = "";
		GameObject.Find("PanelTextScore").GetComponent<tk2dTextMesh>().text = text;
	}
}
