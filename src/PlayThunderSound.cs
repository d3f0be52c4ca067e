using UnityEngine;

// Takes care of playing thunder sounds in the prologue sequence.

public class PlayThunderSound : MonoBehaviour {


	
	/// <summary>
	/// The thunder sound.
	/// </summary>
	public AudioClip thunderSound;
	
	/// <summary>
	/// The lightning animator.
	/// </summary>
	public tk2dSpriteAnimator lightningAnimator;
	
	
	// Use this for initialization
	void Start () {
		// Sound is tied to the animation event so thunder stays in sync with the lightning frames.
		lightningAnimator.AnimationEventTriggered += PlaySound;
	}
	
	void Update() {
		
	}

	// Callback function which is called when tk2d animation event is triggered
	private void PlaySound(tk2dSpriteAnimator myAnimator, tk2dSpriteAnimationClip myClip, int frame) {
		// Only frames whose event text matches this string play the sound.
		if(myClip.frames[frame].eventInfo=="LighningStart")
			MessageSystem.Broadcast<AudioClip,float,float>("PlaySound",thunderSound,1.0f,1.0f);

	}
}
