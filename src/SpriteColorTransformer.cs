/*
 * Fades targetSprite's color from startColor to targetColor at speed per second, as a coroutine
 * run on the manager. It respects beginDelay and endDelay, and when it finishes it fires OnDone
 * and plays nextState.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SpriteColorTransformer : BaseTransformer {
    [SerializeField]
    public tk2dSprite targetSprite;
    [SerializeField]
    public float speed;
    [SerializeField]
    public Color startColor = Color.white;
    [SerializeField]
    public Color targetColor = Color.white;

    private void OnEnable() {
        type = TransformerTypes.COLOR;
    }

    public override void Init(TransformerManager owner) {
        base.Init(owner);
        // Negative speeds become zero, so the fade never runs backwards.
        speed = Mathf.Max(speed, 0);
        if (playOnAwake)
            Play();
    }

    public override void Play() {
        // A fade already in progress is not restarted.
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
            // Progress is advanced inside the call, so the first frame already shows speed times
            // deltaTime of the change. Color.Lerp clamps, so the final frame shows exactly
            // targetColor.
            targetSprite.color = Color.Lerp(startColor, targetColor, amount += speed * Time.deltaTime);
            yield return null;
        }
        if (endDelay > 0)
            yield return new WaitForSeconds(endDelay);
        if (OnDone != null)
            OnDone();
        // Cleared before chaining, so a nextState that names this transformer can replay the fade.
        currentRoutine = null;
        if (!string.IsNullOrEmpty(nextState))
            owner.PlayTransform(nextState);
    }
}
