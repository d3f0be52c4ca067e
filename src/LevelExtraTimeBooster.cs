/*
 * Level booster that, once executed, adds an ExtraTimeBehaviour to the astronaut with a duration
 * chosen by level: 30, 60 or 90 seconds for levels 1 to 3.
 */
using UnityEngine;
public class LevelExtraTimeBooster : AbstractBooster {
	public LevelExtraTimeBooster() : base() {
		boosterType = BoosterType.LEVEL_EXTRA_TIME_BOOSTER;
		boosterResetType = BoosterResetType.LEVEL;
		boosterCategory = BoosterCategory.LEVEL;
		boosterName = "Freeze Time";
		boosterPrice = new int[] {0, 87, 207, 414};
		boosterMaxLevel = 3;
		upgradePrice = new int[] {0, 0, 10000, 30000};
		description = "Time";
		levelDescription = new string[] {string.Empty,
										"Freeze time for 30sec",
										"Freeze time for 60sec",
										"Freeze time for 90sec"
		};
		iconName = "Default";
	}

	public override void ExecuteBooster( GameManager gameManager ) {
		base.ExecuteBooster( gameManager );
		// The 10 second default is kept only for level 0 or any level outside 1 to 3. A fresh
		// component is added on every execution rather than an existing one being reused.
		float timeSlowDuration = 10.0f;
		switch( boosterLevel ) {
		case 0: break;
		case 1:
				timeSlowDuration = 30.0f;
				break;
		case 2:
				timeSlowDuration = 60.0f;
				break;
		case 3:
				timeSlowDuration = 90.0f;
				break;
		}
		// Attach behaviour component to astronaut
		gameManager.astronaut.AddComponent<ExtraTimeBehaviour>().AddPowerUp(timeSlowDuration);
	}
}
