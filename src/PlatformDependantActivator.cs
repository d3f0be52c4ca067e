/*
 * On start, activates one of two optional objects: the first when SettingsDataAccess.IsAndroidTv()
 * is true, the second otherwise, and deactivates the other; null fields are skipped.
 */
using UnityEngine;

public class PlatformDependantActivator : MonoBehaviour {
    public GameObject activateOnAppleTV;
    public GameObject activateOtherwise;

    void Start() {
        if (SettingsDataAccess.IsAndroidTv()) {
            if (activateOnAppleTV != null)
                activateOnAppleTV.SetActive(true);

            if (activateOtherwise != null)
                activateOtherwise.SetActive(false);
        } else {
            if (activateOnAppleTV != null)
                activateOnAppleTV.SetActive(false);

            if (activateOtherwise != null)
                activateOtherwise.SetActive(true);
        }
    }

}
