/*
 * Raises OnTriggerEnterEvent for entering colliders that are not triggers themselves, when
 * subscribed.
 */
using UnityEngine;
using System;

public class TriggerSensorEnter : MonoBehaviour {
	
	public event Action<Collider>  OnTriggerEnterEvent;
	
	void OnTriggerEnter(Collider col)
	{
		if (!col.isTrigger && OnTriggerEnterEvent!=null) {
			OnTriggerEnterEvent(col);
		}
	}	
}
