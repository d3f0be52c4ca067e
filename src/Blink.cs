/*
 * Hides its renderer at start; ShowMe toggles visibility every blinkTime seconds through a
 * repeating invoke, and HideMe stops the toggling and hides it again.
 */
using UnityEngine;

public class Blink : MonoBehaviour {
	
	public float blinkTime = 0.2f;
	
	void Start () {
		this.GetComponent<Renderer>().enabled = false;
	}
	
	public void ShowMe() {
		InvokeRepeating("SetVisibility",0.0f, blinkTime);
	}
	
	public void HideMe() {
		CancelInvoke("SetVisibility");
		this.GetComponent<Renderer>().enabled = false;
	}
	
	private void SetVisibility() {
		this.GetComponent<Renderer>().enabled =! this.GetComponent<Renderer>().enabled;
	}
}
