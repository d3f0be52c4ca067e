/*
 * Persistent singleton that owns the ad providers and rotates through them. Awake builds the list
 * (Unity, AdColony, AppLovin, Vungle). Start initializes every provider but listens only to the
 * first, and the provider that reports success becomes current and preloads a rewarded ad. ShowAd
 * and ShowRewardedAd give the current provider a result callback. AdResult forwards the result to
 * OnAdResult listeners and then reloads, or in debug mode moves on to the next provider.
 * NextAdProvider wraps around the list and gives up after more than five passes.
 */
using UnityEngine;
using System.Collections.Generic;

public class bwAdService : MonoBehaviour
{
    static bwAdService instance;

    bool isDebuging;
    bool hasAdReady;

    bwAbstractAdProvider currentProvider;
    List<bwAbstractAdProvider> adProviders;

    int loopCounter;

    public System.Action<bwAbstractAdProvider.AdResult> OnAdResult;

    public static bwAdService Instance
    {
        get
        {
            // Creates a persistent "AdService" object on first access. It also adds the helper
            // component that bwAppLovinProvider.Initialize looks up with GetComponent.
            if (instance == null)
            {
                instance = new GameObject("AdService").AddComponent<bwAdService>();
                DontDestroyOnLoad(instance.gameObject);
                instance.gameObject.AddComponent<bwAppLovingHelper>();
            }
            return instance;
        }
    }


    void Awake()
    {
        // An instance placed in a scene takes the singleton slot only if it is empty; the provider
        // list is built either way.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(instance.gameObject);
        }

        adProviders = new List<bwAbstractAdProvider>();
        adProviders.Add(new bwUnityAdProvider());
        adProviders.Add(new bwAdColonyProvider());
        adProviders.Add(new bwAppLovinProvider());
        adProviders.Add(new bwVungleProvider());
    }

	// Use this for initialization
	void Start () 
    {
        // Only the first provider's initialization callback is heard, and the handler removes this
        // subscription when it fires.
        adProviders[0].OnProviderInitialized += OnProviderInitialized;
        currentProvider = adProviders[0];

        foreach(bwAbstractAdProvider _provider in adProviders)
        {
            _provider.Initialize(this);
        } 
	}

    public void ShowAd()
    {
        if (currentProvider != null && currentProvider.IsReady())
        {
            // Assigning replaces any earlier callback, and AdResult sets it back to null. Any
            // result a provider reports after the first is therefore dropped.
            currentProvider.OnAdResult = AdResult;
            currentProvider.ShowAd(this);
        }
        else
        {
            // With no ready provider, listeners get FAILED immediately, and no reload follows if
            // currentProvider is null.
            AdResult(bwAbstractAdProvider.AdResult.FAILED);
        }
    }

    public void ShowRewardedAd()
    {
        if (currentProvider != null && currentProvider.IsReady())
        {
            Debug.Log("Show Ad " + currentProvider.ToString() + ", ready " + currentProvider.IsReady());
            currentProvider.OnAdResult = AdResult;
            currentProvider.ShowRewardedAd(this);
        }
        else
        {
            AdResult(bwAbstractAdProvider.AdResult.FAILED);
        }
    }

    void AdResult(bwAbstractAdProvider.AdResult result)
    {
        if(currentProvider != null)
        {
            currentProvider.OnAdResult = null;
        }
        if (OnAdResult != null)
        {
            OnAdResult(result);
        }
        switch(result)
        {
            case bwAbstractAdProvider.AdResult.FAILED:
                Debug.Log("Ad Failed");
                break;
            case bwAbstractAdProvider.AdResult.SKIPPED:
                Debug.Log("Ad Skipped");
                break;
             case bwAbstractAdProvider.AdResult.FINISHED:
                Debug.Log("Ad Finished");
                break;     
        }
        // load new one
        if(isDebuging)
        {
            NextAdProvider();
        }
        else if (currentProvider != null)
        {
            // The reload always takes the rewarded path, even after a plain ShowAd.
            currentProvider.OnAdLoaded += OnLoadReady;
            currentProvider.LoadRewardedAd(this);
        }
    }

    void OnLoadReady(bool adReady)
    {
        // One-shot handler: it unsubscribes and records whether the load succeeded.
        currentProvider.OnAdLoaded -= OnLoadReady;
        hasAdReady = adReady;
    }

    void OnProviderInitialized(bwAbstractAdProvider provider, bool success)
    {
        // currentProvider here is the provider whose initialization was awaited, because Start and
        // NextAdProvider set it before subscribing.
        currentProvider.OnProviderInitialized -= OnProviderInitialized;
        if(success)
        {
            currentProvider = provider;
            currentProvider.OnAdLoaded += OnLoadReady;
            currentProvider.LoadRewardedAd(this);
        }
        else
        {
            NextAdProvider();
        }
    }

    void NextAdProvider()
    {
        // With four providers and the current one at index 3, the index becomes 4 and wraps to 0,
        // and the loop counter rises. With no current provider the index starts at 0, which also
        // counts as a pass.
        int _currentProviderIndex = currentProvider != null ? adProviders.IndexOf(currentProvider) + 1 : 0;
        if (_currentProviderIndex >= adProviders.Count)
        {
            _currentProviderIndex -= adProviders.Count;
        }

        if(_currentProviderIndex == 0)
        {
            loopCounter++;
        }

        // On the sixth wrap to index 0 the list is emptied and currentProvider cleared. From then
        // on, ShowAd and ShowRewardedAd report FAILED immediately.
        if(loopCounter > 5)
        {
            EndTryingAds();
            return;
        }

        currentProvider = adProviders[_currentProviderIndex];

        Debug.Log("New ad provider " + currentProvider.ToString());

        // An initialized provider is loaded straight away. Any other provider is initialized first
        // and loaded from OnProviderInitialized.
        if (currentProvider.IsInitialized())
        {
            currentProvider.OnAdLoaded += OnLoadReady;
            currentProvider.LoadRewardedAd(this);
        }
        else
        {
            currentProvider.OnProviderInitialized += OnProviderInitialized;
            currentProvider.Initialize(this);
        }
    }

    public void ShowAdDebug()
    {
        // The flag is set after the request. A FAILED reported synchronously by this first call
        // therefore still takes the reload path, and only later results rotate providers.
        this.ShowRewardedAd();
        this.isDebuging = true;
    }


    void EndTryingAds()
    {
        currentProvider = null;
        adProviders.Clear();
    }
}
