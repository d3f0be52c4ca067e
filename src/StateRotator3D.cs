using UnityEngine;

/// <summary>
/// Turns the object's local rotation (Euler angles on all three axes) between named states, one
/// state at a time, and can chain to a next state when one finishes.
/// </summary>
public class StateRotator3D : MonoBehaviour {
    public RotationState[] rotationStates = new RotationState[0];
    private RotationState currentState;
    internal bool isRotating;
    private float startTimer;
    private float rotateTime;
    private Vector3 startRotation;
    public System.Action<string> OnStateEnd;

    void Awake() {
        // The angles are tracked here rather than read back from the transform, so a state may
        // turn past 360 or below 0.
        currentState.currentRotation = transform.localEulerAngles;
        // The first state marked playOnAwake starts at once.
        foreach (var state in rotationStates) {
            if (state.playOnAwake) {
                StartState(state);
                break;
            }
        }
    }

    void Update() {
        if (isRotating) {
            startTimer += Time.deltaTime;
            // Progress only starts once the state's startDelay has passed since the state was
            // entered.
            if (startTimer > currentState.startDelay)
                Rotate();
        }
    }

    void Rotate() {
        // rotateTime grows by rotationSpeed per second, so a speed of 2 finishes in half a second.
        rotateTime += currentState.rotationSpeed * Time.deltaTime;
        currentState.currentRotation = Vector3.Lerp(startRotation, currentState.targetRotation, Mathf.SmoothStep(0f, 1f, rotateTime));
        transform.localEulerAngles = currentState.currentRotation;
        // OnStateEnd fires before the chained state starts.
        if (rotateTime >= 1f) {
            isRotating = false;
            if (OnStateEnd != null)
                OnStateEnd(currentState.name);
            if (currentState.useNextRotation)
                ChangeRotationState(currentState.nextRotationName);
        }
    }

    /// <summary>
    /// Also reached by BroadcastMessage. An unknown name changes nothing.
    /// </summary>
    public void ChangeRotationState(string stateName) {
        foreach (var state in rotationStates) {
            if (state.name == stateName)
                StartState(state);
        }
    }

    void StartState(RotationState state) {
        // Re-entering the active state is ignored, so a running turn is not restarted.
        if (currentState.name == state.name)
            return;
        // The new turn begins from wherever the previous one got to.
        startRotation = currentState.currentRotation;
        currentState = state;
        currentState.currentRotation = startRotation;
        startTimer = 0f;
        rotateTime = 0f;
        isRotating = true;
    }

    /// <summary>
    /// Jumps straight to the target rotation and stops any running turn; no OnStateEnd is raised.
    /// </summary>
    public void InstantChangeRotationState(string stateName) {
        foreach (var state in rotationStates) {
            if (state.name == stateName) {
                currentState = state;
                rotateTime = 0f;
                startTimer = 0f;
                isRotating = false;
                currentState.currentRotation = currentState.targetRotation;
                transform.localEulerAngles = currentState.targetRotation;
            }
        }
    }
}
