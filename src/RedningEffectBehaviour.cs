/*
 * After StartRedning, fades in a red haze sprite, raising its alpha only while the clock timer is
 * running. Briefing messages deactivate and then reactivate the object.
 */
using UnityEngine;

public class RedningEffectBehaviour : MonoBehaviour
{
	bool isRedChangeOn;
	
	tk2dSprite TheRedHaze;
	CountTimeTimerBehaviour timer;
	
	float changeAmount;
	
	public float changeTime = 60.0f;
	
	void Awake()
	{
		MessageSystem.AddListener("StartRedning", new Callback(StartRedning));
		MessageSystem.AddListener("GameStateBriefingEnter", new Callback(BriefingEnter));
		MessageSystem.AddListener("GameStateBriefingExit", new Callback(BriefingExit));
	}
	
	void Start ()
	{
		TheRedHaze = GameObject.Find("RednessSprite").GetComponent<tk2dSprite>();
		timer = GameObject.Find("Clock").GetComponent<CountTimeTimerBehaviour>();
		changeAmount = 1.0f/changeTime;
	}
	
	void Update()
	{
		if(TheRedHaze != null)
		{
			if(isRedChangeOn)
			{
				if(timer.IsRunning == true)
				{
					TheRedHaze.color = new Color(TheRedHaze.color.r, TheRedHaze.color.g, TheRedHaze.color.b, TheRedHaze.color.a + changeAmount*Time.deltaTime);
				}
			}
		}
	}
	
	private void StartRedning()
	{
		isRedChangeOn = true;
		
		
		// The clock's TimeInSeconds at this moment sets the fade rate: with 120, alpha rises by
		// 1/120 per second while the clock runs.
		changeTime = timer.TimeInSeconds;
		changeAmount = 1.0f/changeTime;
	}
	
	void BriefingEnter()
	{
		this.gameObject.SetActive(false);
	}

	void BriefingExit()
	{
		this.gameObject.SetActive(true);
	}
}
