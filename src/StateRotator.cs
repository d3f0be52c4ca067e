using UnityEngine;

/// <summary>
/// Turns the object about its local z axis between named states, one state at a time, and can
/// chain to a next state when one finishes. Only targetRotation.z of a state is used;
/// StateRotator3D turns all three axes.
/// </summary>
public class StateRotator : MonoBehaviour {
    public RotationState[] rotationStates = new RotationState[0];
    private RotationState currentState;
    internal bool isRotating;
    private float startTimer;
    private float rotateTime;
    private Vector3 startRotation;
    public System.Action<string> OnStateEnd;

    void Awake() {
        // The angle is tracked here rather than read back from the transform, so a state may turn
        // past 360 or below 0.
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
        currentState.currentRotation = Blend(startRotation, currentState.targetRotation, rotateTime);
        Apply(currentState.currentRotation);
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
    /// Jumps straight to the target angle and stops any running turn; no OnStateEnd is raised.
    /// </summary>
    public void InstantChangeRotationState(string stateName) {
        foreach (var state in rotationStates) {
            if (state.name == stateName) {
                Vector3 current = currentState.currentRotation;
                currentState = state;
                rotateTime = 0f;
                startTimer = 0f;
                isRotating = false;
                currentState.currentRotation = Blend(current, currentState.targetRotation, 1f);
                Apply(currentState.currentRotation);
            }
        }
    }

    /// <summary>
    /// The rotation at progress t of a turn; only z moves, the x and y angles are kept.
    /// </summary>
    protected virtual Vector3 Blend(Vector3 start, Vector3 target, float t) {
        return new Vector3(start.x, start.y, Mathf.SmoothStep(start.z, target.z, t));
    }

    protected virtual void Apply(Vector3 rotation) {
        Vector3 euler = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(euler.x, euler.y, rotation.z);
    }
}
