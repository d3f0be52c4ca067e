/*
 * Ship booster that finds or adds a ShipShieldBehaviour on the level's capsule and passes it the
 * booster level.
 */
using UnityEngine;
public class ShipShieldBooster : AbstractBooster {
	public ShipShieldBooster() : base() {
		boosterType = BoosterType.SHIP_SHIELD_BOOSTER;
		boosterResetType = BoosterResetType.LAUNCH;
		boosterCategory = BoosterCategory.SHIP;
		boosterName = "Ship Shield";
		boosterPrice = new int[] {0, 35, 83, 165};
		boosterMaxLevel = 3;
		upgradePrice = new int[] {0, 0, 12000, 20000};
		description = "Shield";
		levelDescription = new string[] {string.Empty,
										"Adds 1 shield orb to new ship",
										"Adds 2 shield orbs to new ship",
										"Adds 3 shield orbs to new ship"
		};
		iconName = "Default";
	}

	public override void ExecuteBooster( GameManager gameManager ) {
		base.ExecuteBooster(gameManager);
		// Attach behaviour to ship
		ShipShieldBehaviour shipShielder = gameManager.levelBehaviour.capsule.GetComponent<ShipShieldBehaviour>();
		if (shipShielder == null)
		{
			shipShielder = gameManager.levelBehaviour.capsule.AddComponent<ShipShieldBehaviour>();
		}
		// The level itself is the count passed; the descriptions give level n as n shield orbs on
		// the new ship.
		shipShielder.AddShieldsInVehicle(boosterLevel);
	}
}
