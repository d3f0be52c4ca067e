/*
 * Announces itself with AddGravityHandle on enable and RemoveGravityHandle on disable, then clears
 * its manager and strongest point. Offers distances to strongestGravityPoint, returning 0 when
 * none is set.
 */
using UnityEngine;


public class GravityHandle : MonoBehaviour{

	public bool pulled = true;
	public bool rotated = false;
	public bool constantOutsideGravity = false;
	public bool constantInsideGravity = false;

	[HideInInspector]
	public GravityManager gravityManager;

	[HideInInspector]
	public GravityPoint strongestGravityPoint = null;

	void OnEnable() {
		MessageSystem.Broadcast<GravityHandle>("AddGravityHandle", this);
	}

	//reset gravityManager and gravity point pointers
	void OnDisable() {
		MessageSystem.Broadcast<GravityHandle>("RemoveGravityHandle", this);
		gravityManager = null;
		strongestGravityPoint = null;
	}

	void Awake(){
	}

	void Update(){
	}

	public float DistanceToGravityPoint(){
		if(strongestGravityPoint != null){
			return (transform.position - strongestGravityPoint.transform.position).magnitude;
		}
		return 0f;
	}
	public float SqrDistanceToGravityPoint(){
		if(strongestGravityPoint != null){
			Vector3 difference = transform.position - strongestGravityPoint.transform.position;
			// Only x and y count and z is ignored: a difference of (3, 4, 10) gives 25.
			return ((difference.x * difference.x) + (difference.y * difference.y));
		}
		return 0f;
	}
}
