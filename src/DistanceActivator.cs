using UnityEngine;

/// <summary>
/// Fires enter or exit events when the target's distance from center is near checkDistance, within
/// a threshold band.
/// </summary>
public class DistanceActivator : MonoBehaviour {
	public Transform target;
	public Transform center;
	public GameObject activatedObject;

	/// <summary>
	/// The checkDistance. 
	/// </summary>
	[SerializeField]
	private float checkDistance;
	public float CheckDistance{
		get{ return checkDistance;}
		set{
			checkDistance = value;
			checkDistanceSqr = checkDistance * checkDistance;
			// The band is stored as a squared-distance difference: distance 10 and threshold 1
			// give 121-100 = 21.
			checkTresholdSqr = (checkDistance+checkTreshold) * (checkDistance + checkTreshold) - checkDistanceSqr;
			// Forces the next measurement to fire an event under the new settings.
			isFirstTime = true;
		}
	}
	/// <summary>
	/// The checkThreshold. Used because doing calculations with exact checkDistance values often results in not kicking the event.
	/// </summary>
	[SerializeField]
	private float checkTreshold;
	public float CheckTreshold{
		get{ return checkTreshold;}
		set{
			checkTreshold = value;
			checkTresholdSqr = (checkDistance+checkTreshold) * (checkDistance + checkTreshold) - checkDistanceSqr;
			isFirstTime = true;
		}
	}

	//target enter event for others
	public System.Action onTargetEnteredRange;

	//target exit event for others
	public System.Action onTargetExitedRange;

	//squares of checkDistance and checkThreshold for internal calculations
	private float checkDistanceSqr;
	private float checkTresholdSqr;
	
	private bool isInRange;

	private bool isFirstTime = true;

	// Use this for initialization
	void Start () {
		//check distance is squared for easier calculations
		checkDistanceSqr = checkDistance * checkDistance;
		checkTresholdSqr = (checkDistance+checkTreshold) * (checkDistance + checkTreshold) - checkDistanceSqr;
		MeasurekDistance();
	}

	
	// Update is called once per frame
	void Update () {
		MeasurekDistance();
	}

	void MeasurekDistance(){
		if(target != null && center != null){
			// Squared distance avoids a square root each frame.
			float dist = (target.position - center.position).sqrMagnitude;
			//reuse this variable
			dist = Mathf.Abs(dist - checkDistanceSqr);
			// In range means the squared distance is within checkTresholdSqr of checkDistanceSqr,
			// a ring around the radius rather than a filled sphere.
			if(dist <= checkTresholdSqr){
				// isFirstTime makes the first check always report its state, even if it matches
				// the default.
				if(!isInRange || isFirstTime){
					isFirstTime = false;
					isInRange = true;
					if(activatedObject != null){
						activatedObject.SetActive(true);
					}
					//call OnEnter if anyone is listening
					if(onTargetEnteredRange != null){
						onTargetEnteredRange();
					}
				}
			}else{
				if(isInRange || isFirstTime){
					isFirstTime = false;
					isInRange = false;
					if(activatedObject != null){
						activatedObject.SetActive(false);
					}
					//call OnExit if anyone is listening
					if(onTargetExitedRange != null){
						onTargetExitedRange();
					}
				}
			}
		}
	}
}
