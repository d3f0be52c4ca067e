/*
 * Tests the TRAC's arrival. After its initialize, lock, arrive and orbit messages, the mover
 * starts at the right, reaches the centre, and raises TRACArrived once. The TRAC then circles at
 * the radius given in TRACInitialize.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ActorTests : World
{
	// The TRAC prefab as far as its inspector fields go: a child holding each animator, particle system, sound source and mover.
	static TRACBehaviour2 Trac() {
		GameObject go = new GameObject("TRAC(Clone)", typeof(Rigidbody));
		go.SetActive(false);
		TRACBehaviour2 trac = go.AddComponent<TRACBehaviour2>();
		foreach(FieldInfo field in typeof(TRACBehaviour2).GetFields()) {
			if(typeof(Component).IsAssignableFrom(field.FieldType)) {
				GameObject part = new GameObject(field.Name);
				part.transform.parent = go.transform;
				// Each public field of a Component type gets a child named after the field, with a
				// new component of that type.
				field.SetValue(trac, part.AddComponent(field.FieldType));
			}
		}
		// The first frame should put the mover near x = 40, so the arrival starts at MoveRight and
		// ends at MoveCenter.
		trac.flightMover.movementStates = new[] {
			new MovementState { name = "MoveLeft", targetPosition = new Vector2(-40, 0), movementSpeed = 1 },
			new MovementState { name = "MoveCenter", targetPosition = Vector2.zero, movementSpeed = 1 },
			new MovementState { name = "MoveRight", targetPosition = new Vector2(40, 0), movementSpeed = 1 } };
		go.SetActive(true);
		return trac;
	}

	[Fact]
	public void TheTracArrivesAndOrbitsTheAsteroid() {
		TRACBehaviour2 trac = Trac();
		int arrived = 0;
		MessageSystem.AddListener("TRACArrived", () => arrived++);

		MessageSystem.Broadcast("TRACInitialize", new Vector2(0, 80), Vector3.zero, 1f, 5f, 17.5f);
		MessageSystem.Broadcast("TRACLock");
		MessageSystem.Broadcast("TRACArrive");
		MessageSystem.Broadcast("TRACOrbit");
		EngineLoop.Frame();
		Assert.InRange(trac.flightMover.transform.localPosition.x, 39f, 40f);
		// After 30 frames there is no arrival yet, and by 70 frames exactly one, with the mover at
		// x = 0.
		EngineLoop.Run(30);
		Assert.Equal(0, arrived);
		EngineLoop.Run(40);
		Assert.Equal(1, arrived);
		Assert.Equal(0f, trac.flightMover.transform.localPosition.x, 3);
		Assert.True(trac.OrbitAngularSpeed > 0);

		EngineLoop.Run(300);
		Vector3 p = trac.transform.position;
		Assert.Equal(80f, new Vector2(p.x, p.y).magnitude, 2);
		// The start point (0, 80) lies at atan2 = 90°, so a different angle at the same radius 80
		// shows the TRAC moved along its orbit.
		Assert.NotEqual(90f, Mathf.Atan2(p.y, p.x) * Mathf.Rad2Deg, 1);
	}
}
