/*
 * Receives AppLovin event strings on the GameObject named in bwAppLovinProvider.Initialize and
 * maps them onto three callbacks. Each check is an independent Contains test, so one string can
 * fire several callbacks. Interstitial and rewarded events share the same callbacks.
 */
using UnityEngine;

public class bwAppLovingHelper : MonoBehaviour
{
    public System.Action onInterstisialLoaded;
    public System.Action onInterstisialLoadFailed;
    public System.Action onVideoClosed;

    void onAppLovinEventReceived(string eventCode)
    {
        // Matching uses Contains rather than equality, so any event string that includes the
        // marker triggers the callback.
        if (eventCode.Contains("LOADEDINTER"))
        {
            if (onInterstisialLoaded != null)
            {
                onInterstisialLoaded();
            }
        }
        if (eventCode.Contains("LOADEDREWARDED"))
        {
            if (onInterstisialLoaded != null)
            {
                onInterstisialLoaded();
            }
        }

        if (eventCode.Contains("LOADINTERFAILED"))
        {
            if (onInterstisialLoadFailed != null)
            {
                onInterstisialLoadFailed();
            }
        }

        if (eventCode.Contains("LOADREWARDEDFAILED"))
        {
            if (onInterstisialLoadFailed != null)
            {
                onInterstisialLoadFailed();
            }
        }

        if (eventCode.Contains("HIDDENINTER"))
        {
            if (onVideoClosed != null)
            {
                onVideoClosed();
            }
        }

        if (eventCode.Contains("HIDDENREWARDED"))
        {
            if (onVideoClosed != null)
            {
                onVideoClosed();
            }
        }
    }
}
