/*
 * Rebinds one keyboard control to the next key the player presses. StartKeyCheck disables the
 * InputManager found on the "MenuManager" object and starts checking. Update then shows "?" and
 * polls for a pressed key, and FetchKey writes that key into the KeyboardBindings field selected
 * by control, stores the bindings in SettingsDataAccess and broadcasts SettingsChanged. Awake
 * subscribes ChangeText to that message, so each binder relabels itself from the saved bindings
 * whenever any binding changes.
 */
using UnityEngine;

public class KeyBinder : MonoBehaviour {
    public tk2dTextMesh textMesh;
    private bool isChecking;
    public ControlsEnum control;

    private InputManager inputManager;
    /// <summary>
    /// Every KeyCode value is polled on each checking frame; the first one in enum order that went
    /// down this frame wins.
    /// </summary>
    private static KeyCode[] validKeyCodes = (KeyCode[]) System.Enum.GetValues(typeof(KeyCode));

    void Awake() {
        MessageSystem.AddListener("SettingsChanged", ChangeText);
    }
    void Start() {
        inputManager = GameObject.Find("MenuManager").GetComponent<InputManager>();
        ChangeText();
    }

    void Update() {
        // Checking stays on, and the label stays "?", until some key is pressed.
        if (isChecking) {
            textMesh.text = "?";
            FetchKey();
        }
    }

    private void FetchKey() {
        foreach (KeyCode vKey in validKeyCodes) {
            if (Input.GetKeyDown(vKey)) {
                KeyboardBindings keyboardBindings = SettingsDataAccess.KeyboardBindingsObject;
                switch (control) {
                    case ControlsEnum.ATTACK:
                        keyboardBindings.attackEjectKey = vKey;
                        break;
                    case ControlsEnum.JUMP:
                        keyboardBindings.jumpThrottleKey = vKey;
                        break;
                    case ControlsEnum.DETONATE:
                        keyboardBindings.detonateKey = vKey;
                        break;
                    case ControlsEnum.LEFT:
                        keyboardBindings.leftKey = vKey;
                        break;
                    case ControlsEnum.RIGHT:
                        keyboardBindings.rightKey = vKey;
                        break;
                    case ControlsEnum.UP:
                        keyboardBindings.upKey = vKey;
                        break;
                    case ControlsEnum.DOWN:
                        keyboardBindings.downKey = vKey;
                        break;
                    default:
                        break;
                }
                isChecking = false;
                // The key code whose integer value is 13 is labelled "Enter"; every other key
                // shows its enum name. ChangeText uses the same rule.
                if (((int) vKey) == 13) {
                    textMesh.text = "Enter";
                } else {
                    textMesh.text = vKey.ToString();
                }
                // Storing the bindings before broadcasting makes every listener, including
                // ChangeText on all binders, read the new binding.
                SettingsDataAccess.KeyboardBindingsObject = keyboardBindings;
                MessageSystem.Broadcast("SettingsChanged");

                inputManager.enabled = true;
                return;
            }
        }
    }

    private void ChangeText() {
        KeyboardBindings keyboardBindings = SettingsDataAccess.KeyboardBindingsObject;
        // A control not covered by the switch leaves KeyCode.None, which is shown by its enum
        // name.
        KeyCode keyCode = KeyCode.None;

        switch (control) {
            case ControlsEnum.ATTACK:
                keyCode = keyboardBindings.attackEjectKey;
                break;
            case ControlsEnum.JUMP:
                keyCode = keyboardBindings.jumpThrottleKey;
                break;
            case ControlsEnum.DETONATE:
                keyCode = keyboardBindings.detonateKey;
                break;
            case ControlsEnum.LEFT:
                keyCode = keyboardBindings.leftKey;
                break;
            case ControlsEnum.RIGHT:
                keyCode = keyboardBindings.rightKey;
                break;
            case ControlsEnum.UP:
                keyCode = keyboardBindings.upKey;
                break;
            case ControlsEnum.DOWN:
                keyCode = keyboardBindings.downKey;
                break;
            default:
                break;
        }

        if (((int) keyCode) == 13) {
            textMesh.text = "Enter";
        } else {
            textMesh.text = keyCode.ToString();
        }
    }

    public void StartKeyCheck() {
        isChecking = true;

        // InputManager stays disabled until FetchKey captures a key and re-enables it.
        inputManager.enabled = false;
    }
}
