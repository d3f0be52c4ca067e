/*
 * Adapts the AppLovin SDK to the provider contract. Initialize wires the helper component's
 * callbacks to this provider, points the SDK's listener at the helper's GameObject by name, and
 * starts the SDK. Success is reported after about one second of frames rather than from an SDK
 * event. Both ad kinds use the same preloaded interstitial, and readiness is asked of the SDK.
 */
using UnityEngine;
using System.Collections;

public class bwAppLovinProvider : bwAbstractAdProvider
{
    bwAppLovingHelper helper;

    public override void Initialize(bwAdService adService)
    {
        // Relies on bwAppLovingHelper sitting on the service's GameObject, which the
        // bwAdService.Instance getter adds.
        helper = adService.GetComponent<bwAppLovingHelper>();
        helper.onInterstisialLoaded = OnInterstisialLoaded;
        helper.onInterstisialLoadFailed = OnInterstisialLoadFailed;
        helper.onVideoClosed = OnVideoClosed;
        AppLovin.SetUnityAdListener(helper.gameObject.name);
        AppLovin.InitializeSdk();
        adService.StartCoroutine(Initializing());
    }

    public override bool IsInitialized()
    {
        return isInitialized;
    }

    public override bool IsReady()
    {
        return isInitialized && AppLovin.HasPreloadedInterstitial();
    }

    public override void LoadAd(bwAdService adService)
    {
        AppLovin.PreloadInterstitial();
    }

    public override void LoadRewardedAd(bwAdService adService)
    {
        AppLovin.PreloadInterstitial();
    }

    public override void ShowRewardedAd(bwAdService adService)
    {
        AppLovin.ShowInterstitial();
    }

    public override void ShowAd(bwAdService adService)
    {
        AppLovin.ShowInterstitial();
    }

    IEnumerator Initializing()
    {
        float _time = 1;
        // Counts down one second of frame time, about 60 frames at 60 fps.
        while(_time > 0)
        {
            yield return null;
            _time -= Time.deltaTime;
        }
        isInitialized = true;
        if (OnProviderInitialized != null)
        {
            OnProviderInitialized(this, true);
        }
    }

    void OnInterstisialLoaded()
    {
        if (OnAdLoaded != null)
        {
            OnAdLoaded(true);
        }
    }

    void OnInterstisialLoadFailed()
    {
        if (OnAdLoaded != null)
        {
            OnAdLoaded(false);
        }
    }

    void OnVideoClosed()
    {
        if (OnAdResult != null)
        {
            // Every close is reported as FINISHED; this provider never reports SKIPPED.
            OnAdResult(AdResult.FINISHED);
        }
    }
}
