/*
 * Grows a transform from zero scale toward a target scale, and can later shrink it to zero,
 * optionally destroying the object. Awake hides it at zero scale and starts growing it toward
 * (0.9, 0.8, 1). StartEffect and EndEffect restart the lerp with new end points.
 */
using UnityEngine;

public class PowerupEffectScaler : MonoBehaviour
{
	
	public Transform scaledTransform;
	
	public float lerpSpeed = 1.0f;
	private float lerp;
	
	private Vector3 start;
	private Vector3 end;
	
	private bool doLerp = true;
	
	private bool destroyAtEnd;
	private bool isEnding;
	
	// Use this for initialization
	void Awake ()
	{
		if(scaledTransform == null)
		{
			scaledTransform = this.GetComponent<Transform>();
		}
		lerp = 0.0f;
		// The scale as authored becomes the lerp start before the scale is zeroed.
		start = scaledTransform.localScale;
		scaledTransform.localScale = Vector3.zero;
		end = new Vector3(0.9f, 0.8f, 1.0f);
		doLerp = true;
		isEnding = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (doLerp)
		{
			// lerp rises by lerpSpeed per second, so the default speed of 1.0 finishes in about
			// one second.
			scaledTransform.localScale = Vector3.Lerp(start, end, lerp += lerpSpeed * Time.deltaTime);
			if (lerp >= 1.0f)
			{
				End();
			}
		}
	}
	
	public void StartEffect(Vector3 start, Vector3 end)
	{
		this.start = start;
		this.end = end;
		doLerp = true;
		lerp = 0.0f;
	}
	
	public void EndEffect(bool destroy)
	{
		//this method shrinks the powerup down to nothing
		//so that it can disappear smoothly
		start = Vector3.one;
		end = Vector3.zero;
		doLerp = true;
		isEnding = true;
		lerp = 0.0f;
		destroyAtEnd = destroy;
	}
	
	private void End()
	{
		doLerp = false;
		if (isEnding && destroyAtEnd)
		{
			Destroy(this.gameObject);
		}
	}
}
