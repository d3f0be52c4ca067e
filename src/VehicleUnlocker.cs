/*
 * On each enable, compares the stored vehicle token count with a fixed threshold for this vehicle
 * type. It then shows either the unlocked object or the locked object with an "amount/requirement"
 * counter, e.g. 7 tokens against a threshold of 12 shows "7/12".
 */
using UnityEngine;

public class VehicleUnlocker : MonoBehaviour 
{
	public enum VehicleType {
		CAPSULE,
		HEAVY,
		BUSS,
		BOMMER,
		ROVER,
		EAGLE
	}

	public VehicleType vehicleType;
	public GameObject lockedObject;
	public GameObject unlockedObject;
	public tk2dTextMesh amountText;
	public GameObject megaLock;
	
	public bool IsUnlocked { get { return isUnlocked; } }

	private bool isUnlocked;

	void OnEnable () 
	{
		int amount = GameDataAccess.VehicleToken;
		int requirement = 0;
		bool megaVehicle = false;

		switch (vehicleType)
		{
		case VehicleType.CAPSULE:
			requirement = 0;
			break;
		case VehicleType.HEAVY:
			requirement = 5;
			megaVehicle = false;
			break;
		case VehicleType.BUSS:
			requirement = 12;
			megaVehicle = false;
			break;
		case VehicleType.BOMMER:
			requirement = 22;
			megaVehicle = false;
			break;
		case VehicleType.ROVER:
			requirement = 35;
			megaVehicle = false;
			break;
		case VehicleType.EAGLE:
			requirement = 50;
			megaVehicle = false;
			break;
		default:
			break;
		}

		if (amount >= requirement)
		{
			// A mega vehicle also needs the game to be bought; any other type unlocks on tokens
			// alone.
			if (!megaVehicle || (megaVehicle && GameDataAccess.IsGameBought))
			{
				lockedObject.SetActive(false);
				unlockedObject.SetActive(true);
				isUnlocked = true;
				megaLock.SetActive(false);
				return;
			}
		}

		lockedObject.SetActive(true);
		unlockedObject.SetActive(false);
		amountText.text = amount + "/" + requirement;
		isUnlocked = false;

		// On a locked vehicle, megaLock is shown only while the game is not bought.
		if (GameDataAccess.IsGameBought)
		{
			megaLock.SetActive(false);
		}
		else
		{
			megaLock.SetActive(true);
		}
	}
}
