/*
 * Moves a sprite's alpha toward opaque or transparent in response to three messages and calls a
 * callback when each fade ends. TakeFadeStep counts currentAlpha from 0 to 1 at fadeSpeed per
 * second and uses it as the blend between startAlpha and endAlpha. At 1 it stops, resets the
 * counter and calls fadeCallback. FadeToBlackAndBack chains two fades by setting fadeCallback to
 * UnFade, which calls the first callback and starts the reverse fade.
 */
using UnityEngine;

public class FadeToBlackBehaviour : MonoBehaviour {

	public float fadeSpeed = 1;

	private tk2dSprite sprite;

	private float currentAlpha;
	private float startAlpha;
	private float endAlpha;

	private bool isFading;

	private FadeCallback fadeCallback;

	private FadeCallback isFadedCallback;
	private FadeCallback isUnfadedCallback;

	void Awake(){
		sprite = GetComponent<tk2dSprite>();
		MessageSystem.AddListener<FadeCallback>("FadeToBlack",FadeToBlack);
		MessageSystem.AddListener<FadeCallback,FadeCallback>("FadeToBlackAndBack",FadeToBlackAndBack);
		MessageSystem.AddListener<FadeCallback>("UnfadeFromBlack",UnfadeFromBlack);

	}


	
	// Update is called once per frame
	void Update () {
		TakeFadeStep(Time.deltaTime);
	}


	void TakeFadeStep(float deltaTime){
		if (isFading) {
			// Progress, not alpha, drives the timing, so with fadeSpeed 1 a fade lasts one second
			// from any starting alpha. Starting at 0.4, halfway through the fade the alpha is 0.7.
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b , Mathf.Lerp (startAlpha, endAlpha, currentAlpha+=fadeSpeed*deltaTime));
		}

		if (currentAlpha >= 1 && isFading) {
			isFading = false;
			currentAlpha = 0;
			if(fadeCallback != null){
				fadeCallback();
			}
		}
	}

	void FadeToBlack(FadeCallback fadedEvent){
		fadeCallback = fadedEvent;
		// currentAlpha is not reset here, so a fade issued mid-fade carries on from the old
		// progress.
		startAlpha = sprite.color.a;
		endAlpha = 1;
		isFading = true;
	}

	void FadeToBlackAndBack(FadeCallback fadedEvent, FadeCallback unfadedEvent){
		startAlpha = sprite.color.a;
		endAlpha = 1;

		isFadedCallback = fadedEvent;
		isUnfadedCallback = unfadedEvent;
		fadeCallback = UnFade;
		isFading = true;

	}

	void UnfadeFromBlack(FadeCallback fadedEvent){
		fadeCallback = fadedEvent;

		currentAlpha = 0;
		startAlpha = 1;
		endAlpha = 0;
		isFading = true;

		// A zero-time step applies alpha 1 at once, so the sprite is opaque on this same frame
		// instead of waiting for Update.
		TakeFadeStep(0);
	}

	void UnFade(){
		startAlpha = sprite.color.a;
		endAlpha = 0;
		if (isFadedCallback != null) {
			isFadedCallback();
		}

		// TakeFadeStep zeroed currentAlpha before calling UnFade, so the reverse fade starts from
		// zero progress and then calls the second callback.
		fadeCallback = isUnfadedCallback;
		isFading = true;
	}
}
