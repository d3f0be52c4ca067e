/*
 * Menu state for the credits. It moves the camera, routes input to creditsNavigator, and runs a
 * scrolling coroutine on the MenuManager, which exit stops before moving the camera to the
 * settings screen.
 */
using UnityEngine;
using System.Collections;

public class StateCredits : AbstractState
{
	private MenuManager menuManager;
	
	private static StateCredits instance;
	
	private Coroutine coroutine;
	
	private StateCredits( MenuManager menuManager )
	{
		this.menuManager = menuManager;
	}
	
	public static StateCredits GetInstance( MenuManager menuManager )
	{
		if( instance == null )
		{
			instance = new StateCredits( menuManager);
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
			menuManager.creditsScreen.transform.position + new Vector3( 0,0,-100); 
	
		menuManager.inputManager.InputReceiver = menuManager.creditsNavigator;
	
		// A plain class cannot host coroutines, so MenuManager runs it; the handle is kept for
		// StopCoroutine in StateExit.
		coroutine = menuManager.StartCoroutine(CreditsRoll());
	}
	
	public void StateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			menuManager.OnControlsToSettings();
		}
	}

	public void StateExit()
	{
		menuManager.StopCoroutine(coroutine);
		
		menuManager.cam.transform.position =
			menuManager.settingsMenuScreen.transform.position + new Vector3( 0,0,-100); 
	}
	
	IEnumerator CreditsRoll()
	{
		GameObject credits = GameObject.Find("CreditsRoot");
		credits.transform.localPosition = new Vector3(0,0.5f,0);
		
		yield return new WaitForSeconds(3);
		
		bool isOn = true;
		while(isOn)
		{
			Vector3 pos = credits.transform.position;
			// Scrolls up 0.1 world units per second, but the wrap test below uses localPosition,
			// jumping from above 5.66 back to -1.5. The loop never ends on its own.
			pos.y = pos.y + 0.1f * Time.deltaTime;
			credits.transform.position = pos;
			
			if(credits.transform.localPosition.y > 5.66f)
			{	credits.transform.localPosition = new Vector3(0,-1.5f,0);	}
			
			yield return null;
		}			
		
		yield return null;
	}
}
