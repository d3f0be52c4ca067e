/*
 * Drives the vehicle selection menu. The choice machine's index picks a vehicle, and the select
 * button is enabled only when that vehicle is unlocked. Confirming hands the index to
 * OnVehicleChoice. The money display and the panels are refreshed after a purchase, a return from
 * the shop and the debug money buttons.
 */
using UnityEngine;

public class VehicleMenuBehaviour : MonoBehaviour, IInputReceiver
{
	public GUIBehaviour guiBehaviour;
	public AnimatedTextMeshCounter totalMoneyAnimCounter;
	public ChoiceMachine choiceMachine;
	public VehiclePanelBehaviour[] panels;
	public ButtonEnabler selectButtonEnabler;
	public MenuNavigatorTrack launchButton;
	public MenuNavigator menuNavigator;
	public SaleTabBehaviour saleTab;

	public System.Action<int> OnVehicleChoice;

	// Use this for initialization
	void Start () 
	{
		choiceMachine.OnChangedChoice += OnChangedChoice;
		InitChoiceMachine();
		Init();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnEnable()
	{
	}

	#region Nice Input
	public void HandleControls (ControlState controlState)
	{
	}

	public void SetControlFocus (System.Action ChangeMethod)
	{
	}
	#endregion

	#region Vehicle Purchase

	public void Init()
	{
		InitMoney();
		UpdateSelectButton();
		saleTab.Initialize();
	}

	void InitChoiceMachine()
	{
		// Starts the carousel on the vehicle saved in player data, before Init reads the
		// selection.
		choiceMachine.PresetChoise(guiBehaviour.gameManager.playerData.vehicle);
	}

	void InitMoney()
	{
		totalMoneyAnimCounter.SetAmountImmediate(guiBehaviour.GUIWallet.RemainingMoney);
	}

	void UpdateMoney()
	{
		totalMoneyAnimCounter.SetAmount(guiBehaviour.GUIWallet.RemainingMoney);
	}

	void UpdateSelectButton()
	{
		selectButtonEnabler.EnableButton(IsSelectedVehicleUnlocked());
	}

	void UpdatePanels()
	{
		foreach(VehiclePanelBehaviour panel in panels)
			panel.UpdatePanel();
	}

	/// <summary>
	/// Panels are offset by one: choice 0 has no panel, so choice i maps to panels[i-1], e.g.
	/// choice 2 checks panels[1].IsLocked.
	/// </summary>
	public bool IsSelectedVehicleUnlocked()
	{
		//if current index is 0 it's CAPSULE which is free
		//if current index bigger it's on it's own accord, not depending from what's before it
		if (choiceMachine.ChoiceIndex == 0 || choiceMachine.ChoiceIndex > 0 && !panels[choiceMachine.ChoiceIndex-1].IsLocked)
		{
			return true;
		}
		
		return false;
	}

	public bool ChooseVehicle()
	{
		// pass the selected vehicle to the game manager, don't change it
		if (OnVehicleChoice != null)
		{
			// With no listener, or with a locked vehicle, the choice is refused and false is
			// returned.
			if (!IsSelectedVehicleUnlocked())
				return false;
			
			OnVehicleChoice(choiceMachine.ChoiceIndex);
			return true;
		}
		return false;
	}
	#endregion

	public void OnShop()
	{

	}

	public void OnChangedChoice(int choice)
	{
		UpdateSelectButton();
	}
	
	public void VehiclePurchased()
	{
		UpdateMoney();
		UpdatePanels();
		UpdateSelectButton();
	}

	public void ReturnFromShop()
	{
		UpdateMoney();
		UpdatePanels();
	}

	public void DebugAddMoney()
	{
		guiBehaviour.GUIWallet.AddMoney(500);
		UpdateMoney();
		UpdatePanels();
	}

	public void DebugRemoveMoney()
	{
		// The display is refreshed only when SpendMoney reports that the 500 was taken.
		if (guiBehaviour.GUIWallet.SpendMoney(500))
		{
			UpdateMoney();
			UpdatePanels();
		}
	}
}
