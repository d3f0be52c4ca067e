using UnityEngine;

/// <summary>
/// Booster effect: freezes the level clock for duration seconds through the clock's
/// PauseTimerFor message, which adds to any pause already running.
/// </summary>
public class ExtraTimeBehaviour : MonoBehaviour {

	public void AddPowerUp(float duration) {
		MessageSystem.Broadcast<float>("PauseTimerFor", duration);
		// The booster adds a new component every level, so this one is done.
		Destroy(this);
	}
}
