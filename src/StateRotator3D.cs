using UnityEngine;

/// <summary>
/// Turns the object's local rotation (Euler angles on all three axes) between named states, one
/// state at a time, and can chain to a next state when one finishes.
/// </summary>
public class StateRotator3D : StateRotator {

    protected override Vector3 Blend(Vector3 start, Vector3 target, float t) {
        return Vector3.Lerp(start, target, Mathf.SmoothStep(0f, 1f, t));
    }

    protected override void Apply(Vector3 rotation) {
        transform.localEulerAngles = rotation;
    }
}
