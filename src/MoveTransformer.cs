/*
 * Moves the manager's transform from startPosition to targetPosition, in local or world space, as
 * a coroutine that runs on the owner. Init clamps speed and can start the move at once. Play
 * launches one of two matching routines unless one is already running. Each routine waits
 * beginDelay, then advances a 0..1 progress value by speed per second. It then waits endDelay,
 * fires OnDone and asks the owner to play nextState.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class MoveTransformer : BaseTransformer {
    [SerializeField]
    public Vector3 startPosition;
    [SerializeField]
    public Vector3 targetPosition;
    [SerializeField]
    public float speed;

    [SerializeField]
    public MoveLerpType lerpType;

    [SerializeField]
    public bool useWorldCordinates; 

    public enum MoveLerpType {
        LERP,
        SMOOTHSTEP,
    }

    private void OnEnable() {
        type = TransformerTypes.MOVER;
    }

    public override void Init(TransformerManager owner) {
        base.Init(owner);
        // Negative speeds become zero, so progress can never run backwards.
        speed = Mathf.Max(speed, 0);
        if (playOnAwake)
            Play();
    }

    public override void Play() {
        // A call while a move is running is ignored rather than restarting it.
        if (currentRoutine == null) {
            if (useWorldCordinates)
                currentRoutine = owner.StartCoroutine(MoveWorld());
            else
                currentRoutine = owner.StartCoroutine(MoveLocal());
        }
    }

    public override void Stop() {
        if (currentRoutine != null) {
            // Stopping skips OnDone and nextState. A later Play starts again from startPosition.
            owner.StopCoroutine(currentRoutine);
            currentRoutine = null;
        }
    }

    IEnumerator MoveLocal() {
        if (beginDelay > 0)
            yield return new WaitForSeconds(beginDelay);
        float amount = 0;
        while (amount < 1) {
            // Progress depends on frame time. With speed 2 and 0.016 s frames, each frame adds
            // 0.032, so the move ends after 32 frames, about half a second.
            amount += speed * Time.deltaTime;
            switch (lerpType) {
                case MoveLerpType.LERP:
                    // Vector3.Lerp clamps amount, so the last frame lands exactly on
                    // targetPosition even when amount overshoots 1.
                    owner.transform.localPosition = Lerp(startPosition, targetPosition, amount);
                    break;
                case MoveLerpType.SMOOTHSTEP:
                    owner.transform.localPosition = SmoothStep(startPosition, targetPosition, amount);
                    break;
            }
            yield return null;
        }
        if (endDelay > 0)
            yield return new WaitForSeconds(endDelay);
        // OnDone runs while currentRoutine is still set, so a Play call made from inside it is
        // ignored.
        if (OnDone != null)
            OnDone();
        // Cleared before chaining, so a nextState that matches this transformer's own stateName
        // can start it again.
        currentRoutine = null;

        if (!string.IsNullOrEmpty(nextState))
            owner.PlayTransform(nextState);
    }

    IEnumerator MoveWorld() {
        if (beginDelay > 0)
            yield return new WaitForSeconds(beginDelay);
        float amount = 0;
        while (amount < 1) {
            amount += speed * Time.deltaTime;
            switch (lerpType) {
                case MoveLerpType.LERP:
                    owner.transform.position = Lerp(startPosition, targetPosition, amount);
                    break;
                case MoveLerpType.SMOOTHSTEP:
                    owner.transform.position = SmoothStep(startPosition, targetPosition, amount);
                    break;
            }
            yield return null;
        }
        if (endDelay > 0)
            yield return new WaitForSeconds(endDelay);
        if (OnDone != null)
            OnDone();
        currentRoutine = null;
        if (!string.IsNullOrEmpty(nextState))
            owner.PlayTransform(nextState);
    }

    Vector3 Lerp(Vector3 start, Vector3 target, float amount) {
        return Vector3.Lerp(start, target, amount);
    }

    Vector3 SmoothStep(Vector3 start, Vector3 target, float amount) {
        return new Vector3(
            Mathf.SmoothStep(start.x, target.x, amount),
            Mathf.SmoothStep(start.y, target.y, amount),
            Mathf.SmoothStep(start.z, target.z, amount)
        );
    }
}
