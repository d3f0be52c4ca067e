/*
 * Builds electrodes in code and links them as a trigger contact would: Link sends OnTriggerEnter
 * with the target's collider to the source's Linker child. Whether an electrode's sprite animator
 * plays ElectrodeCharge or ElectrodeIdle shows whether a link is live. The tests use this to
 * follow links as they form, break by distance or deactivation, come back from the pool and are
 * made permanent between a stone ring's electrodes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardTests : World
{
	// The electrode prefab as far as its code fetches it; an active one has its Linker and effects.
	static GameObject Electrode(GameObject prefab, bool active) {
		prefab.AddComponent<tk2dSpriteAnimator>();
		prefab.AddComponent<SphereCollider>();
		Prefab.Child(prefab, "Linker", typeof(TriggerSensorEnter));
		ElectrodeBehaviour electrode = prefab.AddComponent<ElectrodeBehaviour>();
		electrode.isActiveElectrode = active;
		electrode.linkTotalMaxDistance = 5f;
		Prefab.Fill(electrode, 1);
		electrode.linkPrefab.AddComponent<ElectrodeLink2>();
		return prefab;
	}

	static ElectrodeBehaviour ActiveElectrode(float x) {
		GameObject go = new GameObject("Electrode");
		// Components are added while the object is inactive, so its Awake and OnEnable wait until
		// position and settings are in place and SetActive(true) runs them.
		go.SetActive(false);
		Electrode(go, true);
		go.transform.position = new Vector3(x, 0f, 0f);
		go.SetActive(true);
		return go.GetComponent<ElectrodeBehaviour>();
	}

	static void Link(ElectrodeBehaviour from, ElectrodeBehaviour to) {
		from.transform.FindChild("Linker").SendMessage("OnTriggerEnter", to.GetComponent<Collider>());
	}

	static bool Idle(ElectrodeBehaviour electrode) {
		return electrode.GetComponent<tk2dSpriteAnimator>().IsPlaying("ElectrodeIdle");
	}

	[Fact]
	public void BrokenAndDisabledLinksLeaveTheirElectrodesIdle() {
		// b and c sit 3 units either side of a; one frame starts them before any link is made.
		ElectrodeBehaviour a = ActiveElectrode(0f), b = ActiveElectrode(3f), c = ActiveElectrode(-3f);
		EngineLoop.Frame();
		Link(a, b);
		EngineLoop.Frame();
		Assert.True(a.GetComponent<tk2dSpriteAnimator>().IsPlaying("ElectrodeCharge"));

		// Drawn apart past the total maximum before it snaps, the link breaks.
		b.transform.position = new Vector3(10f, 0f, 0f);
		EngineLoop.Run(90);
		Assert.True(Idle(a) && Idle(b));

		// With a linked to both b and c, deactivating a must send both partners back to idle.
		b.transform.position = new Vector3(3f, 0f, 0f);
		Link(a, b);
		Link(a, c);
		EngineLoop.Frame();
		a.gameObject.SetActive(false);
		EngineLoop.Frame();
		Assert.True(Idle(b) && Idle(c));
	}

	[Fact]
	public void AReusedLinkChargesAgainAfterItBroke() {
		ElectrodeBehaviour a = ActiveElectrode(0f), b = ActiveElectrode(3f);
		// On screen, its links update every frame.
		a.SendMessage("OnBecameVisible");
		EngineLoop.Frame();
		// The pool holds five links: each snaps together and breaks apart, so the sixth is a used one.
		for(int i = 0; i < 5; i++) {
			// a is at 0: moving b from 3 to 0.5 forms the link, and moving it back to 3 breaks it.
			b.transform.position = new Vector3(0.5f, 0f, 0f);
			Link(a, b);
			EngineLoop.Frame();
			b.transform.position = new Vector3(3f, 0f, 0f);
			EngineLoop.Run(2);
			Assert.True(Idle(a));
		}

		// The sixth link comes from the pool already used and is still expected to charge.
		Link(a, b);
		EngineLoop.Run(2);
		Assert.True(a.GetComponent<tk2dSpriteAnimator>().IsPlaying("ElectrodeCharge"));
	}

	[Fact]
	public void StoneRingsLinkEachElectrodeToTheNextAndTheLastToTheFirst() {
		GameObject level = new GameObject("Level");
		new GameObject("Asteroid", typeof(AsteroidBehaviour)).transform.parent = level.transform;
		new GameObject("BriefingHideSpace").transform.parent = level.transform;
		new GameObject("BriefingRings");
		Resources.Load<GameObject>("Prefabs/Player/StrikeBox").AddComponent<StrikeBox>();
		StoneData rock = GameObjectData.orbitingRock, passive = GameObjectData.electrodePassive, active = GameObjectData.electrodeActive;
		Electrode(Resources.Load<GameObject>(passive.path + passive.name), false);
		Electrode(Resources.Load<GameObject>(active.path + active.name), true);
		LevelBehaviour2 behaviour = level.AddComponent<LevelBehaviour2>();
		behaviour.player = new GameObject("Astronaut");
		// Slots 0, 1 and 4 are passive electrodes, 3 is active and 2 is a rock; slot i lies at
		// angle i × 1.2 radians on a circle of radius 30.
		StoneData[] slots = { passive, passive, rock, active, passive };
		behaviour.levelBlueprint = new LevelBlueprint { stoneRings = new List<StoneRingData2> { new StoneRingData2 { stones = slots.Select((s, i) =>
			new StoneData(s.name, s.path, new Vector2(Mathf.Cos(i * 1.2f), Mathf.Sin(i * 1.2f)) * 30f, 0f, 0f)).ToList(), enemies = new List<GameObjectBlueprint>() } } };

		behaviour.CreateStoneRings(behaviour.levelBlueprint);
		EngineLoop.Frame();
		Transform ring = behaviour.levelBlueprint.stoneRings[0].gameObjectLink.transform;
		// Only clones are placed stones, kept in slot order; each PermaLink is written as the slot
		// indices of its start and end.
		List<Transform> stones = ring.Cast<Transform>().Where(t => t.name.EndsWith("(Clone)")).ToList();
		List<string> links = ring.GetComponentsInChildren<ElectrodeLink2>().Where(l => l.name.StartsWith("PermaLink"))
			.Select(l => stones.IndexOf(l.start.transform) + "-" + stones.IndexOf(l.end.transform)).ToList();
		// Each slot is linked to the next when both hold electrodes, and the last slot to the
		// first. That gives 0-1, 3-4 and 4-0, while 1-2 and 2-3 are absent because slot 2 is the
		// rock.
		Assert.Equal(new List<string> { "0-1", "3-4", "4-0" }, links);
	}
}
