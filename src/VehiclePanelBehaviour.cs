/*
 * Shows one purchasable vehicle: it reads the price for its vehicle type, toggles the locked and
 * unlocked visuals and enables its buy button when the wallet covers the price. Buying opens a
 * shared purchase dialog and moves control focus to it. Confirm or cancel then hides the dialog,
 * restores the menu highlight and returns focus to the vehicle menu's navigator.
 */
using UnityEngine;

public class VehiclePanelBehaviour : MonoBehaviour 
{
	public GameDataAccess.VehicleType vehicleType;
	public VehicleMenuBehaviour vehicleMenu;
	public PurchaseDialogBehaviour purchaseDialog;
	public tk2dTextMesh priceText;
	public ButtonEnabler buyButtonEnabler;
	public GameObject lockedState;
	public GameObject unlockedState;

	private int price;
	private bool initDone;

	public bool IsLocked { get { return !GameDataAccess.IsVehicleUnlocked(vehicleType); }}

	void OnEnable()
	{
		// Init first runs from Start. Later re-enables repeat it, so the price and state reflect
		// changes made while the panel was hidden.
		if (initDone)
		{
			Init();
		}
	}

	// Use this for initialization
	void Start () 
	{
		Init();
	}

	void Init()
	{
		initDone = true;
		price = GameDataAccess.GetVehiclePrice(vehicleType);
		// The format groups thousands with a space, e.g. 12500 prints as "12 500".
		priceText.text = price.ToString("# ##0");
		UpdatePanel();
	}
	
	public void UpdatePanel()
	{
		buyButtonEnabler.EnableButton(vehicleMenu.guiBehaviour.GUIWallet.RemainingMoney >= price);
		lockedState.SetActive(IsLocked);
		unlockedState.SetActive(!IsLocked);
	}

	void OnBuy()
	{
		string name = string.Empty;
		switch (vehicleType)
		{
		case GameDataAccess.VehicleType.CAPSULE:
			name = "RX40 Atomic Lander";
			break;
		case GameDataAccess.VehicleType.HEAVY:
			name = "The Safe";
			break;
		case GameDataAccess.VehicleType.BUSS:
			name = "Party Van";
			break;
		case GameDataAccess.VehicleType.BOMMER:
			name = "Pootnik";
			break;
		case GameDataAccess.VehicleType.ROVER:
			name = "The Rover";
			break;
		case GameDataAccess.VehicleType.EAGLE:
			name = "The Eagle";
			break;
		}

		// The menu highlight stays off while the dialog owns control.
		vehicleMenu.menuNavigator.CurrentPosition.highLight.SetActive(false);
		purchaseDialog.gameObject.SetActive(true);
		purchaseDialog.Init("Default", name, price, vehicleMenu.guiBehaviour.GUIWallet.RemainingMoney, "Purchase this vehicle?", new System.Action(OnPurchase), new System.Action(OnPurchaseCancel));
		vehicleMenu.guiBehaviour.gameManager.ChangeControlFocus(purchaseDialog.menuNavigator);
	}

	public void OnPurchase()
	{
		// If SpendMoney fails, the vehicle stays locked, but the dialog still closes and the
		// panels refresh the same way.
		if (vehicleMenu.guiBehaviour.GUIWallet.SpendMoney(price))
		{
			GameDataAccess.SetVehicleUnlocked(vehicleType);
			// These vehicle types also notify the game manager; any other type is only marked
			// unlocked.
			switch (vehicleType)
			{
				case GameDataAccess.VehicleType.BUSS:
					vehicleMenu.guiBehaviour.gameManager.OnVanUnlock();
					break;
				case GameDataAccess.VehicleType.HEAVY:
					vehicleMenu.guiBehaviour.gameManager.OnSafeUnlock();
					break;
				case GameDataAccess.VehicleType.BOMMER:
					vehicleMenu.guiBehaviour.gameManager.OnBomberUnlock();
					break;
				case GameDataAccess.VehicleType.ROVER:
					vehicleMenu.guiBehaviour.gameManager.OnRoverUnlock();
					break;
				case GameDataAccess.VehicleType.EAGLE:
					vehicleMenu.guiBehaviour.gameManager.OnEagleUnlock();
					break;
				default:
					break;
			}
		}
		
		purchaseDialog.gameObject.SetActive(false);
		UpdatePanel();
		vehicleMenu.VehiclePurchased();

		vehicleMenu.menuNavigator.CurrentPosition.highLight.SetActive(true);
		vehicleMenu.guiBehaviour.gameManager.ChangeControlFocus(vehicleMenu.menuNavigator);
	}
	
	public void OnPurchaseCancel()
	{
		purchaseDialog.gameObject.SetActive(false);
		vehicleMenu.menuNavigator.CurrentPosition.highLight.SetActive(true);
		vehicleMenu.guiBehaviour.gameManager.ChangeControlFocus(vehicleMenu.menuNavigator);
	}
}
