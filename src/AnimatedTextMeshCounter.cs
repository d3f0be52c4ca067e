/*
 * Animates a number in a tk2d text mesh toward a goal value, moving one step per delay interval
 * and playing a sound on each step. The Set, Add and Remove overloads only move the goal and start
 * the counter. Update then advances the shown value, redraws the text and calls OnFinished once
 * the goal is reached. SetAmountImmediate and Clear jump the shown value without animating.
 */
using UnityEngine;
using System;

public class AnimatedTextMeshCounter : MonoBehaviour
{
	public enum CounterMode { FLOAT, INTEGER }
	public float normalStepSize = 1.0f;

	public float normalStepDelay = 0.25f;
	public tk2dTextMesh textMesh;
	/// <summary>
	/// CounterMode to use. (Float or integer)
	/// </summary>
	public CounterMode mode;
	public string prefix;
	public AudioClip stepSound;
	public float soundVolume = 1.0f;

	/// <summary>
	/// Action to call when finished.
	/// </summary>
	public Action OnFinished;
	float stepSize;
	float stepTimer;
	float currentValue;
	float goalValue;

	bool run;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (run)
		{
			stepTimer += Time.deltaTime;
			if (stepTimer >= normalStepDelay)
			{
				stepTimer = 0;
				// Clamping the remaining distance to plus or minus stepSize moves at most one step
				// per tick, and closes the gap in one move when it is smaller: current 0, goal
				// 2.5, step 1 shows 1, 2, then 2.5.
				float toGoal = goalValue - currentValue;
				toGoal = Mathf.Clamp(toGoal, -stepSize, stepSize);
				currentValue = currentValue + toGoal;

				float toGoalAfterStatStep = Mathf.Abs(goalValue - currentValue);

				if (toGoalAfterStatStep <= float.Epsilon)
				{
					// run is cleared before OnFinished, so a handler may start a new count.
					run = false;
					if (OnFinished != null)
					{
						OnFinished();
					}
				}
				

				// The text and sound are also updated on the finishing step, after OnFinished has
				// run.
				UpdateTextMesh();
				PlaySound();
			}
		}
	}

	void PlaySound()
	{
		// No sound is broadcast on a step that shows zero.
		if (stepSound != null && currentValue != 0)
		{
			MessageSystem.Broadcast<AudioClip, float>("PlaySoundOneShot", stepSound, soundVolume);
		}
	}

	void UpdateTextMesh()
	{
		textMesh.text = prefix;
		switch(mode)
		{
			case CounterMode.FLOAT : textMesh.text += currentValue.ToString(); break;
			
			// Integer mode truncates toward zero before applying the "# ##0" pattern, so 12345.7
			// shows as 12 345.
			case CounterMode.INTEGER : textMesh.text += ((int)currentValue).ToString("# ##0"); break;
		}
	}

	public void SetAmountImmediate(float amount)
	{
		currentValue = amount;
		goalValue = amount;
		UpdateTextMesh();
		// Both values are set before stopping, so a counter that is running stops at the new
		// amount rather than stepping to an old goal.
		StopCounter();
	}

	public void SetAmountImmediate(int amount)
	{
		SetAmountImmediate((float)amount);
	}
	
	public void SetAmount(float amount)
	{
		goalValue = amount;
		StartCounter();
	}
	
	public void SetAmount(int amount)
	{
		SetAmount((float)amount);
	}
	
	public void SetAmount(float amount, float stepSize)
	{
		goalValue = amount;
		StartCounter(stepSize);
	}
	
	public void SetAmount(int amount, int stepSize)
	{
		SetAmount((float)amount, (float)stepSize);
	}
	
	public void AddAmount(float amount)
	{
		// Adds to the goal rather than the shown value, so calls made while counting accumulate:
		// goal 10, plus 5, plus 5 counts on to 20.
		goalValue = goalValue + amount;
		StartCounter();
	}
	
	public void AddAmount(int amount)
	{
		AddAmount((float)amount);
	}

	public void AddAmount(float amount, float stepSize)
	{
		goalValue = goalValue + amount;
		StartCounter(stepSize);
	}

	public void AddAmount(int amount, int stepSize)
	{
		AddAmount((float)amount, (float)stepSize);
	}

	public void RemoveAmount(float amount)
	{
		goalValue = goalValue - amount;
		StartCounter();
	}

	public void RemoveAmount(int amount)
	{
		RemoveAmount((float)amount);
	}

	public void RemoveAmount(float amount, float stepSize)
	{
		goalValue = goalValue - amount;
		StartCounter(stepSize);
	}
	
	public void RemoveAmount(int amount, int stepSize)
	{
		RemoveAmount((float)amount, (float)stepSize);
	}

	public void StartCounter()
	{
		// stepSize is replaced even while running, but the timer resets only when the counter
		// starts, so a running count keeps its rhythm.
		stepSize = normalStepSize;
		if(!run)
		{
			stepTimer = 0;
			run = true;
		}
	}

	public void StartCounter(float stepSize)
	{
		this.stepSize = stepSize;
		if(!run)
		{
			stepTimer = 0;
			run = true;
		}
	}

	public void StopCounter()
	{
		run = false;
	}

	public void Clear()
	{
		run = false; currentValue = 0; goalValue = 0;
		UpdateTextMesh();
	}
}
