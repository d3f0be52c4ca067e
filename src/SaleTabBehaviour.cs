/*
 * Shows the sale tab only while a sale is on and bounces it from startPos to endPos. An angle
 * sweeps between 0 and 180 degrees at a speed that accelerates, and each reflection off either end
 * counts as a bounce.
 */
using UnityEngine;
using System;

public class SaleTabBehaviour : MonoBehaviour {

	public ShopMenuBehaviour shopMenu;
	public GameObject tab;

	public Vector3 startPos = Vector3.zero;
	public Vector3 endPos = Vector3.zero;

	public float maxSpeed = 180.0f;
	public float acceleration = 5.0f;
	public int bounces = 2;

	private int bounceCounter = 0;

	private float speed;
	private float angle;
	private int direction = 1;
	public bool run = false;

	void Start () {
	
	}
	
	void Update ()
	{
		if(run)
		{
			UpdateAnimation();
			if(bounceCounter >= bounces+1)
			{
				run = false;
			}
		}
	}

	public void Initialize()
	{
		if(CheckIfSaleOn())
		{
			gameObject.SetActive(true);
			PlayAnimation();
		}
		else
		{
			gameObject.SetActive(false);
			StopAnimation();
		}
	}

	private void PlayAnimation()
	{	
		angle = 90;
		speed = 0;
		bounceCounter = 0;
		direction = 1;
		run = true;
	}

	private void StopAnimation()
	{
		run = false;
	}

	private void UpdateAnimation()
	{
		if(bounceCounter < bounces+1)
		{
			UpdateSpeed();
			UpdateAngle();
			UpdatePosition();
		}
	}

	private void UpdateSpeed()
	{
		if(speed < maxSpeed)
		{
			speed += acceleration * Time.deltaTime;
		}
		else
		{
			speed = maxSpeed;
		}
	}

	private void UpdateAngle()
	{
		angle = angle + direction*(speed * Time.deltaTime);
		// The loop handles a step large enough to pass an end more than once. On the final bounce,
		// bounces plus one, the angle is pinned at that end instead of reflected.
		while(angle > 180.0f || angle < 0.0f)
		{
			if(angle > 180.0f)
			{	
				bounceCounter++;
				if(bounceCounter >= bounces+1)
				{
					angle = 180.0f;
				}
				else
				{
					angle = 180.0f - (angle - 180.0f);
				}
				direction = -direction;
			}
			if(angle < 0.0f)
			{
				bounceCounter++;
				if(bounceCounter >= bounces+1)
				{
					angle = 0.0f;
				}
				else
				{
					angle = -angle;
				}
				direction = -direction;
			}
		}
	}

	private void UpdatePosition()
	{
		// step raises the floor per bounce. The start angle of 90 gives lerp 0, so the tab sits at
		// startPos. With bounces 2, after one reflection lerp stays between 1/3 and 1, and after
		// the third it is fixed at 1, at endPos.
		float step = (1.0f / (bounces+1)) * bounceCounter;
		float val = 1 - Mathf.Sin(angle * Mathf.Deg2Rad);
		float lerp = step + (val*(1.0f-step));
		tab.transform.localPosition = Vector3.Lerp(startPos, endPos, lerp);
	}

	private bool CheckIfSaleOn()
	{
		ShopMenuBehaviour.SaleData data = GameDataAccess.CurrentSaleProduct;
		// A stored sale index of -1 or 0 reports the sale on without checking the schedule.
		if(data.productIndex == -1 || data.productIndex == 0)
		{
			return true;
		}

		DateTime saleStartDate = shopMenu.saleScheduler.GetSaleStartDay(DateTime.Today);
		DateTime saleEndDate = shopMenu.saleScheduler.GetSaleEndDay(DateTime.Today);
		int productIndex = shopMenu.GetProductIndexFromId(shopMenu.saleScheduler.GetTodaysSale(DateTime.Today));

		// Otherwise the sale is on only for a sale product index while today falls within the
		// half-open start to end range.
		if(productIndex >= 0 && ( DateTime.Today >= saleStartDate && DateTime.Today < saleEndDate ))
		{
			return true;
		}

		return false;
	}
}
