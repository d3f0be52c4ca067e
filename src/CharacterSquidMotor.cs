/*
 * Rotates a Rigidbody about z toward a target angle and gives it velocity bursts along its local
 * right axis, with a cooldown between bursts. Update advances the cooldown, and FixedUpdate fires
 * a burst when one is requested and none is active, then turns the body. Target angles are kept in
 * degrees from 0 to 360.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CharacterSquidMotor : MonoBehaviour {
	
	Vector3 controlAxis = Vector3.zero;		// -1f to 1f, left to right; defaults to 0f for no direction		
	float controlAngle = 0f;
	bool controlBurst = false;

	float currentAngle;

	public float turnSpeed = 1f;
	public float burstSpeed = 1f;
	public float nextBurstDelay = 2f;
	
	float nextBurstTimer = 0f;
	bool isBurstOn = false;

	public float ControlAngle
	{
		get { return controlAngle; }
		set 
		{
			controlAngle = value;
			// -90 becomes 270.
			if(controlAngle < 0) controlAngle += 360f;
		}
	}
	public Vector3 ControlAxis
	{
		get { return controlAxis; }
		set
		{
			controlAxis = value;

			// Atan2 gives radians, which this factor turns into degrees; axis (0,-1) gives -90,
			// then 270.
			controlAngle = Mathf.Atan2(controlAxis.y, controlAxis.x) * 57.29578f;
			if(controlAxis.y < 0) controlAngle += 360f;
		}
	}
	public bool ControlBurst
	{
		get { return controlBurst; }
		set { controlBurst = value; }
	}
	public bool IsBurstOn
	{
		get { return isBurstOn; }
		set { isBurstOn = value; }
	}
	public float CurrentAngle
	{
		get { return currentAngle; }
	}

	// Use this for initialization
	void Start () 
	{
		currentAngle = transform.rotation.eulerAngles.z;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(isBurstOn)
		{
			nextBurstTimer += Time.deltaTime;
			if(nextBurstTimer >= nextBurstDelay)
			{
				isBurstOn = false;
				nextBurstTimer = 0f;
			}
		}
	}
	
	void FixedUpdate()
	{
		// the conditional check here is all that's needed for our turbo behavior
		if (ControlBurst && !isBurstOn)
		{

			// The change is burstSpeed times the fixed step, 0.02 with the defaults.
			GetComponent<Rigidbody>().AddForce(transform.right * burstSpeed * Time.fixedDeltaTime, ForceMode.VelocityChange);
			isBurstOn = true;
		}
		currentAngle = transform.rotation.eulerAngles.z;
		// Each step covers turnSpeed times dt of the remaining angle, 2% at the defaults, turning
		// the shorter way around.
		currentAngle = Mathf.LerpAngle(currentAngle, controlAngle, turnSpeed * Time.fixedDeltaTime);
		GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(0, 0, currentAngle));
	}
}
