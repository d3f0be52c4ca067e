/*
 * Appends one sample from LevelDataAccess to the all-levels set and saves it. It then rebuilds a
 * second set that keeps only samples whose level is 1 or a multiple of 5, sorted by level. The
 * all-levels set is loaded once in Awake and kept in memory, so each CollectData call extends the
 * same object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class StatisticsCollector : MonoBehaviour {
    /// <summary>
    /// The enum names, turned into strings, are the PlayerPrefs keys, so renaming a value changes
    /// where data is read and written.
    /// </summary>
    public enum StatKeys {
        AslAllStats,
        Asl5Stats
    }

    /// <summary>
    /// Pairs a sample's index in the full set with its level, so the filtered samples can be sorted
    /// by level and still be copied from the right index.
    /// </summary>
    public struct ListHelper {
        public int index;
        public int level;
    }

    /// <summary>
    /// Loaded once in Awake, grown by each CollectData and saved whole every time.
    /// </summary>
    StatisticData2 statsAll;

    void Awake() {
        statsAll = StatisticData2.LoadStats(StatKeys.AslAllStats.ToString());
    }

    [ContextMenu("CollectData")]
    public void CollectData() {
        // Stored one higher than LevelNumber, for example 4 becomes 5, and this is the value the
        // level filter checks.
        statsAll.Level.Add(LevelDataAccess.LevelNumber + 1);
        // Sample numbers count from 1 in collection order, so with three earlier samples the new
        // one is 4.
        statsAll.Sample.Add(statsAll.Sample.Count + 1);
        // The float values are cast to int, which drops the fraction, so 12.9 seconds is stored as
        // 12.
        statsAll.StartSeconds.Add((int)LevelDataAccess.LevelTimeSeconds);
        statsAll.RemainingSeconds.Add((int)LevelDataAccess.TimeSpentSeconds);

        statsAll.CreatedPlotnium.Add(LevelDataAccess.LevelPlotnium);
        statsAll.CollectedPlotnium.Add(LevelDataAccess.CollectedPlotnium);
        statsAll.CollectedAllPlotnium.Add(LevelDataAccess.CollectedAllPlotnium);

        statsAll.ArmedBombslots.Add(LevelDataAccess.ArmedBombslots);
        statsAll.CreatedBombslots.Add(LevelDataAccess.TotalBombslots);

        statsAll.DefeatedAllEnemies.Add(LevelDataAccess.KilledAllEnemies);
        statsAll.NoSacrifice.Add(!LevelDataAccess.Sacrificed);
        // Records true only when the death count is exactly zero.
        statsAll.NoDeaths.Add(LevelDataAccess.Deaths == 0 ? true : false);

        statsAll.LevelCompleted.Add(LevelDataAccess.Victory);

        // A missing name records 0, so every list still gains exactly one entry and the lists stay
        // aligned.
        var createdEnemies = LevelDataAccess.DeprocessCreatedEnemies();
        if(createdEnemies.ContainsKey("GreyAlienCop"))
            statsAll.CreatedGreyCops.Add(createdEnemies["GreyAlienCop"]);
        else
            statsAll.CreatedGreyCops.Add(0);

        if(createdEnemies.ContainsKey("Climber"))
            statsAll.CreatedCrabs.Add(createdEnemies["Climber"]);
        else
            statsAll.CreatedCrabs.Add(0);

        if(createdEnemies.ContainsKey("ParasitePlant"))
            statsAll.CreatedParasitePlants.Add(createdEnemies["ParasitePlant"]);
        else
            statsAll.CreatedParasitePlants.Add(0);

        if(createdEnemies.ContainsKey("ReptilianMib"))
            statsAll.CreatedReptilians.Add(createdEnemies["ReptilianMib"]);
        else
            statsAll.CreatedReptilians.Add(0);

        if(createdEnemies.ContainsKey("RingCannon"))
            statsAll.CreatedRingCannons.Add(createdEnemies["RingCannon"]);
        else
            statsAll.CreatedRingCannons.Add(0);

        if(createdEnemies.ContainsKey("FlyingSaucer"))
            statsAll.CreatedSaucers.Add(createdEnemies["FlyingSaucer"]);
        else
            statsAll.CreatedSaucers.Add(0);

        // Kill counts are looked up under the enemy names with "(Clone)" appended, while creation
        // counts use the plain names.
        var deadEnemies = LevelDataAccess.DeprocessKilledEnemies();
        if(deadEnemies.ContainsKey("GreyAlienCop(Clone)"))
            statsAll.KilledGreyCops.Add(deadEnemies["GreyAlienCop(Clone)"]);
        else
            statsAll.KilledGreyCops.Add(0);

        if(deadEnemies.ContainsKey("Climber(Clone)"))
            statsAll.KilledCrabs.Add(deadEnemies["Climber(Clone)"]);
        else
            statsAll.KilledCrabs.Add(0);

        if(deadEnemies.ContainsKey("ParasitePlant(Clone)"))
            statsAll.KilledParasitePlants.Add(deadEnemies["ParasitePlant(Clone)"]);
        else
            statsAll.KilledParasitePlants.Add(0);

        if(deadEnemies.ContainsKey("ReptilianMib(Clone)"))
            statsAll.KilledReptilians.Add(deadEnemies["ReptilianMib(Clone)"]);
        else
            statsAll.KilledReptilians.Add(0);

        if(deadEnemies.ContainsKey("RingCannon(Clone)"))
            statsAll.KilledRingCannons.Add(deadEnemies["RingCannon(Clone)"]);
        else
            statsAll.KilledRingCannons.Add(0);

        if(deadEnemies.ContainsKey("FlyingSaucer(Clone)"))
            statsAll.KilledSaucers.Add(deadEnemies["FlyingSaucer(Clone)"]);
        else
            statsAll.KilledSaucers.Add(0);

        // Saved after every sample, before the filtered set is rebuilt.
        StatisticData2.SaveStats(statsAll, StatKeys.AslAllStats.ToString());

        // The filtered set is rebuilt from the full history each time and replaces the previous
        // one.
        CollectLevelData5s(statsAll);
    }

    public void CollectLevelData5s(StatisticData2 stats) {
        List<ListHelper> indexes = new List<ListHelper>();
        for(int i = 0; i < stats.Level.Count; ++i) {
            // Keeps level 1 and any level divisible by 5, including 0. For example, levels 1, 5
            // and 10 are kept, while 2 and 6 are dropped.
            if( (stats.Level[i]-1) == 0 ||
                stats.Level[i] % 5 == 0) {
                ListHelper help = new ListHelper();
                help.index = i;
                help.level = stats.Level[i];
                indexes.Add(help);
            }
        }

        // With no matching sample it returns without saving, so the previously stored Asl5Stats
        // stays in place.
        if(indexes.Count == 0)
            return;

        // LINQ OrderBy is a stable sort, so samples of the same level keep their collection order.
        indexes = indexes.OrderBy<ListHelper, int>(o => o.level).ToList<ListHelper>();

        StatisticData2 stats5 = new StatisticData2();
        foreach(ListHelper helper in indexes) {
            // Copies each field at the same index, so every list in stats must be at least as long
            // as Level or this throws.
            int index = helper.index;

            stats5.Level.Add(stats.Level[index]);
            stats5.Sample.Add(stats.Sample[index]);
            stats5.StartSeconds.Add(stats.StartSeconds[index]);
            stats5.RemainingSeconds.Add(stats.RemainingSeconds[index]);

            stats5.CreatedGreyCops.Add(stats.CreatedGreyCops[index]);
            stats5.CreatedCrabs.Add(stats.CreatedCrabs[index]);
            stats5.CreatedReptilians.Add(stats.CreatedReptilians[index]);
            stats5.CreatedSaucers.Add(stats.CreatedSaucers[index]);
            stats5.CreatedRingCannons.Add(stats.CreatedRingCannons[index]);
            stats5.CreatedParasitePlants.Add(stats.CreatedParasitePlants[index]);

            stats5.KilledGreyCops.Add(stats.KilledGreyCops[index]);
            stats5.KilledCrabs.Add(stats.KilledCrabs[index]);
            stats5.KilledReptilians.Add(stats.KilledReptilians[index]);
            stats5.KilledSaucers.Add(stats.KilledSaucers[index]);
            stats5.KilledRingCannons.Add(stats.KilledRingCannons[index]);
            stats5.KilledParasitePlants.Add(stats.KilledParasitePlants[index]);

            stats5.CreatedPlotnium.Add(stats.CreatedPlotnium[index]);
            stats5.CollectedPlotnium.Add(stats.CollectedPlotnium[index]);

            stats5.CreatedBombslots.Add(stats.CreatedBombslots[index]);
            stats5.ArmedBombslots.Add(stats.ArmedBombslots[index]);

            stats5.DefeatedAllEnemies.Add(stats.DefeatedAllEnemies[index]);
            stats5.NoSacrifice.Add(stats.NoSacrifice[index]);
            stats5.NoDeaths.Add(stats.NoDeaths[index]);
            stats5.CollectedAllPlotnium.Add(stats.CollectedAllPlotnium[index]);
            stats5.LevelCompleted.Add(stats.LevelCompleted[index]);
        }

        StatisticData2.SaveStats(stats5, StatKeys.Asl5Stats.ToString());
    }

    [ContextMenu("ClearStatistics")]
    public void ClearStats() {
        // Empty strings make LoadStats return a fresh set, but statsAll in memory keeps its
        // samples, and the next CollectData writes them back.
        PlayerPrefs.SetString(StatKeys.AslAllStats.ToString(), string.Empty);
        PlayerPrefs.SetString(StatKeys.Asl5Stats.ToString(), string.Empty);
    }
}
