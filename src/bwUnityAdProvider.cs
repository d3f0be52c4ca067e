/*
 * Connects the Unity Ads static API to bwAbstractAdProvider. Initialize builds show options whose
 * callback turns the outcome into an AdResult. It then polls, on the ad service's coroutine
 * runner, for up to 20 seconds until the SDK is initialized. Loading polls the same way for a
 * ready ad, and both results go out through the base class events when they have subscribers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;


public class bwUnityAdProvider : bwAbstractAdProvider
{
    private ShowOptions options;


    public bwUnityAdProvider()
    {
    }


    public override void Initialize(bwAdService adService)
    {
        options = new ShowOptions();
        options.resultCallback = Result;
        adService.StartCoroutine(Initializing());
    }

    public override bool IsInitialized()
    {
        return Advertisement.isInitialized;
    }


    public override bool IsReady()
    {
        if (Advertisement.isInitialized && Advertisement.IsReady())
        {
            return true;
        }
        return false;
    }

    public override void LoadAd(bwAdService adService)
    {
        adService.StartCoroutine(LoadingAd());
    }

    /// <summary>
    /// Rewarded loading waits on the same default readiness check as a normal ad.
    /// </summary>
    public override void LoadRewardedAd(bwAdService adService)
    {
        adService.StartCoroutine(LoadingAd());
    }

    public override void ShowRewardedAd(bwAdService adService)
    {
        Advertisement.Show("rewardedVideo", options);
    }

    /// <summary>
    /// Android TV always uses the rewardedVideo placement; other platforms use video.
    /// </summary>
    public override void ShowAd(bwAdService adService)
    {
        if (SettingsDataAccess.IsAndroidTv())
        {
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Advertisement.Show("video", options);
        }
    }

    private void Result(ShowResult result)
    {
        // Any outcome other than Finished or Skipped stays FAILED.
        bwAbstractAdProvider.AdResult res = AdResult.FAILED;
        if (result == ShowResult.Finished)
        {
            res = AdResult.FINISHED;
        }
        if (result == ShowResult.Skipped)
        {
            res = AdResult.SKIPPED;
        }

        if (OnAdResult != null)
        {
            OnAdResult.Invoke(res);
        }
    }

    private IEnumerator Initializing()
    {
        float time = 20f;
        // The budget drops by scaled frame time. On timeout the current status is still reported.
        while (!Advertisement.isInitialized && time > 0)
        {
            yield return null;
            time -= Time.deltaTime;
        }
        isInitialized = Advertisement.isInitialized;

        if (OnProviderInitialized != null)
        {
            OnProviderInitialized.Invoke(this, Advertisement.isInitialized);
        }
    }

    private IEnumerator LoadingAd()
    {
        float time = 20f;
        while (!Advertisement.IsReady() && time > 0)
        {
            yield return null;
            time -= Time.deltaTime;
        }
        if (OnAdLoaded != null)
        {
            OnAdLoaded.Invoke(Advertisement.IsReady());
        }
    }

}
