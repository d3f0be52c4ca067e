/*
 * Adapts AdColony's static Ads events to the provider contract. Initialize subscribes to
 * configuration and request-failure events and configures the app with both zone ids; a
 * configuration that returns at least one zone marks the provider initialized. Each load registers
 * a one-shot handler that stores the arriving ad in the single ad slot. When a shown ad closes or
 * grants a reward, the ad is moved into allAds and a fresh one of the same kind is requested
 * before OnAdResult fires.
 */
using UnityEngine;
using System.Collections.Generic;
using AdColony;

public class bwAdColonyProvider : bwAbstractAdProvider
{
    InterstitialAd ad;
    readonly string appId = "YOUR_ADCOLONY_APP_ID";
    readonly string adId = "YOUR_ADCOLONY_ZONE_ID";
    readonly string rewardedAdId = "YOUR_ADCOLONY_REWARDED_ZONE_ID";

    List<InterstitialAd> allAds = new List<InterstitialAd>();

    List<Zone> zones = new List<Zone>();

    public override void Initialize(bwAdService adService)
    {
        Ads.OnOpened += OnOpened;
        Ads.OnConfigurationCompleted += OnConfigurationCompleted;
        Ads.OnRequestInterstitialFailed += OnRequestInterstitialFailed;

        AppOptions _options = new AppOptions();
        _options.UserId = "foo";

        _options.AdOrientation = AdOrientationType.AdColonyOrientationLandscape;

        // Both zones are registered at configuration so that either kind of ad can be requested
        // later.
        string[] allZoneIds = new string[]
        {
            adId,
            rewardedAdId
        };

        Ads.Configure(appId, _options, allZoneIds);
    }

    public override bool IsInitialized()
    {
        return isInitialized;
    }

    public override bool IsReady()
    {
        // Readiness needs an ad in the slot. The slot is cleared after a failed request and after
        // a shown ad closes or grants its reward.
        return isInitialized && ad != null;
    }

    public override void LoadAd(bwAdService adService)
    {
        LoadInterstisial();
    }

    public override void LoadRewardedAd(bwAdService adService)
    {
        LoadInterstisialRewarded();
    }

    private void LoadInterstisial()
    {
        AdOptions _adOptions = new AdOptions();

        _adOptions.ShowPrePopup = false;
        _adOptions.ShowPostPopup = false;
        // The handler removes itself when an ad arrives, so each request adds exactly one
        // subscription.
        Ads.OnRequestInterstitial += OnRequestInterstitial;
        Ads.RequestInterstitialAd(adId, _adOptions);
    }

    private void LoadInterstisialRewarded()
    {
        AdOptions _adOptions = new AdOptions();

        _adOptions.ShowPrePopup = false;
        _adOptions.ShowPostPopup = false;
        Ads.OnRequestInterstitial += OnRequestInterstitialRewarded;
        Ads.RequestInterstitialAd(rewardedAdId, _adOptions);
    }


    public override void ShowRewardedAd(bwAdService adService)
    {
        // OnRewardGranted unsubscribes itself after one reward, so each show registers it again.
        Ads.OnRewardGranted += OnRewardGranted;
        Ads.ShowAd(ad);
    }

    public override void ShowAd(bwAdService adService)
    {
        // OnClosed unsubscribes itself when it runs, so it is registered again on every show.
        Ads.OnClosed += OnClosed;
        Ads.ShowAd(ad);
    }


    private void OnConfigurationCompleted(List<Zone> zones)
    {
        this.zones = zones;

        // A configuration that returns two zones sets isInitialized to true. An empty list sets it
        // to false, and the service then moves on to the next provider.
        if (zones.Count > 0)
        {
            isInitialized = true;
        }
        else
        {
            isInitialized = false;
        }

        if (OnProviderInitialized != null)
        {
            OnProviderInitialized(this, isInitialized);
        }
    }

    private void OnRequestInterstitial(InterstitialAd ad)
    {
        this.ad = ad;
        Ads.OnRequestInterstitial -= OnRequestInterstitial;
        if(OnAdLoaded != null)
        {
            OnAdLoaded(true);
        }
    }    

    /// <summary>
    /// Mirrors OnRequestInterstitial. Both handlers write the same ad slot, so the most recent
    /// arrival is what the next show plays.
    /// </summary>
    private void OnRequestInterstitialRewarded(InterstitialAd ad)
    {
        this.ad = ad;
        Ads.OnRequestInterstitial -= OnRequestInterstitialRewarded;
        if (OnAdLoaded != null)
        {
            OnAdLoaded(true);
        }
    }

    /// <summary>
    /// Subscribed once in Initialize and never removed. Clearing the slot turns IsReady false until
    /// a later request succeeds.
    /// </summary>
    private void OnRequestInterstitialFailed()
    {
        ad = null;

        if (OnAdLoaded != null)
        {
            OnAdLoaded(false);
        }
    }

    private void OnRewardGranted(string zoneId, bool success, string name, int amount)
    {
        // A successful reward maps to FINISHED and an unsuccessful one to SKIPPED; both branches
        // overwrite the FAILED starting value.
        AdResult _result = AdResult.FAILED;
        if (success)
        {
            _result = AdResult.FINISHED;
        }
        else
        {
            _result = AdResult.SKIPPED;
        }
        // The replacement request goes out before listeners hear the result, so the slot is
        // already empty when OnAdResult runs.
        CheckForNewAds(true);

        if (OnAdResult != null)
        {
            OnAdResult(_result);
        }

        Ads.OnRewardGranted -= OnRewardGranted;
    }

    private void OnClosed(InterstitialAd ad)
    {
        Ads.OnClosed -= OnClosed;

        CheckForNewAds(false);

        if (OnAdResult != null)
        {
            OnAdResult(AdResult.FINISHED);
        }
    }

    void CheckForNewAds(bool rewarded)
    {
        // With an empty slot nothing is archived and no new request is made.
        if (ad != null)
        {
            allAds.Add(ad);
            ad = null;
            if(rewarded)
            {
                LoadInterstisialRewarded();
            }
            else
            {
                LoadInterstisial();
            }
        }
    }

    private void OnOpened(InterstitialAd ad)
    {
        
    }
}
