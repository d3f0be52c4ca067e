/*
 * Scales its own transform toward the target of a named ScalingState3D, driven from Update rather
 * than a coroutine. ChangeScalingState records the scale reached so far as the new starting point
 * and resets the timers. Update then waits the state's startDelay and eases with SmoothStep until
 * progress reaches 1. At the end it reports the state's name through OnStateEnd and can chain into
 * the state's nextScalingName. InstantChangeScalingState skips the easing and applies the target
 * directly.
 */
using UnityEngine;

public class StateScaler3D : MonoBehaviour {
    public string startingState;
    public bool startOnAwake;
    public ScalingState3D[] scalingStates;
    private ScalingState3D currentState;
    internal bool isScaling;
    private float startTimer;
    private float scaleTime;
    public System.Action<string> OnStateEnd;
    public bool debugg;
    public float startScale = 1f;

    void Awake() {
        currentState.currentScale = startScale;
        if (startOnAwake && startingState != string.Empty) {
            currentState.currentScale = startScale;
            ChangeScalingState(startingState);
        }
    }

    void Update() {
        if (isScaling) {
            startTimer += Time.deltaTime;
            // startTimer counts from the state change, so the state's startDelay postpones the
            // easing without blocking Update.
            if (startTimer > currentState.startDelay)
                Scale();
        }
    }

    void Scale() {
        if (debugg)
            Debug.Log("scale " + transform.localScale);
        // SmoothStep clamps progress. With scalingSpeed 2 the easing ends after about 0.5 s, and
        // with startScale 1 and targetScale 3 the midpoint value is 2.
        currentState.currentScale = Mathf.SmoothStep(startScale, currentState.targetScale, scaleTime += currentState.scalingSpeed * Time.deltaTime);
        ApplyScaling(currentState.currentScale);
        if (scaleTime >= 1f) {
            // Set false before chaining, so the chained ChangeScalingState can turn scaling back
            // on. A chain to a state with the current name returns early and stops here.
            isScaling = false;
            if (OnStateEnd != null)
                OnStateEnd(currentState.name);
            if (currentState.useNextScaling)
                ChangeScalingState(currentState.nextScalingName);
        }
    }

    public void ChangeScalingState(string stateName) {
        // Every match is passed on, but once the first has been applied the name check returns
        // early, so only the first state with a given name takes effect.
        foreach (var state in scalingStates) {
            if (state.name == stateName)
                ChangeScalingState(state);
        }
    }

    public void ChangeScalingState(ScalingState3D state) {
        if (currentState.name == state.name)
            return;
        // Continuing from the reached value lets a new state interrupt a running one without a
        // jump in scale.
        startScale = currentState.currentScale;
        currentState = state;
        startTimer = 0f;
        scaleTime = 0f;
        isScaling = true;
    }

    public void InstantChangeScalingState(string stateName) {
        if (currentState.name == stateName)
            return;
        foreach (var state in scalingStates) {
            if (state.name == stateName) {
                currentState = state;
                scaleTime = 0f;
                startTimer = 0f;
                // The target is applied at once and stored as currentScale, so a later animated
                // change starts from it.
                ApplyScaling(currentState.targetScale);
                currentState.currentScale = currentState.targetScale;
            }
        }
    }

    void ApplyScaling(float value) {
        Vector3 scale = transform.localScale;
        // Only axes with a positive component in the state's axis receive the value. The others
        // keep their current scale.
        scale.x = currentState.axis.x > 0f ? value : scale.x;
        scale.y = currentState.axis.y > 0f ? value : scale.y;
        scale.z = currentState.axis.z > 0f ? value : scale.z;
        transform.localScale = scale;
    }
}
