using UnityEngine;

/// <summary>
/// Handles 2D character motion along a slope.  Character is defines as height of 1, width of 1 and feet radius of 0.5.
/// Will work at any scale.  Jump uses world up (not ground normal.
/// Movement does not use forces, managed direct velocity access instead.  It's easier
/// to tweek and more predictable than force.
/// </summary>
public class Phys2DCharacterMotor : MonoBehaviour
{
	//Control units.  Normalized to be applied to any size character.
	const float	bodyUnitHeight = 0.85f;	//Height of collider's central body
	const float bodyUnitRadius = 0.5f;	//Center of body collider radius
	const float feetUnitRadius = 0.4f;	//Radius of the bottom rounded section of body collider
	
	const float	groundCheckUnitRadius = 0.425f;		//Used to normalize distance of ground check collider

	const float groundCheckZDepth = 10;	//Z Depth of ground check raycst/collider
	
	public float	controlAxis;						//Normalised directional control of character
	public bool		controlJump;						//Is jump button currently down?
	public LayerMask groundLayer;						//Layer mask for ground collider

	public bool 	drawRaycasts	= false;				//Debug
	public Vector2 	colliderSize;							//X and Y size of collider.

	public Vector2 	colliderOffset;							//Normalized offset of collider
	
	Rigidbody2D		rigidBody2D;						//Cache to RigidBody2D Component
	bool			hasJumped;							//Internal memory of if we have jumped.  Jumps can only start on grounding

	bool			extendJump;							//Jump extend variable
	float			jumpExtendTimer;					//Time of jumpExtend process so it doesn't last forever	
	
	bool			onGround;							//Are we on the ground.
	float 			groundSlope;						//Slope of ground.
	
	public float	maxTravelSlope			= 1;        //Greatest hill inclination one can control the character up.  In dot product value.(0 = flat 1 = up -1 = down)	
	public float	minSlippingSlope		= 1;   		//Minimum slope to experience a slipping effect.  Set to very high number to remove effect entirely.
	public float	maxSpeed				= 3;   		//Maximum controllable speed in a single direction.  Character will re-accelerate to max speed or decelerate to it as needed.
	public float	acceleration			= 20;  		//Force of acceleration when walking
	public float	deceleration			= 20;  		//Force of deceleration
	public float	initialJumpSpeed		= 4;   		//Ground velocity of a jump's apex
	public float	extendJumpSpeed			= 0.1f;		//Additional velocity applied while holding jump button and extendJumpDuration is not over.
	public float	jumpExtendDuration 		= 0.5f;		//Additional jump time the player can have by holding down jump
	public float	airControlAmount 		= 0.5f;		//Multiplier for control amount in non-buoyant situations.

	float 			direction 		= 1;			//intened direction of controlAxis.
	Vector2			relativeVelocity= Vector2.zero;	//Velocity in local space
	
	float 			groundCheckRadius	= 0.25f;	//Collider radius
	float 			groundCheckDistance	= 1f;		//Raycast distance
	
	Vector2			groundTangent	= Vector2.zero;	//current tangent of the ground.  Used for all calculations
	
	//Property accessor for controlAxis - Will clamp to +- 1
	public float ControlAxis {
		get { return controlAxis; }
		set {
			// Direction only flips on a nonzero input, so zero keeps the last facing.
			controlAxis = Mathf.Clamp(value,-1,1);
			if ( controlAxis > 0 )
				direction = 1;
			else if (controlAxis < 0)
				direction = -1;
		}
	}

	//Read only property for direction
	public float Direction {
		get { return direction; }
	}

	//Read only property for onGround.  Can only be writtent internally
	public bool OnGround {
		get { return onGround; }
	}
	
	//The Slope of the ground relative to our direction.  I.E. Negative for down while walking left.
	public float RelativeSlope {
		get {
			if (controlAxis > 0)
				return (groundSlope);
			// Zero when there is no input, even on a slope.
			if (controlAxis < 0)
				return (-1 * groundSlope);
			return 0;
		}
	}

	public float GroundSlope {
		get { return groundSlope; }
	}

	//public velocity relative to the current ground.  Facing is to the right.
	public Vector2 RelativeVelocity {
		get { return relativeVelocity; }
	}

	/// <summary>
	/// Clears grounding so a re-enabled motor cannot jump before its next ground check.
	/// </summary>
	void OnDisable () {
		onGround = false;
	}
	
	void Awake () {
		//Calculate groundcheck normalized raycast distance and collider radius
		groundCheckRadius 	= colliderSize.x * groundCheckUnitRadius;
		// Worked example: with colliderSize.y = 1 and groundCheckRadius = 0.425, the distance is
		// 0.5 - 0.425 + 0.1 = 0.175.
		groundCheckDistance = (colliderSize.y / 2) - groundCheckRadius + (colliderSize.y * 0.1f);			//Buffer ensures proper ground colision check			
	}
	
	void Start () {
		//Cache to Rigidbody2D
		rigidBody2D	= gameObject.GetComponent<Rigidbody2D>();
	}
	
	//Main Physic Logic
	void FixedUpdate () {
		//Calculates velocity in local space
		UpdateRelativeVelocity();
		//Decides if we apply acceleration, transpherring, or deceleration
		UpdateMovement();
		//Jump logic
		UpdateJump();
		//Raycast for ground, calcutaed normal and slope of the ground
		GroundCheck();
	}
	
	void UpdateRelativeVelocity() {
		relativeVelocity.x = Vector3.Dot(transform.right, rigidBody2D.velocity);
		relativeVelocity.y = Vector3.Dot(transform.up, rigidBody2D.velocity);
	}
	//If pressing the control axis, apply (de/)acceleration to current ground tangent.
	//If axis not pressed, and we are on the ground, deccelerate to zero.
	void UpdateMovement()
	{
		Vector2	newVelocity		= rigidBody2D.velocity;
		float	accelTarget 	= 0;
		float	accelAmount 	= 0;
		float	appliedAccel 	= 0;
		bool 	applyStop 		= false;		
	
		// Inputs within ±0.1 count as released. In the air with no input, appliedAccel stays 0, so
		// horizontal speed is kept.
		if(controlAxis > 0.1f || controlAxis < -0.1f) {
			direction = Mathf.Sign(controlAxis);			
			accelTarget =  direction * maxSpeed;

			if (onGround)
				appliedAccel = acceleration * Time.deltaTime;
			else
				appliedAccel = acceleration * airControlAmount * Time.deltaTime;
		} else if (onGround) {
			appliedAccel = deceleration * Time.deltaTime;
			applyStop = true;
		}
		
		// Current speed along the ground tangent. The target and the clamp are measured on this
		// axis, not on world x.
		float oldVelocity = Vector2.Dot(groundTangent, newVelocity);
		accelAmount = accelTarget - oldVelocity;	
		// Limits the change to one frame's worth of acceleration, so speed approaches the target
		// without overshooting it.
		accelAmount = Mathf.Clamp(accelAmount, -appliedAccel, appliedAccel);

		if(applyStop) {
			// On slopes as steep as minSlippingSlope or steeper, the stop is skipped and the
			// character slides. With the default of 1, a dot product never exceeds 1, so every
			// slope brakes.
			if(groundSlope < minSlippingSlope && groundSlope > -minSlippingSlope) {
				rigidBody2D.velocity += (accelAmount * groundTangent);
			}
 		} else {
			// Acceleration is only added while under maxSpeed and below maxTravelSlope in that
			// direction. Deceleration toward the target is blocked once past -maxSpeed or
			// +maxSpeed.
			if ((((accelAmount > 0) 	&& (oldVelocity < maxSpeed)  && (groundSlope < maxTravelSlope) )
				|| ((accelAmount < 0 ) 	&& (oldVelocity > -maxSpeed) && (groundSlope > -maxTravelSlope)))) //Can't climb or descend certain angles
			rigidBody2D.velocity += (accelAmount * groundTangent);
		}
	}	
	
	//Update jump main
	void UpdateJump() {
		//Resest jump logic if jump button is not pressed
		if(!controlJump && onGround) {
			// Releasing jump while grounded re-arms it. Holding jump through a landing does not
			// jump again.
			hasJumped = false;
		}
		
		//While jump button is pressed
		if(controlJump) {
			//Begin jump if you haven't already and are grounded - applied in world up.  NOT GROUND NORMAl - FALLING UP HILLS!?
			if(onGround && !hasJumped) {
				float appliedJump = initialJumpSpeed;
				// A downward velocity is cancelled first, so the jump reaches the same
				// initialJumpSpeed even when landing into it.
				if (relativeVelocity.y < 0) //Neutralize falling
					appliedJump -= relativeVelocity.y;
				 
				rigidBody2D.velocity += new Vector2(transform.up.x,transform.up.y) * appliedJump;						
				hasJumped = true;
				extendJump = true;
			}
			
			//Extend jump.  Based on timerand duration
			if(extendJump) {
				// Adds extendJumpSpeed every fixed step until jumpExtendDuration has passed.
				// Letting go early ends the extension for the rest of that jump.
				if(jumpExtendTimer < jumpExtendDuration) {
					jumpExtendTimer += Time.deltaTime;
					rigidBody2D.velocity += new Vector2(transform.up.x,transform.up.y) * extendJumpSpeed;
				} else {
					extendJump = false;
					jumpExtendTimer = 0;
				}
			}
		} else { //If jump button isn't pressed.  Force extend jump to off and restart timer for any later jumps
			extendJump 		= false;
			jumpExtendTimer = 0;
		}
	}
	
	//Checks for grounding and calculates groundTangent and groundSlope if grounded.
	void GroundCheck() {
			//CircleCast for grounding
			RaycastHit2D hit = Physics2D.CircleCast(new Vector2(transform.position.x,transform.position.y) + colliderOffset, 
															groundCheckRadius, 
															-1 * transform.up, 
															groundCheckDistance, 
															groundLayer.value,
															-groundCheckZDepth,
															groundCheckZDepth);
				
			//Of something is there, use it's normal for movement/groundTangents
			if(hit.collider != null) {
				onGround = true;
				UpdateGroundTangent();
			//Nothing is there, no ground tangent or slope
			} else {
				onGround = false;
				// In the air, motion uses the body's own right vector and the slope counts as
				// flat.
				groundTangent = transform.right;
				groundSlope = 0;
			}
	}
	
	//Finds the current ground tangent using two raycasts and a direct normal from above
	//Forces the calculation of the ground raycast as well as the colliderSize raycast to find
	//the tangets from above
	void UpdateGroundTangent() {
		//Raycast straight down for normal calculatios
		RaycastHit2D groundCheckHitA = Physics2D.Raycast(new Vector2(transform.position.x,transform.position.y) + colliderOffset, 
		-1 * transform.up, 
		colliderSize.y, 
		groundLayer.value,
		-groundCheckZDepth,
		groundCheckZDepth);
		//Raycast in direction to find height drop tangent calc
		RaycastHit2D groundCheckHitB = Physics2D.Raycast(new Vector2(transform.position.x,transform.position.y) + colliderOffset + 
  														 new Vector2(transform.right.x,transform.right.y) * direction * colliderSize.x * 0.45f, 
		-1 * transform.up, 
		colliderSize.y, 
		groundLayer.value,
		-groundCheckZDepth,
		groundCheckZDepth);
		
		//Normale default to ground normal (moving right)
		groundTangent = transform.right;
		
		//If both raycasts are true, use edge tangent
		if(groundCheckHitA.collider != null && groundCheckHitB.collider != null) {
			// When the forward ray hits at the same distance or closer, the ground ahead is level
			// or rising, and the line between the two hit points gives the tangent. If the forward
			// ray hits farther away, the ground drops ahead, so the normal under the body is used
			// instead.
			if(groundCheckHitB.distance <= groundCheckHitA.distance) {
				if(direction > 0)
					groundTangent = (groundCheckHitB.point - groundCheckHitA.point).normalized;
				else 
					groundTangent = (groundCheckHitA.point - groundCheckHitB.point).normalized;
			}
			else {
				// Rotates the normal by -90 degrees: (nx, ny) becomes (ny, -nx), which points
				// rightward along the surface.
				groundTangent.x = groundCheckHitA.normal.y;
				groundTangent.y = -groundCheckHitA.normal.x;			
			}
		}
		//Otherwise, default to normals
		else {
			if(groundCheckHitA.collider != null && groundCheckHitB.collider == null) {
				groundTangent.x = groundCheckHitA.normal.y;
				groundTangent.y = -groundCheckHitA.normal.x;			
			}
			if(groundCheckHitA.collider == null && groundCheckHitB.collider != null) {
				groundTangent.x = groundCheckHitB.normal.y;
				groundTangent.y = -groundCheckHitB.normal.x;	
			}
		}
		//Slope is difference between flat and tangent
		groundSlope = Vector2.Dot(transform.up,groundTangent);
	}
	
	//Puplic Command to rebuild the character controller - Used whenever colliderSize is changed or on start
	public void RebuildColliders() {		
		//Colliders break at size 0
		if	(colliderSize.x <= 0)
			colliderSize.x = 0.001f;
		if	(colliderSize.y <= 0)
			colliderSize.y = 0.001f;
		
		//Find or generate colliders between the two setup types
		BoxCollider2D 		oldBodyCollider = GetComponent<BoxCollider2D>();
		CircleCollider2D	oldFeetCollider = GetComponent<CircleCollider2D>();
					
		if(oldBodyCollider == null) {
			oldBodyCollider = gameObject.AddComponent<BoxCollider2D>();
		}
		if(oldFeetCollider == null) {
			oldFeetCollider = gameObject.AddComponent<CircleCollider2D>();
		}
	
		//Calcualte and assign new collider data (offsets + sizes)
		Vector2 newBoxSize = new Vector2(colliderSize.x,bodyUnitHeight * colliderSize.y) ;
		oldBodyCollider.size 	= newBoxSize;
		// Places the box top at the top of the nominal height. Example: for a size.y of 1, the box
		// is 0.85 tall and shifted up by 0.075.
		oldBodyCollider.offset 	= new Vector2(colliderOffset.x,colliderOffset.y + (colliderSize.y / 2) - (oldBodyCollider.size.y / 2));
		
		oldFeetCollider.radius = feetUnitRadius * colliderSize.x;
		// Puts the bottom of the feet circle at the bottom of the nominal height.
		oldFeetCollider.offset = new Vector2(colliderOffset.x, colliderOffset.y + oldFeetCollider.radius - colliderSize.y / 2);
	}
}
