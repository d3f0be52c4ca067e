/*
 * Serializable wrapper holding the high-score table as an array of ScoreData entries.
 */
using System;

[Serializable]
public class HighScoreData
{
	public ScoreData[] scoreTable;
}
