/*
 * Tells the MenuManager on the object named "MenuManager" to open the title menu when menuSelect
 * arrives while this component is enabled.
 */
using UnityEngine;

public class TittleScreenAnyKeyer : MonoBehaviour, IInputReceiver {
    bool isEnabled;

    void OnEnable() {
        isEnabled = true;
    }

    void OnDisable() {
        isEnabled = false;
    }

    public void HandleControls(ControlState controlState) {
        if (controlState.menuSelect && isEnabled) {
            GameObject.Find("MenuManager").GetComponent<MenuManager>().OnMenuTitle();
        }
    }

    public void SetControlFocus(System.Action changeMethod) {
    }
}
