using UnityEngine;
using UnityEngine.Advertisements;


public class UnityAdsInitializer : MonoBehaviour
{
    [SerializeField] string iosGameId;
    [SerializeField] string androidGameId;

    [SerializeField] bool enableTestMode = true;

    private void Start()
    {
        string gameId = null;
        #if UNITY_ANDROID
        gameId = androidGameId;
        #elif UNITY_IPHONE
        gameId = iosGameId;
        #elif UNITY_EDITOR
        gameId = androidGameId; // Only for testing the functionality in editor
        #endif

        if (string.IsNullOrEmpty(gameId))
        {
            Debug.LogWarning("Failed to initialize Unity Ads. Game ID is null or empty.");
        }
        else if(!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
        }
        else if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Ads is already initialized.");
        }
        else
        {
            Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId, enableTestMode ? "enabled" : "disabled"));
            Advertisement.Initialize(gameId, enableTestMode);
        }
    }
}
