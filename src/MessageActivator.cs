/*
 * Shows or hides this object, or its children, when two configurable messages are broadcast.
 * Activation can wait delay seconds, and with useActivateAll the children are enabled one per
 * frame; deactivation happens at once.
 */
using UnityEngine;
using System.Collections;

public class MessageActivator : MonoBehaviour
{
	public bool useDelay = false;
	public bool useActivateAll = false;

	public string activateString = string.Empty;
	public string deactivateString = string.Empty;

	public float delay = 1;

	void Awake ()
	{
		// Registration happens in Awake, so both strings must already be set in the inspector when
		// the object wakes.
		MessageSystem.AddListener(activateString, ActivateObject);
		MessageSystem.AddListener(deactivateString, DeactivateObject);
	}

	void Start ()
	{
	
	}


	void ActivateObject()
	{
		if(!useDelay)
		{
			if(useActivateAll)
			{
				StartCoroutine("ActivateChildren");
			}
			else
			{
				gameObject.SetActive(true);
			}
		}
		else
		{
			Invoke("ActivateThis", delay);
		}
	}

	void DeactivateObject()
	{
		if(!useActivateAll)
		{
			gameObject.SetActive(false);
		}
		else
		{
			foreach(Transform child in gameObject.transform)
				child.gameObject.SetActive(false);
		}
	}

	void ActivateThis()
	{
		if(useActivateAll)
		{
			StartCoroutine("ActivateChildren");
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

	IEnumerator ActivateChildren()
	{
		foreach(Transform child in gameObject.transform)
		{
			child.gameObject.SetActive(true);
			// Yielding null after each child spreads activation over frames, one child per frame.
			yield return null;
		}
	}
}
