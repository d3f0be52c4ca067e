/*
 * Each frame, it unlocks the capsule's doors while the body is slower than lockVelocity and the
 * legs are out, and locks them otherwise. With destroyAfterEject set, the first CharacterEject
 * message removes the listener and this component.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleBehaviour))]
public class VehicleDoorLockBehaviour : MonoBehaviour{
	Rigidbody _rb;
	CapsuleBehaviour capsule;
	
	public float lockVelocity = 4f;
	public bool destroyAfterEject = true;

	void Awake(){
		_rb = GetComponent<Rigidbody>();
		capsule = GetComponent<CapsuleBehaviour>();

		if(destroyAfterEject){
			MessageSystem.AddListener<GameObject>("CharacterEject", OnEject);
		}

	}
	void Update(){

		if(_rb.velocity.magnitude < lockVelocity && capsule.legsOut){
			capsule.UnlockDoors();
		}else{
			capsule.LockDoors();
		}
	}

	void OnEject(GameObject gameobject){
		if(destroyAfterEject){
			MessageSystem.RemoveListener<GameObject>("CharacterEject", OnEject);
			Destroy(this);
		}
	}
}
