/*
 * Checks the gravity keep around a GravityPoint. Bodies registered by EnterGravityKeep are turned
 * each frame so their up points away from the point. A GravitySubscriber object is turned only
 * after ChangeGravitySettings. A body released by ExitGravityKeep keeps its angle even when moved,
 * and frames still run after a kept body is destroyed.
 */
using UnityEngine;
using Xunit;

public class GravityTests : World
{
	static GameObject Body(string name, Vector3 position) {
		GameObject go = new GameObject(name);
		go.AddComponent<Rigidbody>();
		go.transform.position = position;
		return go;
	}

	[Fact]
	public void KeptObjectsStandOnTheGravityPoint() {
		GameObject asteroid = new GameObject("Asteroid");
		asteroid.transform.position = new Vector3(1f, 1f, 0f);
		asteroid.AddComponent<GravityPoint>();
		GameObject alien = Body("GreyAlien", new Vector3(6f, 1f, 0f));
		GameObject stone = Body("Stone", new Vector3(1f, -4f, 0f));
		stone.AddComponent<GravitySubscriber>();
		GameObject gone = Body("Gone", new Vector3(1f, 6f, 0f));
		MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", alien, true, true, true);
		MessageSystem.Broadcast<GameObject, bool, bool, bool>("EnterGravityKeep", gone, true, true, false);
		Object.Destroy(gone);
		EngineLoop.Frame();
		EngineLoop.Frame();

		// Its feet point at the centre: local up is the outward direction.
		Assert.Equal(270f, alien.transform.eulerAngles.z, 3);
		Assert.True(Vector3.Distance(Vector3.right, alien.transform.up) < 0.001f);
		// The subscriber is pulled but not turned.
		Assert.Equal(0f, stone.transform.eulerAngles.z, 3);

		MessageSystem.Broadcast<GameObject, bool, bool, bool>("ChangeGravitySettings", stone, true, true, true);
		EngineLoop.Frame();
		// With the flags set, the stone at (1,-4), straight below the point at (1,1), turns to 180
		// degrees so its up points downward, away from the point.
		Assert.Equal(180f, stone.transform.eulerAngles.z, 3);

		MessageSystem.Broadcast<GameObject>("ExitGravityKeep", alien);
		alien.transform.position = new Vector3(1f, 6f, 0f);
		EngineLoop.Frame();
		Assert.Equal(270f, alien.transform.eulerAngles.z, 3);
	}
}
