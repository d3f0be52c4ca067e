/*
 * Turns hurtBox on each time this object is enabled and turns it off once deactivationDelay
 * seconds have passed.
 */
using UnityEngine;

public class HurtBoxActivator : MonoBehaviour {

	public GameObject hurtBox;
	public float deactivationDelay = 1;

	private float timer;


	void OnEnable(){
		timer = 0;
		hurtBox.SetActive(true);
	}
	
	void Update () {
		if (timer < deactivationDelay) {
			timer += Time.deltaTime;
			if(timer > deactivationDelay){
				hurtBox.SetActive(false);
			}
		}
	}
}
