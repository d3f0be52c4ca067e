/*
 * Menu state for the purchase screen. Entering moves the camera in front of buyScreen, and exiting
 * moves it back to the main menu. It leaves the input receiver unchanged and does nothing per
 * frame.
 */
using UnityEngine;

public class StateBuyPremium : AbstractState
{
	private MenuManager menuManager;
	
	private static StateBuyPremium instance;
	private StateBuyPremium( MenuManager menuManager )
	{
		this.menuManager = menuManager;
	}
	
	public static StateBuyPremium GetInstance( MenuManager menuManager )
	{
		if( instance == null )
		{
			instance = new StateBuyPremium( menuManager);
		}
		else if( instance.menuManager == null )
		{
			instance.menuManager = menuManager;
		}
		return instance;
	}
	
	
	
	public void StateEnter()
	{
			// Move Camera;
		menuManager.cam.transform.position =
			menuManager.buyScreen.transform.position + new Vector3( 0,0,-100); 
	}
	
	public void StateUpdate()
	{
	}

	public void StateExit()
	{
			// Move Camera;
		menuManager.cam.transform.position =
			menuManager.mainMenuScreen.transform.position + new Vector3( 0,0,-100); 
	}
}
