/*
 * Plays a one-shot effect. On the first Update after activation it starts the sprite animation and
 * the sound, then deactivates the object when the timer expires or the animation stops. OnDisable
 * clears isSpent, so a reused object replays on its next activation.
 */
using UnityEngine;

public class EffectBehaviour : MonoBehaviour {

	public float time = 1;

	private tk2dSpriteAnimator animator;
	private bool isSpent;
	private AudioSource audioSource;


	public AudioClip effectSound;

	public bool useAudioManager = true;
	
	public bool useTimer;
	private float timer;

	
	protected virtual void Awake(){
		animator = GetComponent<tk2dSpriteAnimator>();
		audioSource = GetComponent<AudioSource>();
		if (audioSource != null) {
			audioSource.clip = effectSound;
		}
	}

	protected virtual void Start () {
	}


	protected virtual void OnEnable(){

	}

	protected virtual void OnDisable(){
		isSpent = false;
	}


	protected virtual void Update () {
		if (!isSpent) {
			if(animator != null){
				animator.Play();
			}

			if(effectSound != null){
				if(useAudioManager){
					// Sends the clip and this object's world position through MessageSystem
					// instead of playing it on the local AudioSource.
					MessageSystem.Broadcast<AudioClip,Vector3,float>("PlaySoundFrom",effectSound, transform.position,1);
				}else{
					if(audioSource != null){
						audioSource.PlayOneShot(effectSound);
					}
				}
			}
			isSpent = true;
		}

		if (useTimer) {
			timer += Time.deltaTime;
			if(timer >= time){
				// The timer resets here rather than in OnDisable, so the next activation counts
				// from zero.
				timer = 0;
				DeActivate();
			}
		}
		else{
			// Without the timer, lifetime follows the animation. With no animator and useTimer
			// off, nothing here deactivates the object.
			if(animator != null && animator.Playing == false){
				DeActivate();
			}
		}
	}

	protected void DeActivate(){

		if(GetComponent<Rigidbody>() != null){
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		gameObject.SetActive(false);
	}

}
