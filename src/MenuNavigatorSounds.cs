/*
 * Plays a clip when the sibling MenuNavigator reports a button press or a selection change,
 * subscribing in Start. With no navigatorAudio source, the clip and two 1.0 values are broadcast
 * as a "PlaySound" message instead; mute or a missing clip plays nothing.
 */
using UnityEngine;

[RequireComponent(typeof(MenuNavigator))]
public class MenuNavigatorSounds : MonoBehaviour {
    public AudioClip selectionMovedClip;
    public AudioClip buttonPressedClip;
    public AudioSource navigatorAudio;

    public bool mute;

    void Start() {
        GetComponent<MenuNavigator>().OnButtonPressed += ButtonPressed;
        GetComponent<MenuNavigator>().CurrentPositionChanged += SelectionMoved;
    }

    void ButtonPressed() {
        if (!mute && buttonPressedClip != null) {
            if (navigatorAudio == null) {
                MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", buttonPressedClip, 1.0f, 1.0f);
            } else {
                navigatorAudio.PlayOneShot(buttonPressedClip);
            }
        }
    }

    /// <summary>
    /// Fires for every change made through the CurrentPosition property, and for SetCurrentPosition
    /// when useEvent is true.
    /// </summary>
    void SelectionMoved(MenuNavigatorTrack newTrack) {

        if (!mute && selectionMovedClip != null) {
            if (navigatorAudio == null) {
                MessageSystem.Broadcast<AudioClip, float, float>("PlaySound", selectionMovedClip, 1.0f, 1.0f);
            } else {
                navigatorAudio.PlayOneShot(selectionMovedClip);
            }
        }
    }
}
