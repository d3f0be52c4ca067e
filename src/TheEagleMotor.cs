using UnityEngine;

/// <summary>
/// Applies thrust from the control fields in FixedUpdate; nothing pushes the craft unless
/// controlThrust is set.
/// </summary>
public class TheEagleMotor : MonoBehaviour{
	/*
	 * Variables
	 * */
	
	//CONTROL INPUT
	public float controlAxis;
	public bool controlThrust;
	
	//THRUST
	private float thrustForce;
	private Vector3 thrustDirection;
	public float maxThrust = 10f;

	public Vector3 leftVector = new Vector3(-1,1,0);
	public Vector3 rightVector = new Vector3(1,1,0);

	private Vector3 upVector = new Vector3(0,1,0);
	
	void Start () {
	}
	
	void Update () {
		//Update taken care of with physics calcs
	}
	
	/// <summary>
	/// Order matters: direction and force are set, applied, then cleared, so thrust lasts one
	/// physics step unless input persists.
	/// </summary>
	void FixedUpdate () {
		UpdateDirection();
		UpdateThrust();
		ApplyThrust();

	}
	
	/*
	 * Updates the thrust direction according to the motor direction
	 * */
	private void UpdateDirection(){
		if(controlAxis > 0){
			thrustDirection = rightVector;
		}
		if(controlAxis < 0){
			thrustDirection = leftVector;
		}
		if(controlAxis == 0){
			thrustDirection = upVector;
		}
	}
	
	/*
	 * Updates the thrust force according to the current thrust power level
	 * */
	private void UpdateThrust(){
		if(controlThrust){
			thrustForce = maxThrust;
		}
	}
	
	/*
	 * Applies the thrust to the craft through vector maths
	 * */
	private void ApplyThrust(){	
		// Force is relative, so the diagonal vectors are in the craft's own frame.
		GetComponent<Rigidbody>().AddRelativeForce(thrustDirection * thrustForce);
		thrustForce = 0;
		thrustDirection = Vector3.zero;	
	}
}
