/*
 * Raises OnTriggerExitEvent for leaving colliders that are not triggers themselves, when
 * subscribed.
 */
using UnityEngine;
using System;

public class TriggerSensorExit : MonoBehaviour {
	
	public event Action<Collider>  OnTriggerExitEvent;
	
	void OnTriggerExit(Collider col)
	{
		if (!col.isTrigger && OnTriggerExitEvent!=null) {
			OnTriggerExitEvent(col);
		}
	}
}
