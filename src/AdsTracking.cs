/*
 * Static ad-frequency clock shared by the whole game. Callers add elapsed time and compare
 * TimeSinceLastAd against MinTimeToAd (180) to decide whether an ad is due.
 */
using UnityEngine;

public static class AdsTracking {

    const float minTimeToAd = 180;
    static float timeSinceLastAd = 0;
    static bool skipNext;

    #region Getters

    public static float TimeSinceLastAd
    {
        get
        {
            return timeSinceLastAd;
        }
    }

    public static float MinTimeToAd
    {
        get
        {
            return minTimeToAd;
        }
    }

    #endregion 

    public static void Reset()
    {
        timeSinceLastAd = 0f;
    }
    public static void ResetAndSkip()
    {
        timeSinceLastAd = 0f;
        skipNext = true;
    }

    /// <summary>
    /// After ResetAndSkip, one call is swallowed: AddTime(0.5) leaves the count at 0, and the next
    /// AddTime(0.5) makes it 0.5.
    /// </summary>
    public static void AddTime(float time)
    {
        if(!skipNext)
            timeSinceLastAd += time;

        else
            skipNext = false;
    }   
}
