/*
 * Menu state for the campaign screen. On entry it shows tutorial buttons for completed tutorials,
 * unlocks level buttons from the latest checkpoint, and fills the cog, card, record and last-level
 * text. Escape steps back from level select, or leaves the campaign.
 */
using UnityEngine;

public class StateMenuCampaign : AbstractState
{
	private MenuManager menuManager;
	
	private static StateMenuCampaign instance;
	public StateMenuCampaign( MenuManager menuManager )
	{
		this.menuManager = menuManager;
	}
	
	public static StateMenuCampaign GetInstance( MenuManager menuManager )
	{
		if( instance == null )
		{
			instance = new StateMenuCampaign( menuManager);
		}
		else if( instance.menuManager == null )
		{
			instance.menuManager = menuManager;
		}
		return instance;
	}
	
	
	
	public void StateEnter()
	{
		menuManager.inputManager.InputReceiver = menuManager.campaignNavigator;
		
		// Check if tutorial asteroids are unlocked.
		if(GameDataAccess.Tutorial1Completed)
		{
			menuManager.tutorial1Button.SetActive(true);
		}
		else{		menuManager.tutorial1Button.SetActive(false);	}
		
		if(GameDataAccess.Tutorial2Completed)
		{
			menuManager.tutorial2Button.SetActive(true);
		}
		else{		menuManager.tutorial2Button.SetActive(false);	} 

		// Set text to initial state
		if(!GameDataAccess.Tutorial1Completed && !GameDataAccess.Tutorial2Completed)
		{
			// The text is only hidden here and never re-shown, so it relies on its scene default
			// otherwise.
			menuManager.tutorialText.SetActive(false);
		}
		
		int latestCheckpointLevel = GameDataAccess.LatestCheckPointLevel;
		// Button N+1 unlocks once the checkpoint reaches N times the step size minus one. With a
		// step size of 10, button 2 unlocks at 9 and button 3 at 19.
		if(latestCheckpointLevel < (1 * GameDataAccess.checkPointStepSize - 1)  ){
			menuManager.levelButton2Enabler.EnableButton(false);
		}else{
			menuManager.levelButton2Enabler.EnableButton(true);
		}
		if(latestCheckpointLevel < (2 * GameDataAccess.checkPointStepSize - 1)){
			menuManager.levelButton3Enabler.EnableButton(false);
		}else{
			menuManager.levelButton3Enabler.EnableButton(true);
		}
		if(latestCheckpointLevel < (3 * GameDataAccess.checkPointStepSize - 1)){
			menuManager.levelButton4Enabler.EnableButton(false);
		}else{
			menuManager.levelButton4Enabler.EnableButton(true);
		}
		if(latestCheckpointLevel < (4 * GameDataAccess.checkPointStepSize - 1)){
			menuManager.levelButton5Enabler.EnableButton(false);
		}else{
			menuManager.levelButton5Enabler.EnableButton(true);
		}
		
		// Cog Status
		Wallet wallet = Wallet.AccessWallet( this );
		
		GameObject cogText = GameObject.Find("CogTextMesh");
		// The custom format puts a literal space before the last three digits, so 12345 shows as
		// 12 345.
		cogText.GetComponent<tk2dTextMesh>().text = wallet.Money.ToString("# ##0");
		
		GameObject cardText = GameObject.Find("CardTextMesh");
		if(cardText != null)
		{
			// Shows the card count against a fixed total of 26; the label is optional.
			cardText.GetComponent<tk2dTextMesh>().text = GameDataAccess.CardAmount + " / " + 26;
		}
		
		GameObject checkpointText = GameObject.Find("RecordText");
		checkpointText.GetComponent<tk2dTextMesh>().text = (GameDataAccess.RecordLevel).ToString();
		
		// Last Played Text State
		GameObject lastPlayedText = GameObject.Find("LastText");
		lastPlayedText.GetComponent<tk2dTextMesh>().text = 
			CampaignDataAccess.Level.ToString();
	}
	
	public void StateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// If level select is open, Escape goes back to the campaign info; otherwise it leaves
			// the campaign menu.
			if (menuManager.campaignLevelSelectState.activeSelf) { menuManager.OnFadeToCampaignInfo(); } 
			else{ menuManager.OnCampaignBack(); }
		}
	}

	public void StateExit()
	{
	}
}
