using UnityEngine;

/// <summary>
/// Turns off the assigned wall when the player enters the trigger.
/// </summary>
public class WallDisabler : MonoBehaviour {

	public GameObject wall;

	void OnTriggerEnter(Collider col) {
		if(wall != null && col.tag == "Player") {
			wall.SetActive(false);
		}
	}
}
