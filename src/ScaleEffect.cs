/*
 * Scales the object from its Awake scale toward endScale at scaleSpeed per second and raises
 * endEvent when done, restarting on enable when startOnAwake is set. The grow and shrink
 * coroutines hand off to each other. PINGPONG reverses once, out to endScale and back before
 * endEvent fires. LOOP keeps reversing, so endEvent is never raised.
 */
using System;
using UnityEngine;
using System.Collections;

public class ScaleEffect : MonoBehaviour {

	public float scaleSpeed;
	public float endScale = 1.0f;
	public bool startOnAwake = true;

	public EffectMode effectMode;
	internal Action endEvent;

	private Vector3 startScale;
	bool bonged;
	float targetScale;

	void Awake ()
	{
		startScale = transform.localScale;
	}

	void OnEnable()
	{
		if(startOnAwake)
		{
			StartScaleing();
		}
	}

	public void StartScaleing()
	{
		transform.localScale = startScale;
		bonged = false;
		targetScale = endScale;
		// If the start x already equals endScale, neither coroutine starts and endEvent is not
		// raised.
		if(startScale.x < endScale)
		{
			StartCoroutine(ScaleUp());
		}
		if(startScale.x > endScale)
		{
			StartCoroutine(ScaleDown());
		}
	}

	IEnumerator ScaleUp()
	{
		Vector3 scale = transform.localScale;
		while(scale.x < targetScale)
		{
			transform.localScale = new Vector3(scale.x = scale.x + (scaleSpeed * Time.deltaTime), scale.y = scale.y + (scaleSpeed * Time.deltaTime));
			yield return null;
		}
		// The last frame can overshoot, so the scale is snapped to the target.
		transform.localScale = new Vector3(targetScale, targetScale);

		if(effectMode == EffectMode.PINGPONG || effectMode == EffectMode.LOOP)
		{
			if(!bonged)
			{
				if(effectMode == EffectMode.PINGPONG)
				{
					bonged = true;
				}
				// Swaps the target between the start and end scale for the reverse pass; with
				// start 0.5 and end 1 the way back ends at 0.5.
				if(targetScale == startScale.x)
				{
					targetScale = endScale;
				}
				else if(targetScale == endScale)
				{
					targetScale = startScale.x;
				}
				StartCoroutine(ScaleDown());
				yield break;
			}
		}

		ScaleingEnd();
	}

	IEnumerator ScaleDown()
	{
		Vector3 scale = transform.localScale;
		while(scale.x > targetScale)
		{
			transform.localScale = new Vector3(scale.x = scale.x - (scaleSpeed * Time.deltaTime), scale.y = scale.y - (scaleSpeed * Time.deltaTime));
			yield return null;
		}
		transform.localScale = new Vector3(targetScale, targetScale);

		if(effectMode == EffectMode.PINGPONG || effectMode == EffectMode.LOOP)
		{
			if(!bonged)
			{
				if(effectMode == EffectMode.PINGPONG)
				{
					bonged = true;
				}
				if(targetScale == startScale.x)
				{
					targetScale = endScale;
				}
				else if(targetScale == endScale)
				{
					targetScale = startScale.x;
				}

				StartCoroutine(ScaleUp());
				yield break;
			}
		}

		ScaleingEnd();
	}

	private void ScaleingEnd()
	{
		transform.localScale = new Vector3(targetScale, targetScale);
		if(endEvent != null)
		{
			endEvent();
		}
	}
}
