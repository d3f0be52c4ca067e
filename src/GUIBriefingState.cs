/*
 * Runs the briefing screen as one state of the GUI state machine. Entering shows the briefing menu
 * and HUD and subscribes to the context's next and previous events, and exiting hides both and
 * removes the subscriptions, so only the active state reacts. Advancing puts the booster menu's
 * cursor on its purchase track and then switches to the booster state.
 */
using UnityEngine;
using Tayx.Graphy;
using Audio;

public class GUIBriefingState : AbstractActionState<GUIBehaviour> {
	public static GUIBriefingState instance;

	public GUIBriefingState(){}
	/// <summary>
	/// Creates the shared instance on first read and returns that same object afterwards, so the
	/// handlers StateExit removes are the ones StateEnter added.
	/// </summary>
	public static GUIBriefingState GetInstance
	{
		get
		{
			if (instance == null){
				instance = new GUIBriefingState();
			}
			return instance;
		}
	}
		
	public override void StateEnter (GUIBehaviour context)
	{
		context.briefingMenu.gameObject.SetActive(true);
		context.gameManager.hudBehaviour.gameObject.SetActive(true);
		context.briefingMenu.UpdateVehicleSprite();

		// Focus moves to the menu navigator only once the bomb slot popup is done; until then the
		// current control focus is left unchanged.
		if(context.briefingMenu.BombslotPopupDone){
			context.gameManager.ChangeControlFocus(context.gameManager.menuNavigator);
		}

		// Unlike the shop and vehicle states, which set this to null, briefing hands system input
		// back to the game manager.
		context.gameManager.inputManager.systemReceiver = context.gameManager;
		
		//**==**== Message Assignments ==**==**//
		context.OnNextState += OnNext;
		context.OnPreviousState += OnPrevious;
	}

	public override void StateUpdate (GUIBehaviour context)
	{
	}

	public override void StateExit (GUIBehaviour context)
	{
		context.briefingMenu.gameObject.SetActive(false);
		context.gameManager.hudBehaviour.gameObject.SetActive(false);
		//**==**== Unassign Message assignments ==**==**//
		context.OnNextState -= OnNext;
		context.OnPreviousState -= OnPrevious;
	}

	//**==**== Callback Methods ==**==**//

	public void OnNext(GUIBehaviour context) {
		// The cursor is positioned before the state change, so the booster state opens on the
		// purchase track.
		context.boosterMenu.slotMenuNavigator.SetCurrentPosition(context.boosterMenu.purchaseTrack, true, false);
		context.SMachine.ChangeActionState(GUIBoosterState.GetInstance);
	}

	public void OnPrevious(GUIBehaviour context) {
		// Briefing is the root state, so there is nowhere to go back to.
	}
}
