/*
 * Plays the AudioSource's own clip once whenever the tk2d animation reaches a frame whose event
 * info is "FuseOn".
 */
using UnityEngine;

public class FuseBehaviour : MonoBehaviour {
	public tk2dSpriteAnimator myAnimator;

	AudioSource myAudio;
	// Use this for initialization
	void Start () {
		myAnimator.AnimationEventTriggered += OnAnimationEvent;
		myAudio = gameObject.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnAnimationEvent( tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int val ) 
	{
		switch( clip.frames[val].eventInfo )
		{
		case "FuseOn":
			if(myAudio) {
				// PlayOneShot lets repeated events overlap instead of restarting a single
				// playback.
				myAudio.PlayOneShot(myAudio.clip);
			}
			break;
		}
	}
}
