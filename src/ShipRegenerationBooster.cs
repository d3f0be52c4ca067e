/*
 * Ship booster that finds or adds a ShipRegenBehaviour on the level's capsule and adds a power-up
 * whose repair delay shortens as the level rises.
 */
using UnityEngine;
public class ShipRegenerationBooster : AbstractBooster {
	public ShipRegenerationBooster() : base() {
		boosterType = BoosterType.SHIP_REGENERATION_BOOSTER;
		boosterResetType = BoosterResetType.LAUNCH;
		boosterCategory = BoosterCategory.SHIP;
		boosterName = "Ship Regen";
		boosterPrice = new int[] {0, 79, 127, 187, 263, 372};
		boosterMaxLevel = 5;
		upgradePrice = new int[] {0, 0, 5000, 10000, 20000, 35000};
		description = "Regen";
		levelDescription = new string[] {string.Empty,
										"Ship regenerates 1 health every 30sec",
										"Ship regenerates 1 health every 25sec",
										"Ship regenerates 1 health every 20sec",
										"Ship regenerates 1 health every 15sec",
										"Ship regenerates 1 health every 10sec"
		};
		iconName = "Default";
	}

	public override void ExecuteBooster( GameManager gameManager ) {
		base.ExecuteBooster(gameManager);
		// Attach behaviour to ship
		ShipRegenBehaviour shipRegenerator = gameManager.levelBehaviour.capsule.GetComponent<ShipRegenBehaviour>();
		// Reuses an existing component, so repeated executions add power-ups to one regenerator.
		if (shipRegenerator == null)
		{
			shipRegenerator = gameManager.levelBehaviour.capsule.AddComponent<ShipRegenBehaviour>();
		}
		// Levels 1 to 5 map to 50, 40, 30, 20 and 10 seconds. Level 0 passes 0, and any level
		// outside 0 to 5 gets 50.
		float repairDelay = 0.0f;
		switch( boosterLevel ) {
		case 0: break; // case 0 does nothing
		case 1: repairDelay = 50.0f; break;
		case 2: repairDelay = 40.0f; break;
		case 3: repairDelay = 30.0f; break;
		case 4: repairDelay = 20.0f;break;
		case 5: repairDelay = 10.0f; break;
		default: repairDelay = 50.0f; break;
		}
		shipRegenerator.AddPowerUp( repairDelay );
	}
}
