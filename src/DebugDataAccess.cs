/*
 * Stores debug switches in PlayerPrefs under DD keys, reading and writing on every access.
 * Booleans are kept as 1 or 0 and read back as true for any nonzero value, so a missing key reads
 * false. DebugSettingsObject moves all eleven values to and from a DebugSettingsData in one step.
 */
using UnityEngine;

public static class DebugDataAccess
{
    /// <summary>
    /// Runs before the first use of any member of this class. Without it, a missing DDTimeScale
    /// would read as 0 rather than 1.
    /// </summary>
    static DebugDataAccess() {
        if (!PlayerPrefs.HasKey("DDTimeScale"))
            TimeScale = 1;
    }

    public static bool DebugOn{
        get{ return Booleanise(PlayerPrefs.GetInt("DDDebugOn")); }
        set{ PlayerPrefs.SetInt("DDDebugOn", DeBooleanise(value)); }
    }

    public static bool ShowFPS{
        get{ return Booleanise(PlayerPrefs.GetInt("DDShowFPS")); }
        set{ PlayerPrefs.SetInt("DDShowFPS", DeBooleanise(value)); }
    }

    public static bool InfiniteHealth{
        get{ return Booleanise(PlayerPrefs.GetInt("DDInfiniteHealth")); }
        set{ PlayerPrefs.SetInt("DDInfiniteHealth", DeBooleanise(value)); }
    }

    public static bool InfiniteFuel{
        get{ return Booleanise(PlayerPrefs.GetInt("DDInfiniteFuel")); }
        set{ PlayerPrefs.SetInt("DDInfiniteFuel", DeBooleanise(value)); }
    }

    public static bool InfiniteOxygen{
        get{ return Booleanise(PlayerPrefs.GetInt("DDInfiniteOxygen")); }
        set{ PlayerPrefs.SetInt("DDInfiniteOxygen", DeBooleanise(value)); }
    }

    public static bool IndestructibleVehicles{
        get{ return Booleanise(PlayerPrefs.GetInt("DDIndestructibleVehicles")); }
        set{ PlayerPrefs.SetInt("DDIndestructibleVehicles", DeBooleanise(value)); }
    }

    public static bool VisibleEnemyHealth{
        get{ return Booleanise(PlayerPrefs.GetInt("DDVisibleEnemyHealth")); }
        set{ PlayerPrefs.SetInt("DDVisibleEnemyHealth", DeBooleanise(value)); }
    }

    public static bool InvincibleEnemies{
        get{ return Booleanise(PlayerPrefs.GetInt("DDInvincibleEnemies")); }
        set{ PlayerPrefs.SetInt("DDInvincibleEnemies", DeBooleanise(value)); }
    }

    public static bool EnemyIgnore{
        get{ return Booleanise(PlayerPrefs.GetInt("DDEnemyIgnore")); }
        set{ PlayerPrefs.SetInt("DDEnemyIgnore", DeBooleanise(value)); }
    }

    /// <summary>
    /// A missing key reads false here, while a new DebugSettingsData starts with spawnEnemies true.
    /// The two defaults match only once a settings object is written through DebugSettingsObject.
    /// </summary>
    public static bool SpawnEnemies{
        get{ return Booleanise(PlayerPrefs.GetInt("DDSpawnEnemies")); }
        set{ PlayerPrefs.SetInt("DDSpawnEnemies", DeBooleanise(value)); }
    }

    /// <summary>
    /// Set to 1 only by the static constructor when the key is absent. Any float written later is
    /// stored as given, with no range check.
    /// </summary>
    public static float TimeScale{
        get{ return PlayerPrefs.GetFloat("DDTimeScale"); }
        set{ PlayerPrefs.SetFloat("DDTimeScale", value); }
    }

    /// <summary>
    /// Each read builds a new object from the current prefs, so edits to it take effect only when
    /// it is assigned back. Assignment writes all eleven keys.
    /// </summary>
    public static DebugSettingsData DebugSettingsObject
    {
        get
        {
            return new DebugSettingsData()
            {
                debugOn = DebugOn,
                enemyIgnore = EnemyIgnore,
                indestructibleVehicles = IndestructibleVehicles,
                infiniteFuel = InfiniteFuel,
                infiniteHealth = InfiniteHealth,
                infiniteOxygen = InfiniteOxygen,
                invincibleEnemies = InvincibleEnemies,
                showFPS = ShowFPS,
                spawnEnemies = SpawnEnemies,
                timeScale = TimeScale,
                visibleEnemyHealth = VisibleEnemyHealth
            };
        }
        set
        {
            DebugOn = value.debugOn;
            EnemyIgnore = value.enemyIgnore;
            IndestructibleVehicles = value.indestructibleVehicles;
            InfiniteFuel = value.infiniteFuel;
            InfiniteHealth = value.infiniteHealth;
            InfiniteOxygen = value.infiniteOxygen;
            InvincibleEnemies = value.invincibleEnemies;
            ShowFPS = value.showFPS;
            SpawnEnemies = value.spawnEnemies;
            TimeScale = value.timeScale;
            VisibleEnemyHealth = value.visibleEnemyHealth;
        }
    }

    /// <summary>
    /// Uses the same mapping as CampaignDataAccess, so both classes read a stored 0 or 1 the same
    /// way.
    /// </summary>
    static bool Booleanise(int integer)
    {
        if (integer == 0)
            return false;
        return true;
    }
    static int DeBooleanise(bool boolean)
    {
        if (boolean == true)
            return 1;
        return 0;
    }
}
