/*
 * Fades a trail's tint alpha from 1 to 0 over lifetime seconds, then deactivates the object.
 * OnDisable clears the trail and restores full alpha, so a reused instance starts fresh.
 */
using UnityEngine;

public class SpeedlineBehaviour : MonoBehaviour {

	public float lifetime;
	public TrailRenderer trail;
	private float timer;
	private float fadeSpeed;
	
	// Use this for initialization
	void Start () {
		timer = lifetime;
		fadeSpeed = 1.0f / lifetime;
	}
	
	// Update is called once per frame
	void Update () {
		if(timer > 0)
		{
			timer -= Time.deltaTime;
			trail.material.SetColor("_TintColor", new Color(1,1,1,timer/lifetime));
		}
		else
		{
			timer = lifetime;
			this.gameObject.SetActive(false);
		}
	}
	
	void OnDisable()
	{
		trail.Clear();
		trail.material.SetColor("_TintColor", new Color(1,1,1,1));
	}
}
