/*
 * Tests bomb arming. The first test plays the real arming window by watching which button sprite
 * lights and clicking it back. The second drives SpeedTest directly and checks that it ends on a
 * wrong press or a full buffer.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ArmingTests : World
{
	/// <summary>
	/// Adds a child with the given components under parent.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params System.Type[] components) {
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Builds the slot hierarchy inactive: a hidden placed-bomb sprite, a marker chain, and a
	/// particle spawner with a Rigidbody spark. BombSlotBehaviour is added last, so the slot
	/// activates with its children already in place.
	/// </summary>
	static GameObject BombSlot() {
		GameObject slot = new GameObject("BombSlot");
		slot.SetActive(false);
		Child(slot, "SpriteBombPlaced").SetActive(false);
		Child(Child(Child(slot, "MarkerAnchor"), "Floater"), "SpriteMarker");
		GameObject particles = Child(slot, "Particles");
		particles.SetActive(false);
		particles.AddComponent<PhysicsParticleSpawner>().particlePrefab = new GameObject("Spark", typeof(Rigidbody));
		particles.SetActive(true);
		slot.AddComponent<BombSlotBehaviour>();
		slot.SetActive(true);
		return slot;
	}

	[Fact]
	public void PlayingThePasswordBackArmsTheSlot() {
		GameScene.BuildTouchPanel();
		GameObject window = new GameObject("BombArmingWindow");
		window.SetActive(false);
		window.AddComponent<MoveTransition>();
		window.AddComponent<BombArmingWindow>();
		window.SetActive(true);
		GameObject slot = BombSlot();
		GameObject player = new GameObject("Astronaut", typeof(SphereCollider));
		// Sends OnTriggerEnter with the player's collider, as if the player walked into the slot.
		slot.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		List<string> heard = new List<string>();
		MessageSystem.AddListener("MiniGameSuccess", () => heard.Add("MiniGameSuccess"));
		MessageSystem.AddListener("MiniGameFailure", () => heard.Add("MiniGameFailure"));
		MessageSystem.AddListener("EndBombArming", () => heard.Add("EndBombArming"));
		EngineLoop.Frame();

		MessageSystem.Broadcast<GameObject, GameObject>("StartBombArming", slot, player);
		Transform buttons = window.transform.FindChild("Panel");
		int lastLit = -1;
		Queue<int> flashes = new Queue<int>();
		// The loop stops after 1200 frames or at the first message heard. Each frame it queues
		// every button newly playing "Lit" and answers one queued flash with a click. lastLit
		// keeps a flash from being queued again on later frames while it stays lit, and the second
		// test expects consecutive flashes never to repeat a button.
		for(int frame = 0; frame < 1200 && heard.Count == 0; frame++) {
			EngineLoop.Frame();
			for(int i = 0; i < 4; i++) {
				if(i != lastLit && buttons.FindChild("Button" + (i + 1) + "/Button" + (i + 1) + "Sprite").GetComponent<tk2dSpriteAnimator>().IsPlaying("Lit")) {
					lastLit = i;
					flashes.Enqueue(i);
				}
			}
			if(flashes.Count > 0) {
				buttons.FindChild("Button" + (flashes.Dequeue() + 1)).GetComponent<tk2dUIItem>().SimulateClick();
			}
		}

		// A full answered sequence should give success, then the end message, an armed slot, and 5
		// points.
		Assert.Equal(new[] { "MiniGameSuccess", "EndBombArming" }, heard);
		Assert.True(slot.GetComponent<BombSlotBehaviour>().Armed);
		Assert.Equal(5, window.GetComponent<SpeedTest>().Points);
	}

	[Fact]
	public void SpeedTestFailsOnAWrongPressAndOnAFullBuffer() {
		SpeedTest game = new GameObject("Window").AddComponent<SpeedTest>();
		List<int> flashes = new List<int>();
		List<STMessages> messages = new List<STMessages>();
		bool? victory = null;
		game.InitializeGame(m => messages.Add(m), b => flashes.Add(b), (v, p) => victory = v, 0.4f, 10, 3, 0f, 0.2f);
		game.ActivateFirstButton();
		game.Button0Pressed();
		// The press on button 0 is right only if button 0 lit first, so the test follows the
		// outcome it expects for each case.
		if(flashes[0] == 0) {
			Assert.Equal(STMessages.BUTTONCORRECT, messages[1]);
			Assert.True(game.IsGameOn);
			EngineLoop.Run(600);
		}
		// Unanswered flashes fill the buffer past its three places; a wrong first press ends it at once.
		Assert.False(game.IsGameOn);
		Assert.False(victory);
		Assert.Contains(flashes[0] == 0 ? STMessages.BUFFERFULL : STMessages.BUTTONINCORRECT, messages);
		// Each flash is one of the four buttons, and no button lights twice in a row.
		Assert.All(flashes, f => Assert.InRange(f, 0, 3));
		for(int i = 1; i < flashes.Count; i++) {
			Assert.NotEqual(flashes[i - 1], flashes[i]);
		}
	}
}
