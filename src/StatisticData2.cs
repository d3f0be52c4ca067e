/*
 * Holds play statistics as parallel lists, where each index across all lists describes one
 * recorded sample. The set is saved to PlayerPrefs as a CSV string under a key and loaded back the
 * same way.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class StatisticData2 {
    /// <summary>
    /// Every list gains one entry per sample, and code that copies by index needs every list to be
    /// at least as long as Level.
    /// </summary>
    public List<int> Level = new List<int>();
    public List<int> Sample = new List<int>();
    public List<int> StartSeconds = new List<int>();
    public List<int> RemainingSeconds = new List<int>();

    public List<int> CreatedGreyCops = new List<int>();
    public List<int> CreatedCrabs = new List<int>();
    public List<int> CreatedReptilians = new List<int>();
    public List<int> CreatedSaucers = new List<int>();
    public List<int> CreatedRingCannons = new List<int>();
    public List<int> CreatedParasitePlants = new List<int>();

    public List<int> KilledGreyCops = new List<int>();
    public List<int> KilledCrabs = new List<int>();
    public List<int> KilledReptilians = new List<int>();
    public List<int> KilledSaucers = new List<int>();
    public List<int> KilledRingCannons = new List<int>();
    public List<int> KilledParasitePlants = new List<int>();

    public List<int> CreatedPlotnium = new List<int>();
    public List<int> CollectedPlotnium = new List<int>();

    public List<int> CreatedBombslots = new List<int>();
    public List<int> ArmedBombslots = new List<int>();

    /// <summary>
    /// The bool lists follow the same indexing as the int lists.
    /// </summary>
    public List<bool> DefeatedAllEnemies = new List<bool>();
    public List<bool> NoSacrifice = new List<bool>();
    public List<bool> NoDeaths = new List<bool>();
    public List<bool> CollectedAllPlotnium = new List<bool>();
    public List<bool> LevelCompleted = new List<bool>();

    public static StatisticData2 LoadStats(string key) {
        // PlayerPrefs.GetString returns an empty string for a missing key.
        string str = PlayerPrefs.GetString(key);
        // A missing key, or one cleared to an empty string, gives a new empty set, so callers can
        // append without a null check.
        if( string.IsNullOrEmpty(str) == true )
            return new StatisticData2();
        return Unstringgify(str);
    }

    public static void SaveStats(StatisticData2 sData, string key) {
        // The whole set is rewritten under the key on every save.
        string str = Stringgify(sData);
        PlayerPrefs.SetString(key, str);
    }

    /// <summary>
    /// The same CSV text is used for storage and for the email body.
    /// </summary>
    public static string Stringgify( StatisticData2 sData ) {
        CSVSerializer<StatisticData2> serializer = new CSVSerializer<StatisticData2>();
        return serializer.Serialize(sData);
    }

    public static StatisticData2 Unstringgify( string sData ) {
        CSVSerializer<StatisticData2> serializer = new CSVSerializer<StatisticData2>();
        return serializer.DeSerialize(sData);
    }
}
