/*
 * Sends the player on to the scene named by nextSceneName once an ad attempt ends. Start
 * subscribes to the shared ad service's result event. It can then request an ad after startDelay
 * and can schedule a forced fallback. Whichever arrives first, the ad result or the fallback,
 * loads the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class AdsManager : MonoBehaviour {



    public bool showAtStart;
    public string videoId;
    public float startDelay = 0;

    public bool useMaxDelay;
    private float maxDelay = 10;


    public ShowOptions options = new ShowOptions();

    public static string nextSceneName = "game";

    private void Start()
    {
        bwAdService.Instance.OnAdResult += DefaultCallBack;

        if (showAtStart)
        {
            // Invoke looks the method up by its string name, so renaming ShowAd or NextScene makes
            // these calls find nothing.
            Invoke("ShowAd", startDelay);
        }

        if(useMaxDelay)
        {
            // After maxDelay (10 seconds, private), NextScene reports FAILED, so the scene moves
            // on even when no ad result ever arrives.
            Invoke("NextScene", maxDelay);
        }
    }

    public void ShowAd()
    {
        bwAdService.Instance.ShowAd();
    }

    public void NextScene()
    {
        DefaultCallBack(bwAbstractAdProvider.AdResult.FAILED);
    }

    private void DefaultCallBack(bwAbstractAdProvider.AdResult result)
    {
        // Unsubscribes first, because the service object survives scene loads and would otherwise
        // keep calling this component.
        bwAdService.Instance.OnAdResult -= DefaultCallBack;
        SceneLoader.LoadScene(nextSceneName);
    }

    IEnumerator WaitForAdsToFinish()
    {
        while(Advertisement.isShowing)
        {
            yield return new WaitForSeconds(0.1f);
        }

        SceneLoader.LoadScene(nextSceneName);
    }
}
