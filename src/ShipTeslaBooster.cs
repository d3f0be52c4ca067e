/*
 * Ship booster that finds or adds a ShipTeslaCoilBehaviour on the level's capsule. It sets the
 * coil's recharge delay by level, then adds a power-up with the level.
 */
using UnityEngine;
public class ShipTeslaBooster : AbstractBooster {
	public ShipTeslaBooster() : base() {
		boosterType = BoosterType.SHIP_TESLA_BOOSTER;
		boosterResetType = BoosterResetType.LAUNCH;
		boosterCategory = BoosterCategory.SHIP;
		boosterName = "Tesla Coil";
		boosterPrice = new int[] {0, 52, 124, 248};
		boosterMaxLevel = 3;
		upgradePrice = new int[] {0, 0, 10000, 25000};
		description = "Zap";
		levelDescription = new string[] {string.Empty,
										"Ship zaps nearby enemies. Recharge 20s",
										"Ship zaps nearby enemies. Recharge 15s",
										"Ship zaps nearby enemies. Recharge 10s"
		};
		iconName = "Default";
	}

	public override void ExecuteBooster( GameManager gameManager ) {
		base.ExecuteBooster(gameManager);
		// Attach behaviour to ship
		ShipTeslaCoilBehaviour shipTesla = gameManager.levelBehaviour.capsule.GetComponent<ShipTeslaCoilBehaviour>();
		if (shipTesla == null)
		{
			shipTesla = gameManager.levelBehaviour.capsule.AddComponent<ShipTeslaCoilBehaviour>();
		}
		// Levels 1 to 3 give 20, 15 and 10 seconds. The 5 second default is kept only for level 0
		// or any other level.
		float delay = 5.0f;
		switch (boosterLevel)
		{
		case 0: break; // case 0 does nothing
		case 1: delay = 20.0f; break;
		case 2: delay = 15.0f; break;
		case 3: delay = 10.0f; break;
		}
		// The delay is assigned before AddPowerUp, so the power-up runs with the new chargeDelay
		// already set.
		shipTesla.chargeDelay = delay;
		shipTesla.AddPowerUp( boosterLevel );
	}
}
