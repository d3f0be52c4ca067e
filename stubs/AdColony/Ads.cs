// Stand-in for the AdColony SDK (namespace AdColony; its enums are src/AdColony/AdColonyEnums.cs): configuration succeeds,
// but no ad is ever ready, so a request raises OnRequestInterstitialFailed, unless a test sets Ads.StandInAdReady.
using System;
using System.Collections.Generic;

namespace AdColony
{
    public class AppOptions
    {
        public string UserId;
        // Holds an AdOrientationType: that enum is in src/AdColony, which builds after the stand-ins and cannot be named here.
        public Enum AdOrientation;
    }

    public class AdOptions
    {
        public bool ShowPrePopup;
        public bool ShowPostPopup;
    }

    public class Zone
    {
    }

    public class InterstitialAd
    {
    }

    public static class Ads
    {
        /// <summary>
        /// For tests: when true, a request brings an ad and showing it opens and closes it. Not part of the SDK.
        /// </summary>
        public static bool StandInAdReady;

        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action OnRequestInterstitialFailed;
        public static event Action<InterstitialAd> OnOpened;
        public static event Action<InterstitialAd> OnClosed;
        public static event Action<string, bool, string, int> OnRewardGranted;

        // Answers at once with one zone a given id, where the SDK answers later.
        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
        {
            List<Zone> zones = new List<Zone>();
            foreach (string zoneId in zoneIds)
                zones.Add(new Zone());

            if (OnConfigurationCompleted != null)
                OnConfigurationCompleted(zones);
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            if (StandInAdReady)
            {
                if (OnRequestInterstitial != null)
                    OnRequestInterstitial(new InterstitialAd());
            }
            else
            {
                if (OnRequestInterstitialFailed != null)
                    OnRequestInterstitialFailed();
            }
        }

        // Without an ad nothing is shown.
        public static void ShowAd(InterstitialAd ad)
        {
            if (ad == null)
                return;

            if (OnOpened != null)
                OnOpened(ad);
            if (OnClosed != null)
                OnClosed(ad);
        }
    }
}
