/*
 * Broadcasts "PlaySound" with a random creak clip and two random values when a Player-tagged
 * collider enters.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorCreakBehaviour : MonoBehaviour {
	public List<AudioClip> creakSounds;
	int currSound;

	void OnTriggerEnter(Collider collider) {
		// With ints, Random.Range excludes the upper bound, so the index runs from 0 to Count - 1.
		currSound = Random.Range(0, creakSounds.Count);
		if(collider.gameObject.tag == "Player" && currSound > -1) {		
			MessageSystem.Broadcast("PlaySound", creakSounds[currSound], Random.Range(0.1f, 0.5f), Random.Range(0.8f, 1f));
		}
    }
}
