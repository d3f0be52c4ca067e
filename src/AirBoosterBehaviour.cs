using UnityEngine;

/// <summary>
/// Booster effect on the astronaut: a bigger air tank. airBonus is the new tank size, e.g. 1300
/// for 30% over the base of 1000.
/// </summary>
public class AirBoosterBehaviour : MonoBehaviour {

	public void AddPowerUp(float airBonus, GameManager gameManager) {
		// MAX_OXYGEN is shared, and Reset refills to it on respawn, so the bigger tank lasts
		// while this component does.
		AstronautBehaviour.MAX_OXYGEN = airBonus;
		gameManager.astronautBehaviour.oxygen = AstronautBehaviour.MAX_OXYGEN;
	}

	void OnDestroy() {
		AstronautBehaviour.MAX_OXYGEN = AstronautBehaviour.OXYGEN_BASE;
	}
}
