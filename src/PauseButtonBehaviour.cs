/*
 * Broadcasts the OnPause message whenever Pause is called.
 */
using UnityEngine;

public class PauseButtonBehaviour : MonoBehaviour {

    internal void Pause() {
        MessageSystem.Broadcast("OnPause");
    }
}
