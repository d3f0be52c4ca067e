/*
 * Astronaut booster that finds or adds a ShieldBehaviour on the astronaut and passes the booster
 * level to it.
 */
using UnityEngine;
public class PlayerShieldBooster : AbstractBooster {
	public PlayerShieldBooster() : base() {
		boosterType = BoosterType.ASTRONAUT_SHIELD_BOOSTER;
		boosterResetType = BoosterResetType.LAUNCH;
		boosterCategory = BoosterCategory.ASTRONAUT;
		boosterName = "Astronaut Shield";
		boosterPrice = new int[] {0, 52, 124, 248};
		boosterMaxLevel = 3;
		upgradePrice = new int[] {0, 0, 10000, 15000};
		description = "Shield for the Astronaut";
		levelDescription = new string[] {string.Empty,
										"Adds 1 shield orb to astronaut",
										"Adds 2 shield orbs to astronaut",
										"Adds 3 shield orbs to astronaut"
		};
		iconName = "Default";
	}

	public override void ExecuteBooster( GameManager gameManager ) {
		base.ExecuteBooster(gameManager);
		// Attach behaviour component to astronaut
		ShieldBehaviour shieldBoost = gameManager.astronaut.GetComponent<ShieldBehaviour>();
		// Reuses an existing component so repeated executions add to the same shield behaviour.
		if (shieldBoost == null)
		{
			shieldBoost = gameManager.astronaut.AddComponent<ShieldBehaviour>();
		}
		// The level itself is the count passed; the descriptions give level n as n shield orbs.
		shieldBoost.AddShieldsInVehicle(boosterLevel);
	}
}
