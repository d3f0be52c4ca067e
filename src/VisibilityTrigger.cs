/*
 * Invokes the assigned OnVisible or OnInvisible callback when this renderer becomes visible or
 * invisible to any camera.
 */
using UnityEngine;
using System;

public class VisibilityTrigger : MonoBehaviour{
	
	public Action OnVisible;
	
	public Action OnInvisible;
	
	void OnBecameVisible()
	{
		if(OnVisible != null)
			OnVisible.Invoke();
	}
	
	void OnBecameInvisible()
	{
		if(OnInvisible != null)
			OnInvisible.Invoke();
	}
}
