/*
 * Tracks the objects touching this collider through collision enter and exit, storing each one
 * once; isGrounded stays true while any remain. For example, touching a road and a ramp and then
 * leaving the ramp keeps it grounded.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class WheelSensor : MonoBehaviour{
	
	private List<GameObject> surfaces = new List<GameObject>(5);


	public bool isGrounded{
		get { 
			if(surfaces.Count == 0){
				return false;
			}
			
			return true;
		}
	}


	private void OnCollisionEnter(Collision collision){
		//No double entry
		if(!surfaces.Contains(collision.gameObject)){
			surfaces.Add(collision.gameObject);
		}
	
	}
	
	
	private void OnCollisionExit(Collision collision){
		if(surfaces.Contains(collision.gameObject)){
			surfaces.Remove(collision.gameObject);
		}
	}
}
