/*
 * Drives a Rigidbody character in the plane of its local right and up axes. Each physics step
 * reads velocity in that local frame, tests for ground with a sphere overlap at the feet, and then
 * either walks along the ground tangent or steers in the air. After that it handles a jump that
 * can be extended by holding the button, and finally clears the per-step contact flags. Ground
 * contact is eased by a 0.3 s grace timer, so a jump can still start just after leaving an edge.
 * Start derives the check sphere and feet rays from size and offset, and the rebuild methods size
 * the colliders and trigger children from the same values.
 */
using UnityEngine;


[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(SphereCollider))]
public class CharacterMotor3 : MonoBehaviour 
{
	/// <summary>
	/// Horizontal distance, per unit of size.x, from offset.x to each wall sensor's center; with
	/// size.x 1 the sensors sit at x -0.4 and +0.4.
	/// </summary>
	float wallUnitCenterX = 0.4f;		// gameobject reference to what is a unit when size.x = 1
	
	/// <summary>
	/// Collider dimensions per unit of size: the capsule height scales with size.y and every radius
	/// with size.x, so size (1,1) gives a 0.85-tall, 0.5-radius body over a 0.4-radius feet sphere.
	/// </summary>
	const float bodyUnitHeight = .85f;
	const float bodyUnitRadius = 0.5f;
	const float feetUnitRadius = .4f;
	const float groundUnitRadius = .42f;
	const float wallUnitHeight = .5f;
	const float wallUnitRadius = .2f;
	
    /// <summary>
    /// Writing this public field directly skips the clamp and the facing update done by the
    /// ControlAxis property.
    /// </summary>
    public float controlAxis = 0f; // -1f to 1f, left to right, defaults to 0f for no direction
    public bool controlJump = false;
	
	/// <summary>
	/// Compared against groundSlope, the up component of a unit ground tangent; since that cannot
	/// exceed 1, the default 1 only stops walking on exactly vertical ground.
	/// </summary>
	public float maxSlope = 1f;
	public float maxSpeed = 3f;
	public float acceleration = 20f;
	public float damping = 0.9f;
	public float initialJumpSpeed = 4f;
	public float extendJumpSpeed = 0.1f;
	public float jumpExtendDuration = 0.5f;
	public float aerialControlAmount = 0.5f;
	
	float direction = 1f; // -1f or 1f, used for animations, does not contribute to directional free moving
    Vector3 deltaWalkingSpeed = Vector3.zero;
    Vector3 deltaAerialSpeed = Vector3.zero;
    float deltaJumpSpeed = 0f;
    bool extendJump = false;
    float jumpExtendTimer = 0f;
    bool lastControlJump = false;
	public Vector2 size = new Vector2(1f, 1f);
	public Vector2 offset = Vector2.zero;

    /// <summary>
    /// Feet ray origins relative to the transform, mirrored in x for the left foot; Start
    /// recomputes both from size.
    /// </summary>
    Vector2 rayPosOffset = new Vector2(0.1f, -0.25f);
    float rayDepth = 1f;
	public bool drawRaycasts = false;

    Vector3 relativeVelocity;

    TriggerSensor groundSensor;
    bool onGround;
    bool easedOnGround;
    /// <summary>
    /// Grace period after ground contact during which easedOnGround stays true.
    /// </summary>
    float offGroundTimer;
    Vector3 groundTangent;
    float groundSlope;
    RaycastHit rayData;
    int layerMask;
	float groundCheckPosY;
	float groundCheckRadius;

    TriggerSensor rightWallSensor;
    TriggerSensor leftWallSensor;
    bool onLeftWall;
    bool onRightWall;

    /* Getter and Setters */
    public float ControlAxis      // horizontal controls
    {
        get { return controlAxis; }
        set
        {
            // Facing only changes on a nonzero value, so releasing input keeps the last direction.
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
        // Reports the eased flag, which lags leaving the ground by the grace timer, not the raw
        // per-step contact.
        get { return easedOnGround; }
    }
    public float RelativeSlope
    {
        get
        {
            // Positive means the ground rises in the input direction and negative that it falls;
            // with no input it is zero.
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
    public bool OnLeftWall
    {
        get { return onLeftWall; }
    }
    public bool OnRightWall
    {
        get { return onRightWall; }
    }

    void OnDisable()
    {
        // Clears both flags so a re-enabled motor must see ground again before it can jump.
        onGround = false;
        easedOnGround = false;
    }

   
    // Use this for initialization
    void Start()
    {
		// Only colliders on these four layers count as ground for the sphere check and the feet
		// rays.
		layerMask = (1 << 12) | (1 << 16) | (1 << 21) | (1 << 26);
		
		// With size (1,1) and zero offset the center is -0.1, the feet sphere's center; radius
		// 0.42 then reaches 0.02 past the feet sphere's bottom at -0.5.
		groundCheckPosY = offset.y + feetUnitRadius * size.x - size.y/2;
		groundCheckRadius = groundUnitRadius * size.x;
		
		// Size (1,1) gives origins 0.2 to each side and 0.25 down, cast 1 unit, so the rays reach
		// 0.75 below the bottom of the body.
		rayPosOffset = new Vector2(feetUnitRadius * size.x / 2, -size.y / 4);
        rayDepth = size.y;
    }

    // Update is called once per frame
    void Update()
    {
        if (drawRaycasts)
        {
            // Draws the same two feet rays that RaycastGroundTangent casts.
            Debug.DrawRay(transform.position + transform.up * rayPosOffset.y + transform.right * rayPosOffset.x, -transform.up * rayDepth, Color.white);
            Debug.DrawRay(transform.position + transform.up * rayPosOffset.y + transform.right * -rayPosOffset.x, -transform.up * rayDepth, Color.white);
        }
    }
	
    void FixedUpdate()
    {
        // Velocity is sampled first so every later step of this update compares against the same
        // local-frame values.
        UpdateRelativeVelocity();
		
        // The overlap is placed in the transform's frame, and a hit takes the same path as a
        // ground trigger.
        if (Physics.CheckSphere(transform.position + transform.right * offset.x + transform.up * groundCheckPosY, groundCheckRadius, layerMask))
        {
            OnGroundTrigger(null);
        }		
		
        if(onGround)    // grounded
        {
            UpdateGroundTangent();              // determine slope of ground
            UpdateWalking();                    // check controls and update speed   
            ApplyWalking();                     // apply movement relative to ground
        }
        else            // in air
        {
            UpdateAerialControl();		
            ApplyAerialControl();
        }

        // Jumping runs in both states and after movement, so a jump impulse adds on top of this
        // step's walking change.
        UpdateJumping();
        ApplyJumping();

        // reset sensors at the end so sensors are up to date at start of next FixedUpdate  
        onGround = false;
        onLeftWall = false;
        onRightWall = false;
    }

    void UpdateRelativeVelocity()
    {
        // Velocity is projected onto the local right and up axes; z is dropped, so movement is
        // treated as planar.
        float xVel = Vector3.Dot(transform.right, GetComponent<Rigidbody>().velocity);
        float yVel = Vector3.Dot(transform.up, GetComponent<Rigidbody>().velocity);
        relativeVelocity = new Vector3(xVel, yVel, 0f);
    }

    /// <summary>
    /// Only refreshed outside the 0.01 dead zone; ApplyWalking uses it under the same condition, so
    /// the value left over at zero input is never applied.
    /// </summary>
    void UpdateWalking()
    {
        if (controlAxis > 0.01f)
        {
            direction = 1f;
            // At acceleration 20 and a 0.02 s fixed step this is a 0.4 change along the ground per
            // step.
            deltaWalkingSpeed = groundTangent * acceleration * Time.fixedDeltaTime;
        }
        else if (controlAxis < -0.01f)
        {
            direction = -1f;
            deltaWalkingSpeed = -groundTangent * acceleration * Time.fixedDeltaTime;
        }
    }

    void UpdateAerialControl()
    {
        if (controlAxis > 0f)
        {
            // Uses the local right axis rather than the ground, at aerialControlAmount of the
            // acceleration: 0.2 per 0.02 s step by default.
            deltaAerialSpeed = transform.right * acceleration * aerialControlAmount * Time.fixedDeltaTime;
        }
        else if (controlAxis < 0f)
        {
            deltaAerialSpeed = -transform.right * acceleration * aerialControlAmount * Time.fixedDeltaTime;
        }
    }

    void UpdateJumping()
    {
        // Counts the grace timer down while off ground; easedOnGround only drops once it has run
        // out.
        if (!onGround)
        {
            if (offGroundTimer > 0f) offGroundTimer -= Time.fixedDeltaTime;
            else easedOnGround = false;
        }

        // allows player to hold down jump button to jump higher (limited)
        if (controlJump)
        {
            if(!extendJump)
            {
                // A jump starts only on the step the button goes down, so holding it through a
                // landing does not jump again.
                if (easedOnGround && !lastControlJump)
                {
                    deltaJumpSpeed = initialJumpSpeed;
                    // Any fall is cancelled first: falling at -2 with initialJumpSpeed 4 gives a
                    // change of 6, so the jump still leaves at 4 upward.
                    if (relativeVelocity.y < 0) deltaJumpSpeed -= relativeVelocity.y;
                    extendJump = true;
                    // Clearing the eased flag and the timer keeps later steps from starting a
                    // second jump.
                    easedOnGround = false;
                    offGroundTimer = 0f;
                }
            }
            else
            {
                // While held, each step adds extendJumpSpeed for up to jumpExtendDuration: 0.1 per
                // step over 0.5 s of 0.02 s steps adds 2.5 in total.
                if (jumpExtendTimer < jumpExtendDuration)
                {
                    jumpExtendTimer += Time.fixedDeltaTime;
                    deltaJumpSpeed += extendJumpSpeed;
                }
                else
                {
                    // The extension ends here even if the button stays held; lastControlJump then
                    // blocks a new jump until it is released.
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
        lastControlJump = controlJump;
    }

    void ApplyWalking()
    {
        if (controlAxis > 0.01f)
        {
            // Speed is added when moving against the input, or while total speed, vertical
            // included, is below maxSpeed.
            if (relativeVelocity.x < 0 || relativeVelocity.magnitude < maxSpeed)
            {
                // Ground rising in this direction at or beyond maxSlope gets no push.
                if (groundSlope < maxSlope)
                {
                    GetComponent<Rigidbody>().AddForce(deltaWalkingSpeed, ForceMode.VelocityChange);
                }
            }
        }
        else if (controlAxis < -0.01f)
        {
            if (relativeVelocity.x > 0 || relativeVelocity.magnitude < maxSpeed)
            {
                if (groundSlope > -maxSlope)
                {
                    GetComponent<Rigidbody>().AddForce(deltaWalkingSpeed, ForceMode.VelocityChange);
                }
            }
        }
        else
        {
            // if on slope that can't stand, let it slide off instead of apply drag
            if (groundSlope < maxSlope && groundSlope > -maxSlope)
            {
                // decelerate down to zero if moving too slowly
                if (relativeVelocity.x > 0.01f && relativeVelocity.x < 2f * maxSpeed || relativeVelocity.x < -0.01f && relativeVelocity.x > -2f * maxSpeed)
                {
                    // Damping applies only when idle on standable ground and moving sideways
                    // between 0.01 and twice maxSpeed. Kinematic bodies are skipped because
                    // velocity is written directly. The factor (1 - damping)^dt keeps the same
                    // rate per second: 0.1^0.02 is about 0.955 per step, which leaves 10% of the
                    // speed after one second, vertical speed included.
                    if (!GetComponent<Rigidbody>().isKinematic)
                    {
                        // apply drag proportional to velocity
                        GetComponent<Rigidbody>().velocity *= Mathf.Pow(1 - damping, Time.fixedDeltaTime);
                    }
                }
            }
        }
    }

    void ApplyAerialControl()
    {
        // The push to the right is skipped while touching a right wall, and otherwise given while
        // rightward speed is below maxSpeed.
        if (controlAxis > 0.01f && !onRightWall)
        {
            if (relativeVelocity.x < 0 || relativeVelocity.x < maxSpeed)
            {
                GetComponent<Rigidbody>().AddForce(deltaAerialSpeed, ForceMode.VelocityChange);
            }
        }
        else if (controlAxis < -0.01f && !onLeftWall)
        {
            if (relativeVelocity.x > 0 || relativeVelocity.x > -maxSpeed)
            {
                GetComponent<Rigidbody>().AddForce(deltaAerialSpeed, ForceMode.VelocityChange);
            }
        }
    }

    void ApplyJumping()
    {
        if (deltaJumpSpeed > 0f)
        {
            // On ground with a slope value of 0.9 or more in either direction, the jump impulse is
            // dropped.
            if(groundSlope < 0.9f && groundSlope > -0.9f)
            {
                // Applied along the local up axis, not along the ground normal.
                GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0f, deltaJumpSpeed, 0f), ForceMode.VelocityChange);
            }
        }
        // Reset every step, so each buildup is applied once.
        deltaJumpSpeed = 0f;
    }

    /// <summary>
    /// Casts down from transform.position plus the given world offset; with no hit within rayDepth,
    /// the local right axis is returned.
    /// </summary>
    Vector3 RaycastGroundTangent(Vector3 offset)
    {
        Vector3 tangent = transform.right;

        if (Physics.Raycast(transform.position + offset, -transform.up, out rayData, rayDepth, layerMask))
        {
            tangent = rayData.normal;

            // rotate clockwise 90 degrees and store as a new vector
            float temp = tangent.x;
            // Swapping x and y with a sign turns the normal into a tangent pointing right along
            // the ground: flat (0,1) gives (1,0), and (-0.6,0.8) on ground rising rightward gives
            // (0.8,0.6).
            tangent.x = tangent.y;
            tangent.y = -temp;
        }

        return tangent;
    }

    void UpdateGroundTangent()
    {
        // if moving, get tangent from corner we are walking on
        if (controlAxis < -0.01f || controlAxis > 0.01f)
        {
            // Casts from the foot on the facing side; with no input the previous tangent is kept.
            if (direction > 0)
            {
				// raycast from feet for ground tangent
                groundTangent = RaycastGroundTangent(transform.up * rayPosOffset.y + transform.right * rayPosOffset.x);
            }
            else if (direction < 0)
            {               
                groundTangent = RaycastGroundTangent(transform.up * rayPosOffset.y + transform.right * -rayPosOffset.x);
            }
        }

        // The up component of the tangent, 0.6 for the (0.8,0.6) example, is positive when the
        // ground rises to the right.
        groundSlope = Vector3.Dot(transform.up, groundTangent);
    }

    void OnGroundTrigger(Collider col)
    {
        onGround = true;
        // During a jump extension, contact does not re-arm the eased flag, so touching ground
        // while rising cannot start another jump.
        if (!extendJump)
        {
            easedOnGround = true;
            offGroundTimer = 0.30f;
        }
    }

    void OnLeftWallTrigger(Collider col)
    {
        onLeftWall = true;
    }

    void OnRightWallTrigger(Collider col)
    {
        onRightWall = true;
    }

	
	/// <summary>
	/// Sizes only the body and feet colliders and leaves the trigger children alone.
	/// </summary>
	public void RebuildColliders2()
    {
        if(size.x <= 0) { return; }		// allows 0 size to be shown in editor without errors or null refs
        if(size.y <= 0) { return; }

        CapsuleCollider bc = GetComponent<CapsuleCollider>();
        SphereCollider fc = GetComponent<SphereCollider>();

        if (bc == null)
            bc = gameObject.AddComponent<CapsuleCollider>();

        if (fc == null)
            fc = gameObject.AddComponent<SphereCollider>();

        // With size (1,1) and zero offset: radius 0.5, height 0.85 and center y 0.075, which puts
        // the top at 0.5.
        bc.radius = bodyUnitRadius * size.x;
        bc.height = bodyUnitHeight * size.y;
        bc.center = new Vector3(offset.x, offset.y + size.y / 2f - bc.height / 2f, 0f);

        fc.radius = feetUnitRadius * size.x;

        // The feet center sits one radius above the bottom edge: 0.4 - 0.5 = -0.1, so the sphere
        // reaches y -0.5.
        fc.center = new Vector3(offset.x, offset.y + fc.radius - size.y / 2f, 0f);
    }
	
	/// <summary>
	/// Child triggers are found by name and reused, so repeated calls resize them rather than
	/// adding more.
	/// </summary>
	public void RebuildColliders()
    {
        if(size.x <= 0) { return; }		// allows 0 size to be shown in editor without errors or null refs
        if(size.y <= 0) { return; }

        // body collider
        CapsuleCollider bc = GetComponent<CapsuleCollider>();
        if (bc == null)
            bc = gameObject.AddComponent<CapsuleCollider>();

        bc.radius = bodyUnitRadius * size.x;
        bc.height = bodyUnitHeight * size.y;
        bc.center = new Vector3(offset.x, offset.y + size.y / 2f - bc.height / 2f, 0f);

        // feet collider
        SphereCollider fc = GetComponent<SphereCollider>();
        if (fc == null)
            fc = gameObject.AddComponent<SphereCollider>();
        fc.radius = feetUnitRadius * size.x;
        fc.center = new Vector3(offset.x, offset.y + fc.radius - size.y / 2f, 0f);

        // ground sensor
        GameObject gts;
        if (transform.FindChild("GroundTrigger"))
            gts = transform.FindChild("GroundTrigger").gameObject;
        else
        {
            // A new child starts at the parent's origin, so its collider center is expressed in
            // the parent's local terms.
            gts = new GameObject("GroundTrigger");
            gts.transform.parent = transform;
            gts.transform.localPosition = Vector3.zero;
            gts.AddComponent<SphereCollider>();
            gts.AddComponent<TriggerSensor>();
        }
        SphereCollider gtsCol = gts.GetComponent<SphereCollider>();
        gtsCol.isTrigger = true;
        gtsCol.radius = groundUnitRadius * size.x;
        // The ground trigger shares the feet center and is 0.02 wider than the feet at size 1.
        gtsCol.center = fc.center;
		
		// left wall sensor
        GameObject lwts;
        if (transform.FindChild("LeftWallTrigger"))
            lwts = transform.FindChild("LeftWallTrigger").gameObject;
        else
        {
            lwts = new GameObject("LeftWallTrigger");
            lwts.transform.parent = transform;
            lwts.transform.localPosition = Vector3.zero;
            lwts.AddComponent<CapsuleCollider>();
            lwts.AddComponent<TriggerSensor>();
        }
        CapsuleCollider lwtsCol = lwts.GetComponent<CapsuleCollider>();
        lwtsCol.isTrigger = true;
        lwtsCol.radius = wallUnitRadius * size.x;
        lwtsCol.height = wallUnitHeight * size.y;
		// Both wall sensors sit at the body's height; with size 1 they are 0.2-radius, 0.5-tall
		// capsules centered at x -0.4 and +0.4.
		lwtsCol.center = new Vector3(offset.x - wallUnitCenterX * size.x, bc.center.y, 0f);
		
		// right wall sensor
        GameObject rwts;
        if (transform.FindChild("RightWallTrigger"))
            rwts = transform.FindChild("RightWallTrigger").gameObject;
        else
        {
            rwts = new GameObject("RightWallTrigger");
            rwts.transform.parent = transform;
            rwts.transform.localPosition = Vector3.zero;
            rwts.AddComponent<CapsuleCollider>();
            rwts.AddComponent<TriggerSensor>();
        }
        CapsuleCollider rwtsCol = rwts.GetComponent<CapsuleCollider>();
        rwtsCol.isTrigger = true;
        rwtsCol.radius = wallUnitRadius * size.x;
        rwtsCol.height = wallUnitHeight * size.y;
		rwtsCol.center = new Vector3(offset.x + wallUnitCenterX * size.x, bc.center.y, 0f);
    }
}
