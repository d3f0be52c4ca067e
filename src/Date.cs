/*
 * Serializable calendar date and time of day, each held as its own integer.
 */
using System;

[Serializable]
public class Date {
	public int day;
	public int month;
	public int year;

	public int minutes;
	public int hours;
}
