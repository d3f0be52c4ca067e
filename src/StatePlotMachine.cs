/*
 * Runs the slot-machine step of the result flow. On entry it shows the machine, gives it the
 * manager's plotnium as credits and zeroes the campaign plotnium, then sends each key press on as
 * a "SlotMachineInput" message. An "EndPlotMachine" message returns to the main result screen, and
 * on exit the menu buttons are set up from the remaining lives.
 */
using UnityEngine;

public class StatePlotMachine : AbstractState {
	
	ResultManager resultManager;

	static StatePlotMachine instance;
	
	private StatePlotMachine(ResultManager resultManager) {
		this.resultManager = resultManager;
	}
	
	public static StatePlotMachine GetInstance(ResultManager resultManager) {
		if(instance == null) {
			instance = new StatePlotMachine(resultManager);
		} else if(instance.resultManager == null) {
			instance.resultManager=resultManager;
		}
		return instance;
	}
	
	public void StateEnter () {
		MessageSystem.AddListener("EndPlotMachine", EndPlotMachine);
		
		resultManager.plotMachineRoot.SetActive(true);
		// Credits come from resultManager.plotnium, which StateResultMainScreen copied earlier, so
		// zeroing the campaign value on the next line does not lose the amount.
		resultManager.plotMachineManager.AddCredits(resultManager.plotnium);
		CampaignDataAccess.CampaignPlotnium=0;
	}
	
	public void StateUpdate () {
		if(Input.anyKeyDown) {
			MessageSystem.Broadcast("SlotMachineInput");
		}
	}
	
	public void StateExit () {
		MessageSystem.RemoveListener("EndPlotMachine", EndPlotMachine);
		
		// New Asteroid is offered only when Earth and the player both have lives left; otherwise
		// focus goes to Main Menu, which is shown in both cases.
		if(CampaignDataAccess.EarthLives > 0 && CampaignDataAccess.Lives > 0) {
			resultManager.buttonNewAsteroid.SetActive(true);
			resultManager.menuNavigator.CurrentPosition = resultManager.buttonNewAsteroid.GetComponent<MenuNavigatorTrack>();
		} else {
			resultManager.menuNavigator.CurrentPosition = resultManager.buttonMainMenu.GetComponent<MenuNavigatorTrack>();
		}
		resultManager.buttonMainMenu.SetActive(true);
		
		resultManager.plotMachineRoot.SetActive(false);
	}
	
	private void EndPlotMachine() {
		resultManager.ChangeState(StateResultMainScreen.GetInstance(resultManager));
	}
	
}
