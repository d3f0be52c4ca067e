/*
 * Starts background scrolling once the clock's remaining seconds fall below a trigger time fixed
 * at start.
 */
using UnityEngine;

public class MoonBehaviour : MonoBehaviour
{
	public BackgroundBehaviour backgroundBehaviour;

	CountTimeTimerBehaviour timer;
	float triggerTime;

	public float moveSpeed = 1;

	public float minTriggerTime = 90;

	void Start ()
	{
		timer = GameObject.Find("Clock").GetComponent<CountTimeTimerBehaviour>();

		// Half the clock's time at start, but at least minTriggerTime: 330 s gives 165 and 120 s
		// gives 90.
		triggerTime = Mathf.Max(timer.TimeInSeconds*0.5f, minTriggerTime);
	}

	void Update ()
	{
		if(!backgroundBehaviour.useScroll && timer.IsRunning && timer.TimeInSeconds < triggerTime)
		{
			backgroundBehaviour.useScroll = true;
		}
	}

	void UpdateMovement()
	{
		if(timer.IsRunning && timer.TimeInSeconds < triggerTime)
		{
			Vector3 newPosition = transform.position;
			// Moves upward at moveSpeed units per second under the same clock condition as Update.
			newPosition.y += moveSpeed*Time.deltaTime;
			transform.position = newPosition;
		}
	}
}
