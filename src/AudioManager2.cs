/*
 * Plays and fades music in response to named messages registered on MessageSystem in Awake,
 * keeping one MusicTrack per AudioClip, each with its own AudioSource added to this GameObject.
 * Handlers look up or create a clip's track, then set its loop flag, volume and pitch targets, or
 * start delay. FixedUpdate calls Update on every listed track, and that per-track step does the
 * actual fading, delayed starting and stopping when muted. EMP and EndEmp form a timed pair that
 * drops started tracks to silence and zero pitch and later restores those not marked killed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager2 : MonoBehaviour {


	
	bool playlistMode = true;
	
	float masterVolume = 1.0f;
	float musicVolume = 1.0f;
	float highPassVal;
	
	/// <summary>
	/// Holds tracks added through _AddMusic; each clip appears here at most once, because lookups
	/// match by clip and reuse the listed track.
	/// </summary>
	List<MusicTrack> musicList;
	
	int currentSongNumber;
	
	// =================================================================================
	// =================================================================================
	void Awake() {
		musicList = new List<MusicTrack>();
		
		// Listeners are registered in Awake, before Start runs, so broadcasts sent from other
		// objects' Start methods already find these handlers.
		MessageSystem.AddListener<float>("SetMusicVolume", SetMusicVolume);
		MessageSystem.AddListener<AudioClip, bool>("PlayMusic", PlayMusic);
		MessageSystem.AddListener<AudioClip>("StopMusic", StopMusic);
		MessageSystem.AddListener<AudioClip>("AddMusic", AddMusic);
		MessageSystem.AddListener("ResetAllMusic", ResetAllMusic);
		MessageSystem.AddListener<AudioClip, float, float>("FadeVolume", FadeVolume);
		MessageSystem.AddListener<AudioClip, float>("SetVolume", SetVolume);
		MessageSystem.AddListener<float, float>("FadeAllMusic", FadeAllMusic);
		MessageSystem.AddListener<AudioClip, float>("PlayMusicFadeIn", PlayMusicFadeIn);
		MessageSystem.AddListener<AudioClip, float>("StopMusicFadeOut", StopMusicFadeOut);
		MessageSystem.AddListener<float>("StopAllMusicFadeOut", StopAllMusicFadeOut);
		MessageSystem.AddListener<AudioClip, float>("EMP", EMP);
		MessageSystem.AddListener<AudioClip, AudioClip, float>("PlayConsecutive", PlayConsecutive);
	}
	
	// =================================================================================
	// =================================================================================
	void Start () {

		// Reads the saved music volume once at start; the MusicTrack volume setters read the same
		// setting again on every assignment.
		musicVolume = SettingsDataAccess.MusicVolume;

	}
	
	// =================================================================================
	// =================================================================================
	void FixedUpdate () {
		// Fades are stepped in FixedUpdate, where Time.deltaTime inside MusicTrack.Update equals
		// the fixed timestep.
		UpdateTracks();
	}
	
	// =================================================================================
	// =================================================================================
	private void UpdateTracks() {
		foreach (MusicTrack track in musicList)	 {
			track.Update();
		}
	}
	
	// =================================================================================
	// =================================================================================
	void AddMusicTrack (MusicTrack newTrack) {
		musicList.Add(newTrack);
	}
	
	// =================================================================================
	// Retrieves an existing MusicTrack or creates a new MusicTrack from the AudioClip
	// =================================================================================
	
	MusicTrack GetMusicTrack(AudioClip keyClip) {
		// A fresh track is built up front and discarded if a listed one matches the clip.
		MusicTrack newMusicTrack = new MusicTrack();
		bool exists = false;
		foreach (MusicTrack track in musicList) {
			if (track.MusicClip == keyClip) {
				newMusicTrack = track;
				exists = true;
				break;
			}
		}
		
		if (!exists) {
			// The clip is assigned before the source so that the MusicSource setter finds it and
			// copies the clip, the default volume and a zero doppler level onto the new
			// AudioSource.
			newMusicTrack.MusicClip = keyClip;
			AudioSource newSource = gameObject.AddComponent<AudioSource>();
			newSource.rolloffMode = AudioRolloffMode.Linear;
			newSource.playOnAwake = false;
			newMusicTrack.MusicSource = newSource;
			newMusicTrack.Started = false;
		}
		
		
		// A track made for an unknown clip is not in musicList yet; StopMusic, FadeVolume and
		// SetVolume rely on their Contains check to act only on listed tracks, while _AddMusic
		// appends it.
		return newMusicTrack;
	}
	
	// =================================================================================
	// Retrieves an existing MusicTrack or creates a new MusicTrack from the AudioClip
	// Adds the MusicTrack object to the musicList
	// =================================================================================
	MusicTrack _AddMusic(AudioClip newClip) {
		MusicTrack newMusicTrack = GetMusicTrack(newClip);
		
		// Contains compares references; a listed track returned by GetMusicTrack is found and
		// skipped, so only a newly built one is appended.
		if (!musicList.Contains(newMusicTrack)) {
			AddMusicTrack(newMusicTrack);
		}
		return newMusicTrack;
	}
	
	// =================================================================================
	// =================================================================================

	void AddMusic(AudioClip newClip) {
		MusicTrack newMusicTrack = _AddMusic(newClip);
	}
	
	// =================================================================================
	// =================================================================================

	void ResetAllMusic() {
		foreach (MusicTrack track in musicList) {
			track.Reset();
		}
	}
	
	// =================================================================================
	// =================================================================================

	void PlayMusic(AudioClip clip, bool loop) {
		MusicTrack newMusicTrack = _AddMusic(clip);
		// Loop is set before Reset because Reset leaves looping alone; Reset clears the started
		// flag so that Play calls AudioSource.Play even on a track that was already running.
		newMusicTrack.Loop = loop;
		newMusicTrack.Reset();
		newMusicTrack.Play();
	}
	
	// =================================================================================
	// =================================================================================

	void StopMusic(AudioClip clip) {
		MusicTrack newMusicTrack = GetMusicTrack(clip);
		if (musicList.Contains(newMusicTrack)) {
			newMusicTrack.Stop();
		}
	}

	
	// =================================================================================
	// =================================================================================

	void FadeVolume(AudioClip clip, float targetVolume, float fadeSpeed) {
		MusicTrack newMusicTrack = GetMusicTrack(clip);
		if (musicList.Contains(newMusicTrack)) {
			newMusicTrack.TargetVolume = targetVolume;
			newMusicTrack.FadeSpeed = fadeSpeed;
		}
		
	}
	
	// =================================================================================
	// =================================================================================

	void SetVolume(AudioClip clip, float newVolume) {
		MusicTrack newMusicTrack = GetMusicTrack(clip);
		if (musicList.Contains(newMusicTrack)) {
			newMusicTrack.Volume = newVolume;
			// Setting the target to the same value keeps any fade in progress from pulling the
			// volume elsewhere.
			newMusicTrack.TargetVolume = newVolume;
		}
		
	}
	
	// =================================================================================
	// =================================================================================

	void SetMusicVolume(float newVolume) {
		foreach (MusicTrack track in musicList) {
			// Playing tracks fade to the new level at speed 1, while tracks not yet started jump
			// to it so they begin at that level.
			if (track.Started) {
				track.TargetVolume = newVolume;
				track.FadeSpeed = 1.0f;
			}
			else {
				track.Volume = newVolume;
			}
		}
	}
	
	// =================================================================================
	// =================================================================================

	void FadeAllMusic(float newVolume, float fadeSpeed) {
		Debug.Log("Fade to " + newVolume);
		foreach (MusicTrack track in musicList) {
			if (track.Started) {
				track.TargetVolume = newVolume;
				track.FadeSpeed = fadeSpeed;
			}
		}
	}
	
	// =================================================================================
	// =================================================================================

	void PlayMusicFadeIn(AudioClip clip, float fadeSpeed) {
		MusicTrack newMusicTrack = _AddMusic(clip);
		
		// Starts silent and rises toward a target of 1 scaled by the music setting; no Reset is
		// done, so an already started track keeps playing from where it is, or resumes if it was
		// paused.
		newMusicTrack.Volume = 0.0f;
		newMusicTrack.TargetVolume = 1.0f;
		newMusicTrack.Loop = true;
		newMusicTrack.FadeSpeed = fadeSpeed;
		newMusicTrack.Play();
		
	}
	
	// =================================================================================
	// =================================================================================

	void StopMusicFadeOut(AudioClip clip, float fadeSpeed) {
		// Uses _AddMusic, so an unknown clip is added to the list as well.
		MusicTrack newMusicTrack = _AddMusic(clip);
		
		newMusicTrack.TargetVolume = 0;
		newMusicTrack.FadeSpeed = fadeSpeed;
		// IsKilled keeps EndEmp from raising this track again, and StopWhenMuted makes
		// MusicTrack.Update stop it once its volume settles within 0.05 of zero.
		newMusicTrack.IsKilled = true;
		newMusicTrack.StopWhenMuted = true;
	}
	
	// =================================================================================
	// =================================================================================

	void StopAllMusicFadeOut(float fadeSpeed) {
		foreach (MusicTrack track in musicList) {
			// Only started tracks fade out; unstarted tracks in the list keep their settings.
			if (track.Started) {
				track.TargetVolume = 0;
				track.FadeSpeed = fadeSpeed;
				track.IsKilled = true;
				track.StopWhenMuted = true;
				
			}
		}
	}
	
	void PlayConsecutive(AudioClip first, AudioClip second, float delayTime) {
		MusicTrack newMusicTrackFirst = _AddMusic(first);
		newMusicTrackFirst.Loop = false;
		newMusicTrackFirst.Reset();
		newMusicTrackFirst.Play();
		
		// The first clip plays once. The second is reset, which zeroes its delay, and only then
		// given delayTime, so MusicTrack.Update counts down and calls Play; with delayTime 3 it
		// starts about 3 seconds later, and a delay of 0 or less leaves it unstarted.
		MusicTrack newMusicTrackSecond = _AddMusic(second);
		newMusicTrackSecond.Loop = true;
		newMusicTrackSecond.Reset();
		newMusicTrackSecond.TimeTillStart = delayTime;
	}
	
	// =================================================================================
	// =================================================================================

	void SetMasterVolume(float newVolume) {
		// AudioListener.volume scales all audio output, not only the music tracks here.
		AudioListener.volume = newVolume;
		masterVolume = newVolume;
	}
	
	/// <summary>
	/// Blocks overlapping EMP effects; a second EMP arriving before EndEmp runs is ignored.
	/// </summary>
	bool EMPActivated;
	
	void EMP(AudioClip soundEffect, float effectTime) {
		if (EMPActivated) {
			return;
		}
		
		EMPActivated = true;
		
		// Volume and pitch both head to zero at speed 1; StopWhenMuted is cleared so the tracks
		// stay started and can be restored.
		foreach (MusicTrack track in musicList) {
			if (track.Started) {
				track.TargetVolume = 0;
				track.FadeSpeed =1.0f;
				track.StopWhenMuted = false;
				track.TargetPitch = 0;
			}
		}
		
		// EndEmp is scheduled by name after effectTime seconds, so the method must keep that exact
		// name for Invoke to find it.
		Invoke("EndEmp", effectTime);
	}
	
	void EndEmp() {
		// Drops any other EndEmp calls still pending.
		CancelInvoke("EndEmp");
		
		foreach (MusicTrack track in musicList) {
			// Tracks killed by a fade-out stay down; the rest return to pitch 1 and to volume 1
			// scaled by the music setting.
			if (track.Started && !track.IsKilled) {
				track.TargetVolume = 1.0f;
				track.FadeSpeed =1.0f;
				track.StopWhenMuted = false;
				track.TargetPitch = 1.0f;
			}
		}
		
		EMPActivated = false;
	}
	
	// =================================================================================
	// =================================================================================
	// =================================================================================
}
