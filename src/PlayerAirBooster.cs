/*
 * Astronaut booster that finds or adds an AirBoosterBehaviour on the astronaut and adds an air
 * power-up sized by level. It then shows the percentage bonus in the HUD oxygen text.
 */
using UnityEngine;
public class PlayerAirBooster : AbstractBooster {
	public PlayerAirBooster() : base() {
		boosterType = BoosterType.ASTRONAUT_AIR_BOOSTER;
		boosterResetType = BoosterResetType.LAUNCH;
		boosterCategory = BoosterCategory.ASTRONAUT;
		boosterName = "Extra Air";
		boosterPrice = new int[] {0, 17, 28, 41, 58, 83};
		boosterMaxLevel = 5;
		upgradePrice = new int[] {0, 0, 1000, 2000, 6000, 12000};
		description = "Air booster";
		levelDescription = new string[] {string.Empty,
										"Adds 10% More Air",
										"Adds 20% More Air",
										"Adds 30% More Air",
										"Adds 40% More Air",
										"Adds 50% More Air"
		};
		iconName = "Default";
	}

	public override void ExecuteBooster( GameManager gameManager ) {
		base.ExecuteBooster(gameManager);
		// Attach behaviour component to astronaut
		AirBoosterBehaviour airBoost = gameManager.astronaut.GetComponent<AirBoosterBehaviour>();
		// Reuses an existing component so repeated executions stack on one behaviour.
		if( airBoost == null) 
		{
			airBoost = gameManager.astronaut.AddComponent<AirBoosterBehaviour>();
		}
		string levelString = string.Empty;
		// The air amount is 1000 plus 100 per level. Example: level 3 gives 1300 and the label
		// "+30%". Level 0 keeps 1000 and an empty label.
		float airBonus = 1000f;
		switch (boosterLevel)
		{
		case 0: break;
		case 1: 
			{
				airBonus = 1100f;
				levelString = "+10%";
			}
			break;
		case 2:
			{
				airBonus = 1200f;
				levelString = "+20%";
			}
			break;
		case 3:
			{
				airBonus = 1300f;
				levelString = "+30%";
			}
			break;
		case 4:
			{
				airBonus = 1400f;
				levelString = "+40%";
			}			
			break;
		case 5:
			{
				airBonus = 1500f;
				levelString = "+50%";
			}
			break;
		}
		// Add powerup on top of this component
		airBoost.AddPowerUp(airBonus, gameManager);
		// Writes an empty string at level 0, which clears any earlier label.
		gameManager.hudBehaviour.oxygenBoostText.text = levelString;
	}
}
