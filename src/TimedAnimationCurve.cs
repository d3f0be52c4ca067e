/*
 * Samples an AnimationCurve against game time elapsed since Initialize and reports when that time
 * passes the curve's last key.
 */
using UnityEngine;

[System.Serializable]
public class TimedAnimationCurve {
    public AnimationCurve curve;
    float startTime;
    float endTimeForCurve;

    public void Initialize () {
		startTime = Time.time;
        UpdateEndTimeForCurve();
	}

    void UpdateEndTimeForCurve()
    {
        // Uses the time of the last key as the end, so the curve needs at least one key.
        endTimeForCurve = curve.keys[curve.keys.Length - 1].time;
    }

    public float EvaluateCurve()
    {
        float timeForCurve = Time.time - startTime;
        return curve.Evaluate(timeForCurve);
    }

    public bool EndReached(float deltaTime = 0)
    {
        // A positive deltaTime asks whether the end will be passed a step ahead. For example, with
        // a last key at 2 s, 1.99 s elapsed and a deltaTime of 0.02, it returns true.
        float timeForCurve = Time.time - startTime + deltaTime;
        if (timeForCurve > endTimeForCurve)
            return true;
        return false;
    }
}
