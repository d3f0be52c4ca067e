/*
 * Menu state for the debug screen. It builds the debug buttons, moves the camera to them, and
 * returns the camera to the main menu on exit.
 */
using UnityEngine;

public class StateDebugMenu : AbstractState
{
	private MenuManager menuManager;
	
	private static StateDebugMenu instance;
	private StateDebugMenu( MenuManager menuManager )
	{
		this.menuManager = menuManager;
	}
	
	public static StateDebugMenu GetInstance( MenuManager menuManager )
	{
		if( instance == null )
		{
			instance = new StateDebugMenu( menuManager);
			Debug.Log("Debug Menu instance created");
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
		// Buttons are set up before the camera moves, so the screen is ready when shown.
		menuManager.SetupDebugButtons();
			// Move Camera;
		menuManager.cam.transform.position =
			menuManager.debugScreen.transform.position + new Vector3( 0,0,-100); 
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
