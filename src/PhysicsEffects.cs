using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Explosions that push every rigidbody in a sphere away from its centre; the hurting one also
/// hands its DamageData to each HurtBox it reaches.
/// </summary>
public static class PhysicsEffects
{
	public static void CreateExpolsionAddForce(Vector3 pos, float radius, float force, int layerMask)
	{
		Collider[] hits = Physics.OverlapSphere(pos, radius, layerMask);
		PushAway(hits, pos, radius, force);
	}

	public static void CreateHurtingExpolsionAddForce(Vector3 pos, float radius, float force, int layerMask, DamageData dData)
	{
		Collider[] hits = Physics.OverlapSphere(pos, radius, layerMask);
		PushAway(hits, pos, radius, force);

		foreach (Collider hit in hits)
		{
			HurtBox hurtBox = hit.GetComponent<HurtBox>();
			if (hurtBox != null)
			{
				hurtBox.ProcessDamage(dData);
			}
		}
	}

	private static void PushAway(Collider[] hits, Vector3 pos, float radius, float force)
	{
		// A body with several colliders in the sphere is pushed once.
		List<Rigidbody> pushed = new List<Rigidbody>();
		foreach (Collider hit in hits)
		{
			Rigidbody rb = hit.attachedRigidbody;
			if (rb != null && !pushed.Contains(rb))
			{
				rb.AddExplosionForce(force, pos, radius);
				pushed.Add(rb);
			}
		}
	}
}
