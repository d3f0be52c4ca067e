/*
 * Connects the Vungle SDK to bwAbstractAdProvider. Initialize only subscribes to SDK events and
 * reports success at once. The SDK itself starts on the first load request, guarded by
 * isRealyInit. The playable event sets both flags from its success value and reports the load. The
 * finished event maps a completed view to FINISHED and anything else to FAILED.
 */
using UnityEngine;
using System.Collections.Generic;

public class bwVungleProvider : bwAbstractAdProvider
{
    private const string VungleAppId = "YOUR_VUNGLE_APP_ID";

    private bool isRealyInit;

    private Dictionary<string, object> options = new Dictionary<string, object>();


    public override void Initialize(bwAdService adService)
    {
        Vungle.adPlayableEvent += AdLoaded;
        Vungle.onAdFinishedEvent += OnVideoEnded;

        isInitialized = true;
        if (OnProviderInitialized != null)
        {
            OnProviderInitialized.Invoke(this, true);
        }
    }

    public override bool IsInitialized()
    {
        return isInitialized;
    }


    public override bool IsReady()
    {
        return Vungle.isAdvertAvailable();
    }

    public override void LoadAd(bwAdService adService)
    {
        // The SDK is started at most once while isRealyInit stays true. A failed playable event
        // clears it, so the next load tries again.
        if (!isRealyInit)
        {
            isRealyInit = true;
            Vungle.init(VungleAppId, string.Empty, string.Empty);
        }
    }

    public override void LoadRewardedAd(bwAdService adService)
    {
        if (!isRealyInit)
        {
            isRealyInit = true;
            Vungle.init(VungleAppId, string.Empty, string.Empty);
        }
    }

    public override void ShowRewardedAd(bwAdService adService)
    {
        // Rewarded and normal ads play with the same options dictionary.
        Vungle.playAdWithOptions(options);
    }

    public override void ShowAd(bwAdService adService)
    {
        Vungle.playAdWithOptions(options);
    }

    #region Vungle API Callbacks

    void OnVideoEnded(AdFinishedEventArgs args)
    {
        bwAbstractAdProvider.AdResult res = AdResult.FAILED;
        if (args.IsCompletedView)
        {
            res = AdResult.FINISHED;
        }

        if (OnAdResult != null)
        {
            OnAdResult.Invoke(res);
        }
    }

    void AdLoaded(bool success)
    {
        // Readiness reported by the SDK overrides the success Initialize already reported.
        isInitialized = success;
        isRealyInit = success;
        if (OnAdLoaded != null)
        {
            OnAdLoaded.Invoke(success);
        }
    }
    #endregion
}
