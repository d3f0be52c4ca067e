/*
 * Runs the splash sequence. Start sets the start delay to zero and hooks Fade to the end of the
 * "bitWeirdAway" transform. Update then plays "crescentUp" and the audio as soon as any time has
 * passed, and Fade broadcasts a fade to black whose callback raises splashEnd and deactivates this
 * object.
 */
using UnityEngine;
using System;

public class SplashScreenBehaviour : MonoBehaviour {

    internal Action splashEnd;

    public float delay = 3.0f;
    public float alphaSpeed = 1.0f;
    public float startDelay = 4.0f;

    private tk2dSprite splashSprite;
    private Color spriteColor;
    private float alpha = 0f;
    private float timer = 0;
    private float startTimer = 0;

    public AudioSource audio;
    private bool audioPlayed;
    /// <summary>
    /// Because it is static, it is shared by all instances: once set, Update skips the start step
    /// for each of them while it stays true.
    /// </summary>
    internal static bool isSpent = false;

    void Start() {
        startDelay = 0;
        gameObject.GetComponent<TransformerManager>().GetTransformer("bitWeirdAway").OnDone += Fade;
    }

    void Update() {
        if (!isSpent) {
            startTimer += Time.deltaTime;
            if (startTimer > startDelay) {
                GetComponent<TransformerManager>().PlayTransform("crescentUp");
                PlayAudio();
                isSpent = true;
            }
        }
    }

    void PlayAudio() {
        if (!audioPlayed && audio != null && !audio.isPlaying) {
            audio.Play();
            audioPlayed = true;
        }
    }

    void UpdateColor() {
        alpha += alphaSpeed * Time.deltaTime;
        splashSprite.color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, alpha);
    }

    void Fade() {
        MessageSystem.Broadcast<FadeCallback, FadeCallback>("FadeToBlackAndBack", DisableThis, null);
    }

    void DisableThis() {
        if (splashEnd != null) {
            splashEnd();
        }
        gameObject.SetActive(false);
    }
}
