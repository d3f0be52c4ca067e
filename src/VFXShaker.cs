/*
 * Produces a random camera offset from queued shake effects; each effect goes from speed-up to
 * constant to slow-down and is then removed, and the camera adds DeltaPosition every physics step.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShakeEffect {
    public float maxIntensity;
    public float currentIntensity;
    public float durationSpeedUp;
    public float durationConstant;
    public float durationSlowDown;
    public float timer;

    public ShakeEffectStates state;

    /// <summary>
    /// The durations are in seconds, because the timers advance by Time.deltaTime; the state is
    /// left at the enum's default value.
    /// </summary>
    public ShakeEffect(float maxIntensity, float durationSpeedUp, float durationConstant, float durationSlowDown) {
        this.maxIntensity = maxIntensity;
        this.durationSpeedUp = durationSpeedUp;
        this.durationConstant = durationConstant;
        this.durationSlowDown = durationSlowDown;
    }
}

public class Shaker : MonoBehaviour {
    private List<ShakeEffect> effectList = new List<ShakeEffect>();
    private Vector3 deltaPosition;

    private bool isPaused = false;

    public bool IsPaused {
        get {
            return isPaused;
        }
        set {
            isPaused = value;
        }
    }

    public Vector3 DeltaPosition {
        get {
            return deltaPosition;
        }
    }
	
	/// <summary>
	/// Nothing advances while the game is paused through timeScale or IsPaused; the order is
	/// advance timers, compute the offset, then remove finished effects.
	/// </summary>
	void Update () {
        if (Time.timeScale > 0f && !isPaused) {
            UpdateEffects();
            ApplyEffects();
            RemoveEffects();
        }
	}

    public void AddShakeEffect(ShakeEffect effect) {
        effectList.Add(effect);
    }

    /// <summary>
    /// Intensity rises linearly, holds, then falls. For example, with durationSpeedUp 2 and timer
    /// 1, intensity is half the maximum. Each phase change takes one extra frame in which the timer
    /// resets and intensity stays the same.
    /// </summary>
    void UpdateEffects() {

        foreach (ShakeEffect effect in effectList) { 
            switch(effect.state) {
                case ShakeEffectStates.SPEEDUP:
                    if (effect.timer < effect.durationSpeedUp) {
                        effect.timer += Time.deltaTime;
                        effect.currentIntensity = Mathf.Lerp(0, effect.maxIntensity, effect.timer / effect.durationSpeedUp);
                    } else {
                        effect.state = ShakeEffectStates.CONSTANT;
                        effect.timer = 0;
                    }
                    break;
                case ShakeEffectStates.CONSTANT:
                    if (effect.timer < effect.durationConstant) {
                        effect.timer += Time.deltaTime;
                        effect.currentIntensity = effect.maxIntensity;
                    } else {
                        effect.state = ShakeEffectStates.SLOWDOWN;
                        effect.timer = 0;
                    }
                    break;
                case ShakeEffectStates.SLOWDOWN:
                    if (effect.timer < effect.durationSlowDown) {
                        effect.timer += Time.deltaTime;
                        effect.currentIntensity = Mathf.Lerp(0, effect.maxIntensity, 1 - (effect.timer / effect.durationSlowDown));
                    } else {
                        effect.state = ShakeEffectStates.OVER;
                        effect.timer = 0;
                    }
                    break;
            }
        }
    }

    void ApplyEffects() {
        foreach (ShakeEffect effect in effectList) {
            // Random.value lies in 0..1, so each axis gets an offset between -currentIntensity and
            // +currentIntensity.
            deltaPosition.x = Random.value * 2 * effect.currentIntensity - effect.currentIntensity;
            deltaPosition.y = Random.value * 2 * effect.currentIntensity - effect.currentIntensity;
        }
    }

    void RemoveEffects() {
        // The loop goes backwards so that RemoveAt does not shift entries that have not been
        // checked yet.
        for (int d = effectList.Count - 1; d >= 0; d--) {
            if (effectList[d].state == ShakeEffectStates.OVER) {
                effectList.RemoveAt(d);
            }
        }
    }
}
