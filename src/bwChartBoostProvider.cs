/*
 * Placeholder provider: it never initializes, is never ready, and its load and show methods do
 * nothing, so it never raises any callback.
 */
using UnityEngine;

public class bwChartBoostProvider : bwAbstractAdProvider {



    public override void Initialize(bwAdService adService)
    {
    }

    public override bool IsInitialized()
    {
        return false;
       
    }

    public override bool IsReady()
    {
        return false;
    }

    public override void LoadAd(bwAdService adService)
    {
    }

    public override void LoadRewardedAd(bwAdService adService)
    {
    }

    public override void ShowRewardedAd(bwAdService adService)
    {
    }

    public override void ShowAd(bwAdService adService)
    {
    }
}
