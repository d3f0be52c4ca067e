/*
 * Serializable high-score entry pairing a name and score with a Date.
 */
using System;

[Serializable]
public class ScoreData
{
	public string name;
	public int score;
	public Date date;
}
