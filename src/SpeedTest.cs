/*
 * Runs a button-sequence game. On each timer expiry a random button index from 0 to 3 is queued
 * and announced through buttonFlash, and presses must match the queue head in order. The timer
 * only counts down after the first press. A wrong press, a press on an empty queue or a queue
 * longer than maxBufferLength loses. Answering every flash wins, and either result goes to the
 * result callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpeedTest : MonoBehaviour 
{
	public float maxDelayDivider = 1f;

	private Action<STMessages> ownerMessage;
	private Action<int> buttonFlash;
	private Action<bool, int> result;
	private bool isGameOn;
	private bool isFirstButtonDone;

	private Queue<int> queue;
	private int points;

	private float timer;
	private float delay;
	private int currentButton;

	private int maxBufferLength = 5;
	private int maxFlashCount = 10;
	private int flashCount;

	private float difficulty;
	private float minDifficulty;

	public bool IsGameOn { get { return isGameOn; } }
	public int Points { get { return points; } }

	public void InitializeGame(Action<STMessages> ownerMessage, 
	                           Action<int> buttonFlash, 
	                           Action<bool, int> result, 
	                           float beginingDelay, 
	                           int maxFlashes,
	                           int maxBufferLength,
	                           float difficulty,
	                           float minDifficulty)
	{
		// With any null callback the game is not set up and the call returns early.
		if (ownerMessage == null || buttonFlash == null || result == null)
		{
			Debug.LogError("Speed Test event objects are null");
			return;
		}

		queue = new Queue<int>();
		points = 0;
		timer = 0;
		flashCount = 0;

		this.ownerMessage = ownerMessage;
		this.buttonFlash = buttonFlash;
		this.result = result;
		this.maxFlashCount = maxFlashes;
		this.maxBufferLength = maxBufferLength;
		this.difficulty = difficulty;
		this.minDifficulty = minDifficulty;

		currentButton = UnityEngine.Random.Range(0, 4);

		delay = beginingDelay;
		isFirstButtonDone = false;
		isGameOn = true;

		ownerMessage(STMessages.GAMESTART);
	}

	public void ActivateFirstButton()
	{
		GetNewButton();
		float realDifficulty = Mathf.Max(difficulty, minDifficulty) * maxDelayDivider;
		// The interval shrinks as more flashes have been shown: delay / (flashCount × difficulty +
		// 1) + 0.2 s, with difficulty floored at minDifficulty. Example: delay 2, difficulty 0.5,
		// divider 1 and 2 flashes give 2/2 + 0.2 = 1.2 s.
		timer = delay / ((flashCount * realDifficulty) + 1f) + 0.2f;
	}

	void Update () 
	{
		if (isGameOn && isFirstButtonDone)
		{
			if (timer > 0)
			{
				timer -= Time.deltaTime;
			}
			else
			{
				UpdateGame();
				float realDifficulty = Mathf.Max(difficulty, minDifficulty) * maxDelayDivider;
				timer = delay / ((flashCount * realDifficulty) + 1f) + 0.2f;
			}
		}
	}

	void UpdateGame()
	{
		// A maxFlashCount of -1 allows endless flashes. Otherwise, once the limit is reached,
		// buttonFlash(-1) is sent on each expiry.
		if (maxFlashCount == -1 || flashCount < maxFlashCount)
		{
			//add new step
			GetNewButton();

			//check for owerflow
			if (queue.Count > maxBufferLength)
			{
				ownerMessage(STMessages.BUFFERFULL);
				EndGame(false);
			}
		}
		else
		{
			//just finish it
			buttonFlash(-1);
		}
	}

	void GetNewButton()
	{
		// Adding 1 to 3 and wrapping by 4 always gives a button different from the previous one,
		// e.g. 3 + 2 = 5 wraps to 1.
		currentButton += UnityEngine.Random.Range(1, 4);
		if (currentButton > 3)
		{
			currentButton -= 4;
		}
		queue.Enqueue(currentButton);
		buttonFlash(currentButton);
		flashCount++;
	}

	void CheckButton(int button)
	{
		if (isGameOn)
		{
			isFirstButtonDone = true;
			if (queue.Count > 0)
			{
				int step = queue.Dequeue();
				if (button == step)
				{
					points ++;
					ownerMessage(STMessages.BUTTONCORRECT);
				}
				else
				{
					ownerMessage(STMessages.BUTTONINCORRECT);
					EndGame(false);
					return;
				}
			}
			else
			{
				ownerMessage(STMessages.BUTTONINCORRECT);
				EndGame(false);
				return;
			}

			// A win needs the queue to be empty and exact equality with the flash limit, which a
			// limit of -1 never reaches.
			if (queue.Count <= 0 && flashCount == maxFlashCount)
			{
				EndGame(true);
			}
		}
	}

	public void EndGame(bool victory)
	{
		isGameOn = false;
		result(victory, points);
	}

	#region Input

	public void Button0Pressed()
	{
		CheckButton(0);
	}
	public void Button1Pressed()
	{
		CheckButton(1);
	}
	public void Button2Pressed()
	{
		CheckButton(2);
	}
	public void Button3Pressed()
	{
		CheckButton(3);
	}

	#endregion
}
