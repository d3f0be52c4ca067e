/*
 * Animates the material color and local scale between start and end values along an
 * AnimationCurve, then deactivates the GameObject once the curve's last key time has passed.
 * InitializGlow sets the values and the lifetime, StartGlowCycle stamps the start time and applies
 * the start values, and Update interpolates every frame.
 */
using UnityEngine;

public class GlowSprite : MonoBehaviour {
	
	public Vector3 startScale;
	public Vector3 endScale;
	public Color startColor;
	public Color endColor;
	public AnimationCurve curve;
	public float startTime;
	public bool running;
	public float lifeTime;
	public float animTime;
	
	void Update () {
		animTime = Time.time - startTime;
		if(animTime > lifeTime) { 
			EndReached();
		}
		else {
			Vector3 scaleNow = Vector3.Lerp(startScale,endScale,curve.Evaluate(animTime));
			Color colorNow = Color.Lerp(startColor,endColor,curve.Evaluate(animTime));
			GetComponent<Renderer>().material.color = colorNow;
			transform.localScale = scaleNow;
		}
		
	}
	
	public void InitializGlow(Vector3 startScale, Vector3 endScale, Color startColor, Color endColor, AnimationCurve controlCurve) {
		this.startScale = startScale;
		this.endScale = endScale;
		this.curve = controlCurve;
		this.startColor = startColor;
		this.endColor = endColor;
		if(curve.keys.Length > 0) {
			// Lifetime is the last key's time, e.g. keys at 0 and 0.5 give a half-second glow; no
			// keys give 0.
			this.lifeTime = curve.keys[curve.keys.Length-1].time;
		}
		else {
			this.lifeTime = 0f;
		}
	}
	
	public void StartGlowCycle() {
		this.startTime = Time.time;
		this.running = true;
		GetComponent<Renderer>().material.color = startColor;
		transform.localScale = startScale;
	}
	
	void EndReached() {
		animTime = 0f;
		this.running = false;
		gameObject.SetActive(false);
	}
}
