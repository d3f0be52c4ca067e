/*
 * Menu state for the settings screen. It moves the camera there and routes input to
 * settingsNavigator, and on exit returns the camera to the main menu.
 */
using UnityEngine;

public class StateSettingsMenu : AbstractState
{
	private MenuManager menuManager;
	
	
	
	private static StateSettingsMenu instance;
	private StateSettingsMenu( MenuManager menuManager )
	{
		this.menuManager = menuManager;
	}
	
	public static StateSettingsMenu GetInstance( MenuManager menuManager )
	{
		if( instance == null )
		{
			instance = new StateSettingsMenu( menuManager);
		}
		else if( instance.menuManager == null )
		{
				// The instance became stale
			instance.menuManager = menuManager;
		}
		return instance;
	}
	
	
	
	public void StateEnter()
	{
			// Move Camera;
		menuManager.cam.transform.position =
			menuManager.settingsMenuScreen.transform.position + new Vector3( 0,0,-100); 
		
			// Switch input receiver
		menuManager.inputManager.InputReceiver = menuManager.settingsNavigator;

	}
	
	public void StateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape leaves the settings through the same handler as the back button.
			menuManager.OnSettingsBack();
		}
	}

	public void StateExit()
	{
			// Move Camera;
		menuManager.cam.transform.position =
			menuManager.mainMenuScreen.transform.position + new Vector3( 0,0,-100); 
	}
}
