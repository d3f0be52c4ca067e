/*
 * Empty component: Start, Update and ReverseDrive have no body.
 */
using UnityEngine;

public class VanBehaviour : MonoBehaviour{
	void Start(){
	}
	void Update(){
	}
	void ReverseDrive(){
	}
}
