/*
 * Builds the main result screen from campaign and level data: it fills the plotnium and lives
 * labels and a multi-line summary, then decides whether the plot machine follows. When it does,
 * the menu gets no input and the next key press switches to StatePlotMachine; otherwise the menu
 * buttons get focus at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class StateResultMainScreen : AbstractState {
	
	private ResultManager resultManager;
	
	private static StateResultMainScreen instance;
	
	private StateResultMainScreen(ResultManager resultManager) {
		this.resultManager = resultManager;
	}
	
	public static StateResultMainScreen GetInstance(ResultManager resultManager) {
		if(instance == null) {
			instance = new StateResultMainScreen(resultManager);
		} else if(instance.resultManager == null) {
			instance.resultManager = resultManager;
		}
		return instance;
	}

	public void StateEnter () {
		resultManager.plotniumAmount.text = ""+CampaignDataAccess.CampaignPlotnium;
		// The copy is kept in the manager because StatePlotMachine zeroes the campaign value and
		// then reads this copy as credits.
		resultManager.plotnium = CampaignDataAccess.CampaignPlotnium;
		resultManager.playerLivesAmount.text = ""+CampaignDataAccess.Lives;
		
		string text;
		
		text = "Asteroid: "+(CampaignDataAccess.Level+1)+"\n";
		text += "Victory: "+((LevelDataAccess.Victory) ? "Yes" : "No")+"\n";
		text += "Earth Health: "+CampaignDataAccess.EarthLives+"\n";
		text += "Time Left: "+LevelDataAccess.TimeSpentSeconds+"sec\n";
		text += "Sacrificed a Trooper: "+((LevelDataAccess.Sacrificed) ? "Yes" : "No")+"\n";
		// Kills are summed over every value in the returned dictionary, whatever the key; an empty
		// dictionary gives 0.
		Dictionary<string, int> killedEnemies = LevelDataAccess.DeprocessKilledEnemies();
		int enemiesKilled = 0;
		foreach(int e in killedEnemies.Values) {
			enemiesKilled += e;
		}
		text += "Enemies Killed: "+enemiesKilled+"\n";
		text += "Collected Plotnium: "+LevelDataAccess.CollectedPlotnium+"\n";
		text += "All Plotnium: "+LevelDataAccess.LevelPlotnium+"\n";
		
		resultManager.textWindow.text = text;
		
		// The plot machine runs only with plotnium above zero and Earth alive, and then only if
		// the player still has lives or won this level; e.g. plotnium 5, Earth 2, lives 0, victory
		// yes gives true.
		if(resultManager.plotnium > 0 && CampaignDataAccess.EarthLives > 0) {
			if(CampaignDataAccess.Lives > 0 || (CampaignDataAccess.Lives <= 0 && LevelDataAccess.Victory == true)) {
				resultManager.doPlotmachine = true;
			} else {
				resultManager.doPlotmachine = false;
			}
		} else {
			resultManager.doPlotmachine = false;
		}
		
		if(!resultManager.doPlotmachine) {
			if(CampaignDataAccess.EarthLives > 0 && CampaignDataAccess.Lives > 0) {
				resultManager.buttonNewAsteroid.SetActive(true);
				resultManager.menuNavigator.CurrentPosition = resultManager.buttonNewAsteroid.GetComponent<MenuNavigatorTrack>();
			} else {
				resultManager.menuNavigator.CurrentPosition = resultManager.buttonMainMenu.GetComponent<MenuNavigatorTrack>();
			}
			resultManager.buttonMainMenu.SetActive(true);
			
			resultManager.inputManager.InputReceiver = resultManager.menuNavigator;
		} else {
			// With no receiver, menu navigation gets no input while StateUpdate waits for the key
			// that starts the plot machine.
			resultManager.inputManager.InputReceiver = null;	
		}
		
		resultManager.mainScreen.SetActive(true);
	}
	
	public void StateUpdate () {
		if(resultManager.doPlotmachine && Input.anyKeyDown) {
			resultManager.ChangeState(StatePlotMachine.GetInstance(resultManager));
		}
	}
	
	/// <summary>
	/// Both buttons are hidden on every exit; StateEnter here or StatePlotMachine's exit turns on
	/// whichever ones apply.
	/// </summary>
	public void StateExit () {
		resultManager.mainScreen.SetActive(false);
		resultManager.buttonNewAsteroid.SetActive(false);
		resultManager.buttonMainMenu.SetActive(false);
	}
	
}
