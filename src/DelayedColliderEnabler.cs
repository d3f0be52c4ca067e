/*
 * Turns this object's collider on 0.3 seconds after each enable and off again on disable, so every
 * new activation starts with the collider off.
 */
using UnityEngine;

public class DelayedColliderEnabler : MonoBehaviour {
	bool isCounting = false;
	float timer = 0;
	float delay = .3f;//seconds

	void OnEnable(){
		isCounting = true;
		timer = 0;
	}
	void OnDisable(){
		GetComponent<Collider>().enabled = false;
	}
	
	void Update(){
		timer+=Time.deltaTime;
		// The isCounting check makes the collider switch on only once per enable, even though the
		// timer keeps running.
		if (timer > delay && isCounting == true){
			isCounting = false;
			timer = 0;
			GetComponent<Collider>().enabled = true;
		}
	}
}
