/*
 * Passes levelNumber to OnStartLevel when OnStartGame is called and a handler is subscribed.
 */
using UnityEngine;
using System;

public class StartGamePrompt : MonoBehaviour {

    public Action<int> OnStartLevel;

    public int levelNumber;

    void Start() {

    }

    void Update() {

    }

    public void OnStartGame() {
        if (OnStartLevel != null) {
            OnStartLevel(levelNumber);
        }
    }
}
