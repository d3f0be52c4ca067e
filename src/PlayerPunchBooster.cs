/*
 * Astronaut booster that sets up the punch power-up stored on the astronaut behaviour. It sets the
 * recharge delay and adds punches by level.
 */
using UnityEngine;
public class PlayerPunchBooster : AbstractBooster {
	public PlayerPunchBooster() : base() {
		boosterType = BoosterType.ASTRONAUT_PUNCH_BOOSTER;
		boosterResetType = BoosterResetType.LAUNCH;
		boosterCategory = BoosterCategory.ASTRONAUT;
		boosterName = "Fire Punch";
		boosterPrice = new int[] {0, 79, 127, 187, 263, 372};
		boosterMaxLevel = 5;
		upgradePrice = new int[] {0, 0, 5000, 10000, 20000, 35000};
		description = "Punch Powerup";
		levelDescription = new string[] {string.Empty,
										"Shoot a fireball! Recharge 30sec",
										"Shoot a fireball! Recharge 25sec",
										"Shoot three fireballs! Recharge 25sec",
										"Shoot three fireballs! Recharge 20sec",
										"Shoot FIVE fireballs! Recharge 15sec"
		};
		iconName = "Default";
	}

	public override void ExecuteBooster( GameManager gameManager ) {
		base.ExecuteBooster( gameManager );
		// Attach behaviour component if one does not exist
		if( gameManager.astronautBehaviour.powerUpBeh == null) {
			gameManager.astronautBehaviour.powerUpBeh = gameManager.astronaut.AddComponent<PunchRegenPowerup>();
		}
		// re-calculate values of the punch powerup for astronaut - default values set in its own class already
		float punchRegen = 0.0f;
		// Level 0 leaves 0 punches and a 0 second delay.
		int punches = 0;
		// Example: level 3 sets a 25 second delay and 2 punches. The cast that applies the delay
		// assumes powerUpBeh holds a PunchRegenPowerup; any other type would make it null.
		switch( boosterLevel ) {
		case 0: break;
		case 1:
				punchRegen = 30.0f;
				punches = 1;
			break;
		case 2:
				punchRegen = 25.0f;
				punches = 1;
			break;
		case 3:
				punchRegen = 25.0f;
				punches = 2;
			break;
		case 4:
				punchRegen = 20.0f;
				punches = 2;
			break;
		case 5:
				punchRegen = 20.0f;
				punches = 3;
			break;
		}
		(gameManager.astronautBehaviour.powerUpBeh as PunchRegenPowerup).regenDelay = punchRegen;
		// Add powerup on top of this component
		gameManager.astronautBehaviour.powerUpBeh.AddPowerup( punches, true );
	}
}
