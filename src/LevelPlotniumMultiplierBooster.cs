/*
 * Level booster that gives the astronaut a PlotniumMultiplier and adds a power-up to it, passing a
 * 1-in-X chance that shrinks as the level rises. It also marks the plotnium HUD text as boosted.
 */
using UnityEngine;
public class LevelPlotniumMultiplierBooster : AbstractBooster {
	public LevelPlotniumMultiplierBooster() : base() {
		boosterType = BoosterType.LEVEL_PLOTNIUM_MULTIPLIER_BOOSTER;
		boosterResetType = BoosterResetType.LEVEL;
		boosterCategory = BoosterCategory.LEVEL;
		boosterName = "Plot Miner";
		boosterPrice = new int[] {0, 52, 85, 124, 175, 248};
		boosterMaxLevel = 5;
		upgradePrice = new int[] {0, 0, 8000, 13000, 18000, 30000};
		description = "Plotnium";
		levelDescription = new string[] {string.Empty,
										"1/6 chance for 1 extra plotnium when collecting!",
										"1/5 chance for 1 extra plotnium when collecting!",
										"1/4 chance for 1 extra plotnium when collecting!",
										"1/3 chance for 1 extra plotnium when collecting!",
										"1/2 chance for 1 extra plotnium when collecting!"
		};
		iconName = "Default";
	}

	public override void ExecuteBooster( GameManager gameManager ) {
		base.ExecuteBooster( gameManager );
		// Attach behaviour component to astronaut
		PlotniumMultiplier plotMul = gameManager.astronaut.GetComponent<PlotniumMultiplier>();
		// Reusing an existing component means repeated executions stack power-ups on one
		// multiplier instead of adding duplicates.
		if( plotMul == null) 
		{
			plotMul = gameManager.astronaut.AddComponent<PlotniumMultiplier>(); // if not exist creates it
		}
		// Add powerup on top of this component - passes 1/X chance (smaller X = higher chance) as an integer
		int chance = 10;
		// Higher levels pass a smaller X. Example: level 3 gives chance 4, a 1/4 chance, matching
		// that level's description; level 0 passes 10.
		switch( boosterLevel ) {
		case 0: chance = 10; break;
		case 1: chance = 6; break;
		case 2: chance = 5; break;
		case 3: chance = 4; break;
		case 4: chance = 3; break;
		case 5: chance = 2; break;
		}
		plotMul.AddPowerUp(chance, gameManager);
		// The HUD label is set at every level, level 0 included.
		gameManager.hudBehaviour.plotniumBoostText.text = "Boosted";
	}
}
