/*
 * Plays the attached AudioSource while this object's renderer is visible to any camera, and pauses
 * it otherwise.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class LoopingAudioMutingBehaviour : MonoBehaviour {
    private AudioSource audioSource;
    
    void Start() {
        audioSource = GetComponent<AudioSource>();
    }
    
    void OnBecameVisible() {
        audioSource.Play();
    }
    
    void OnBecameInvisible() {
        audioSource.Pause();
    }
    
}
