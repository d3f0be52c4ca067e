/*
 * Menu state for the controls screen. On entry it moves the camera, routes input to
 * buttonSettingsNavigator, shows the slide for the stored controller type and labels the toggle
 * button. On exit with touch controls, it writes the positions and sprite scales of the four
 * draggable touch controls back to the settings.
 */
using UnityEngine;

public class StateButtonSettings : AbstractState
{
	private MenuManager menuManager;
	
	private static StateButtonSettings instance;
	private StateButtonSettings( MenuManager menuManager )
	{
		this.menuManager = menuManager;
	}
	
	/// <summary>
	/// The first call creates the shared instance. Later calls ignore the argument unless the
	/// stored MenuManager reads as null, which is how Unity's equality reports a destroyed object.
	/// </summary>
	public static StateButtonSettings GetInstance( MenuManager menuManager )
	{
		if( instance == null )
		{
			instance = new StateButtonSettings( menuManager);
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
			menuManager.ButtonSettingsScreen.transform.position + new Vector3( 0,0,-100); 
		
			// Switch input receiver
		menuManager.inputManager.InputReceiver = menuManager.buttonSettingsNavigator;
		
		
		// The label is optional; a missing object just skips the text updates.
		GameObject obj = GameObject.Find("ButtonKeyboardToggle/ButtonGraphic/Text");
		tk2dTextMesh texty = null;
		if (obj != null) {
			texty = obj.GetComponent<tk2dTextMesh>();
		}
		
		// All three slides are hidden first, so at most the matching one ends up visible; an
		// unmatched controller value leaves them all hidden.
		menuManager.slideTouch.SetActive(false);
		menuManager.slideKeyboard.SetActive(false);
		menuManager.slideGamepad.SetActive(false);
		if (SettingsDataAccess.Controller == (int)PlayerController.Touch) {
			if (texty != null) {
				texty.text = "Touch";
			}
			menuManager.slideTouch.SetActive(true);
			menuManager.PlaceControls(false);
		}
		if (SettingsDataAccess.Controller == (int)PlayerController.Keyboard) {
			if (texty != null) {
				texty.text = "Keyboard";
			}
			menuManager.slideKeyboard.SetActive(true);
		}
		if (SettingsDataAccess.Controller == (int)PlayerController.Gamepad) {
			if (texty != null) {
				texty.text = "Controller";
			}
			menuManager.slideGamepad.SetActive(true);
		}
	}
	
	public void StateUpdate()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape returns to the settings screen.
			menuManager.OnControlsToSettings();
		}
	}

	public void StateExit()
	{
		// Only the touch layout is saved. The lookups are by path and throw if the objects are
		// inactive or missing. Scale is read from x alone.
		if (SettingsDataAccess.Controller == (int)PlayerController.Touch) {
			
			Transform dPad = GameObject.Find("SlideTouch/DraggableDpad").transform;
			SettingsDataAccess.DPadPosition = new Vector2(dPad.localPosition.x, dPad.localPosition.y);
			SettingsDataAccess.DPadSpriteScale = dPad.transform.FindChild("Sprite").localScale.x;
			
			Transform jump = GameObject.Find("SlideTouch/DraggableJumpThrottle").transform;
			SettingsDataAccess.JumpButtonPosition = new Vector2(jump.localPosition.x, jump.localPosition.y);
			SettingsDataAccess.JumpButtonSpriteScale = jump.transform.FindChild("Sprite").localScale.x;
			
			Transform strike = GameObject.Find("SlideTouch/DraggableStrike").transform;
			SettingsDataAccess.AttackButtonPosition = new Vector2(strike.localPosition.x, strike.localPosition.y);
			SettingsDataAccess.AttackButtonSpriteScale = strike.transform.FindChild("Sprite").localScale.x;
			
			Transform detonate = GameObject.Find("SlideTouch/DraggableDetonateBomb").transform;
			SettingsDataAccess.DetonateButtonPosition = new Vector2(detonate.localPosition.x, detonate.localPosition.y);
			SettingsDataAccess.DetonateButtonSpriteScale = detonate.transform.FindChild("Sprite").localScale.x;
		}
	}
}
