/*
 * A serializable, named movement step with a target, a speed, a start delay and an optional next
 * step given by name; the current position is hidden in the Inspector.
 */
using System;

[Serializable]
public struct MovementState
{
	public string name;
	public UnityEngine.Vector2 targetPosition;
	[UnityEngine.HideInInspector]
	public UnityEngine.Vector2 currentPosition;
	public float movementSpeed;
	public float startDelay;
	public bool useNextMovement;
	public string nextMovementName;
	public bool playOnAwake;
}
