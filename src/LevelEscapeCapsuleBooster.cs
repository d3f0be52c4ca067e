/*
 * Level booster that chooses escape capsule health, engine cost and speed by level and hands them
 * to the RocketCapsulePlatform on the level's escapeCapsule object. Its price and upgrade tables
 * are indexed by level 0 to 5.
 */
using UnityEngine;
public class LevelEscapeCapsuleBooster : AbstractBooster {
	public LevelEscapeCapsuleBooster() : base() {
		boosterType = BoosterType.LEVEL_ESCAPECAPSULE_BOOSTER;
		boosterResetType = BoosterResetType.LEVEL;
		boosterCategory = BoosterCategory.LEVEL;
		boosterName = "Escape Capsule";
		// Index is the booster level; entry 0 stands for level 0.
		boosterPrice = new int[] {0, 26, 42, 62, 88, 124};
		boosterMaxLevel = 5;
		upgradePrice = new int[] {0, 0, 1200, 2500, 7000, 15000};
		description = "Escape Capsule ";
		levelDescription = new string[] {string.Empty,
										"Spawns escape capsule!",
										"Spawns escape capsule! Improved engine",
										"Spawns escape capsule! Improved engine. Twice tougher",
										"Spawns escape capsule! Perfect engine. Twice tougher",
										"Spawns escape capsule! Perfect engine. Twice tougher. +1 health"
		};
		iconName = "Default";
	}

	public override void ExecuteBooster( GameManager gameManager ) {
		base.ExecuteBooster( gameManager );
		// The defaults equal the level 1 values, so level 0 or any other unmatched level behaves
		// like level 1. Example: level 3 gives cost 0.175, speed 8 and health 1.
		float engineCost = 0.35f;
		float speed = 4.0f;
		int health = 1;
		switch( boosterLevel ) {
		case 0: break;
		case 1:
				engineCost = 0.35f;
				speed = 4.0f;
				health = 1;
			break;
		case 2:
				engineCost = 0.175f;
				speed = 4.0f;
				health = 1;
			break;
		case 3:
				engineCost = 0.175f;
				speed = 8.0f;
				health = 1;
			break;
		case 4:
				engineCost = 0.0f;
				speed = 8.0f;
				health = 1;
			break;
		case 5:
				engineCost = 0.0f;
				speed = 8.0f;
				health = 2;
			break;
		}
		gameManager.levelBehaviour.escapeCapsule.GetComponent<RocketCapsulePlatform>().ActivateCapsuleBooster( health, engineCost, speed );
	}
}
