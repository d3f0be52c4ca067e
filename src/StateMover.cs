using UnityEngine;

/// <summary>
/// Moves the object's local position (x and y) between named states, one state at a time, and can
/// chain to a next state when one finishes.
/// </summary>
public class StateMover : MonoBehaviour {
    public MovementState[] movementStates = new MovementState[0];
    private MovementState currentState;
    internal bool isMoving;
    private float startTimer;
    private float moveTime;
    private Vector2 startPosition;
    public System.Action<string> OnStateEnd;

    void Awake() {
        // The first state marked playOnAwake starts at once.
        foreach (var state in movementStates) {
            if (state.playOnAwake) {
                StartState(state);
                break;
            }
        }
    }

    void Update() {
        if (isMoving) {
            startTimer += Time.deltaTime;
            // Progress only starts once the state's startDelay has passed since the state was
            // entered.
            if (startTimer > currentState.startDelay)
                Move();
        }
    }

    void Move() {
        // moveTime grows by movementSpeed per second, so a speed of 2 finishes in half a second;
        // SmoothStep clamps past 1, so the final frame lands exactly on targetPosition.
        moveTime += currentState.movementSpeed * Time.deltaTime;
        currentState.currentPosition = Vector2.Lerp(startPosition, currentState.targetPosition, Mathf.SmoothStep(0f, 1f, moveTime));
        ApplyPosition(currentState.currentPosition);
        // OnStateEnd fires before the chained state starts, so a handler that changes state itself
        // runs first.
        if (moveTime >= 1f) {
            isMoving = false;
            if (OnStateEnd != null)
                OnStateEnd(currentState.name);
            if (currentState.useNextMovement)
                ChangeMovementState(currentState.nextMovementName);
        }
    }

    /// <summary>
    /// Also reached by SendMessage/BroadcastMessage. An unknown name changes nothing.
    /// </summary>
    public void ChangeMovementState(string stateName) {
        foreach (var state in movementStates) {
            if (state.name == stateName)
                StartState(state);
        }
    }

    void StartState(MovementState state) {
        // Re-entering the active state is ignored, so a running movement is not restarted.
        if (currentState.name == state.name)
            return;
        // The new movement begins from wherever the object is, not from the previous target.
        startPosition = transform.localPosition;
        currentState = state;
        currentState.currentPosition = startPosition;
        startTimer = 0f;
        moveTime = 0f;
        isMoving = true;
    }

    /// <summary>
    /// Jumps straight to the target position and stops any running movement; no OnStateEnd is
    /// raised and no next state follows.
    /// </summary>
    public void InstantChangeMovementState(string stateName) {
        foreach (var state in movementStates) {
            if (state.name == stateName) {
                currentState = state;
                moveTime = 0f;
                startTimer = 0f;
                isMoving = false;
                ApplyPosition(currentState.targetPosition);
                currentState.currentPosition = currentState.targetPosition;
            }
        }
    }

    /// <summary>
    /// Sets the movementSpeed of the state at index, also for the running movement if it is that
    /// state. The menu calls it on its camera shaker.
    /// </summary>
    public void SetVolume(int index, float volume) {
        movementStates[index].movementSpeed = volume;
        if (currentState.name == movementStates[index].name)
            currentState.movementSpeed = volume;
    }

    /// <summary>
    /// The z position is kept.
    /// </summary>
    void ApplyPosition(Vector2 position) {
        transform.localPosition = new Vector3(position.x, position.y, transform.localPosition.z);
    }
}
