/*
 * Fades targetText's color from startColor to targetColor at speed per second, as a coroutine
 * hosted by the manager. It waits beginDelay before the fade and endDelay after it, then fires
 * OnDone and hands off to nextState.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TextColorTransformer: BaseTransformer {
    [SerializeField]
    public tk2dTextMesh targetText;
    [SerializeField]
    public float speed;
    [SerializeField]
    public Color startColor = Color.white;
    [SerializeField]
    public Color targetColor = Color.white;

    private void OnEnable() {
        type = TransformerTypes.TEXT;
    }

    public override void Init(TransformerManager owner) {
        base.Init(owner);
        // Clamping keeps speed at zero or above, so the color only moves toward targetColor.
        speed = Mathf.Max(speed, 0);
        if (playOnAwake)
            Play();
    }

    public override void Play() {
        // While a fade runs, further Play calls do nothing.
        if (currentRoutine == null)
            currentRoutine = owner.StartCoroutine(ColorChange());
    }

    public override void Stop() {
        if (currentRoutine != null) {
            owner.StopCoroutine(currentRoutine);
            currentRoutine = null;
        }
    }

    IEnumerator ColorChange() {
        if (beginDelay > 0)
            yield return new WaitForSeconds(beginDelay);
        float amount = 0;
        while (amount < 1) {
            // Color.Lerp clamps the overshoot, so the last frame sets exactly targetColor. With
            // speed 4, the fade lasts about a quarter of a second.
            targetText.color = Color.Lerp(startColor, targetColor, amount += speed * Time.deltaTime);
            yield return null;
        }
        if (endDelay > 0)
            yield return new WaitForSeconds(endDelay);
        if (OnDone != null)
            OnDone();
        // Cleared before chaining, so a nextState that names this same transformer loops the fade.
        currentRoutine = null;
        if (!string.IsNullOrEmpty(nextState))
            owner.PlayTransform(nextState);
    }
}
