/*
 * Shifts the manager's transform by moveAmount from wherever it was when the move began, in local
 * or world space. Play starts a coroutine on the owner unless one is running. The coroutine
 * records the starting position, waits beginDelay, and eases an offset from zero to moveAmount at
 * speed per second. It then waits endDelay, fires OnDone and plays nextState.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class RelativeMoveTransformer : BaseTransformer {
    [SerializeField]
    public Vector3 moveAmount;
    [SerializeField]
    public float speed;

    [SerializeField]
    public MoveLerpType lerpType;

    [SerializeField]
    public bool useWorldCordinates;

    private Vector3 originalPosition;

    public enum MoveLerpType {
        LERP,
        SMOOTHSTEP,
    }

    private void OnEnable() {
        type = TransformerTypes.RELATIVE_MOVER;
    }

    public override void Init(TransformerManager owner) {
        base.Init(owner);
        // Negative speeds become zero, so the offset never shrinks back toward the start.
        speed = Mathf.Max(speed, 0);
        if (playOnAwake)
            Play();
    }

    public override void Play() {
        if (currentRoutine == null) {
            if (useWorldCordinates)
                currentRoutine = owner.StartCoroutine(MoveWorld());
            else
                currentRoutine = owner.StartCoroutine(MoveLocal());
        }
    }

    public override void Stop() {
        if (currentRoutine != null) {
            // After a Stop, the next Play measures from the current position, so a partial move
            // plus a full one ends up beyond a single moveAmount.
            owner.StopCoroutine(currentRoutine);
            currentRoutine = null;
        }
    }

    IEnumerator MoveLocal() {
        // Captured before beginDelay, so any movement made by other code during the delay is
        // overwritten on the first frame.
        originalPosition = owner.transform.localPosition;
        if (beginDelay > 0)
            yield return new WaitForSeconds(beginDelay);
        float amount = 0;
        while (amount < 1) {
            amount += speed * Time.deltaTime;
            switch (lerpType) {
                case MoveLerpType.LERP:
                    // With originalPosition (1,0,0), moveAmount (0,2,0) and amount 0.5, this sets
                    // (1,1,0). Once amount passes 1 the clamped Lerp gives exactly (1,2,0).
                    owner.transform.localPosition = originalPosition + Lerp(Vector3.zero, moveAmount, amount);
                    break;
                case MoveLerpType.SMOOTHSTEP:
                    owner.transform.localPosition = originalPosition + SmoothStep(Vector3.zero, moveAmount, amount);
                    break;
            }
            yield return null;
        }
        if (endDelay > 0)
            yield return new WaitForSeconds(endDelay);
        // OnDone runs before currentRoutine is cleared, so calling Play from inside it has no
        // effect.
        if (OnDone != null)
            OnDone();
        currentRoutine = null;

        if (!string.IsNullOrEmpty(nextState))
            owner.PlayTransform(nextState);
    }

    IEnumerator MoveWorld() {
        // Same as the local version but on world position, so a moving parent does not alter where
        // the object ends up.
        originalPosition = owner.transform.position;
        if (beginDelay > 0)
            yield return new WaitForSeconds(beginDelay);
        float amount = 0;
        while (amount < 1) {
            amount += speed * Time.deltaTime;
            switch (lerpType) {
                case MoveLerpType.LERP:
                    owner.transform.position = originalPosition + Lerp(Vector3.zero, moveAmount, amount);
                    break;
                case MoveLerpType.SMOOTHSTEP:
                    owner.transform.position = originalPosition + SmoothStep(Vector3.zero, moveAmount, amount);
                    break;
            }
            yield return null;
        }
        if (endDelay > 0)
            yield return new WaitForSeconds(endDelay);
        if (OnDone != null)
            OnDone();
        // Cleared before chaining, so a nextState that names this transformer restarts it as a
        // repeating loop.
        currentRoutine = null;
        if (!string.IsNullOrEmpty(nextState))
            owner.PlayTransform(nextState);
    }

    Vector3 Lerp(Vector3 start, Vector3 target, float amount) {
        return Vector3.Lerp(start, target, amount);
    }

    /// <summary>
    /// Mathf.SmoothStep clamps its input, so each axis eases in and out and stops exactly at the
    /// target.
    /// </summary>
    Vector3 SmoothStep(Vector3 start, Vector3 target, float amount) {
        return new Vector3(
            Mathf.SmoothStep(start.x, target.x, amount),
            Mathf.SmoothStep(start.y, target.y, amount),
            Mathf.SmoothStep(start.z, target.z, amount)
        );
    }
}
