/*
 * Plays a rattle sound when this object collides at a relative speed above minImpact, choosing a
 * clip set by impact speed and then a random clip within that set. A playing flag, set on
 * collision and cleared 0.05 s after a sound starts, keeps repeated contacts from stacking sounds.
 * Sound goes through localSource when one is assigned, otherwise out as a "PlaySound" message.
 */
using UnityEngine;
using System.Collections.Generic;

public class RattleMakerBehaviour : MonoBehaviour {
	
	public float startSoundVol = 0.9f;
	
	[Tooltip ("Minimum impact force to activate rattle")]
	public float minImpact = 1.0f;
	
	[Tooltip ("Should rattle volume depend on impact force")]
	public bool dynamicVolume = true;
	
	[Tooltip ("If checked, rattle pitch will be randomized (0.5 - 1.0)")]
	public bool randomPitch = true;
	
	public List<soundStructure> soundList;
	public AudioSource localSource;
	bool playing = false;
	
	float soundVolume = 1.0f;
	float pitch = 1.0f;
	
	public void PlayRattleSound(soundStructure currSoundCollection) {
		if (currSoundCollection.rattleSounds.Count == 0) {
			playing = false;
			return;
		}
		
		// The integer Random.Range excludes its upper bound, so the index always falls inside the
		// list.
		int randomIndex = Random.Range(0, currSoundCollection.rattleSounds.Count);

		if (localSource) {
			localSource.volume = soundVolume;
			localSource.pitch = pitch;
			localSource.PlayOneShot(currSoundCollection.rattleSounds[randomIndex]);
		}
		else {
			MessageSystem.Broadcast<AudioClip,float,float>("PlaySound",currSoundCollection.rattleSounds[randomIndex],soundVolume, pitch);
		}
		Invoke("StopPlaying", 0.05f);
	}
	
	void StopPlaying() {
		playing = false;
	}

	public void OnCollisionEnter(Collision collision) {
		
		if (playing) {
			return;
		}
		
		playing = true;
		
		if (collision.relativeVelocity.magnitude > minImpact && soundList.Count > 0) {
			
			if (dynamicVolume) {
				// Harder hits play louder: with startSoundVol 0.9 and a relative speed of 4,
				// volume is 0.9 + 4/20 = 1.1.
				soundVolume = startSoundVol + collision.relativeVelocity.magnitude / 20.0f;
			}

			if (randomPitch) {
				pitch = Random.Range(0.2f, 1.0f);
			}
			PlayRattleSound(GetSoundStructure(collision.relativeVelocity.magnitude));	
		}
		else {
			playing = false;
		}
	}

	soundStructure GetSoundStructure(float collisionForce) {
		soundStructure lowestAcceptableStructure;
		lowestAcceptableStructure = new soundStructure();
		lowestAcceptableStructure.threshold = minImpact;
		lowestAcceptableStructure.rattleSounds = new List<AudioClip>();
		
		foreach (soundStructure tempSoundStructure in soundList) {
			// Picks the highest threshold that is below the impact speed and at least minImpact;
			// with minImpact 1, thresholds 2, 5 and 10, and speed 6, the set at 5 is returned. If
			// none qualify, the empty placeholder comes back, and PlayRattleSound clears the flag
			// without playing anything.
			if (collisionForce > tempSoundStructure.threshold && tempSoundStructure.threshold >= lowestAcceptableStructure.threshold) {
				lowestAcceptableStructure = tempSoundStructure;
			}
		}
		
		return lowestAcceptableStructure;
	}
}
