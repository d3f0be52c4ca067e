/*
 * Assembles vehicle objects from components and named children, then tests healing, boarding,
 * destruction and landing on them. Craft builds the shared body of every vehicle kind, and Capsule
 * adjusts that body to the capsule prefab's values. Most tests capture the log with Prefab.Log and
 * end with Prefab.NoExceptions, which checks the captured log for exceptions. MessageSystem
 * listeners record what the vehicles broadcast so the tests can compare the order and count of
 * those messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class VehicleTests : World
{
	// The capsule prefab; the hit mask and health are the prefab's.
	static CapsuleBehaviour Capsule() {
		CapsuleBehaviour capsule = Craft<CapsuleBehaviour>(typeof(CapsuleMotor));
		// The name matches what an instantiated copy of the prefab would be called.
		capsule.name = "Capsule(Clone)";
		// These values replace the GENERAL-only mask and the default health that Craft sets.
		capsule.damageFlags = DamageType.GENERAL | DamageType.FIRE | DamageType.THROWABLE | DamageType.EXPLOSION | DamageType.EMP;
		capsule.Health = 3;
		return capsule;
	}

	// Any craft's prefab as far as its code fetches it; the parts one kind lacks are left unused.
	static T Craft<T>(Type motor) where T : AbstractVehicle {
		// The object is named after the vehicle type, so each kind gets a distinct name.
		GameObject go = Prefab.Make(typeof(T).Name, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(AudioSource), typeof(TRACHandle), motor);
		go.tag = "Vehicle";
		// Each leg has its own rigidbody and hinge and holds a sprite child.
		Prefab.Child(Prefab.Child(go, "LeftLeg", typeof(Rigidbody), typeof(HingeJoint)), "LegLeftSprite");
		Prefab.Child(Prefab.Child(go, "RightLeg", typeof(Rigidbody), typeof(HingeJoint)), "LegRightSprite");
		Prefab.Child(go, "HurtBox", typeof(HurtBox), typeof(BoxCollider));
		Prefab.Child(go, "PassengerSprite");
		Prefab.Child(go, "Door", typeof(StateRotator3D));
		foreach(string sprite in new[] { "DriverSprite", "ThrusterSprite" }) {
			Prefab.Child(go, sprite, typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(MeshRenderer));
		}
		foreach(string particles in new[] { "LeftRCSParticleSystem", "RightRCSParticleSystem", "MainFarticleSystem" }) {
			Prefab.Child(go, particles, typeof(ParticleSystem));
		}
		// The vehicle component is added only after every child exists, so it can find them when
		// it starts.
		T craft = go.AddComponent<T>();
		Prefab.Fill(craft, 1);
		// Passing true also finds particle systems on inactive objects, so each one gets a
		// renderer.
		foreach(ParticleSystem particles in go.GetComponentsInChildren<ParticleSystem>(true)) {
			particles.gameObject.AddComponent<MeshRenderer>();
		}
		craft.damageFlags = DamageType.GENERAL;
		// The craft is activated last, once all of its parts are in place.
		go.SetActive(true);
		return craft;
	}

	[Fact]
	public void CraftsHealToTheMaximumTheHudIsTold() {
		System.IO.StringWriter log = Prefab.Log();
		// The regeneration booster prefab gets a Particles child holding a ParticleSystem before
		// any craft uses it.
		Prefab.Child(Resources.Load<GameObject>("Prefabs/Boosters/Ship Regeneration"), "Particles", typeof(ParticleSystem));
		GameObject enemy = new GameObject("Enemy");
		AbstractVehicle[] crafts = { Craft<CapsuleBomberBehaviour>(typeof(BomberMotor)), Craft<CapsuleBussBehaviour>(typeof(CapsuleMotor)), Craft<CapsuleHeavyBehaviour>(typeof(CapsuleMotor)) };
		EngineLoop.Frame();
		foreach(AbstractVehicle craft in crafts) {
			// A hit of Health - 1 leaves each craft at 1; for example, the heavy craft drops from
			// 5 to 1.
			craft.transform.FindChild("HurtBox").GetComponent<HurtBox>().ProcessDamage(new DamageData(enemy, Alliance.EVIL, craft.Health - 1, 0f));
			Assert.Equal(1, craft.Health);
			craft.gameObject.AddComponent<ShipRegenBehaviour>().AddPowerUp(0.1f);
		}
		EngineLoop.Run(120);
		// Regeneration is expected to stop at each craft's maximum, so the bomber climbs back from
		// 1 to 4 and no higher.
		Assert.Equal(new[] { 4, 4, 5 }, Array.ConvertAll(crafts, craft => craft.Health));
		Assert.Equal(new[] { 4, 4, 5 }, Array.ConvertAll(crafts, craft => craft.MAX_HEALTH));

		GameObject platform = Prefab.Make("RocketCapsulePlatform", typeof(RocketCapsulePlatform));
		platform.GetComponent<RocketCapsulePlatform>().capsulePrefab = Craft<RocketCapsuleBehaviour>(typeof(RocketMotor)).gameObject;
		platform.GetComponent<RocketCapsulePlatform>().pin.AddComponent<Rigidbody>();
		platform.GetComponent<RocketCapsulePlatform>().landingGear.AddComponent<MeshRenderer>();
		platform.SetActive(true);
		List<int> told = new List<int>();
		// Only the maximum health that the HUD receives on boarding is recorded.
		MessageSystem.AddListener<int, int>("PlayerEnteredVehicle", (health, max) => told.Add(max));
		// The capsule launched by the booster is expected to report a maximum of 3 when the pilot
		// boards it.
		platform.GetComponent<RocketCapsulePlatform>().ActivateCapsuleBooster(3, 0.35f, 4f);
		RocketCapsuleBehaviour capsule = platform.GetComponentInChildren<RocketCapsuleBehaviour>();
		AstronautBehaviour astronaut = AstronautTests.Astronaut();
		EngineLoop.Frame();
		astronaut.GetComponent<CharacterVehicleControl>().ForceBoardVehicle(capsule.gameObject);
		Assert.Equal(new List<int> { 3 }, told);
		// The pilot ejects first, so the 3 damage that destroys the capsule afterwards does not
		// kill the pilot.
		astronaut.HandleControls(new ControlState { buttonAttackEject = true });
		capsule.transform.FindChild("HurtBox").GetComponent<HurtBox>().ProcessDamage(new DamageData(enemy, Alliance.EVIL, 3, 0f));
		EngineLoop.Run(300);
		MessageSystem.Broadcast("PlayerReleased");
		// The capsule now found under the platform is expected to report a maximum of 3 again.
		astronaut.GetComponent<CharacterVehicleControl>().ForceBoardVehicle(platform.GetComponentInChildren<RocketCapsuleBehaviour>().gameObject);
		Assert.Equal(new List<int> { 3, 3 }, told);
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void TheAstronautBoardsTheCapsuleBreathesAndEjects() {
		System.IO.StringWriter log = Prefab.Log();
		CapsuleBehaviour capsule = Capsule();
		AstronautBehaviour astronaut = AstronautTests.Astronaut();
		EngineLoop.Frame();
		List<string> heard = new List<string>();
		MessageSystem.AddListener<GameObject>("CharacterBoard", go => heard.Add("board " + go.name));
		MessageSystem.AddListener<GameObject>("CharacterEject", go => heard.Add("eject " + go.name));
		CharacterVehicleControl control = astronaut.GetComponent<CharacterVehicleControl>();

		control.ForceBoardVehicle(capsule.gameObject);
		Assert.Same(capsule.gameObject, control.Vehicle);
		Assert.Same(capsule.transform, astronaut.transform.parent);
		Assert.True(capsule.Controlled);
		Assert.Equal(Alliance.GOOD, capsule.Alliance);
		GameObject other = new GameObject("Other", typeof(CharacterVehicleControl));
		// A second character cannot board a capsule that already has a pilot, so it is left
		// without a vehicle.
		other.GetComponent<CharacterVehicleControl>().ForceBoardVehicle(capsule.gameObject);
		Assert.Null(other.GetComponent<CharacterVehicleControl>().Vehicle);

		astronaut.oxygen = 100f;
		EngineLoop.Run(60);
		// The wide range allows for frame timing; oxygen is expected to roughly double from 100
		// over 60 frames.
		Assert.InRange(astronaut.oxygen, 195f, 205f);
		astronaut.HandleControls(new ControlState { axis = new Vector2(1f, 0f), buttonJumpThrottle = true });
		EngineLoop.Frame();
		// A horizontal axis of 1 and the jump button map to the motor's steering and thrust.
		Assert.Equal(1f, capsule.GetComponent<CapsuleMotor>().controlAxis);
		Assert.True(capsule.GetComponent<CapsuleMotor>().controlThrust);

		astronaut.HandleControls(new ControlState { buttonAttackEject = true });
		Assert.False(control.InVehicle);
		Assert.Null(astronaut.transform.parent);
		Assert.False(capsule.Controlled);
		Assert.Equal(new List<string> { "board GameAstronaut(Clone)", "eject GameAstronaut(Clone)" }, heard);
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void ADestroyedCapsuleExplodesAndKillsItsPilot() {
		System.IO.StringWriter log = Prefab.Log();
		CapsuleBehaviour capsule = Capsule();
		AstronautBehaviour astronaut = AstronautTests.Astronaut();
		EngineLoop.Frame();
		astronaut.GetComponent<CharacterVehicleControl>().ForceBoardVehicle(capsule.gameObject);
		int destroyed = 0;
		MessageSystem.AddListener("CapsuleDestroyed", () => destroyed++);
		List<DamageData> deaths = new List<DamageData>();
		MessageSystem.AddListener<DamageData>("PlayerDeath", deaths.Add);
		GameObject enemy = new GameObject("Enemy");
		HurtBox hurtBox = capsule.transform.FindChild("HurtBox").GetComponent<HurtBox>();

		// Damage from a GOOD source is ignored, so health stays at 3.
		hurtBox.ProcessDamage(new DamageData(enemy, Alliance.GOOD, 1, 0f));
		Assert.Equal(3, capsule.Health);
		hurtBox.ProcessDamage(new DamageData(enemy, Alliance.EVIL, 1, 0f));
		// Only one of the two EVIL hits in a row is expected to land, which leaves health at 2.
		hurtBox.ProcessDamage(new DamageData(enemy, Alliance.EVIL, 1, 0f));
		Assert.Equal(2, capsule.Health);
		EngineLoop.Run(200);
		// After 200 frames a hit of 2 takes health from 2 to 0, which kills the capsule and starts
		// its explosion.
		hurtBox.ProcessDamage(new DamageData(enemy, Alliance.EVIL, 2, 0f));
		Assert.True(capsule.IsDead);
		Assert.True(capsule.exploding);

		EngineLoop.Run(30);
		Transform explosions = GameObject.Find("Pool Explosion").transform;
		Assert.True(explosions.childCount > 0);
		Assert.True(explosions.GetChild(0).gameObject.activeSelf);
		// After 300 more frames the capsule and its pilot are expected to be gone, with one
		// CapsuleDestroyed and one PlayerDeath.
		EngineLoop.Run(300);
		Assert.Equal(1, destroyed);
		Assert.True(GameObject.Find("Pool BigExplosion").transform.GetChild(0).gameObject.activeSelf);
		Assert.False(capsule.gameObject.activeSelf);
		Assert.Single(deaths);
		Assert.False(astronaut.gameObject.activeSelf);
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void ALandingTriggerFiresForACapsuleAtRest() {
		CapsuleBehaviour capsule = Capsule();
		GameObject pad = new GameObject("LandingPad");
		LandingTriggerBehaviour trigger = pad.AddComponent<LandingTriggerBehaviour>();
		trigger.message = "CapsuleLanded";
		int landed = 0;
		MessageSystem.AddListener<LandingTriggerBehaviour>("CapsuleLanded", t => landed++);
		Collider body = capsule.GetComponent<Collider>();

		capsule.GetComponent<Rigidbody>().velocity = new Vector3(0f, -2f, 0f);
		pad.SendMessage("OnTriggerStay", body);
		// A falling capsule at a speed of 2 does not count as landed.
		Assert.Equal(0, landed);
		capsule.GetComponent<Rigidbody>().velocity = new Vector3(0.01f, -0.01f, 0f);
		pad.SendMessage("OnTriggerStay", body);
		pad.SendMessage("OnTriggerStay", body);
		// At a near-zero speed the trigger fires, but two stays in a row count only one landing.
		Assert.Equal(1, landed);
	}
}
