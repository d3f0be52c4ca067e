using UnityEngine;

public class CharacterFloater : MonoBehaviour {
	//Public variables
	public float moveForce = 100f;		// How fast we can move
	public float altitude = 3f;			// What is our ideal altitude
	public float altitudeForce = 50f;	// How quick can we respond to altitude
	//controlAxis (-1 is left, 1 is right)
	public float controlAxis;
	
	
	//Private variables for movements
	private float currentControlAxis;	//the current controlAxis
	private float currentAltitude;		//the current ideal altitude
	private float groundLevel;			//How close is this floater to the planet's surface
	private float checkGroundTime;		//How much time has passed since last ground check
	
	
	//Private for level awareness
	private bool rightFound;			//collision right
	private bool leftFound;				//collision left
	private bool backFound;				//collision backward
	private float roofLevel;			//how close are we to the top of something
	
	
	//Physics and Environment consistency
	private Vector3 force = Vector3.zero;	//Force that gets applied at the end of every fixed frame
		
	private GameObject asteroid;		// Reference to Asteroid for planet center
	public float checkGroundDelay = 0.5f;	//How often do we check for the ground?
	/// <summary>
	/// Layer mask for all ground, background and side raycasts.
	/// </summary>
	private int checkLayer = 70144;

	//Properties
	public float ControlAxis{
		get{ return controlAxis;}
		set{controlAxis = Mathf.Clamp(value,-1f,1f);}
	}
			
	void Start () {
		asteroid = GameObject.Find("Asteroid");
		// Up to 0.2 seconds of random delay staggers checks so floaters do not all raycast on the
		// same frame.
		checkGroundDelay = checkGroundDelay + Random.value * 0.2f;
	}
	
	void Update () {
		// Raycasts run only every checkGroundDelay seconds; movement is recomputed every frame
		// from the cached results.
		if(checkGroundTime > checkGroundDelay){
			FindGroundLevel();
			CheckBackground();
			if(backFound){
				CheckSides();
			}
			checkGroundTime = 0f;	
		}	
		checkGroundTime = checkGroundTime + Time.deltaTime;
		UpdateMove();	//Updates all pathing
	}
	
	void FixedUpdate(){
		ApplyMove();	// Applies all calculations
	}
		
	//Finds current distance from the ground, in the direction of the planet
	private void FindGroundLevel(){
		RaycastHit hit;
		Vector3 vector = asteroid.transform.position - transform.position;
		// When the ray misses, hit.distance stays 0, so groundLevel reads as touching the ground.
		Physics.Raycast(transform.position, vector.normalized, out hit, vector.magnitude, checkLayer);
		groundLevel = hit.distance;
	}
	
	private void CheckBackground(){
		RaycastHit hit;
		Vector3 v = transform.position - asteroid.transform.position;
		v = v.normalized * altitude;
		
		// The ray starts altitude units toward the asteroid and looks forward for something behind
		// within 15 units.
		if(Physics.Raycast(transform.position - v, transform.forward, out hit, 15f, checkLayer)){
			backFound = true;
		}else{
			backFound = false;
		}
	}
	
	private void CheckSides(){
		RaycastHit hit;
		if(Physics.Raycast(transform.position, transform.right, out hit, 3f, checkLayer)){
			rightFound = true;
		}else{
			rightFound = false;
		}
		if(Physics.Raycast(transform.position, -transform.right, out hit, 3f, checkLayer)){
			leftFound = true;
		}else{			
			leftFound = false;
		}
		if(Physics.Raycast(transform.position, transform.up, out hit, 3f, checkLayer)){
			roofLevel = hit.distance;	
		}else{
			roofLevel = 0;
		}
	}
	//Method updates the pathing. 
	
	private void UpdateMove(){
		force = Vector3.zero;
		currentAltitude = altitude;
		
		
		if(backFound){ 
			if(roofLevel > 0){
				// Under a roof the target is 75 percent of floor plus roof distance; floor 2 and
				// roof 2 give 3.
				currentAltitude = (groundLevel + roofLevel) * 0.75f;
				if(rightFound){
					currentControlAxis = -1;
				}
				if(leftFound){
					currentControlAxis = 1;
				}
				if(leftFound && rightFound){
					currentControlAxis = 0;
				}
				
			}else{
				// Over a deep drop the target becomes altitude plus groundLevel, which keeps it
				// above groundLevel and pushes up.
				if(groundLevel > altitude){
					currentAltitude = currentAltitude + groundLevel;
				}
			}
		}else{
			currentControlAxis = controlAxis;
		}
		
		if(currentControlAxis > 0){
			force = force + transform.right * moveForce;
		}
		
		if(currentControlAxis < 0){
			force = force + -transform.right * moveForce;
		}
		if(groundLevel < currentAltitude){
			force = force + transform.up * altitudeForce;
		}
		if(groundLevel > currentAltitude){
			force = force + -transform.up * altitudeForce;
		}
	}
	
	//updates the forces on the character
	private void ApplyMove(){
		// Force is built in Update but applied in FixedUpdate, so it is applied once per physics
		// step.
		GetComponent<Rigidbody>().AddForce(force);
	}
	
	void OnCollisionEnter(Collision collision){	
		if(enabled){		
		    foreach (ContactPoint contact in collision.contacts) {
				Vector3 vector = transform.position - contact.point;
				// Each contact point adds a 35 impulse away from it, so several contacts push
				// harder.
				GetComponent<Rigidbody>().AddForce(vector.normalized * 35f, ForceMode.Impulse);
			}
		}
	}
}
