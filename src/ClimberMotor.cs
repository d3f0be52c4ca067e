/*
 * Keeps a rigidbody attached to layer 12 ground and slides it along. Each physics step it advances
 * along the last ground tangent and casts a ray down from heightFromGround above the new point. It
 * then places the body heightFromGround off the hit along the normal and turns its up axis to that
 * normal.
 */
using UnityEngine;

public class ClimberMotor : MonoBehaviour {

	public float speed = 0.5f;
	public float heightFromGround = 0.5f;
	
	Vector3 position = Vector3.zero;
	Vector3 groundTangent = Vector3.zero;
	
	RaycastHit rayHit = new RaycastHit();

	void Start () {
		position = GetComponent<Rigidbody>().position;
		DoRaycast();
		UpdatePosition();
	}
	
	void Update () {
	
	}
	
	void FixedUpdate(){				
		UpdateMovement();
		DoRaycast();
		UpdatePosition();
	}
	
	void UpdateMovement(){
		position = GetComponent<Rigidbody>().position + groundTangent*speed*Time.deltaTime;
	}
	
	void DoRaycast(){
		float distance = 10f;
		int mask = 1 << 12;
		Vector3 rayPos = position + GetComponent<Rigidbody>().transform.up*heightFromGround;
		Vector3 rayDirection = -GetComponent<Rigidbody>().transform.up;
		RaycastHit hit;
		// On a miss, the previous hit and tangent are reused.
		if( Physics.Raycast( rayPos , rayDirection , out hit , distance , mask ) ){
			rayHit = hit;
			// The tangent is the normal turned -90 degrees about z, so a normal of (0, 1) gives
			// (1, 0) and flat ground moves right.
			groundTangent.x = rayHit.normal.y;
			groundTangent.y = -rayHit.normal.x;
		}
	}
	
	void UpdatePosition(){
		GetComponent<Rigidbody>().MovePosition( rayHit.point + rayHit.normal*heightFromGround );
		GetComponent<Rigidbody>().MoveRotation( Quaternion.LookRotation( GetComponent<Rigidbody>().transform.forward , rayHit.normal ) );
	}
	
}
