/*
 * Menu state for the main menu. Entering only routes input to mainNavigator and leaves the camera
 * where it is; Escape opens the menu toggle prompt.
 */
using UnityEngine;

public class StateMainMenu : AbstractState
{
	private MenuManager menuManager;
	
	private static StateMainMenu instance;
	/// <summary>
	/// Public here, unlike most states, so it can also be built without GetInstance.
	/// </summary>
	public StateMainMenu( MenuManager menuManager )
	{
		this.menuManager = menuManager;
	}
	
	public static StateMainMenu GetInstance( MenuManager menuManager )
	{
		if( instance == null )
		{
			instance = new StateMainMenu( menuManager);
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
			// Switch input receiver
		menuManager.inputManager.InputReceiver = menuManager.mainNavigator;

	}
	
	public void StateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			menuManager.OnMenuTogglePromt();
		}
	}

	public void StateExit()
	{
		
	}
}
