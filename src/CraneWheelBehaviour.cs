using UnityEngine;

public class CraneWheelBehaviour : MonoBehaviour {
	float speed = -1f;
	bool spinning;
	Vector3 currRotation;
	// Use this for initialization
	void Start () {
		currRotation = new Vector3(0,0,1f);
	}
	
	// Update is called once per frame
	void Update () {
		if(spinning) {
			Spin();
		}
	}

	void Spin() {
		transform.Rotate(currRotation,speed);
	}

	/// <summary>
	/// Speed is degrees per frame around z, not scaled by frame time.
	/// </summary>
	public void StartSpin(float newSpeed) 
	{
		spinning = true;
		speed = newSpeed * -1.5f;
	}

	public void StopSpin() 
	{
		spinning = false;
	}
}
