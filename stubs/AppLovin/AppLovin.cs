// Stand-in for the AppLovin SDK (static class AppLovin, global namespace): events go as strings to
// onAppLovinEventReceived on the listener object named by SetUnityAdListener. No interstitial ever loads
// ("LOADINTERFAILED"), unless a test sets AppLovin.StandInAdReady.
using UnityEngine;

public static class AppLovin
{
    /// <summary>
    /// For tests: when true, a preload succeeds ("LOADEDINTER") and a show closes at once ("HIDDENINTER").
    /// Not part of the SDK.
    /// </summary>
    public static bool StandInAdReady;

    private static string listenerName;

    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    public static void PreloadInterstitial()
    {
        SendEvent(StandInAdReady ? "LOADEDINTER" : "LOADINTERFAILED");
    }

    public static bool HasPreloadedInterstitial()
    {
        return StandInAdReady;
    }

    // Without a loaded interstitial nothing is shown.
    public static void ShowInterstitial()
    {
        if (StandInAdReady)
            SendEvent("HIDDENINTER");
    }

    private static void SendEvent(string eventCode)
    {
        if (listenerName == null)
            return;

        GameObject listener = GameObject.Find(listenerName);
        if (listener != null)
            listener.SendMessage("onAppLovinEventReceived", eventCode);
    }
}
