/*
 * A serializable, named scaling step along an axis with a target scale, a speed, a delay and an
 * optional next step given by name; the current scale is hidden in the Inspector.
 */
using System;

[Serializable]
public struct ScalingState3D
{
	public string name;
	public float targetScale;
	public UnityEngine.Vector3 axis;
	[UnityEngine.HideInInspector]
	public float currentScale;
	public float scalingSpeed;
	public float startDelay;
	public bool useNextScaling;
	public string nextScalingName;
}
