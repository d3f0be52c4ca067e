/*
 * Forwards this object's trigger enter, stay and exit callbacks to subscribers, skipping any
 * collider that is itself a trigger.
 */
using UnityEngine;
using System;

public class TriggerSensor : MonoBehaviour {
	
	public event Action<Collider>  OnTriggerEnterEvent;
	public event Action<Collider>  OnTriggerStayEvent;
	public event Action<Collider>  OnTriggerExitEvent;
	
	void OnTriggerEnter(Collider col)
	{
		// Nothing is raised when there are no subscribers.
		if (!col.isTrigger && OnTriggerEnterEvent!=null) {
			OnTriggerEnterEvent(col);
		}
	}
	
	void OnTriggerStay(Collider col)
	{
		if (!col.isTrigger && OnTriggerStayEvent!=null) {
			OnTriggerStayEvent(col);
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		if (!col.isTrigger && OnTriggerExitEvent!=null) {
			OnTriggerExitEvent(col);
		}
	}
}
