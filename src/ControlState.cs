using UnityEngine;

/// <summary>
/// Snapshot of one controller's input for a frame; fields default to idle, no buttons and a zero
/// axis.
/// </summary>
public class ControlState {
    /// <summary>
    /// Zero is the default controller type.
    /// </summary>
    public int controllerType = 0;
    public bool menuSelect = false;
    public bool cancel = false;
    public Vector2 axis = new Vector2(0.0f, 0.0f);
    public bool buttonJumpThrottle = false;
    public bool buttonAttackEject = false;
    public bool buttonDetonate = false;
    public bool buttonArmBomb = false;
    public bool Action1 = false;
    public bool Action2 = false;
    public bool Action3 = false;
    public bool Action4 = false;
    // Mirror emulated keyboard mapping of button if controller device is disconnected. For example, Escape key is mapped as button A on Android.
    public bool buttonEscape = false;
}
