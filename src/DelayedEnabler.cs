/*
 * Activates a target object a set number of seconds after this component is enabled. InstantEnable
 * skips the wait, and disabling this component cancels any activation still pending.
 */
using UnityEngine;
using System.Collections;

public class DelayedEnabler : MonoBehaviour {
	public GameObject enableTarget;
	public float enableDelay;
	Coroutine coroutine;

	void OnEnable(){
		coroutine = StartCoroutine(Enable());
	}

	void OnDisable(){
		// StopCoroutine stops the pending wait, so a quick disable before enableDelay has passed
		// leaves the target inactive.
		StopCoroutine(coroutine);
	}

	public void InstantEnable(){
		if(enableTarget != null){
			enableTarget.SetActive(true);
		}
	}

	IEnumerator Enable(){
		yield return new WaitForSeconds(enableDelay);
		if(enableTarget != null){
			enableTarget.SetActive(true);
		}
	}
}
