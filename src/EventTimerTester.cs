/*
 * Inspector harness for ETimer: setting start or stop calls StartTimer or StopTimer once and
 * clears the flag, and every frame copies CurrentTime and IsRunning into public fields. Each timer
 * event spawns prefab at this object's position.
 */
using UnityEngine;

public class EventTimerTester : MonoBehaviour {

	public GameObject prefab;
	public float time;
	public bool isRunning;
	ETimer eTimer;

	public float timerDelay;

	public bool start;
	public bool stop;
	public bool pause;
	public bool resetOneshot;
	public bool isOneShot;

	// Use this for initialization
	void Start () {

		eTimer = ETimer.GetETimer(timerDelay, isOneShot, timerHandler);

	}
	
	// Update is called once per frame
	void Update () {

		if (start) {
			start = false;
			eTimer.StartTimer();
		}

		if (stop) {
			stop = false;
			eTimer.StopTimer();
		}

		if (pause) {
			pause = false;
		}

		if (resetOneshot) {
			resetOneshot = false;
		}

		time = eTimer.CurrentTime;
		isRunning = eTimer.IsRunning;
	}

	void timerHandler() {
		Instantiate(prefab, transform.position, Quaternion.identity);
	}
}
