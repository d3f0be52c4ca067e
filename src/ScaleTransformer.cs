/*
 * Animates the manager's local scale from startScale to targetScale, with a separate speed for
 * each axis. Play starts one coroutine on the owner, and Stop halts it without firing callbacks.
 * The coroutine waits beginDelay and then advances per-axis progress until every moving axis
 * reaches 1. It applies linear or smoothstep easing, then waits endDelay, fires OnDone and plays
 * nextState.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ScaleTransformer : BaseTransformer {
    [SerializeField]
    public Vector3 speed;

    [SerializeField]
    public ScaleLerpType lerpType;

    private Vector3 originalScale;

    [SerializeField]
    public Vector3 startScale = Vector3.one;
    [SerializeField]
    public Vector3 targetScale = Vector3.one;

    public enum ScaleLerpType {
        LERP,
        SMOOTHSTEP,
    }

    private void OnEnable() {
        type = TransformerTypes.SCALE;
    }

    public override void Init(TransformerManager owner) {
        base.Init(owner);
        // Negative speeds are clamped to zero, and a zero speed excludes that axis from the
        // animation.
        speed.x = Mathf.Max(speed.x, 0);
        speed.y = Mathf.Max(speed.y, 0);
        speed.z= Mathf.Max(speed.z, 0);
        if (playOnAwake)
            Play();
    }

    public override void Play() {
        // Repeated Play calls while scaling is under way are ignored.
        if (currentRoutine == null) {
            currentRoutine = owner.StartCoroutine(Scale());
        }
    }

    public override void Stop() {
        if (currentRoutine != null) {
            owner.StopCoroutine(currentRoutine);
            currentRoutine = null;
        }
    }

    IEnumerator Scale() {
        if (beginDelay > 0)
            yield return new WaitForSeconds(beginDelay);
        // Zero-speed axes begin already complete, so the slowest moving axis sets the duration.
        // With speed (2,1,0), x finishes in about 0.5 s and the loop ends at about 1 s.
        Vector3 amount = new Vector3(speed.x == 0 ? 1 : 0, speed.y == 0 ? 1 : 0, speed.z == 0 ? 1 : 0);
        while (amount.x < 1 || amount.y < 1 || amount.z < 1) {
            amount.x += speed.x * Time.deltaTime;
            amount.y += speed.y * Time.deltaTime;
            amount.z += speed.z * Time.deltaTime;
            // Starts from the current scale, so any axis with zero speed is left unchanged.
            Vector3 scale = owner.transform.localScale;
            switch (lerpType) {
                case ScaleLerpType.LERP:
                    if (speed.x > 0)
                        scale.x = Mathf.Lerp(startScale.x, targetScale.x, amount.x);
                    if (speed.y > 0)
                        scale.y = Mathf.Lerp(startScale.y, targetScale.y, amount.y);
                    if (speed.z > 0)
                        scale.z = Mathf.Lerp(startScale.z, targetScale.z, amount.z);
                    break;
                case ScaleLerpType.SMOOTHSTEP:
                    if (speed.x > 0)
                        scale.x = Mathf.SmoothStep(startScale.x, targetScale.x, amount.x);
                    if (speed.y > 0)
                        scale.y = Mathf.SmoothStep(startScale.y, targetScale.y, amount.y);
                    if (speed.z > 0)
                        scale.z = Mathf.SmoothStep(startScale.z, targetScale.z, amount.z);
                    break;
            }
            owner.transform.localScale = scale;
            yield return null;
        }
        if (endDelay > 0)
            yield return new WaitForSeconds(endDelay);
        if (OnDone != null)
            OnDone();
        // Cleared before chaining, so a nextState that names this transformer can start it again.
        currentRoutine = null;
        if (!string.IsNullOrEmpty(nextState))
            owner.PlayTransform(nextState);
    }
}
