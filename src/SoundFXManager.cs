/*
 * Plays sound effects received as "PlaySound" messages, reusing a pooled AudioSource on this
 * GameObject that is not playing and adding a new one when all are busy.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundFXManager : MonoBehaviour {
	
	List<AudioSource> soundSources;
	
	// =================================================================================
	// =================================================================================
	void Awake() {
		soundSources = new List<AudioSource>();
		
		MessageSystem.AddListener<AudioClip, float, float>("PlaySound", PlaySound);
	}
	
	// =================================================================================
	// =================================================================================
	
	void Start () {
		
	}

	void PlaySound(AudioClip newSound, float newVolume, float newPitch) {
		bool foundOpenSource = false;
		AudioSource newAudioSource = null;
		
		// The first idle source is used; the pool only grows, so its size equals the most sounds
		// this manager has had playing at once.
		foreach (AudioSource openAudioSource in soundSources) {
			if (!openAudioSource.isPlaying) {
				newAudioSource = openAudioSource;
				foundOpenSource = true;
				break;
			}
		}
		
		if (foundOpenSource) {
			newAudioSource.volume = newVolume;
			newAudioSource.pitch = newPitch;
			
		}
		else {
			// New sources are set non-looping and not to play on awake once; reused sources keep
			// those settings.
			newAudioSource = gameObject.AddComponent<AudioSource>();
			newAudioSource.volume = newVolume;
			newAudioSource.pitch = newPitch;
			newAudioSource.loop = false;
			newAudioSource.playOnAwake = false;
			soundSources.Add(newAudioSource);
		}		
		
		newAudioSource.clip = newSound;
		
		newAudioSource.Play();
		
	}
	
	
	// =================================================================================
	// =================================================================================
}
