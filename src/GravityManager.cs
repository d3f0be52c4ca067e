using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the gravity handles that announce themselves through AddGravityHandle and
/// RemoveGravityHandle, and points each at the gravity point pulling it hardest.
/// </summary>
public class GravityManager : MonoBehaviour
{
	private List<GravityHandle> gravityHandles = new List<GravityHandle>();

	void Awake()
	{
		MessageSystem.AddListener<GravityHandle>("AddGravityHandle", AddGravityHandle);
		MessageSystem.AddListener<GravityHandle>("RemoveGravityHandle", RemoveGravityHandle);
	}

	void FixedUpdate()
	{
		GravityPoint[] gravityPoints = FindObjectsOfType<GravityPoint>();
		foreach(GravityHandle handle in gravityHandles)
		{
			handle.strongestGravityPoint = StrongestGravityPoint(handle, gravityPoints);
		}
	}

	/// <summary>
	/// Adding a handle twice keeps one entry.
	/// </summary>
	private void AddGravityHandle(GravityHandle handle)
	{
		if(!gravityHandles.Contains(handle))
		{
			gravityHandles.Add(handle);
		}
		handle.gravityManager = this;
	}

	/// <summary>
	/// The handle clears its own pointers when it is disabled.
	/// </summary>
	private void RemoveGravityHandle(GravityHandle handle)
	{
		gravityHandles.Remove(handle);
	}

	/// <summary>
	/// The pull is measured in the x-y plane, with the handle's own constant gravity flags; null
	/// when there is no gravity point.
	/// </summary>
	private GravityPoint StrongestGravityPoint(GravityHandle handle, GravityPoint[] gravityPoints)
	{
		GravityPoint strongest = null;
		float strongestGravity = 0f;
		foreach(GravityPoint point in gravityPoints)
		{
			Vector3 difference = handle.transform.position - point.transform.position;
			float squareDistance = difference.x * difference.x + difference.y * difference.y;
			float gravity = GravitationalMath.SolvePlanetGravity(point.gravity, point.radius * point.radius, squareDistance, handle.constantOutsideGravity, handle.constantInsideGravity);
			if(strongest == null || gravity > strongestGravity)
			{
				strongest = point;
				strongestGravity = gravity;
			}
		}
		return strongest;
	}
}
