/*
 * Plays lamp audio in step with a tk2d sprite animation: animation frames tagged "Blink" start
 * both the blink and the humming sounds, and frames tagged "LampOff" stop the humming.
 */
using UnityEngine;

public class BlinkingBehaviour : MonoBehaviour {
	
	public tk2dSpriteAnimator blinkAnimator;
	public AudioSource blinkSound;
	public AudioSource hummingSound;
	
	
	// Use this for initialization
	void Start () {
		// Every frame event of this animator's clips reaches OnLampOn, and event text matching
		// neither case does nothing.
		blinkAnimator.AnimationEventTriggered += OnLampOn;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnLampOn(tk2dSpriteAnimator myAnimator, tk2dSpriteAnimationClip myClip, int frame)
	{
		switch (myClip.frames[frame].eventInfo)
		{
		case "Blink":
			if (blinkSound) blinkSound.Play();
			if(hummingSound) hummingSound.Play();
			break;
		case "LampOff":
			if(hummingSound) hummingSound.Stop();
			break;
		}
	}
}
