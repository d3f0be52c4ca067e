/*
 * Tests the player astronaut on a copy of its prefab built by hand. Astronaut assembles the object
 * and its named children. Each test then drives the astronaut through collectables' trigger
 * messages, damage sent to its HurtBox child, control states and frames stepped by EngineLoop.
 * Results are read back through MessageSystem listeners, component fields and active flags. Each
 * test builds its own astronaut and registers its listeners before the events it counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AstronautTests : World
{
	// The astronaut prefab as far as its code fetches it: the parts on its object and the named children.
	internal static AstronautBehaviour Astronaut() {
		// The object stays inactive while its parts are added and filled, so the behaviours only
		// wake once SetActive(true) below runs, after corpsePrefab and damageFlags are set.
		GameObject go = new GameObject("GameAstronaut(Clone)");
		go.SetActive(false);
		go.tag = "Player";
		go.AddComponent<Rigidbody>();
		go.AddComponent<CapsuleCollider>();
		// This sphere collider gets its own physic material, and the tests pass it as the body
		// that touches collectables.
		go.AddComponent<SphereCollider>().material = new PhysicMaterial();
		go.AddComponent<AudioSource>();
		go.AddComponent<MeshRenderer>();
		go.AddComponent<tk2dSprite>();
		go.AddComponent<tk2dSpriteAnimator>();
		go.AddComponent<TRACHandle>();
		// JetpackEffect sits one level down, under FlipEffects, with a particle system and its own
		// audio source.
		GameObject jetpack = Prefab.Child(Prefab.Child(go, "FlipEffects"), "JetpackEffect", typeof(ParticleSystem), typeof(AudioSource));
		Prefab.Child(go, "HurtBox", typeof(HurtBox), typeof(SphereCollider));
		Prefab.Child(go, "LeftStrikeBox", typeof(StrikeBox), typeof(BoxCollider));
		Prefab.Child(go, "RightStrikeBox", typeof(StrikeBox), typeof(BoxCollider));
		// Each character part is added and then filled by Prefab.Fill with 1, ending with
		// AstronautBehaviour.
		foreach(Type t in new[] { typeof(CharacterMotor4), typeof(CharacterStrike), typeof(CharacterThrow), typeof(CharacterVehicleControl), typeof(CharacterHover), typeof(AstronautBehaviour) }) {
			Prefab.Fill(go.AddComponent(t), 1);
		}
		AstronautBehaviour astronaut = go.GetComponent<AstronautBehaviour>();
		astronaut.corpsePrefab = new GameObject("DeadAstronaut", typeof(Rigidbody));
		astronaut.damageFlags = DamageType.GENERAL | DamageType.FIRE | DamageType.PARASITEBITE | DamageType.THROWABLE | DamageType.EXPLOSION;
		go.SetActive(true);
		// As the game spawns it.
		astronaut.Reset();
		return astronaut;
	}

	/// <summary>
	/// The object stays inactive until resource and amount are set, so the collectable wakes with
	/// its final values; it is named after the resource.
	/// </summary>
	static GameObject Collectable(ResourceTypes resource, int amount) {
		GameObject go = new GameObject(resource.ToString());
		go.SetActive(false);
		CollectableBehaviour collectable = go.AddComponent<CollectableBehaviour>();
		collectable.resource = resource;
		collectable.amount = amount;
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// Damage arrives the way a strike delivers it: a ProcessDamage message to the HurtBox child
	/// from an EVIL striker with the given amount, and 0 as the last argument.
	/// </summary>
	static void Hit(AstronautBehaviour astronaut, GameObject striker, int damage) {
		astronaut.transform.FindChild("HurtBox").SendMessage("ProcessDamage", new DamageData(striker, Alliance.EVIL, damage, 0f));
	}

	[Fact]
	public void TheAstronautPicksUpItemsTakesHitsAndLeavesACorpse() {
		// The log is captured from the start so that NoExceptions at the end can check everything
		// the test ran.
		System.IO.StringWriter log = Prefab.Log();
		AstronautBehaviour astronaut = Astronaut();
		EngineLoop.Frame();
		int plotnium = 0;
		MessageSystem.AddListener("AddPlotnium", () => plotnium++);
		List<DamageData> deaths = new List<DamageData>();
		MessageSystem.AddListener<DamageData>("PlayerDeath", deaths.Add);
		GameObject corpse = null;
		MessageSystem.AddListener<GameObject>("PlayerCorpse", c => corpse = c);
		Collider body = astronaut.GetComponent<SphereCollider>();

		GameObject ore = Collectable(ResourceTypes.PLOTNIUM, 1);
		// The second touch on the same ore must not count again: plotnium stays at 1 and the ore
		// is deactivated.
		ore.SendMessage("OnTriggerEnter", body);
		ore.SendMessage("OnTriggerEnter", body);
		Assert.Equal(1, plotnium);
		Assert.False(ore.activeSelf);

		// At full health the pack is refused and stays active; after two hits of 1, health is 2,
		// and the same pack with amount 1 is then taken and raises health to 3.
		GameObject healthPack = Collectable(ResourceTypes.HEALTH, 1);
		healthPack.SendMessage("OnTriggerEnter", body);
		Assert.True(healthPack.activeSelf);
		GameObject enemy = new GameObject("Enemy");
		Hit(astronaut, enemy, 1);
		Hit(astronaut, enemy, 1);
		Assert.Equal(2, astronaut.Health);
		healthPack.SendMessage("OnTriggerEnter", body);
		Assert.False(healthPack.activeSelf);
		Assert.Equal(3, astronaut.Health);

		// Starting from 100, a pickup of 5000 must leave oxygen at exactly MAX_OXYGEN.
		astronaut.oxygen = 100f;
		Collectable(ResourceTypes.OXYGEN, 5000).SendMessage("OnTriggerEnter", body);
		Assert.Equal(AstronautBehaviour.MAX_OXYGEN, astronaut.oxygen);

		EngineLoop.Run(200);
		// A hit of 3 at health 3 must kill the astronaut: the object deactivates, a single
		// PlayerDeath carries the enemy as col, and PlayerCorpse hands over a clone of
		// corpsePrefab.
		Hit(astronaut, enemy, 3);
		Assert.False(astronaut.gameObject.activeSelf);
		Assert.Single(deaths);
		Assert.Same(enemy, deaths[0].col);
		Assert.NotNull(corpse);
		Assert.Equal("DeadAstronaut(Clone)", corpse.name);
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void WithoutOxygenTheAstronautSuffocates() {
		AstronautBehaviour astronaut = Astronaut();
		List<DamageData> deaths = new List<DamageData>();
		MessageSystem.AddListener<DamageData>("PlayerDeath", deaths.Add);
		// Oxygen falls from 10 to 5, within one decimal place, in 60 frames; 2000 more frames must
		// then end in exactly one death of type OXYGEN.
		astronaut.oxygen = 10f;
		EngineLoop.Run(60);
		Assert.Equal(5f, astronaut.oxygen, 1);
		EngineLoop.Run(2000);
		Assert.Single(deaths);
		Assert.Equal(DamageType.OXYGEN, deaths[0].damageType);
	}

	[Fact]
	public void ControlsMoveTheAstronautOnlyOutsideAVehicle() {
		AstronautBehaviour astronaut = Astronaut();
		EngineLoop.Frame();
		CharacterMotor4 motor = astronaut.GetComponent<CharacterMotor4>();
		// The axis and jump pass through to the motor, and an empty ControlState sets the axis
		// back to 0.
		astronaut.HandleControls(new ControlState { axis = new Vector2(1f, 0f), buttonJumpThrottle = true });
		Assert.Equal(1f, motor.ControlAxis);
		Assert.True(motor.controlJump);
		astronaut.HandleControls(new ControlState());
		Assert.Equal(0f, motor.ControlAxis);

		// A held arm button asks to arm once, on its press.
		int attempts = 0;
		MessageSystem.AddListener<GameObject>("AttemptArming", go => attempts++);
		// Three calls with the button held must count as a single press, so only one AttemptArming
		// broadcast is heard.
		for(int i = 0; i < 3; i++) {
			astronaut.HandleControls(new ControlState { buttonArmBomb = true });
		}
		Assert.Equal(1, attempts);
	}

	/// <summary>
	/// The empty state after the press releases the button, so the next call to Punch is heard as a
	/// new press; 30 frames then let the punch play out.
	/// </summary>
	static void Punch(AstronautBehaviour astronaut) {
		astronaut.HandleControls(new ControlState { buttonAttackEject = true });
		astronaut.HandleControls(new ControlState());
		EngineLoop.Run(30);
	}

	[Fact]
	public void APunchHitsAnEnemyItStaysOnOncePerStrikeDelay() {
		AstronautBehaviour astronaut = Astronaut();
		EngineLoop.Frame();
		int hits = 0;
		GameObject enemy = new GameObject("Enemy");
		// Each enemy counts the hits that its HurtBox reports through hurtEvent.
		enemy.AddComponent<HurtBox>().hurtEvent += dData => hits++;
		Collider hurtBox = enemy.AddComponent<SphereCollider>();
		// A second enemy in the punch at the same time gets its own hits.
		int otherHits = 0;
		GameObject other = new GameObject("OtherEnemy");
		other.AddComponent<HurtBox>().hurtEvent += dData => otherHits++;
		Collider otherHurtBox = other.AddComponent<SphereCollider>();

		// Only the press is sent; the right strike box is then fed trigger messages directly, an
		// enter followed by a stay for each enemy on every frame.
		astronaut.HandleControls(new ControlState { buttonAttackEject = true });
		GameObject strikeBox = astronaut.transform.FindChild("RightStrikeBox").gameObject;
		strikeBox.SendMessage("OnTriggerEnter", hurtBox);
		strikeBox.SendMessage("OnTriggerEnter", otherHurtBox);
		for(int frame = 0; frame < 15; frame++) {
			strikeBox.SendMessage("OnTriggerStay", hurtBox);
			strikeBox.SendMessage("OnTriggerStay", otherHurtBox);
			EngineLoop.Frame();
		}
		// In 0.25 s: the hit on entering and one more 0.2 s later.
		Assert.Equal(2, hits);
		Assert.Equal(2, otherHits);
	}

	[Fact]
	public void APowerUpBoxOnARunningPunchPowerUpLeavesTheStrikeBoxesTheirOwnValuesAfterItsShots() {
		// The loaded effect and bullet prefabs get their parts and children before the astronaut
		// is built.
		Resources.Load<GameObject>("Prefabs/Effects/PowerupAnimation").AddComponent<PowerupEffectScaler>();
		Prefab.Child(Resources.Load<GameObject>("Prefabs/Effects/FistRecharge"), "Particles", typeof(ParticleSystem));
		GameObject bullet = Resources.Load<GameObject>("Prefabs/Bullets/PunchBullet");
		Prefab.Child(bullet, "StrikeBox", typeof(StrikeBox));
		foreach(Type t in new[] { typeof(Rigidbody), typeof(AudioSource), typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(BulletBehaviour) }) {
			bullet.AddComponent(t);
		}
		AstronautBehaviour astronaut = Astronaut();
		EngineLoop.Frame();
		StrikeBox strikeBox = astronaut.transform.FindChild("LeftStrikeBox").GetComponent<StrikeBox>();
		// own records the strike box's damage and force as text, so it can be compared after the
		// power-up ends.
		string own = strikeBox.damage + "/" + strikeBox.strikeForce;
		Collider body = astronaut.GetComponent<SphereCollider>();

		// The first box starts the punch power-up; a second box taken after one punch sets the
		// strike box to 1000 damage and 10 force.
		Collectable(ResourceTypes.POWERUP, 1).SendMessage("OnTriggerEnter", body);
		Punch(astronaut);
		Collectable(ResourceTypes.POWERUP, 1).SendMessage("OnTriggerEnter", body);
		Assert.Equal("1000/10", strikeBox.damage + "/" + strikeBox.strikeForce);
		// Three more punches spend the shots; the strike box must then be back at its own values,
		// not at the powered-up ones.
		for(int shot = 0; shot < 3; shot++) {
			Punch(astronaut);
		}
		Assert.Equal(own, strikeBox.damage + "/" + strikeBox.strikeForce);

		// The fire-punch booster's fist, charged, then a power-up box and its shots.
		GameObject manager = new GameObject("GameManager");
		manager.SetActive(false);
		GameManager gameManager = manager.AddComponent<GameManager>();
		gameManager.astronaut = astronaut.gameObject;
		gameManager.astronautBehaviour = astronaut;
		PlayerPunchBooster booster = new PlayerPunchBooster();
		booster.Load();
		booster.ExecuteBooster(gameManager);
		// A power-up box taken after the booster has run, followed by one punch, must again leave
		// the strike box at its own values.
		Collectable(ResourceTypes.POWERUP, 1).SendMessage("OnTriggerEnter", body);
		Punch(astronaut);
		Assert.Equal(own, strikeBox.damage + "/" + strikeBox.strikeForce);
	}
}
