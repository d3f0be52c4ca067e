using UnityEngine;

/// <summary>
/// Turns the object every frame by rotationSpeed, in degrees per second about each local axis.
/// </summary>
public class Rotator : MonoBehaviour {
	public Vector3 rotationSpeed;

	void Update() {
		transform.Rotate(rotationSpeed * Time.deltaTime);
	}
}
