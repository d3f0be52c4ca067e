/*
 * Contract every ad network implements. The service calls Initialize, then LoadRewardedAd or
 * LoadAd, then a Show method. Each provider reports back through the three delegate fields, which
 * the service assigns or subscribes to.
 */
using UnityEngine;

public abstract class bwAbstractAdProvider
{
    protected bool isInitialized { get; set; }
    public enum AdResult
    {
        FINISHED, FAILED, SKIPPED
    }

    public System.Action<AdResult> OnAdResult;
    public System.Action<bool> OnAdLoaded;
    public System.Action<bwAbstractAdProvider, bool> OnProviderInitialized;

    public abstract bool IsInitialized();
    public abstract bool IsReady();

    public abstract void Initialize(bwAdService adService);
    public abstract void LoadAd(bwAdService adService);
    public abstract void LoadRewardedAd(bwAdService adService);

    public abstract void ShowAd(bwAdService adService);
    public abstract void ShowRewardedAd(bwAdService adService);
}
