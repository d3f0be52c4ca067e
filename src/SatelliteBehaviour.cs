/*
 * Moves a sprite by speedVector once flyDelay seconds have passed after Start, and destroys it
 * once its x reaches disappearancePosition or less. The SatelliteVisible message turns on fading.
 * Fading speeds the motion, brightens and grows the sprite from translucent black at zero scale,
 * and schedules one fly-by sound with a camera shake.
 */
using UnityEngine;


public class SatelliteBehaviour : MonoBehaviour {
	public float disappearancePosition = 960;
	public float flyDelay = 2;

	private Vector3 newPosition;
	private Vector3 newScale;
	private Color newColor;
	
	public SpriteRenderer mySprite;
	public Vector3 speedVector;
	public AudioClip flyBySound;
	public Blink blinker;
	
	private bool fade, fly, soundPlayed;

	private void Awake(){
		MessageSystem.AddListener("SatelliteVisible", SatelliteVisible);
		MessageSystem.AddListener("SatelliteInvisible", SatelliteInvisible);
	}

	private void Start(){
		newPosition = transform.position;
		newScale = Vector3.zero;
		newColor = new Color(0, 0, 0, 0.3f);
		mySprite.color = newColor;

		blinker.ShowMe();
		Invoke("StartFlying", flyDelay);
	}
	
	private void Update(){
		if(fly == false)
			return;

		// If the start x is already at or below disappearancePosition, the first flying frame
		// destroys the object.
		if(newPosition.x > disappearancePosition){
			// The step is per frame and not scaled by deltaTime, so speed, and the 4.5% x growth
			// below, depend on frame rate.
			newPosition += (speedVector * 0.1f);
			transform.position = newPosition;

			if(fade){
				speedVector.x *= 1.045f;
				speedVector.y -= Time.deltaTime / 12;

				newColor.r += Time.deltaTime / 4;
				newColor.b += Time.deltaTime / 3;
				newColor.g += Time.deltaTime / 4;
				newColor.a += Time.deltaTime / 4;
				mySprite.color = newColor;

				newScale.x += Time.deltaTime / 15;
				newScale.y += Time.deltaTime / 13;
				transform.localScale = newScale;
			}
		}
		else
			Destroy(gameObject);
	}

	private void StartFlying(){
		fly = true;
	}	

	private void SatelliteVisible(){
		fade = true;
			
		// soundPlayed keeps repeated SatelliteVisible messages from scheduling the sound more than
		// once.
		if(flyBySound && !soundPlayed){
			Invoke("PlaySound", flyDelay + 3);
			soundPlayed = true;
		}
	}

	private void PlaySound(){
		MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", flyBySound, 1f, 1f);
		ShakeEffect m_shake = new ShakeEffect(5.5f, 0f, 0.2f, 1f);
		MessageSystem.Broadcast("ShakeCamera", m_shake);

		CancelInvoke("PlaySound");
	}
	
	private void SatelliteInvisible(){
	}
}
