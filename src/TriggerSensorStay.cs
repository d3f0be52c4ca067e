/*
 * Raises OnTriggerStayEvent for staying colliders that are not triggers themselves, when
 * subscribed.
 */
using UnityEngine;
using System;

public class TriggerSensorStay : MonoBehaviour {
	
	public event Action<Collider>  OnTriggerStayEvent;
	
	void OnTriggerStay(Collider col)
	{
		if (!col.isTrigger && OnTriggerStayEvent!=null) {
			OnTriggerStayEvent(col);
		}
	}
}
