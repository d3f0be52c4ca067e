/*
 * Runs the shop screen as a GUI state. Entering shows the shop menu, gives its navigator the
 * controls, cuts system input and initializes the shop. Exiting calls ExitShop and hides the menu.
 * When action music is playing, a FadeVolume message for the game music is sent with 0f on entry
 * and 0.3f on exit. Only the previous event is handled, so the shop can only be left by going
 * back.
 */
using UnityEngine;
using Tayx.Graphy;
using Audio;

public class GUIShopState : AbstractActionState<GUIBehaviour> {
	public static GUIShopState instance;

	public GUIShopState(){}
	public static GUIShopState GetInstance
	{
		get
		{
			if (instance == null){
				instance = new GUIShopState();
			}
			return instance;
		}
	}
		
	public override void StateEnter (GUIBehaviour context)
	{
		context.shopMenu.gameObject.SetActive(true);
		context.gameManager.ChangeControlFocus(context.shopMenu.menuNavigator);
		context.gameManager.inputManager.systemReceiver = null; // remove system access to the GameManager. All controls are routed to the shop.
		context.shopMenu.Initialize();

		// fade gamemusic
		if(context.gameManager.gameMusicNumber > -1 && context.gameManager.actionMusicPlaying){
			MessageSystem.Broadcast<AudioClip, float, float>("FadeVolume", context.gameManager.GameMusic, 0f, 1f);
		}

		//**==**== Message Assignments ==**==**//
		context.OnPreviousState += OnPrevious;
	}

	public override void StateUpdate (GUIBehaviour context)
	{
	}

	public override void StateExit (GUIBehaviour context)
	{
		// ExitShop runs while the menu object is still active, before it is hidden.
		context.shopMenu.ExitShop();
		context.shopMenu.gameObject.SetActive(false);
		//**==**== Unassign Message assignments ==**==**//
		context.OnPreviousState -= OnPrevious;
		// fade gamemusic
		if(context.gameManager.gameMusicNumber > -1 && context.gameManager.actionMusicPlaying){
			MessageSystem.Broadcast<AudioClip, float, float>("FadeVolume", context.gameManager.GameMusic, 0.3f, 1f);
		}
	}

	//**==**== Callback Methods ==**==**//

	public void OnPrevious(GUIBehaviour context) {
		// Returns to whichever state the machine held before the shop, rather than to a fixed
		// state.
		context.SMachine.ReturnToPreviousState();
	}
}
