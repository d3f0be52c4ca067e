/*
 * Animates the manager's euler angles, with a separate speed for each axis. Play chooses between
 * an absolute routine, which runs from startAngle to targetAngle, and a relative one, which adds
 * targetAngle to the rotation held when the routine begins. Both routines wait beginDelay and then
 * advance per-axis progress until every moving axis reaches 1. Both pass progress through Lerp for
 * linear or smoothstep easing, then wait endDelay, fire OnDone and play nextState. NATURAL
 * interpolates raw degrees, while SHORTEST uses Mathf.LerpAngle to take the shorter way around the
 * circle.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class RotationTransformer : BaseTransformer {
    [SerializeField]
    public Vector3 startAngle;
    [SerializeField]
    public Vector3 targetAngle;
    [SerializeField]
    public Vector3 speed;

    [SerializeField]
    public LerpType lerpType;
    [SerializeField]
    public RotationType rotationType;
    [SerializeField]
    public AngleType angleType;

    public enum LerpType {
        LERP,
        SMOOTHSTEP,
    }

    public enum RotationType {
        NATURAL,
        SHORTEST,
    }

    public enum AngleType {
        ABSOLUTE,
        RELATIVE,
    }

    private Vector3 originalRotation;

    private void OnEnable() {
        type = TransformerTypes.ROTATION;
    }

    public override void Init(TransformerManager owner) {
        base.Init(owner);
        // Each axis is clamped on its own, and a zero speed marks an axis that does not animate.
        speed.x = Mathf.Max(speed.x, 0);
        speed.y = Mathf.Max(speed.y, 0);
        speed.z = Mathf.Max(speed.z, 0);
        if (playOnAwake)
            Play();
    }

    public override void Play() {
        // A running rotation is not restarted. Stop must be called first.
        if (currentRoutine == null) {
            if (angleType == AngleType.ABSOLUTE)
                currentRoutine = owner.StartCoroutine(Rotate());
            if (angleType == AngleType.RELATIVE)
                currentRoutine = owner.StartCoroutine(RotateRelative());
        }
    }

    public override void Stop() {
        if (currentRoutine != null) {
            owner.StopCoroutine(currentRoutine);
            currentRoutine = null;
        }
    }

    IEnumerator Rotate() {
        if (beginDelay > 0)
            yield return new WaitForSeconds(beginDelay);
        // Axes with zero speed start at 1, so they never keep the loop open. With speed (1,0,0.5),
        // x finishes after about 1 s and z after about 2 s, so the loop lasts 2 s.
        Vector3 amount = new Vector3(speed.x == 0 ? 1 : 0, speed.y == 0 ? 1 : 0, speed.z == 0 ? 1 : 0);
        while (amount.x < 1 || amount.y < 1 || amount.z < 1) {
            amount.x += speed.x * Time.deltaTime;
            amount.y += speed.y * Time.deltaTime;
            amount.z += speed.z * Time.deltaTime;
            // Starts from zero, so in absolute mode every axis with zero speed is written as 0
            // each frame.
            Vector3 rot = Vector3.zero;
            switch (rotationType) {
                case RotationType.NATURAL:
                    if (speed.x > 0)
                        rot.x = Mathf.Lerp(startAngle.x, targetAngle.x, Lerp(amount.x));
                    if (speed.y > 0)
                        rot.y = Mathf.Lerp(startAngle.y, targetAngle.y, Lerp(amount.y));
                    if (speed.z > 0)
                        rot.z = Mathf.Lerp(startAngle.z, targetAngle.z, Lerp(amount.z));
                    break;
                case RotationType.SHORTEST:
                    if (speed.x > 0)
                        rot.x = Mathf.LerpAngle(startAngle.x, targetAngle.x, Lerp(amount.x));
                    if (speed.y > 0)
                        rot.y = Mathf.LerpAngle(startAngle.y, targetAngle.y, Lerp(amount.y));
                    if (speed.z > 0)
                        rot.z = Mathf.LerpAngle(startAngle.z, targetAngle.z, Lerp(amount.z));
                    break;
            }
            // Writes world-space euler angles, not localEulerAngles.
            owner.transform.eulerAngles = rot;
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

    IEnumerator RotateRelative() {
        // Captured before beginDelay. The offsets below are added to this value, not to the angles
        // at the time each frame runs.
        originalRotation = owner.transform.eulerAngles;
        if (beginDelay > 0)
            yield return new WaitForSeconds(beginDelay);
        Vector3 amount = new Vector3(speed.x == 0 ? 1 : 0, speed.y == 0 ? 1 : 0, speed.z == 0 ? 1 : 0);
        while (amount.x < 1 || amount.y < 1 || amount.z < 1) {
            amount.x += speed.x * Time.deltaTime;
            amount.y += speed.y * Time.deltaTime;
            amount.z += speed.z * Time.deltaTime;
            // Reads the current angles, so axes with zero speed keep whatever value they already
            // have.
            Vector3 rot = owner.transform.eulerAngles;
            switch (rotationType) {
                case RotationType.NATURAL:
                    if (speed.x > 0)
                        rot.x = originalRotation.x + Mathf.Lerp(0, targetAngle.x, Lerp(amount.x));
                    if (speed.y > 0)
                        rot.y = originalRotation.y + Mathf.Lerp(0, targetAngle.y, Lerp(amount.y));
                    if (speed.z > 0)
                        rot.z = originalRotation.z + Mathf.Lerp(0, targetAngle.z, Lerp(amount.z));
                    break;
                case RotationType.SHORTEST:
                    if (speed.x > 0)
                        rot.x = originalRotation.x + Mathf.LerpAngle(0, targetAngle.x, Lerp(amount.x));
                    if (speed.y > 0)
                        rot.y = originalRotation.y +Mathf.LerpAngle(0, targetAngle.y, Lerp(amount.y));
                    if (speed.z > 0)
                        rot.z = originalRotation.z + Mathf.LerpAngle(0, targetAngle.z, Lerp(amount.z));
                    break;
            }
            owner.transform.eulerAngles = rot;
            yield return null;
        }
        if (endDelay > 0)
            yield return new WaitForSeconds(endDelay);
        if (OnDone != null)
            OnDone();
        // Cleared after OnDone but before chaining, so a nextState that names this transformer can
        // start it again.
        currentRoutine = null;
        if (!string.IsNullOrEmpty(nextState))
            owner.PlayTransform(nextState);
    }

    /// <summary>
    /// Maps raw progress to an eased fraction. Both branches clamp to 0..1, so an overshoot such as
    /// 1.03 returns 1 and every axis ends exactly on its target.
    /// </summary>
    float Lerp(float amount) {
        float result = 0;
        switch (lerpType) {
            case LerpType.LERP:
                result = Mathf.Lerp(0, 1, amount);
                break;
            case LerpType.SMOOTHSTEP:
                result = Mathf.SmoothStep(0, 1, amount);
                break;
        }
        return result;
    }
}
