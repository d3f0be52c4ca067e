/*
 * Serializable data holder with public fields: two string lists that start empty, play time as
 * separate minute, second and millisecond counts, a victory flag, two plotnium counts and a seed.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StatisticsDataOld {

    public List<string> enemiesKilled = new List<string>();
    public List<string> enemiesKilledBy = new List<string>();
    public int minutesPlayed;
    public int secondsPlayed;
    public int millisecondsPlayed;
    public bool victory;
    public int collectedPlotnium;
    public int allPlotnium;
    public int seed;

    public StatisticsDataOld()
    {
        
    }
}
