/*
 * Runs the vehicle selection screen as a GUI state. Entering shows the vehicle menu, routes all
 * controls to its navigator and initializes it. Confirming leaves the GUI only when a vehicle
 * choice succeeds, and activates the boosters first. Going back returns to the booster state with
 * the cursor on the cancel track.
 */
using UnityEngine;
using Tayx.Graphy;

public class GUIVehicleState : AbstractActionState<GUIBehaviour> {
	private static GUIVehicleState instance;

	/// <summary>
	/// The constructor is private, so instances come only from GetInstance, unlike the public
	/// constructors of the briefing and shop states.
	/// </summary>
	private GUIVehicleState(){}
	public static GUIVehicleState GetInstance
	{
		get
		{
			if (instance == null){
				instance = new GUIVehicleState();
			}
			return instance;
		}
	}
		
	public override void StateEnter (GUIBehaviour context)
	{
		context.vehicleMenu.gameObject.SetActive(true);
		context.gameManager.ChangeControlFocus(context.vehicleMenu.menuNavigator);
		context.gameManager.inputManager.systemReceiver = null; // remove system access to the GameManager. All controls are routed to the vehicle menu.
		context.vehicleMenu.Init();

		//**==**== Message Assignments ==**==**//
		context.OnNextState += OnNext;
		context.OnPreviousState += OnPrevious;
	}

	public override void StateUpdate (GUIBehaviour context)
	{
	}

	public override void StateExit (GUIBehaviour context)
	{
		context.vehicleMenu.gameObject.SetActive(false);
		//**==**== Unassign Message assignments ==**==**//
		context.OnNextState -= OnNext;
		context.OnPreviousState -= OnPrevious;
	}

	//**==**== Callback Methods ==**==**//

	public void OnNext(GUIBehaviour context) {
		// When ChooseVehicle returns false, nothing else happens and the vehicle menu stays
		// active.
		if(context.vehicleMenu.ChooseVehicle()){
			context.boosterMenu.ActivateBoosters();
			context.ExitGUI();
		}
	}

	public void OnPrevious(GUIBehaviour context) {
		// This mirrors the briefing state's purchase-track positioning: the booster state opens on
		// cancel when reached backwards.
		context.boosterMenu.slotMenuNavigator.SetCurrentPosition(context.boosterMenu.cancelTrack, true, false);
		context.SMachine.ChangeActionState(GUIBoosterState.GetInstance);
	}
}
