using UnityEngine;

/// <summary>
/// Turns the object every frame about one local axis at speed degrees per second, while enabled.
/// The tesla coil's node ring uses it to carry its node round in orbit.
/// </summary>
public class RotatorSpecific : MonoBehaviour {
	public Vector3 axis = Vector3.forward;
	public float speed = 90f;

	void Update() {
		transform.Rotate(axis, speed * Time.deltaTime);
	}
}
