/*
 * Fades a set of tk2d sprites down to a target alpha and back to full, with a set of objects
 * disabled while the fade is in effect. A four-value state lets Fade start only from the fully
 * unfaded state. UnFade acts only while fading or faded: it stops the fade coroutine and raises
 * alpha from wherever it stands.
 */
using UnityEngine;
using System.Collections;

public class ObjectFader : MonoBehaviour 
{
	private enum State
	{
		FADING,
		UNFADING,
		FADED,
		UNFADED
	}

	private State state = State.UNFADED;

	public float fadeOutSpeed;
	public float fadeInSpeed;
	public float fadeTarget;

	public float fadeDelay;

	public tk2dSprite[] fadeSprites;
	public GameObject[] disableObjects;

	private Coroutine coroutine;

	public bool isNotActive
	{
		get{ return state == State.UNFADED || state == State.UNFADING; }
	}

	public void Fade()
	{
		if(state == State.UNFADED)
		{
			foreach(GameObject go in disableObjects)
			{
				go.SetActive(false);
			}
			state = State.FADING;
			coroutine = StartCoroutine(Fader());
		}
	}

	public void UnFade()
	{
		if(state == State.FADED || state == State.FADING)
		{
			state = State.UNFADING;
			StopCoroutine(coroutine);
			StartCoroutine(UnFader());
		}
	}

	private IEnumerator Fader()
	{
		yield return new WaitForSeconds(fadeDelay);

		bool fadeOn = true;
		while(fadeOn)
		{
			// The loop ends only in a frame where every sprite has dropped below the target; with
			// fadeOutSpeed 2 and a 0.02 s frame each sprite loses 0.04 alpha per frame.
			bool allDone = true;
			foreach(tk2dSprite sprite in fadeSprites)
			{
				Color color = sprite.color;
				color.a -= fadeOutSpeed * Time.deltaTime;
				if(color.a < fadeTarget)
				{
					color.a = fadeTarget;
				}
				else
				{
					allDone = false;
				}
				sprite.color = color;
			}
			
			if(allDone)
			{
				fadeOn = false;
			}
			else
			{
				yield return null;
			}
	
		}

		state = State.FADED;
	}

	private IEnumerator UnFader()
	{
		bool fadeOn = true;
		while(fadeOn)
		{
			bool allDone = true;
			foreach(tk2dSprite sprite in fadeSprites)
			{
				Color color = sprite.color;
				color.a += fadeInSpeed * Time.deltaTime;
				if(color.a > 1.0f)
				{
					color.a = 1.0f;
				}
				else
				{
					allDone = false;
				}
				sprite.color = color;
			}

			if(allDone)
			{
				fadeOn = false;
			}
			else
			{
				yield return null;
			}
		}

		// The objects come back only after all sprites reach full alpha.
		foreach(GameObject go in disableObjects)
		{
			go.SetActive(true);
		}

		state = State.UNFADED;
	}
}
