/*
 * Moves the crane back and forth along local x in cycles chained by Invoke. PrepareToStart plays a
 * start sound, StartMoving reverses the direction and spins the wheel, and PrepareToStop plays a
 * stop sound. StopMoving then pauses for two to five seconds before the next cycle.
 */
using UnityEngine;

public class CraneBahaviour : MonoBehaviour {
	/// <summary>
	/// Starts at 1, so the first StartMoving flips it to -1 and the first run heads toward
	/// minPosition.
	/// </summary>
	int direction = 1;
	bool moving;

	
	Vector2 currPos;
	public float minPosition = 2f;
	public float maxPosition = 31f;
	public float craneSpeed = 1f;

	AudioSource myAudio;

	/// <summary>
	/// Stays true from PrepareToStop until StopMoving, so the approach check in MoveCrane fires at
	/// most once per run.
	/// </summary>
	bool preparingToStop;

	public AudioClip startSound;
	public AudioClip stopSound;

	public CraneWheelBehaviour wheel;
	// Use this for initialization
	void Start () {
		currPos = transform.localPosition;
		Invoke("PrepareToStart", 2f);
		myAudio = gameObject.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
		if(moving) {
			MoveCrane();
		}
	}

	void MoveCrane() {
		currPos.x += (Time.deltaTime * direction * craneSpeed);		
		// Braking starts one unit before a limit, and the crane keeps moving for the one second
		// until StopMoving. At craneSpeed 1 with minPosition 2, braking starts near x 3 and the
		// crane ends near 2. The timed PrepareToStop is cancelled so it does not run a second
		// time.
		if(currPos.x < minPosition + 1 && !preparingToStop && direction < 0) {
			preparingToStop = true;
			CancelInvoke("PrepareToStop");
			PrepareToStop();
		} else if(currPos.x > maxPosition - 1 && !preparingToStop && direction > 0) {
			preparingToStop = true;
			CancelInvoke("PrepareToStop");
			PrepareToStop();
		}

		transform.localPosition = currPos;
	}

	void StopMoving() {
		preparingToStop = false;
		float time = Random.Range(2f, 5f);
		moving = false;
		if(myAudio) 
		{
			myAudio.Stop();
		}
		wheel.StopSpin();
		Invoke("PrepareToStart", time);
	}

	void StartMoving() {
		// A run lasts 5 to 30 seconds unless the crane nears a limit first.
		float time = Random.Range(5f, 30f);
		direction *= -1;
		moving = true;
		if(myAudio) 
		{
			myAudio.Play();
		}
		wheel.StartSpin(direction);
		Invoke("PrepareToStop", time);
	}

	void PrepareToStop()
	{
		preparingToStop = true;
		if(stopSound) {
			myAudio.PlayOneShot(stopSound);
		}
		Invoke("StopMoving", 1f);
	}

	void PrepareToStart()
	{
		if(startSound) {
			myAudio.PlayOneShot(startSound);
		}
		Invoke("StartMoving", 0.1f);
	}
}
