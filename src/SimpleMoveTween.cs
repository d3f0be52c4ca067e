using System;
using UnityEngine;

// the simple move tween functions slightly simular to the tweening classes avaiable, but owns no 
// resources and simply does what it says
public class SimpleMoveTween : MonoBehaviour {

    public Vector3 endPosition;
    public Vector3 startPosition;

    public Vector3 startScale;
    public Vector3 endScale;

    public AnimationCurve curve; // animation curve for moving
    public float startTime;
    public float endTime;

    public Vector3 posVectorNow;

    public float animTime;
    public float animLerp;

    public bool inverseAnim;

    public Action callback;

    float _excecutionTime = 1.0f; // functions that change _excecutionTime will automatically change the endTime

    // bools to specify which actions to include
    public bool animatePosition = true; 
    public bool animateScale = true;
    public bool animateRotation = true;

    public bool useLocalPosition = true;

    public float ExecutionTime {
        set {
            _excecutionTime = value;
            endTime = startTime + _excecutionTime;
        }
        get {
            return _excecutionTime;
        }
    }

    void Awake() {
        startTime = Time.time;
        ExecutionTime = 0.7f;
        // The caller must set startPosition when useLocalPosition is off, because a local start
        // would otherwise be lerped in world space.
        startPosition = transform.localPosition;
    }

    void Update() {

        animTime = Mathf.InverseLerp(startTime,endTime, Time.time);

        if (animTime >= 1.0f) {
            // Snaps in the same space the tween runs in, and the lines below are skipped this frame.
            if (useLocalPosition) {
                transform.localPosition = endPosition;
            } else {
                transform.position = endPosition;
            }

            // throw callback if specified
            if (callback != null) {
                callback();
            }

            // The callback runs before Destroy, so it may add a new tween to the same object.
            Destroy(this);
            return;
        } else { // adjust the animationCurve
            if (inverseAnim) {
                animLerp = curve.Evaluate(1.0f - animTime);
            } else {
                animLerp = curve.Evaluate(animTime);
            }
        }

        if (animatePosition) {
            posVectorNow = Vector3.Lerp (startPosition, endPosition, animLerp); // this is for local!
        }

        if (useLocalPosition) {
            transform.localPosition = posVectorNow;
        } else {
            transform.position = posVectorNow;
        }

        // Scale is animated only when the animateScale flag is set.
        if (animateScale) {
            transform.localScale = Vector3.Lerp(startScale, endScale, animLerp);
        }
    }
}
