/*
 * Counts down to targetDate while running: every frame it recomputes the time left from the clock
 * and writes it into two number and two unit labels. It calls OnTimeEnd once when the time reaches
 * zero. SetDate refreshes the labels right away even while stopped.
 */
using System;
using UnityEngine;

public class ProductTimer : MonoBehaviour {

	public tk2dTextMesh number1;
	public tk2dTextMesh number2;
	public tk2dTextMesh unit1;
	public tk2dTextMesh unit2;

	public StateRotator stateRotator;

	public Action OnTimeEnd;

	private bool running;

	public DateTime targetDate = default(DateTime);

	public bool Running
	{
		get
		{
			return running;
		}
	}

	void Start () 
	{

	}
	
	void Update () 
	{
		UpdateSale();
	}

	public void StartTimer()
	{
		running = true;
	}

	public void StopTimer()
	{
		running = false;
	}

	public void SetDate(DateTime date)
	{
		targetDate = date;
		TimeSpan timeLeft = targetDate - DateTime.Now;
		
		UpdateSaleLabel(timeLeft);
	}

	private void UpdateSale()
	{
		if(running)
		{
			TimeSpan timeLeft = targetDate - DateTime.Now;

			UpdateSaleLabel(timeLeft);

			if(timeLeft.TotalSeconds <= 0)
			{
				running = false;
				if(OnTimeEnd != null)
				{
					OnTimeEnd();
				}
			}
		}
	}

	/// <summary>
	/// Shows the two largest units: 1 day 5 hours gives "1 d 5 h", 2 hours 30 minutes gives "2 h 30
	/// m", and anything under an hour shows minutes and seconds.
	/// </summary>
	private void UpdateSaleLabel(TimeSpan span)
	{
		if(span.Days > 0)
		{
			unit1.text = "d";
			unit2.text = "h";
			number1.text = span.Days.ToString();
			number2.text = span.Hours.ToString();
		}
		else if(span.Hours > 0)
		{
			unit1.text = "h";
			unit2.text = "m";
			number1.text = span.Hours.ToString();
			number2.text = span.Minutes.ToString();
		}
		else
		{
			unit1.text = "m";
			unit2.text = "s";
			number1.text = span.Minutes.ToString();
			number2.text = span.Seconds.ToString();
		}
	}
}
