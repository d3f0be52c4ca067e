/*
 * Marked Serializable so its public fields are saved with the object; HideInInspector keeps
 * currentRotation out of the inspector.
 */
using System;

[Serializable]
public struct RotationState
{
	public string name;
	public UnityEngine.Vector3 targetRotation;
	[UnityEngine.HideInInspector]
	public UnityEngine.Vector3 currentRotation;
	public float rotationSpeed;
	public float startDelay;
	public bool useNextRotation;
	public string nextRotationName;
	public bool playOnAwake;
}
