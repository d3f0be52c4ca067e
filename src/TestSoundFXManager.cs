/*
 * Test harness that, newTime seconds after start, broadcasts "PlayMusicWithFadeUp" for testMusic
 * with looping on; TestPlay sends a "PlaySound" message for testAudio at half volume and newPitch.
 */
using UnityEngine;

public class TestSoundFXManager : MonoBehaviour {
	
	public AudioClip testAudio;
	public AudioClip testMusic;
	public float newTime;
	public float newPitch;
	
	// =================================================================================
	// =================================================================================
	void Start () {
		Invoke("TestMusic",newTime);
	}

	void Update () {
	}

	void TestPlay() {
		MessageSystem.Broadcast<AudioClip,float,float>("PlaySound",testAudio,0.5f, newPitch);
	}
	
	void TestMusic() {
		MessageSystem.Broadcast<AudioClip, bool>("PlayMusicWithFadeUp",testMusic, true);
	}
	
	
	// =================================================================================
	// =================================================================================
}
