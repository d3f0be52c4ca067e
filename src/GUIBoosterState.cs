using UnityEngine;

public class GUIBoosterState : AbstractActionState<GUIBehaviour>
{
	/// <summary>
	/// One shared instance serves every GUIBehaviour, so it must hold no per-context data.
	/// </summary>
	public static GUIBoosterState instance;

	/// <summary>
	/// Instance of the Booster state.
	/// </summary>
	public static GUIBoosterState GetInstance
	{
		get
		{
			if(instance == null)
			{
				instance = new GUIBoosterState();
			}
			return instance;
		}
	}

	/// <summary>
	/// Action for entering the Booster state.
	/// </summary>
	/// <param name="context">Concerned GUI.</param>
	public override void StateEnter(GUIBehaviour context)
	{
		context.boosterMenu.gameObject.SetActive(true);
		// The menu initialises once and is reset on later visits.
		if(context.boosterMenu.IsInitialized)
			context.boosterMenu.Reset();
		else
			context.boosterMenu.Initialize();

		// Clears the system input receiver while this menu is open.
		context.gameManager.inputManager.systemReceiver = null;

		// Events
		context.OnNextState += OnNext;
		context.OnPreviousState += OnPrevious;


	}
	
	/// <summary>
	/// Action for updating the Booster state.
	/// </summary>
	/// <param name="context">Concerned GUI.</param>
	public override void StateUpdate(GUIBehaviour context)
	{
	}
	
	/// <summary>
	/// Action for exiting the Booster state.
	/// </summary>
	/// <param name="context">Concerned GUI.</param>
	public override void StateExit(GUIBehaviour context)
	{
		context.boosterMenu.gameObject.SetActive(false);

		// Events
		context.OnNextState -= OnNext;
		context.OnPreviousState -= OnPrevious;
	}
	
	/// <summary>
	/// Sets the next state (Vehicle).
	/// </summary>
	public void OnNext(GUIBehaviour context)
	{
		// The vehicle menu opens with its launch button selected.
		context.vehicleMenu.menuNavigator.SetCurrentPosition(context.vehicleMenu.launchButton, true, false);
		context.SMachine.ChangeActionState(GUIVehicleState.GetInstance);
	}
	
	/// <summary>
	/// Sets the previous state (Briefing).
	/// </summary>
	public void OnPrevious(GUIBehaviour context)
	{
		context.SMachine.ChangeActionState(GUIBriefingState.GetInstance);
	}
}
