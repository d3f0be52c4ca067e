// Stand-in for Google's Android API bindings (Com.Google.Android.Gms.Games.Stats): the names src/Com/.../Stats.cs
// needs. They are only named there, so they hold nothing.
namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }

    public class PlayerStats
    {
    }
}
