/*
 * Counts a minutes, seconds and milliseconds value down to zero and shows it as MM:SS:CC on a tk2d
 * text mesh. MessageSystem messages registered in Awake set, start and pause the countdown, and
 * can also freeze it for a set time. On each running frame the remaining time is compared with
 * every Schedule, and a schedule's message is broadcast once when the remaining time falls to or
 * below its time. A timed freeze holds the count, blinks the text through TextBlinker and plays
 * soundTimeStop until its seconds run out.
 */
using UnityEngine;

[System.Serializable]
public class TimeHelper
{
	public int minutes;
	public int seconds;
	public int milliseconds;
}

[System.Serializable]
public class Schedule
{
	public string messageName;
	
	public TimeHelper time;
	
	public bool isTriggered;
}

public class CountTimeTimerBehaviour : MonoBehaviour 
{
	public int minutes = 0;
	public int seconds = 0;
	public int milliseconds = 0;
	
	public Schedule[] scheduler;
	
	public bool run = false;
	
	public int TimeInMilliseconds
	{
		get
		{
			// Example: 1 minute, 5 seconds and 250 ms give 65250, and a TimeInSeconds of 65.25.
			return (minutes * 60 * 1000)
					+ (seconds * 1000)
					+ milliseconds;
		}
	}
	
	public float TimeInSeconds
	{
		get
		{
			return TimeInMilliseconds * 0.001f;
		}
	}
	
	private bool timedPause;
	private float pauseTimer;
	
	private float previousTimeInSeconds;
	public float DeltaTimeInSeconds
	{
		get
		{
			// Positive while counting down, because previousTimeInSeconds is taken at the start of
			// each Update; read it after Update to get that frame's decrease.
			return previousTimeInSeconds - TimeInSeconds;
		}
	}
	
	public bool IsRunning
	{
		get
		{
			return run;
		}
	}
	
	// Use this for initialization
	void Awake () 
	{
		MessageSystem.AddListener<TimeHelper>("SetTimer", SetTimer);
		
		MessageSystem.AddListener("StartTimer", StartTimer);
		MessageSystem.AddListener("PauseTimer", PauseTimer);
		MessageSystem.AddListener<float>("PauseTimerFor", PauseTimerFor);
		MessageSystem.AddListener("StopPauseTimerFor", StopPauseTimerFor);
		
		guiTextTime = gameObject.GetComponent<tk2dTextMesh>();
		
		
	}
	
	private tk2dTextMesh guiTextTime;
	private TextBlinker textBlinker;
	// Use this for initialization
	void Start ()
	{
		// Carries overflow upward: 2500 ms becomes 2 s and 500 ms, and 75 s becomes 1 min 15 s.
		while(milliseconds > 999)
		{
			seconds++;
			milliseconds -= 1000;
		}
		while(seconds > 59)
		{
			minutes++;
			seconds -= 60;
		}
		
		TimeHelper t = new TimeHelper();
		t.minutes = minutes;
		t.seconds = seconds;
		t.milliseconds = milliseconds;
		SetTime(t);
		
		textBlinker = GetComponent<TextBlinker>();
		
		GetComponent<AudioSource>().clip = soundTimeStop;
	}
	
	// Update is called once per frame
	void Update () 
	{
		previousTimeInSeconds = TimeInSeconds;
		if(run)
		{
			if(timedPause)
			{
				// A timed freeze only uses up time while run is true; when it runs out, the
				// blinker and the freeze sound stop.
				pauseTimer -= Time.deltaTime;
				if(pauseTimer < 0)
				{ 
					pauseTimer = 0;
					timedPause = false;
					textBlinker.enabled = false;
					if(soundTimeStop)
					{
						GetComponent<AudioSource>().Stop();
					}
				}
			}
			else
			{
				if(milliseconds > 0)
				{
					// Truncated frame time can push milliseconds below zero, and the next frame
					// then borrows 1000 from seconds: 10 ms minus 16 gives -6, then 994 with one
					// second less.
					milliseconds -= (int)(Time.deltaTime * 1000);
				}
				else if(seconds > 0 || minutes > 0)
				{
					milliseconds += 1000;
					seconds--;
					// At 0 s with minutes left, seconds becomes -1 and borrows a minute, giving
					// 59.
					if(seconds < 0 && minutes > 0)
					{
						seconds += 60;
						minutes--;
					}
				}
				else
				{
					milliseconds = 0;
				}
				string time = string.Empty;
				
				if(minutes < 10)
				{
					time += '0';
				}
				time += minutes + ":";
				
				if(seconds < 10)
				{
					time += '0';
				}
				time += seconds + ":";
				
				// Shows hundredths: 994 ms displays as 99 and 50 ms as 05.
				int hakchRoundedMilliseconds = milliseconds / 10;
				if(hakchRoundedMilliseconds < 10)
				{
					time += '0';
				}
				time += hakchRoundedMilliseconds;
				
				guiTextTime.text = time;
				
				foreach(Schedule s in scheduler)
				{
					int sTime = (s.time.minutes * 60 * 1000) + (s.time.seconds * 1000) + s.time.milliseconds;
					int cTime = (minutes * 60 * 1000) + (seconds * 1000) + milliseconds;
					// Once triggered, a schedule is skipped by this loop; a schedule set to zero
					// fires when the count reaches zero.
					if(!s.isTriggered && sTime >= cTime)
					{	
						MessageSystem.Broadcast(s.messageName);
						s.isTriggered = true;
					}
				}
			}
		}
	}
	
	public void SetTimer(TimeHelper time)
	{
		minutes = time.minutes;
		seconds = time.seconds;
		milliseconds = time.milliseconds;
		
		// Set before normalizing, but the total is the same either way, so DeltaTimeInSeconds
		// reads zero right after this call.
		previousTimeInSeconds = TimeInSeconds;
		// Setting the timer also stops it, so StartTimer must be sent again.
		run = false;
		while(milliseconds > 999)
		{
			seconds++;
			milliseconds -= 1000;
		}
		while(seconds > 59)
		{
			minutes++;
			seconds -= 60;
		}
		
		TimeHelper newTime = new TimeHelper();
		newTime.minutes = minutes;
		newTime.seconds = seconds;
		newTime.milliseconds = milliseconds;
		SetTime(newTime);
	}
	
	public void StartTimer()
	{
		run = true;
		if(timedPause)
		{
			// A pending timed freeze resumes blinking when the timer is restarted.
			textBlinker.enabled = true;
		}
	}
	
	public void PauseTimer()
	{
		run = false;
		if(timedPause)
		{
			textBlinker.enabled = false;
		}
	}
	
	public void SetTime(TimeHelper time)
	{	
		guiTextTime.text = string.Empty;
		if(time.minutes < 10)
		{
			guiTextTime.text += '0';
		}
		guiTextTime.text += time.minutes + ":";
		
		if(time.seconds < 10)
		{
			guiTextTime.text += '0';
		}
		guiTextTime.text += time.seconds + ":";
		
		int hakchRoundedMilliseconds = time.milliseconds / 10;
		if(hakchRoundedMilliseconds < 10)
		{
			guiTextTime.text += '0';
		}
		guiTextTime.text += hakchRoundedMilliseconds;
	}
	
	public void PauseTimerFor(float pauseTime)
	{
		timedPause = true;
		// Freezes add up: a second call of 2 seconds during a 2 second freeze extends the
		// remaining freeze by 2.
		pauseTimer += (float)pauseTime;
		textBlinker.enabled = true;
		if(soundTimeStop)
		{
			GetComponent<AudioSource>().Play();
		}
	}
	
	public void StopPauseTimerFor()
	{
		// The freeze ends on the next running frame, when pauseTimer drops below zero.
		pauseTimer = 0;
	}
	
	public AudioClip soundTimeStop;
}
