/*
 * Climber that latches onto Ground-layer colliders tagged Asteroid and walks along them. A
 * collision stores the contact and collider, and Update latches when allowed, making the body
 * kinematic and broadcasting ExitGravityKeep. FixedUpdate then moves the body along the surface
 * found by a downward ray against that collider. If rays miss longer than findGroundDelay, Delatch
 * restores physics, broadcasts EnterGravityKeep and blocks latching for allowLatchDelay.
 */
using UnityEngine;

public class ClimberMotor2 : MonoBehaviour {

	public float ControlAxis{
		get{ return controlAxis; }
		set{
			// Only the sign is kept, so 0.3 becomes 1. Setting 0 through this property leaves the
			// previous direction.
			if( value > 0f ){
				controlAxis = 1f;
			}
			if( value < 0f ){
				controlAxis = -1f;
			}
		}
	}

	public float controlAxis = 0f;
	
	internal bool allowLatch = true;

	public float speed = 0.5f;
	public float rotationSpeed = 1f;
	public float heightFromGround = 0.5f;

	float usedSpeed = 0f;
	float allowLatchTimer = 0f;

	public float allowLatchDelay = 1f;
	
	Vector3 position = Vector3.zero;
	Vector3 groundTangent = Vector3.zero;

	RaycastHit rayHit = new RaycastHit();
	ContactPoint cPoint = new ContactPoint();
	Vector3 direction = Vector3.zero;
	
	bool isLatched = false;

	Collider latchedCollider;
	
	bool initialRot = false;
	Vector3 initialNormal = Vector3.zero;
	
	bool findGound = false;
	float findGroundDelay = 0.5f;
	float findGroundTimer = 0f;

	int groundLayer;

	void Start(){
		groundLayer = LayerMask.NameToLayer("Ground");
		// Uses the same broadcast as Delatch, since the climber starts unlatched.
		MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, false, true);
	}

	void Update () {
		if( !allowLatch ){
			// This is the cooldown after a delatch. With a delay of 1, latching resumes on the
			// first frame past one second.
			if( allowLatchTimer > allowLatchDelay )
			{
				allowLatchTimer = 0f;
				allowLatch = true;
			}
			allowLatchTimer += Time.deltaTime;
		}
		// Latch only succeeds after OnCollisionEnter has set latchedCollider.
		if( !isLatched && allowLatch )
		{
			Latch();
		}
		if( findGound )
		{
			// findGound stays set only while rays keep missing, because a hit in DoRaycast clears
			// it and resets the timer.
			if( findGroundTimer > findGroundDelay )
			{
				findGroundTimer = 0f;
				Delatch();
				findGound = false;
			}
			findGroundTimer += Time.deltaTime;
		}
	}
	
	void FixedUpdate(){
		if( isLatched )
		{
			direction = Vector3.zero;
			// With no input, no ray is cast, and only the height correction and rotation run on
			// the last hit or contact.
			if( controlAxis != 0f )
			{
				UpdateMovement();
				DoRaycast();
				UpdateDirection();
			}

			UpdateHeight();
			DoMovement();
			UpdateRotation();
		}
	}
	
	void UpdateMovement(){
		// usedSpeed starts at 0, so the first probe sits at the current position until DoRaycast
		// sets a speed.
		position = GetComponent<Rigidbody>().position + transform.right*controlAxis*usedSpeed*Time.deltaTime;
	}
	
	void DoRaycast(){
		float distance = 2f;
		Ray newRay = new Ray( position , -GetComponent<Rigidbody>().transform.up );
		RaycastHit hit;
		// The ray tests only the latched collider, 2 units down from the probe, so other ground is
		// ignored.
		if( latchedCollider.Raycast( newRay , out hit , distance) ){
			rayHit = hit;
			groundTangent.x = rayHit.normal.y;
			groundTangent.y = -rayHit.normal.x;
			findGound = false;
			findGroundTimer = 0f;
			usedSpeed = speed;
			initialRot = false;
			// A hit drops the collision contact and initial normal, so later height and rotation
			// follow the ray.
			cPoint = new ContactPoint();
		}
		else
		{
			findGound = true;
			// Past an edge the body slows to 0.2, while UpdateRotation tips its up axis toward the
			// tangent to round the corner.
			usedSpeed = 0.2f;
		}
	}
	
	void UpdateDirection(){
		direction = groundTangent * controlAxis;
	}
	
	void UpdateHeight(){
		if( latchedCollider != null )
		{
			// Before any ray hit, the collision contact drives the height correction. For example,
			// with height 0.5, an upward normal and the body 0.8 above the point, dif is 0.3
			// downward.
			if( cPoint.otherCollider != null )
			{
				//gets the difference between current position and collider's contact point
				Vector3 posdif = transform.position - cPoint.point;
				
				//gets the difference between the desired position and collider's contact point
				Vector3 dposdif = cPoint.point + cPoint.normal * heightFromGround - cPoint.point;
				
				//difference between the two
				Vector3 dif = dposdif - posdif;
				direction += dif;
			}
			else
			{
				// Measures from the probe position rather than the body, so the height target
				// follows the step being taken.
				Vector3 posdif = position - rayHit.point;
				Vector3 dposdif = rayHit.point + rayHit.normal * heightFromGround - rayHit.point;
				
				Vector3 dif = dposdif - posdif;
				direction += dif;
			}
		}
	}
	
	void DoMovement(){
		// direction adds the tangent step and the height error and is scaled by usedSpeed, so at
		// usedSpeed 0 the body stays put.
		GetComponent<Rigidbody>().MovePosition( transform.position + direction*usedSpeed*Time.deltaTime );
	}
	
	void UpdateRotation(){
		Quaternion targetRot = Quaternion.identity;
		if( !initialRot ){
			if( !findGound )
			{
				targetRot = Quaternion.FromToRotation( transform.up , rayHit.normal ) * transform.rotation; //rayhit
			}
			else
			{
				targetRot = Quaternion.FromToRotation( transform.up , controlAxis * groundTangent ) * transform.rotation; //in the air
			}
		} else {
			targetRot = Quaternion.FromToRotation( transform.up , initialNormal ) * transform.rotation; //collider's normal
		}
		// The lerp factor of rotationSpeed times deltaTime covers part of the gap each step, so 1
		// × 0.02 turns 2% of the way.
		GetComponent<Rigidbody>().MoveRotation( Quaternion.Lerp( transform.rotation , targetRot , rotationSpeed*Time.deltaTime ) );
	}
	
	void OnCollisionEnter(Collision collision){

		if( !isLatched )
		{
			// Reset so a collision without a matching contact leaves otherCollider null.
			cPoint = new ContactPoint();
			//finds collider's contact point on ground
			foreach( ContactPoint contact in collision )
			{
				// Only the first contact on the Ground layer tagged Asteroid is taken, and only
				// while unlatched.
				if( contact.otherCollider.transform.gameObject.layer == groundLayer && contact.otherCollider.gameObject.tag == "Asteroid" )
				{
					cPoint = contact;
					latchedCollider = cPoint.otherCollider;
					initialNormal = cPoint.normal; //stores the collider's normal for the update to consider
					initialRot = true; //turns on initial rot
					return;
				}
			}
		}
	}
	
	void Latch(){
		if( latchedCollider != null )
		{
			isLatched = true;
			// Velocity is cleared before the body goes kinematic, so it stops where it latched.
			GetComponent<Rigidbody>().velocity = Vector3.zero;
			GetComponent<Rigidbody>().isKinematic = true;
			MessageSystem.Broadcast<GameObject>("ExitGravityKeep", gameObject);
		}
	}
	
	void Delatch(){
		GetComponent<Rigidbody>().isKinematic = false;
		latchedCollider = null;
		isLatched = false;
		// Blocks an immediate re-latch until Update restores allowLatch, and a fresh collision
		// must set latchedCollider again.
		allowLatch = false;
		MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gameObject, true, false, true);
	}
}
