using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class VehicleTests : World
{
	// The capsule prefab as far as its code fetches it; the hit mask and health are the prefab's.
	static CapsuleBehaviour Capsule() {
		GameObject go = new GameObject("Capsule(Clone)");
		go.SetActive(false);
		go.tag = "Vehicle";
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>();
		go.AddComponent<AudioSource>();
		go.AddComponent<TRACHandle>();
		go.AddComponent<CapsuleMotor>();
		Prefab.Child(go, "LeftLeg", typeof(Rigidbody), typeof(HingeJoint));
		Prefab.Child(go, "RightLeg", typeof(Rigidbody), typeof(HingeJoint));
		Prefab.Child(go, "HurtBox", typeof(HurtBox), typeof(BoxCollider));
		Prefab.Child(go, "DriverSprite", typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(MeshRenderer));
		Prefab.Child(go, "ThrusterSprite", typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(MeshRenderer));
		Prefab.Child(go, "LeftRCSParticleSystem", typeof(ParticleSystem));
		Prefab.Child(go, "RightRCSParticleSystem", typeof(ParticleSystem));
		CapsuleBehaviour capsule = go.AddComponent<CapsuleBehaviour>();
		capsule.damageFlags = DamageType.GENERAL | DamageType.FIRE | DamageType.THROWABLE | DamageType.EXPLOSION | DamageType.EMP;
		capsule.Health = 3;
		go.SetActive(true);
		return capsule;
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
		other.GetComponent<CharacterVehicleControl>().ForceBoardVehicle(capsule.gameObject);
		Assert.Null(other.GetComponent<CharacterVehicleControl>().Vehicle);

		astronaut.oxygen = 100f;
		EngineLoop.Run(60);
		Assert.InRange(astronaut.oxygen, 195f, 205f);
		astronaut.HandleControls(new ControlState { axis = new Vector2(1f, 0f), buttonJumpThrottle = true });
		EngineLoop.Frame();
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

		hurtBox.ProcessDamage(new DamageData(enemy, Alliance.GOOD, 1, 0f));
		Assert.Equal(3, capsule.Health);
		hurtBox.ProcessDamage(new DamageData(enemy, Alliance.EVIL, 1, 0f));
		hurtBox.ProcessDamage(new DamageData(enemy, Alliance.EVIL, 1, 0f));
		Assert.Equal(2, capsule.Health);
		EngineLoop.Run(200);
		hurtBox.ProcessDamage(new DamageData(enemy, Alliance.EVIL, 2, 0f));
		Assert.True(capsule.IsDead);
		Assert.True(capsule.exploding);

		EngineLoop.Run(30);
		Transform explosions = GameObject.Find("Pool Explosion").transform;
		Assert.True(explosions.childCount > 0);
		Assert.True(explosions.GetChild(0).gameObject.activeSelf);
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
		Assert.Equal(0, landed);
		capsule.GetComponent<Rigidbody>().velocity = new Vector3(0.01f, -0.01f, 0f);
		pad.SendMessage("OnTriggerStay", body);
		pad.SendMessage("OnTriggerStay", body);
		Assert.Equal(1, landed);
	}
}
