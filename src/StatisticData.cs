/*
 * Records per-level play statistics and keeps a list of them in PlayerPrefs as text. SaveStats
 * writes each record with CSVSerializer, one field per line, and ends each record with a
 * semicolon. LoadStats splits the text on semicolons and reads each part back, returning an empty
 * array when nothing is stored.
 */
using UnityEngine;
using System;

[Serializable]
public class StatisticData
{
    public int Level;
    public int Sample;
    public int StartSeconds;
    public int RemainingSeconds;

    public int CreatedGreyCops;
    public int CreatedCrabs;
    public int CreatedReptilians;
    public int CreatedSaucers;
    public int CreatedRingCannons;
    public int CreatedParasitePlants;

    public int KilledGreyCops;
    public int KilledCrabs;
    public int KilledReptilians;
    public int KilledSaucers;
    public int KilledRingCannons;
    public int KilledParasitePlants;

    public int CreatedPlotnium;
    public int CollectedPlotnium;

    public int CreatedBombslots;
    public int ArmedBombslots;

    public bool DefeatedAllEnemies;
    public bool NoSacrifice;
    public bool NoDeaths;
    public bool CollectedAllPlotnium;
    public bool LevelCompleted;

    public static StatisticData[] LoadStats()
    {
        string sData = PlayerPrefs.GetString("ASLStatistics");
		if ( string.IsNullOrEmpty( sData ) )
		{
			return new StatisticData[0];
		}
        return Unstringgify(sData);
    }

    public static void SaveStats(StatisticData[] sData)
    {
        string serializedStats = Stringgify(sData);
        PlayerPrefs.SetString("ASLStatistics", serializedStats);
    }

    static string Stringgify(StatisticData[] sData)
    {
        CSVSerializer<StatisticData> sHandler = new CSVSerializer<StatisticData>();
        string val = string.Empty;
        for (int i = 0; i < sData.Length; i++)
        {
            // Each record is followed by ";", so two records give "rec1;rec2;", and
            // RemoveEmptyEntries drops the trailing empty part on load.
            val += sHandler.Serialize(sData[i]) + ";";
        }
        return val;
    }

    static StatisticData[] Unstringgify(string sData)
    {
        CSVSerializer<StatisticData> sHandler = new CSVSerializer<StatisticData>();
        string[] serializations = sData.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
        StatisticData[] stats = new StatisticData[serializations.Length];
        for (int i = 0; i < serializations.Length; i++)
        {
            // Each part goes through DeSerialize, which pairs lines with fields by position, so
            // stored text must follow the current field order of StatisticData.
            stats[i] = sHandler.DeSerialize(serializations[i]);
        }
        return stats;
    }
}
