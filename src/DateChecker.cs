/*
 * Quits the application when the component is enabled after the configured year, month and day.
 */
using UnityEngine;
using System;

public class DateChecker : MonoBehaviour {
	[Header("Lock Date")]
	public int year;
	public int month;
	public int day;

	void OnEnable(){
		DateTime today = System.DateTime.Now;
		DateTime lockDate = new DateTime(year, month, day);

		// The lock date is midnight at the start of that day, so the app quits from that moment
		// on.
		if (lockDate < today){
			DoLocking();
		}
	}

	private void DoLocking(){
		Application.Quit();
	}
		
}
