/*
 * Drives a physics character along curved ground, with acceleration up slopes, braking,
 * variable-height jumps and air control. Ground contact comes from trigger callbacks, and
 * OnCollisionStay derives the slope and walking tangent from contact normals. FixedUpdate computes
 * the forces and applies them, then clears onGround, so contact must be reported again every
 * physics step. A 0.3-second grace period keeps OnGround true briefly after leaving the ground.
 */
using UnityEngine;

public class CharacterMotor : MonoBehaviour {
	public float maxSpeed = 1f;
	public float maxSlope = 0.5f;
	public float acceleration = 1f;
	public float decceleration = 1f;
	private Vector3 groundTangent = Vector3.zero;
	private Vector3 walkingForce = Vector3.zero;
	private Vector3 aerialForce = Vector3.zero;
	public float controlAxis;
	public float aerialSpeed;
	private bool easedOnGround;
	private bool onGround = false;
	
	private float offGroundTimer = 0f;
	
	//Jump timer
	public float jumpExtendDuration = 0.5f;
	public float initialJumpSpeed = 1f;
	public float extendJumpSpeed = 0.05f;
	public bool controlJump;
	private bool extendJump = false;
	private float jumpExtendTimer = 0f;
	private float deltaJumpSpeed = 0f;
	
	
	private float groundSlope = 0f;

	private Vector3 relativeVelocity = Vector3.zero;
	
	private float levelAngularSpeed;		// The Angular speed of the level we're on
	private Vector3 levelCenter = Vector3.zero;	// The center of the level we're on
	
	private bool samePhysicsCycle = false;

	private float direction = 1;

	
	public float ControlAxis{
		get{ return controlAxis;}
		// direction keeps the sign of the last non-zero input, so it does not reset to zero when
		// input stops.
		set{controlAxis = Mathf.Clamp(value,-1f,1f);
			if(controlAxis > 0){ direction = 1;}
			if(controlAxis < 0){ direction = -1;}}
	}
	
	public bool OnGround{
		get{	return easedOnGround;}
	}
	
	public float GroundSlope{
		get{ return groundSlope;}
	}
	
	//CAREFUL ABOUT USING THIS METHOD!!!!
	//Will only set the slope to the control, Moving in the air will make this unusable
	public float RelativeSlope{
		// Flips the slope sign so that a positive value means uphill in the direction of input.
		get{
			if(controlAxis > 0)
				return groundSlope;
			else if(controlAxis < 0)
				return -groundSlope;
			else
				return 0;		}
	}
	
	public Vector3 RelativeVelocity{
		get{ return relativeVelocity;}
	}
	
	public float Direction{
		get{ return direction;}
	}
	
	void FixedUpdate(){
		UpdateRelativeVelocity();
		UpdateWalking();
		UpdateJumping();
		UpdateAerial();
		
		ApplyWalking();
		ApplyJumping();
		ApplyAerial();
		
		onGround = false;
		samePhysicsCycle = false;
		if(GetComponent<Rigidbody>().IsSleeping()){
			GetComponent<Rigidbody>().WakeUp();
		}
	}
	
	//UpdateRelativeVelocity
	//Effects: Updates the Character's velocity in relation to itself
	private void UpdateRelativeVelocity(){
		// Velocity is projected on the character's own axes. On a level spinning at
		// levelAngularSpeed degrees/s, the tangential speed is removed. For example, 90°/s at
		// radius 2 gives relX of about -3.14, so Vx rises by 3.14.
		float Vx = Vector3.Dot(transform.right, GetComponent<Rigidbody>().velocity);
		float Vy = Vector3.Dot(transform.up, GetComponent<Rigidbody>().velocity);
		if(levelAngularSpeed > 0){
			float radius = (transform.position - levelCenter).magnitude;
			float relX = -((Mathf.Deg2Rad * levelAngularSpeed) * radius);
			Vx = Vx - relX;
		}
		relativeVelocity = new Vector3(Vx,Vy,0);
	}
	
	private void UpdateWalking(){
		if(onGround){
			// A dead zone of ±0.01 treats small input as none.
			if(controlAxis > 0.01){
				walkingForce = groundTangent * acceleration * Time.fixedDeltaTime;
			}else if(controlAxis < -0.01){
				walkingForce = -groundTangent * acceleration * Time.fixedDeltaTime;
			}else{
				if(relativeVelocity.x > 0.01){
				// This force is in local space and is later applied with AddRelativeForce.
				walkingForce = new Vector3(-decceleration * Time.fixedDeltaTime,0,0);
				}
				else if(relativeVelocity.x < -0.01){
					walkingForce = new Vector3(decceleration * Time.fixedDeltaTime,0,0);
				}
				if(walkingForce.x < 0.01 && walkingForce.x > -0.01){
					walkingForce.x = 0;	
				}
			}
		}
	}

	
	private void UpdateJumping(){
		//Update if not on ground
		if(!onGround){
			// offGroundTimer, set to 0.3 by OnCollisionStay, lets a jump start shortly after
			// leaving the ground.
			if(offGroundTimer > 0){
				offGroundTimer -= Time.fixedDeltaTime;
			}else{
				easedOnGround = false;
			}
		}
		
		if(controlJump){
			if(extendJump){
				if(jumpExtendTimer < jumpExtendDuration){
					jumpExtendTimer += Time.fixedDeltaTime;
					// ApplyJumping zeroes this every step, so each held step adds extendJumpSpeed.
					// With 0.5 s and 0.02 steps, that is 25 × 0.05 = 1.25 extra.
					deltaJumpSpeed += extendJumpSpeed;
				}else{
					extendJump = false;
					jumpExtendTimer = 0;
				}
			}else if(easedOnGround){
				// Subtracting the current vertical speed makes the result exactly
				// initialJumpSpeed. For example, 1 with Vy -0.4 adds 1.4.
				deltaJumpSpeed = initialJumpSpeed;
				deltaJumpSpeed -= relativeVelocity.y;
				extendJump = true;
				easedOnGround = false;
				offGroundTimer = 0;
			}
		}else{
			extendJump = false;
			jumpExtendTimer = 0;
		}
	}
	private void UpdateAerial(){
		if(!onGround){
			if(controlAxis > 0){
				aerialForce = new Vector3(aerialSpeed,0,0);
			}else if(controlAxis < 0){
				aerialForce = new Vector3(-aerialSpeed,0,0);
			}
		}
	}	
	
	private void ApplyWalking(){
		//Execute movement if aplicable
		if(controlAxis > 0.01){
			
			// Speed is capped, but pushing against the current motion is always allowed.
			if(relativeVelocity.x < 0 || relativeVelocity.magnitude < maxSpeed){
			// Walking force is refused on slopes steeper than maxSlope in the direction of input.
			if(groundSlope < maxSlope){
			GetComponent<Rigidbody>().AddForce(walkingForce,ForceMode.VelocityChange);
			}
			}
		}else if(controlAxis < -0.01){
			if(relativeVelocity.x > 0 || relativeVelocity.magnitude < maxSpeed){
			if(groundSlope > -maxSlope){
			GetComponent<Rigidbody>().AddForce(walkingForce,ForceMode.VelocityChange);
			}
			}
		}else if(onGround){
			if(relativeVelocity.x > 0.01 || relativeVelocity.x < -0.01){
			if(groundSlope < maxSlope && groundSlope > -maxSlope){
			GetComponent<Rigidbody>().AddRelativeForce(walkingForce,ForceMode.VelocityChange);
			}
			}
		}
		walkingForce = Vector3.zero;
	}

	private void ApplyJumping(){
		if(deltaJumpSpeed > 0){
			GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0,deltaJumpSpeed,0),ForceMode.VelocityChange);
		}		
		deltaJumpSpeed = 0;
	}
	
	private void ApplyAerial(){
		if(controlAxis < 0){
			if(relativeVelocity.x > -maxSpeed){
		 	// Impulse mode makes the air push depend on mass, unlike walking and jumping.
		 	GetComponent<Rigidbody>().AddRelativeForce(aerialForce,ForceMode.Impulse);
			}
		}else if(controlAxis > 0){
			if(relativeVelocity.x < maxSpeed){
		 	GetComponent<Rigidbody>().AddRelativeForce(aerialForce,ForceMode.Impulse);
			}
		}
		aerialForce = Vector3.zero;
	}
	
	
	private void OnDisable(){
		onGround = false;
	}
	
	private void OnEnable(){
		
	}
	
	private void OnCollisionStay(Collision collision){
		//If it is on ground
		if(onGround){			
			if(!extendJump){
				easedOnGround = true;
				offGroundTimer = 0.3f;
			}
			
			//slope zeroing
			if(!samePhysicsCycle){
				// Starts from the weakest slope for the input direction, so the loop below keeps
				// the steepest contact. That reset happens once per physics step.
				groundSlope = controlAxis == 0 ? 0 : -Mathf.Sign(controlAxis);
				samePhysicsCycle = true;
			}
			Vector3 tangent = Vector3.zero;
			
			//Check collisions of its bounds
			if(controlAxis < 0 || controlAxis > 0){
				for(int i = 0; i < collision.contacts.Length; i++){
					//Get the angle, 1 = 90 degrees, 0.707 = 45 0 = 0 -1 = -90
					float amount = Vector3.Dot(transform.up,collision.contacts[i].normal);
					// Only contacts whose normals face at least sideways relative to up are used
					// as ground.
					if(amount >= 0){	
						tangent = collision.contacts[i].normal;
						//find perpendicular vector
						Vector3 temp = tangent;
						// Rotates the normal -90° in the x/y plane. For example, a flat normal
						// (0,1) gives tangent (1,0), whose dot with up, 0, marks flat ground.
						temp.x = tangent.y;
						temp.y = -tangent.x;
						tangent = temp;
						amount = Vector3.Dot(transform.up,tangent);
						if(controlAxis > 0){//on right side of bounds
							if(amount > groundSlope){ //on slope check
								groundSlope = amount; //set to greatest slope
								groundTangent = tangent; //save slope for later movement
							}
						}else if(controlAxis < 0){ //on left side of bounds, initial ground slope is normal
							if(amount < groundSlope){
								groundSlope = amount; //set to greatest slope
								groundTangent = tangent; //save slope for later movement
							}
						}
						}
				}
			}
		}
	}
		
	/// <summary>
	/// Any trigger exit clears contact until OnTriggerStay reports a solid collider again.
	/// </summary>
	private void OnTriggerExit(){
		onGround = false;
	}
	
	private void OnTriggerStay(Collider col){
		if(!col.isTrigger){
			onGround = true;
		}
	}
}
