/*
 * Ship booster that carries only price, level and description data. Its ExecuteBooster adds
 * nothing beyond the base call.
 */
using UnityEngine;
public class ShipFlamesBooster : AbstractBooster {
	public ShipFlamesBooster() : base() {
		boosterType = BoosterType.SHIP_FLAMES_BOOSTER;
		boosterResetType = BoosterResetType.LAUNCH;
		boosterCategory = BoosterCategory.SHIP;
		boosterName = "Ship Flames Booster";
		// Unlike the other boosters, index 0 here has a non-zero price and upgrade cost.
		boosterPrice = new int[] {1000, 2000, 3000, 4000, 5000, 6000};
		boosterMaxLevel = 5;
		upgradePrice = new int[] {1000, 20000, 30000, 40000, 50000, 60000};
		description = "Flames";
		levelDescription = new string[] {string.Empty,
										"+1 ",
										"+1 ",
										"+1 ",
										"+1 ",
										"+1 "
		};
		iconName = "Default";
	}

	public override void ExecuteBooster( GameManager gameManager ) {
		base.ExecuteBooster(gameManager);
	}
}
