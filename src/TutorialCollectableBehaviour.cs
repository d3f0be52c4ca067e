/*
 * Any collider entering the trigger counts the collectable and destroys it.
 */
using UnityEngine;

public class TutorialCollectableBehaviour : MonoBehaviour {
	void OnTriggerEnter(Collider col) {
		MessageSystem.Broadcast("CollectablePlusPlus");
		Destroy(gameObject);
	}
}
