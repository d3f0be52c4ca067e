/*
 * Remembers the first object whose collider enters this trigger and ignores later entries while
 * that reference is still set.
 */
using UnityEngine;

public class CapsuleSpawnerBehaviour : MonoBehaviour {
	GameObject capsule;

	void OnTriggerEnter(Collider col) {
		if(capsule == null) {
			capsule = col.gameObject;
		}
    }

	void OnTriggerExit(Collider col) {

	}
}
