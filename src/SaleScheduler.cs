/*
 * Maps each weekday to a sale product set in the inspector and finds the run of consecutive days
 * that share today's product. The week is indexed Monday 0 to Sunday 6, and runs never wrap past
 * Monday or Sunday, so a product set on both Sunday and Monday counts as two separate runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SaleScheduler : MonoBehaviour {

	public ProductIDs monday = ProductIDs.test_purchase_1;
	public ProductIDs tuesday = ProductIDs.test_purchase_1;
	public ProductIDs wednesday = ProductIDs.test_purchase_1;
	public ProductIDs thursday = ProductIDs.test_purchase_1;
	public ProductIDs friday = ProductIDs.test_purchase_1;
	public ProductIDs saturday = ProductIDs.test_purchase_1;
	public ProductIDs sunday = ProductIDs.test_purchase_1;

	/// <summary>
	/// Walks back from today while earlier days hold the same product and stops at the first
	/// different one. With Monday to Wednesday selling A and today Tuesday, the result is one day
	/// earlier. The time of day of today is kept.
	/// </summary>
	public DateTime GetSaleStartDay(DateTime today)
	{
		ProductIDs targetID = GetProductId(today.DayOfWeek);
		int index = GetProductIndex(today.DayOfWeek);
		List<ProductIDs> list = GetWeekOfIds();
		DateTime startDate = today;

		for(int i = index - 1; i >= 0; i--)
		{
			if(list[i] == targetID)
			{
				startDate = today.AddDays(-(index-i));
			}
			else
			{
				break;
			}
		}

		return startDate;
	}

	/// <summary>
	/// Walks forward the same way and returns the day after the last matching day, an exclusive
	/// end; with Monday to Wednesday on A and today Tuesday it returns Thursday.
	/// </summary>
	public DateTime GetSaleEndDay(DateTime today)
	{
		ProductIDs targetID = GetProductId(today.DayOfWeek);
		int index = GetProductIndex(today.DayOfWeek);
		List<ProductIDs> list = GetWeekOfIds();
		DateTime endDate = today;
		for(int i = index + 1; i < list.Count; i++)
		{
			if(list[i] == targetID)
			{
				endDate = today.AddDays(i-index);
			}
			else
			{
				break;
			}
		}

		return endDate.AddDays(1);
	}

	public ProductIDs GetTodaysSale(DateTime today)
	{
		return GetProductId(today.DayOfWeek);
	}

	private ProductIDs GetProductId(DayOfWeek day)
	{
		switch(day)
		{
			case DayOfWeek.Monday:
				return monday;
			case DayOfWeek.Tuesday:
				return tuesday;
			case DayOfWeek.Wednesday:
				return wednesday;
			case DayOfWeek.Thursday:
				return thursday;
			case DayOfWeek.Friday:
				return friday;
			case DayOfWeek.Saturday:
				return saturday;
			case DayOfWeek.Sunday:
				return sunday;
			default:
				return monday;
		}
	}

	private int GetProductIndex(DayOfWeek day)
	{
		switch(day)
		{
			case DayOfWeek.Monday:
				return 0;
			case DayOfWeek.Tuesday:
				return 1;
			case DayOfWeek.Wednesday:
				return 2;
			case DayOfWeek.Thursday:
				return 3;
			case DayOfWeek.Friday:
				return 4;
			case DayOfWeek.Saturday:
				return 5;
			case DayOfWeek.Sunday:
				return 6;
			default:
				return 0;
		}
	}

	public List<ProductIDs> GetWeekOfIds()
	{
		return new List<ProductIDs>{monday, tuesday, wednesday, thursday, friday, saturday, sunday};
	}

	/// <summary>
	/// ContextMenu lets these checks run from the component's inspector menu, logging to the
	/// console.
	/// </summary>
	[ContextMenu("Test Today")]
	public void TestToday()
	{
		Debug.Log("Sale Product: " + GetTodaysSale(DateTime.Today));
		Debug.Log("Sale Start Day: " + GetSaleStartDay(DateTime.Today));
		Debug.Log("Sale End Day: " + GetSaleEndDay(DateTime.Today));
	}

	[ContextMenu("Test Custom Day")]
	public void TestCustom()
	{
		Debug.Log("Sale Product: " + GetTodaysSale(DateTime.Today.AddDays(-4)));
		Debug.Log("Sale Start Day: " + GetSaleStartDay(DateTime.Today.AddDays(-4)));
		Debug.Log("Sale End Day: " + GetSaleEndDay(DateTime.Today.AddDays(-4)));
	}
}
