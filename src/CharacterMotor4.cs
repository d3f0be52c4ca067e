/*
 * Moves a Rigidbody character by steering its speed along a ground tangent toward plus or minus
 * maxSpeed, limiting the change per step. Each physics step reads velocity in the local frame,
 * applies movement, then the jump with a hold extension, and last runs a sphere-cast ground check.
 * That check sets onGround, groundTangent and groundSlope, so movement and jump always act on the
 * previous step's ground state. Awake derives the cast size from colliderSize, and
 * RebuildColliders sizes the body and feet colliders from the same values.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(SphereCollider))]
public class CharacterMotor4 : MonoBehaviour 
{	
	const float bodyUnitHeight = .85f;
	const float bodyUnitRadius = 0.5f;
	const float feetUnitRadius = .4f;
	/// <summary>
	/// Ground cast radius per unit of colliderSize.x, a little wider than the 0.4 feet.
	/// </summary>
	const float groundCheckUnitRadius = .425f;
	
    public float controlAxis = 0f;		// -1f to 1f, left to right, defaults to 0f for no direction
    public bool controlJump = false;
	/// <summary>
	/// Set on takeoff and cleared only on ground with the button released, so a held button jumps
	/// once.
	/// </summary>
	bool hasJumped = false;
	
	public LayerMask groundLayer;

	public bool drawRaycasts = false;
	
	public Vector2 colliderSize;
	public Vector2 colliderOffset = Vector2.zero;
	

	/// <summary>
	/// Input pushes toward rising ground only while the slope is below maxTravelSlope; idle braking
	/// runs only while the slope magnitude is below minSlippingSlope, so steeper ground lets the
	/// body slide.
	/// </summary>
	public float maxTravelSlope = 1f;		// beyond maxSlope speed is locked, controlled movements can't exceed maxSlope
	public float minSlippingSlope = 1f;		// beyond maxSlope speed is locked, controlled movements can't exceed maxSlope
	public float maxSpeed = 3f;
	public float acceleration = 20f;
	public float deceleration = 20f;
    float direction = 1f; // -1f or 1f, used for animations, does not contribute to directional free moving
	
	Vector3 relativeVelocity = Vector3.zero;	// how fast the rigidbody is moving relative to its own transform
	
	// ground check
	bool onGround = false;
	/// <summary>
	/// When only the leading ray hits, the tangent is replaced by a line from the feet point to the
	/// ground edge; see UpdateGroundTangent2.
	/// </summary>
	public bool useSharpCornerBoost = false;
	float groundCheckRadius = 0.25f;
	float groundCheckDistance = 1f;
	Vector3 groundTangent = Vector3.zero;
	
	float groundSlope = 0f;
	
	
	// jumping
	public float initialJumpSpeed = 4f;
	public float extendJumpSpeed = 0.1f;
	public float jumpExtendDuration = 0.5f;
	
	bool extendJump = false;
	float jumpExtendTimer = 0f;
	
	public float airControlAmount = 0.5f;
	/// <summary>
	/// Added in world axes to transform.position to form the start of that edge line.
	/// </summary>
	public Vector3 sharpCornerFeetPos = Vector3.zero;	// depends on how big feet radius is
	
	public float ControlAxis      // horizontal controls
    {
        get { return controlAxis; }
        set
        {
            controlAxis = Mathf.Clamp(value, -1f, 1f);
            if (controlAxis > 0f) direction = 1f;
            else if (controlAxis < 0f) direction = -1f;
        }
    }
    public float Direction
    {
        get { return direction; }
    }
    public bool OnGround
    {
        get { return onGround; }
    }
    public float RelativeSlope
    {
        get
        {
            if (controlAxis > 0) return groundSlope;
            else if (controlAxis < 0) return -groundSlope;
            else return 0;
        }
    }
    public float GroundSlope
    {
        get { return groundSlope; }
    }
    public Vector3 RelativeVelocity
    {
        get { return relativeVelocity; }
    }
	
    void OnDisable()
    {
        onGround = false;
    }
	
	void Awake()
	{
		// Read only here, so colliderSize must be set before Awake. With (1,1) the radius is 0.425
		// and the distance is 0.5 - 0.425 + 0.1 = 0.175, reaching 0.6 below the center, 0.1 past
		// the bottom.
		groundCheckRadius = colliderSize.x * groundCheckUnitRadius;
		groundCheckDistance = colliderSize.y / 2 - groundCheckRadius + colliderSize.y * 0.1f;
	}
	
   	void Start()
   	{
   	}

	void FixedUpdate()
    {
		UpdateRelativeVelocity();
		
		UpdateMovement();
		UpdateJump();
		GroundCheck();
    }
 		
	void UpdateRelativeVelocity()
	{
        relativeVelocity.x = Vector3.Dot(transform.right, GetComponent<Rigidbody>().velocity);
        relativeVelocity.y = Vector3.Dot(transform.up, GetComponent<Rigidbody>().velocity);
	}
	
	void UpdateMovement()
	{
		Vector3 velocity = GetComponent<Rigidbody>().velocity;
		
		// determine target velocity magnitude
		float targetVelocity = 0f;
		float deltaVelocity = 0f;
		bool isGroundEdgeCase = false;
		
		// Dead zone of 0.1; Time.deltaTime inside FixedUpdate equals the fixed step.
		if(controlAxis > 0.1f || controlAxis < -0.1f)
		{
			direction = Mathf.Sign(controlAxis);
			targetVelocity = direction * maxSpeed;
			
			// if moving in desired direction, increase to max speed
			if((direction >= 0 && relativeVelocity.x >= 0) || (direction < 0 && relativeVelocity.x < 0))
			{
				// Input along the current motion uses acceleration and input against it uses
				// deceleration; both are scaled by airControlAmount in the air.
				if(onGround)
					deltaVelocity = acceleration * Time.deltaTime;
				else
					deltaVelocity = acceleration * airControlAmount * Time.deltaTime;
			}
			// if going opposite direction, slow to stop
			else
			{
				if(onGround)
					deltaVelocity = deceleration * Time.deltaTime;
				else
					deltaVelocity = deceleration * airControlAmount * Time.deltaTime;
			}
			
		}
		else if(onGround)
		{
			// Idle on ground brakes toward zero; idle in the air leaves deltaVelocity at 0, so the
			// clamp allows no change.
			deltaVelocity = deceleration * Time.deltaTime;
			isGroundEdgeCase = true;
		}


		
		
		// get a relative component of character velocity from groundTangent
		float groundRelativeVelocity = RelativeVectorMagnitude(velocity, groundTangent);
		
		// get relative velocity difference and clamp change
		float deltaGroundVelocity = targetVelocity - groundRelativeVelocity;
		// With a 0.02 s step, moving right at 2 with right input gives 3 - 2 = 1, clamped to 0.4;
		// idle at 2 gives -2, clamped to -0.4.
		deltaGroundVelocity = Mathf.Clamp(deltaGroundVelocity, -deltaVelocity, deltaVelocity);
		
		
		if(isGroundEdgeCase)
		{
			// Idle braking is skipped on slopes at or beyond minSlippingSlope.
			if(groundSlope < minSlippingSlope && groundSlope > -minSlippingSlope)
				GetComponent<Rigidbody>().AddForce(deltaGroundVelocity * groundTangent, ForceMode.VelocityChange);
		}
		else if(
		     (deltaGroundVelocity > 0 && groundRelativeVelocity < maxSpeed && groundSlope < maxTravelSlope)
		  || (deltaGroundVelocity < 0 && groundRelativeVelocity > -maxSpeed && groundSlope > -maxTravelSlope))
		{
			// The push is given only while below maxSpeed in the push direction and below
			// maxTravelSlope; off ground, groundTangent is the local right axis.
			Vector3 addedVelocity = (deltaGroundVelocity) * groundTangent;
			
			GetComponent<Rigidbody>().AddForce(addedVelocity, ForceMode.VelocityChange);
		}
		
	}
	
	void UpdateMovement2()
	{
		Vector3 velocity = GetComponent<Rigidbody>().velocity;
		
		// determine target velocity magnitude
		float targetVelocity = 0f;
		float deltaVelocity = 0f;
		bool isGroundEdgeCase = false;
		
		if(controlAxis > 0.1f || controlAxis < -0.1f)
		{
			direction = Mathf.Sign(controlAxis);
			
			targetVelocity = direction * maxSpeed;
			
			if(onGround)
				deltaVelocity = acceleration * Time.deltaTime;
			else
				deltaVelocity = acceleration * airControlAmount * Time.deltaTime;
		}
		else if(onGround)
		{
			deltaVelocity = deceleration * Time.deltaTime;
			isGroundEdgeCase = true;
		}
		
		
		// get a relative component of character velocity from groundTangent
		
		float groundRelativeVelocity = RelativeVectorMagnitude(velocity, groundTangent * targetVelocity);
		
		// get relative velocity difference and clamp change
		
		if(Mathf.Abs(targetVelocity) > groundRelativeVelocity || isGroundEdgeCase)
		{
			float deltaGroundVelocity = targetVelocity - groundRelativeVelocity;
			deltaGroundVelocity = Mathf.Clamp(deltaGroundVelocity, -deltaVelocity, deltaVelocity);
			
			if(isGroundEdgeCase)
			{
				if(groundSlope < maxTravelSlope && groundSlope > -maxTravelSlope)
				{
					GetComponent<Rigidbody>().AddForce(deltaGroundVelocity * groundTangent, ForceMode.VelocityChange);
				}
			}
			else if((direction > 0 && groundSlope < maxTravelSlope) || (direction < 0 && groundSlope > -maxTravelSlope))
			{
				GetComponent<Rigidbody>().AddForce(deltaGroundVelocity * groundTangent, ForceMode.VelocityChange);
			}
			
			if(drawRaycasts)
			{
				Debug.DrawRay(transform.position, 5f * groundTangent, Color.yellow);
			}
		}
	}
		
	/// <summary>
	/// Returns the signed length of from along to: from (2,1,0) on to (1,0,0) gives 2, and (-2,1,0)
	/// gives -2.
	/// </summary>
	float RelativeVectorMagnitude(Vector3 from, Vector3 to)
	{
		Vector3 projected = Vector3.Project(from, to);
		
		float magnitude = projected.magnitude;
		magnitude *= Mathf.Sign(Vector3.Dot(to, projected));
		
		if(drawRaycasts)
		{
			Debug.DrawRay(transform.position, to, Color.red);
			Debug.DrawRay(transform.position + transform.up * 0.25f, from, Color.yellow);
			Debug.DrawRay(transform.position - transform.up * 0.25f, projected, Color.blue);
		}
		return magnitude;
	}

	void UpdateJump()
	{
        if (!controlJump && onGround == true)
        {
            hasJumped = false;
        }
		
        if (controlJump)
		{

			// initial jump
			if(onGround && !hasJumped)
			{	
                float jumpSpeed = initialJumpSpeed;
                // Falling speed is cancelled first, so falling at -3 gives 7 with the default 4.
                if (relativeVelocity.y < 0) jumpSpeed -= relativeVelocity.y;
			
                GetComponent<Rigidbody>().AddRelativeForce(0f, jumpSpeed, 0f, ForceMode.VelocityChange);
				hasJumped = true;
				// Setting extendJump here makes the extension below add its first 0.1 in this same
				// step.
				extendJump = true;
			}
			// extend jump
			if(extendJump)
			{
                // Holding the button adds 0.1 per step for up to 0.5 s, 2.5 in total at 0.02 s
                // steps; releasing it stops the extension.
                if (jumpExtendTimer < jumpExtendDuration)
                {
                    jumpExtendTimer += Time.deltaTime;
                    GetComponent<Rigidbody>().AddRelativeForce(0f, extendJumpSpeed, 0f, ForceMode.VelocityChange);
                }
                else
                {
                    extendJump = false;
                    jumpExtendTimer = 0f;
                }
            }
        }
        else
        {
            extendJump = false;
            jumpExtendTimer = 0f;
        }
	}

	void GroundCheck()
	{
		RaycastHit hit;
		// The cast origin adds colliderOffset in world axes, not rotated with the transform.
		if(Physics.SphereCast
			( transform.position + new Vector3(colliderOffset.x, colliderOffset.y, 0f)
			, groundCheckRadius, -transform.up
			, out hit, groundCheckDistance, groundLayer.value)
			)
		{
			onGround = true;
			UpdateGroundTangent2();
		}
		else
		{
			onGround = false;
			// In the air, movement falls back to the local right axis and a slope of zero.
			groundTangent = transform.right;
			groundSlope = 0f;
		}
	}
	
	void UpdateGroundTangent()
	{
		groundTangent = transform.right;
		
		RaycastHit centerHit;
		RaycastHit cornerHit;
		Physics.Raycast(transform.position + new Vector3(colliderOffset.x, colliderOffset.y, 0f), -transform.up, out centerHit, colliderSize.y, groundLayer.value);
		Physics.Raycast(transform.position + new Vector3(colliderOffset.x, colliderOffset.y, 0f) + transform.right * direction * colliderSize.x * 0.45f, -transform.up, out cornerHit, colliderSize.y, groundLayer.value);
		
		if(centerHit.collider != null && cornerHit.collider != null)
		{		
			if(cornerHit.distance <= centerHit.distance)
			{
				if(direction > 0)
					groundTangent = (cornerHit.point - centerHit.point).normalized;
				else
					groundTangent = (centerHit.point - cornerHit.point).normalized;
			}
			else
			{			
				groundTangent.x = centerHit.normal.y;
				groundTangent.y = -centerHit.normal.x;
			}
		}
		else
		{
			if(centerHit.collider != null && cornerHit.collider == null)
			{
				groundTangent.x = centerHit.normal.y;
				groundTangent.y = -centerHit.normal.x;
			}
			if(centerHit.collider == null && cornerHit.collider != null)
			{
				groundTangent.x = cornerHit.normal.y;
				groundTangent.y = -cornerHit.normal.x;
			}
		}
		
		groundSlope = Vector3.Dot(transform.up, groundTangent);
	}
	
	/// <summary>
	/// Casts two rays of length colliderSize.y, one from the center and one from a point 0.45 of
	/// the width ahead in the facing direction.
	/// </summary>
	void UpdateGroundTangent2()
	{
		groundTangent = transform.right;
		
		RaycastHit centerHit;
		RaycastHit cornerHit;
		Physics.Raycast(transform.position + new Vector3(colliderOffset.x, colliderOffset.y, 0f), -transform.up, out centerHit, colliderSize.y, groundLayer.value);
		Physics.Raycast(transform.position + new Vector3(colliderOffset.x, colliderOffset.y, 0f) + transform.right * direction * colliderSize.x * 0.45f, -transform.up, out cornerHit, colliderSize.y, groundLayer.value);
		
		if(centerHit.collider != null && cornerHit.collider != null)	// hit both
		{		
			// When the ground ahead is level or higher, the chord between the hits is used,
			// oriented toward local right for either facing; flat ground gives (1,0,0) and slope
			// 0.
			if(cornerHit.distance <= centerHit.distance)
			{
				if(direction > 0)
					groundTangent = (cornerHit.point - centerHit.point).normalized;
				else
					groundTangent = (centerHit.point - cornerHit.point).normalized;
			}
			else
			{			
				// When the ground ahead drops away, the normal under the center is used, rotated
				// as (ny, -nx).
				groundTangent.x = centerHit.normal.y;
				groundTangent.y = -centerHit.normal.x;
			}
		}
		else
		{
			if(centerHit.collider != null && cornerHit.collider == null)
			{
				groundTangent.x = centerHit.normal.y;
				groundTangent.y = -centerHit.normal.x;
			}
			if(centerHit.collider == null && cornerHit.collider != null)
			{				
				// When only the leading ray hits, the tangent aims from the feet point at the edge
				// and is flipped for left facing; slope is reported as 0, so no slope limit blocks
				// the move.
				if(useSharpCornerBoost)
				{
					groundTangent = (cornerHit.point - (transform.position + sharpCornerFeetPos)).normalized;
					if(direction < 0) groundTangent *= -1;
					
					groundSlope = 0f;
					return;
				}
				
				groundTangent.x = cornerHit.normal.y;
				groundTangent.y = -cornerHit.normal.x;
			}
		}
		
		groundSlope = Vector3.Dot(transform.up, groundTangent);
	}	
	
	public void RebuildColliders()
    {		
		// Sizes are raised to 0.001 rather than skipped, so the colliders always get positive
		// dimensions.
		if(colliderSize.x <= 0) { colliderSize.x = 0.001f; }
		if(colliderSize.y <= 0) { colliderSize.y = 0.001f; }
		
		
		
        // body collider
        CapsuleCollider bc = GetComponent<CapsuleCollider>();
        if (bc == null)
            bc = gameObject.AddComponent<CapsuleCollider>();

        bc.radius = bodyUnitRadius * colliderSize.x;
        bc.height = bodyUnitHeight * colliderSize.y;
        bc.center = new Vector3(colliderOffset.x, colliderOffset.y + colliderSize.y / 2 - bc.height / 2, 0f);

        // feet collider
        SphereCollider fc = GetComponent<SphereCollider>();
        if (fc == null)
            fc = gameObject.AddComponent<SphereCollider>();
        fc.radius = feetUnitRadius * colliderSize.x;
        fc.center = new Vector3(colliderOffset.x, colliderOffset.y + fc.radius - colliderSize.y / 2, 0f);
    }
}
