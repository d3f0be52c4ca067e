/*
 * Plays one of the assigned clips by index at the set volume, either through the "PlaySound"
 * broadcast or on this object's own AudioSource. An index at or past the array length plays
 * nothing.
 */
using UnityEngine;

public class AnimSoundPlayer : MonoBehaviour {
	public bool useAudioManager = false;
	public AudioClip[] audioClips;
	public float volume = 1.0f;

	public void PlaySound(int index){
		if(index < audioClips.Length){
			if(useAudioManager){
				MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", audioClips[index], volume, 1.0f);
			}else{
				GetComponent<AudioSource>().PlayOneShot(audioClips[index],volume);
			}
		}
	}

}
