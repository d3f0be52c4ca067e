using UnityEngine;

public class RocketMotor : MonoBehaviour 
{
	public float maxThrust = 10.0f;
	public float maxTorque = 1.5f;
	public float maxVelocity = 5.0f;
	public float controlAxis = 0.0f;
	public bool controlThrust = false;
	private bool oldControlThrust = false;
	public float horizontalSpeed;
	
	/* General Variables */
	private bool thrustToggle = false;
	private float thrustForce = 0f; // summed thrust forces
	private float torque = 0f; // summed torque forces
	public bool ThrustToggle{
		get{ return thrustToggle;}
	}
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake(){

	}
	/// <summary>
	/// Fixeds the update.
	/// </summary>
	private void FixedUpdate(){

		//values updated
		UpdateRotation ();
		UpdateThrust ();
		if (thrustToggle) {
			ApplyThrust ();
		}
	}
	/// <summary>
	/// Updates the rotation.
	/// </summary>
	private void UpdateRotation(){
		if (controlAxis != 0.0) {
			Vector3 rot = transform.rotation.eulerAngles;
			// controlAxis is negated so positive input turns clockwise: at maxTorque 1.5 and full
			// input that is 1.5 degrees per second.
			rot.z += -maxTorque * controlAxis * Time.deltaTime;
			GetComponent<Rigidbody>().MoveRotation(Quaternion.Euler(rot));

		}
	}
	/// <summary>
	/// Updates the thrust.
	/// </summary>
	private void UpdateThrust(){
		// Input is copied into the physics step every fixed frame, so controlThrust fully controls
		// thrust.
		thrustToggle = controlThrust;
		oldControlThrust = controlThrust;
		if (thrustToggle) {
			thrustForce = maxThrust;
		}
	}
	/// <summary>
	/// Applies the thrust.
	/// </summary>
	private void ApplyThrust() {
		GetComponent<Rigidbody>().AddForce(transform.up * thrustForce);
		// horizontal acceleration
		float horizontalVelocity = Vector3.Dot(transform.right, GetComponent<Rigidbody>().velocity);
		// Damps sideways drift relative to the capsule's heading, in proportion to
		// horizontalSpeed.
		GetComponent<Rigidbody>().AddForce(transform.right * -horizontalVelocity * horizontalSpeed);
		thrustForce = 0f;
	}
	/// <summary>
	/// Applies the rotation.
	/// </summary>
	private void ApplyRotation() {

		Vector3 rot = transform.rotation.eulerAngles;
		rot.z += torque;
		transform.rotation = Quaternion.Euler(rot);
		torque = 0f;
	}
	/// <summary>
	/// Forces the shut down.
	/// </summary>
	public void ForceShutDown(){
		thrustToggle = false;
		oldControlThrust = false;
		// Clears the input flag as well, otherwise the next FixedUpdate would turn thrust straight
		// back on.
		controlThrust = false;
	}
}
