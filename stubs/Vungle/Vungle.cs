// Stand-in for the Vungle SDK (static class Vungle and AdFinishedEventArgs, global namespace): no ad is ever playable and
// a play ends not completed, unless a test sets Vungle.StandInAdAvailable.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; internal set; }
}

public static class Vungle
{
    /// <summary>
    /// For tests: when true, an ad is playable and a play ends as a completed view. Not part of the SDK.
    /// </summary>
    public static bool StandInAdAvailable;

    public static event Action<bool> adPlayableEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    // Reports at once whether an ad is playable, where the SDK reports later.
    public static void init(string androidAppId, string iosAppId, string winAppId)
    {
        if (adPlayableEvent != null)
            adPlayableEvent(StandInAdAvailable);
    }

    public static bool isAdvertAvailable()
    {
        return StandInAdAvailable;
    }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        AdFinishedEventArgs args = new AdFinishedEventArgs();
        args.IsCompletedView = StandInAdAvailable;
        if (onAdFinishedEvent != null)
            onAdFinishedEvent(args);
    }
}
