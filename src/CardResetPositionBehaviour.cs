/*
 * Eases a card toward a stored end position and rotation during physics steps, then puts its
 * rigidbody to sleep and removes this component. Initialize picks either a fixed per-step blend
 * growth or a blend that follows the time toward an end time.
 */
using UnityEngine;

//Purpose: Move the Card to its end position

public class CardResetPositionBehaviour : MonoBehaviour {
	public Vector3 endPosition;
	public Quaternion endRotation;
	private float lerpValue;
	private float lerpStep = 0.01f;
	private float targetTime;
	private float startTime;
	private bool useTargetTime = false;

	void Awake()	{
		// Defaults the target to the current pose, so a component never initialized stays in
		// place.
		endPosition = transform.position;
		endRotation = transform.rotation;
	}
	
	public void Initialize(Vector3 position, Quaternion rotation)
	{
		GetComponent<Rigidbody>().isKinematic = true;
		endPosition = position;
		endRotation = rotation;
	}

	public void Initialize(Vector3 position, Quaternion rotation, float endTime)	{
		GetComponent<Rigidbody>().isKinematic = true;
		endPosition = position;
		endRotation = rotation;
		// endTime is an absolute time, because it is compared against Time.time rather than added
		// to it.
		targetTime = endTime;
		useTargetTime = true;
		startTime = Time.time;
	}

	void FixedUpdate()	{
		// Destroy(this) removes only this component. The card object stays.
		if (lerpValue >= 1){
			GetComponent<Rigidbody>().Sleep();
			Destroy(this);
		}else{
			if(useTargetTime){
				TakeTimeLerpStep();
			}else{
				TakeLaerpStep();
			}
		}
	}
	
	private void TakeLaerpStep()
	{
		// Each step blends from the current pose, not from the start pose, so movement accelerates
		// toward the target. The first step, at lerpValue 0, does not move the card. A step of
		// 0.01 reaches 1 after about 100 physics steps.
		transform.position = Vector3.Lerp(transform.position,endPosition,lerpValue);
		transform.rotation = Quaternion.Lerp(transform.rotation,endRotation,lerpValue);
		lerpValue += lerpStep;
	}

	private void TakeTimeLerpStep(){
		transform.position = Vector3.Lerp(transform.position,endPosition,lerpValue);
		transform.rotation = Quaternion.Lerp(transform.rotation,endRotation,lerpValue);
		// Computed after the blend, so it takes effect on the next step. With startTime 10 and
		// targetTime 12, Time.time 11 gives 0.5.
		lerpValue = Mathf.InverseLerp(startTime,targetTime,Time.time);
	}

	private void SetDragAndDestory()
	{
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().drag = 15;
	}
}
