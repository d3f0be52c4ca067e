/*
 * Builds enemies, a lock and a mine with the components their code fetches, then feeds them
 * damage, collisions and triggers while stepping EngineLoop. The tests check health, state, motor
 * steering and what gets reported. Strike is the one damage path: it sends ProcessDamage to the
 * child named HurtBox, so each enemy that is struck carries that child. Helpers create objects
 * inactive and activate them last, so the components wake with their parts attached. Debug
 * settings are switched on by broadcasting MSGDebugSettings and off again with a default
 * DebugSettingsData.
 */
using UnityEngine;
using Xunit;

public class EnemyTests : World
{
	// The grey alien prefab as far as its code fetches it; the hit mask is the prefab's.
	static EnemyGrayAlien GreyAlien(string name) {
		GameObject go = new GameObject(name);
		// Inactive until the end, so EnemyGrayAlien wakes with its Rigidbody, motor, sprite
		// children and HurtBox already attached.
		go.SetActive(false);
		go.AddComponent<Rigidbody>();
		go.AddComponent<AudioSource>();
		go.AddComponent<CharacterMotor3>();
		GameObject sprite = new GameObject("Sprite");
		sprite.transform.parent = go.transform;
		sprite.AddComponent<tk2dSprite>();
		sprite.AddComponent<tk2dSpriteAnimator>();
		sprite.AddComponent<VisibilityTrigger>();
		new GameObject("DebugTextbox").AddComponent<tk2dTextMesh>().transform.parent = go.transform;
		new GameObject("HurtBox").AddComponent<HurtBox>().transform.parent = go.transform;
		EnemyGrayAlien alien = go.AddComponent<EnemyGrayAlien>();
		// Only GENERAL and EXPLOSION hits count; the filter test shows a FIRE hit ignored.
		alien.damageFlags = DamageType.GENERAL | DamageType.EXPLOSION;
		go.SetActive(true);
		return alien;
	}

	static void Strike(EntityBase enemy, GameObject striker, Alliance alliance, int damage, DamageType type) {
		// Without a child named HurtBox, FindChild returns null and this send fails. The last
		// DamageData argument is the damage type that is checked against damageFlags.
		enemy.transform.FindChild("HurtBox").SendMessage("ProcessDamage", new DamageData(striker, alliance, damage, 0f, type));
	}

	[Fact]
	public void AKilledEnemyIsReportedToTheGame() {
		Application.LoadLevel("game");
		GameManager game = GameObject.Find("GameManager").GetComponent<GameManager>();
		string reported = null;
		game.OnEnemyDeath += (name, dData) => reported = name;
		// The counter is static level data, so it is reset to let the counts below start from
		// zero.
		LevelDataAccess.KilledEnemiesAmount = 0;
		GameObject astronaut = new GameObject("Astronaut");

		EnemyGrayAlien alien = GreyAlien("GreyAlien(Clone)");
		EngineLoop.Frame();
		// Five damage kills a fresh grey alien, whose health starts at 5 as the filter test shows.
		Strike(alien, astronaut, Alliance.GOOD, 5, DamageType.GENERAL);
		Assert.True(alien.IsDead);
		Assert.Equal("GreyAlien(Clone)", reported);
		// Grey aliens, parasites and space zombies are not counted as kills.
		Assert.Equal(0, LevelDataAccess.KilledEnemiesAmount);

		// The same EnemyGrayAlien component under another name is counted, so what the count skips
		// is decided by the object's name, not its type.
		EnemyGrayAlien other = GreyAlien("ReptilianMib(Clone)");
		EngineLoop.Frame();
		Strike(other, astronaut, Alliance.GOOD, 5, DamageType.GENERAL);
		Assert.Equal("ReptilianMib(Clone)", reported);
		Assert.Equal(1, LevelDataAccess.KilledEnemiesAmount);
	}

	[Fact]
	public void HitsAreFilteredByAllianceTypeInvincibilityAndTheDebugFlag() {
		EnemyGrayAlien alien = GreyAlien("GreyAlien");
		GameObject striker = new GameObject("Striker");
		EngineLoop.Frame();

		// An EVIL striker and a FIRE hit outside damageFlags both leave health at 5.
		Strike(alien, striker, Alliance.EVIL, 1, DamageType.GENERAL);
		Strike(alien, striker, Alliance.GOOD, 1, DamageType.FIRE);
		Assert.Equal(5, alien.Health);

		// NEUTRAL is accepted like GOOD, and EXPLOSION is in the flags.
		Strike(alien, striker, Alliance.NEUTRAL, 1, DamageType.EXPLOSION);
		Assert.Equal(4, alien.Health);
		// Invincible for 1.5 s after a hit.
		Strike(alien, striker, Alliance.GOOD, 1, DamageType.GENERAL);
		Assert.Equal(4, alien.Health);
		// 100 frames outlast the 1.5 s window, so the next hit counts again.
		EngineLoop.Run(100);
		Strike(alien, striker, Alliance.GOOD, 1, DamageType.GENERAL);
		Assert.Equal(3, alien.Health);
		// Run out the window again, so that only the debug flag can block the next hit.
		EngineLoop.Run(100);

		MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", new DebugSettingsData { invincibleEnemies = true });
		Strike(alien, striker, Alliance.GOOD, 5, DamageType.GENERAL);
		Assert.Equal(3, alien.Health);
		// A default DebugSettingsData turns the flag back off, and 5 damage on health 3 kills.
		MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", new DebugSettingsData());
		Strike(alien, striker, Alliance.GOOD, 5, DamageType.GENERAL);
		Assert.True(alien.IsDead);
	}

	[Fact]
	public void GreyAlienRunsFromTheAstronautInSight() {
		EnemyGrayAlien alien = GreyAlien("GreyAlien");
		CharacterMotor3 motor = alien.GetComponent<CharacterMotor3>();
		GameObject astronaut = new GameObject("Astronaut");
		astronaut.transform.position = new Vector3(10f, 0f, 0f);
		// The alien stays at the origin; with the astronaut 10 units away the motor is left at
		// rest.
		EngineLoop.Run(40);
		Assert.Equal(0f, motor.ControlAxis);

		astronaut.transform.position = new Vector3(2f, 0f, 0f);
		// At +2 the axis is -1 and at -2 it is +1: the alien steers away from the astronaut's
		// side.
		EngineLoop.Run(40);
		Assert.Equal(-1f, motor.ControlAxis);

		astronaut.transform.position = new Vector3(-2f, 0f, 0f);
		EngineLoop.Run(40);
		Assert.Equal(1f, motor.ControlAxis);
	}

	[Fact]
	public void AGreyAlienHitButNotKilledFleesAgain() {
		EnemyGrayAlien alien = GreyAlien("GreyAlien");
		CharacterMotor3 motor = alien.GetComponent<CharacterMotor3>();
		GameObject astronaut = new GameObject("Astronaut");
		astronaut.transform.position = new Vector3(2f, 0f, 0f);
		EngineLoop.Run(40);
		// The hit lands while the alien is fleeing; afterwards, moving the astronaut to the other
		// side must turn the flight around.
		Strike(alien, astronaut, Alliance.GOOD, 1, DamageType.GENERAL);
		Assert.Equal(4, alien.Health);

		astronaut.transform.position = new Vector3(-2f, 0f, 0f);
		EngineLoop.Run(40);
		Assert.Equal(1f, motor.ControlAxis);
	}

	// An enemy that sleeps until seen: the renderer's part is done by hand, with the astronaut at the given distance.
	static GameObject WakeInSight(GameObject enemy, GameObject seen, float distance) {
		enemy.SetActive(true);
		GameObject astronaut = new GameObject("Astronaut");
		astronaut.transform.position = new Vector3(distance, 0f, 0f);
		// One frame runs before the visibility message and 20 more after it, and the returned
		// astronaut is the one the enemy saw.
		EngineLoop.Frame();
		seen.SendMessage("OnBecameVisible");
		EngineLoop.Run(20);
		return astronaut;
	}

	[Fact]
	public void AGreyCopHitButNotKilledIsIdleAgainOnceItsHurtClipEnds() {
		// The captured log is what NoExceptions checks once the fight is over.
		System.IO.StringWriter log = Prefab.Log();
		GameObject go = Prefab.Make("GreyCop", typeof(Rigidbody), typeof(AudioSource), typeof(CharacterMotor3));
		new GameObject("DebugTextbox").AddComponent<tk2dTextMesh>().transform.parent = go.transform;
		new GameObject("HurtBox").AddComponent<HurtBox>().transform.parent = go.transform;
		GameObject visibility = Prefab.Child(go, "Visibility", typeof(VisibilityTrigger));
		Prefab.Child(Prefab.Child(Prefab.Child(go, "Sprite"), "hat"), "CopHat");
		EnemyGrayCop cop = go.AddComponent<EnemyGrayCop>();
		cop.animator = Prefab.Child(go, "Body", typeof(tk2dSpriteAnimator)).GetComponent<tk2dSpriteAnimator>();
		cop.gunSprite = Prefab.Child(Prefab.Child(go, "GunJoint"), "Gun", typeof(tk2dSpriteAnimator)).GetComponent<tk2dSpriteAnimator>();
		cop.damageFlags = DamageType.GENERAL;
		// OnBecameVisible goes to the Visibility child, which holds the VisibilityTrigger, not to
		// the cop's root.
		GameObject astronaut = WakeInSight(go, visibility, 2f);

		Strike(cop, astronaut, Alliance.GOOD, 1, DamageType.GENERAL);
		Assert.Equal(4, cop.Health);
		// With the astronaut moved out to 10 units, the cop must be back in ActionStateGrayCopIdle
		// 40 frames after the hit.
		astronaut.transform.position = new Vector3(10f, 0f, 0f);
		EngineLoop.Run(40);
		Assert.IsType<ActionStateGrayCopIdle>(cop.stateMachine.CurrentState);
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void ARocketReptilianHitAndRecoveredKeepsFiringOnceItsWindupEnds() {
		GameObject go = Prefab.Make("RocketReptilian", typeof(Rigidbody), typeof(AudioSource), typeof(CharacterMotor3), typeof(tk2dSpriteAnimator));
		new GameObject("DebugTextbox").AddComponent<tk2dTextMesh>().transform.parent = go.transform;
		new GameObject("HurtBox").AddComponent<HurtBox>().transform.parent = go.transform;
		EnemyRocketReptilian reptilian = go.AddComponent<EnemyRocketReptilian>();
		Prefab.Fill(reptilian, 1);
		reptilian.damageFlags = DamageType.GENERAL;
		// Here the reptilian's root takes the visibility message itself, with the astronaut 5
		// units away.
		GameObject astronaut = WakeInSight(go, go, 5f);

		Strike(reptilian, astronaut, Alliance.GOOD, 1, DamageType.GENERAL);
		Assert.Equal(4, reptilian.Health);
		// Forty frames after the hit it is back in ActionStateRocketRepFire, and the loop checks
		// on each of the next 60 frames that it stays there.
		EngineLoop.Run(40);
		Assert.IsType<ActionStateRocketRepFire>(reptilian.stateMachine.CurrentState);
		for(int frame = 0; frame < 60; frame++) {
			EngineLoop.Frame();
			Assert.IsType<ActionStateRocketRepFire>(reptilian.stateMachine.CurrentState);
		}
	}

	[Fact]
	public void AKeyBreaksTheLockOfItsTag() {
		Application.LoadLevel("game");
		GameObject broken = null;
		GameObject.Find("GameManager").GetComponent<GameManager>().OnLockBreak += go => broken = go;

		GameObject lockGo = new GameObject("BombSlotLock");
		// Inactive while assembled, so LockBehaviour wakes with its audio, renderer, collider and
		// Bubble child present; the lock's tag is the key tag that breaks it.
		lockGo.SetActive(false);
		lockGo.tag = "Key1";
		lockGo.AddComponent<AudioSource>();
		lockGo.AddComponent<MeshRenderer>();
		Collider lockCollider = lockGo.AddComponent<SphereCollider>();
		GameObject bubble = new GameObject("Bubble");
		bubble.transform.parent = lockGo.transform;
		bubble.AddComponent<MeshRenderer>();
		bubble.AddComponent<tk2dSpriteAnimator>();
		LockBehaviour lockBehaviour = lockGo.AddComponent<LockBehaviour>();
		lockGo.SetActive(true);
		EngineLoop.Frame();

		GameObject wrongKey = new GameObject("Key2");
		wrongKey.tag = "Key2";
		GameObject key = new GameObject("Key1");
		key.tag = "Key1";
		int keyDamage = 0;
		// The key's HurtBox totals the damage the lock deals it; one hit of 1 is expected.
		key.AddComponent<HurtBox>().hurtEvent += dData => keyDamage += dData.damage;

		// A collider tagged Key2 does nothing. The Key1-tagged key breaks the lock, raises
		// OnLockBreak with the lock object and deals the key 1 damage.
		lockGo.SendMessage("OnCollisionEnter", new Collision { collider = wrongKey.AddComponent<BoxCollider>() });
		Assert.Null(broken);
		lockGo.SendMessage("OnCollisionEnter", new Collision { collider = key.AddComponent<BoxCollider>() });
		Assert.Same(lockGo, broken);
		Assert.Equal(1, keyDamage);
		// Touched again before its break animation ends, the broken lock does not break once more.
		broken = null;
		lockGo.SendMessage("OnCollisionEnter", new Collision { collider = key.GetComponent<Collider>() });
		Assert.Null(broken);
		Assert.Equal(1, keyDamage);

		// Thirty frames let the break finish: the bubble, the lock's collider and the lock object
		// all end up off.
		EngineLoop.Run(30);
		Assert.False(bubble.activeSelf);
		Assert.False(lockCollider.enabled);
		Assert.False(lockGo.activeSelf);
	}

	static MineBehaviour Mine(DamageType type) {
		GameObject go = new GameObject("MineEmp");
		// Inactive until the damage type and explosion are set, so MineBehaviour wakes with them.
		go.SetActive(false);
		go.AddComponent<tk2dSpriteAnimator>();
		go.AddComponent<SphereCollider>();
		MineBehaviour mine = go.AddComponent<MineBehaviour>();
		mine.damageType = type;
		mine.explosionPrefab = new GameObject("BigExplosion");
		go.SetActive(true);
		return mine;
	}

	[Fact]
	public void AMineGoesOffOnlyUnderAVehicle() {
		MineBehaviour mine = Mine(DamageType.EMP);
		// An off-origin position makes the explosion-position check below meaningful.
		mine.transform.position = new Vector3(3f, 4f, 0f);
		int emps = 0;
		MessageSystem.AddListener<AudioClip, float>("EMP", (clip, time) => emps++);
		EngineLoop.Frame();

		GameObject astronaut = new GameObject("Astronaut");
		GameObject vehicle = new GameObject("Capsule");
		vehicle.layer = LayerMask.NameToLayer("Vehicle");

		// Neither an astronaut's collider nor a vehicle-layer collider under the enemyIgnore flag
		// sets it off, and the mine's collider stays enabled.
		mine.SendMessage("OnTriggerEnter", astronaut.AddComponent<BoxCollider>());
		MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", new DebugSettingsData { enemyIgnore = true });
		mine.SendMessage("OnTriggerEnter", vehicle.AddComponent<BoxCollider>());
		Assert.Equal(0, emps);
		Assert.True(mine.GetComponent<Collider>().enabled);

		MessageSystem.Broadcast<DebugSettingsData>("MSGDebugSettings", new DebugSettingsData());
		// With the flag cleared, the same vehicle collider causes one EMP broadcast, disables the
		// trigger and activates the first pooled explosion at the mine's position.
		mine.SendMessage("OnTriggerEnter", vehicle.GetComponent<Collider>());
		Assert.Equal(1, emps);
		Assert.False(mine.GetComponent<Collider>().enabled);
		Transform explosion = GameObject.Find("Pool Explosionx2").transform.GetChild(0);
		Assert.True(explosion.gameObject.activeSelf);
		Assert.Equal(mine.transform.position, explosion.position);

		EngineLoop.Run(30);
		Assert.False(mine.gameObject.activeSelf);
	}

	[Fact]
	public void AMineWithoutABigExplosionStillGoesOffUnderAVehicle() {
		MineBehaviour mine = Mine(DamageType.EMP);
		// Cleared after activation, so the mine has already woken; the EMP broadcast must still
		// happen without an explosion prefab.
		mine.explosionPrefab = null;
		int emps = 0;
		MessageSystem.AddListener<AudioClip, float>("EMP", (clip, time) => emps++);
		EngineLoop.Frame();
		GameObject vehicle = new GameObject("Capsule");
		vehicle.layer = LayerMask.NameToLayer("Vehicle");

		mine.SendMessage("OnTriggerEnter", vehicle.AddComponent<BoxCollider>());
		Assert.Equal(1, emps);
	}

	[Fact]
	public void ASparkCannonKilledDuringItsWindupFiresNoShot() {
		System.IO.StringWriter log = Prefab.Log();
		// The bullets, shards and grey it spawns, as far as their code fetches them.
		GameObject bullet = Resources.Load<GameObject>("Prefabs/Bullets/SparkBullet");
		Prefab.Child(bullet, "StrikeBox", typeof(StrikeBox));
		foreach(System.Type t in new[] { typeof(Rigidbody), typeof(tk2dSpriteAnimator), typeof(BulletBehaviour) }) {
			bullet.AddComponent(t);
		}
		Resources.Load<GameObject>("Prefabs/Enemies/RingCannonShard").AddComponent<Rigidbody>();
		Resources.Load<GameObject>("Prefabs/Enemies/GreyAlien").AddComponent<Rigidbody>();
		GameObject go = Prefab.Make("SparkCannon", typeof(AudioSource), typeof(SphereCollider), typeof(tk2dSpriteAnimator));
		new GameObject("DebugTextbox").AddComponent<tk2dTextMesh>().transform.parent = go.transform;
		new GameObject("HurtBox").AddComponent<HurtBox>().transform.parent = go.transform;
		for(int i = 1; i <= 5; i++) {
			Prefab.Child(go, "BulletSpawn" + i);
		}
		EnemySparkCannon cannon = go.AddComponent<EnemySparkCannon>();
		// One second of windup leaves time for the kill to land before any shot.
		cannon.windupDelay = 1f;
		cannon.damageFlags = DamageType.GENERAL;
		GameObject astronaut = WakeInSight(go, go, 5f);
		Assert.True(cannon.isAttacking);

		// Five damage kills it mid-windup; 120 frames later no SparkBullet clone exists and
		// nothing has logged an exception.
		Strike(cannon, astronaut, Alliance.GOOD, 5, DamageType.GENERAL);
		EngineLoop.Run(120);
		Assert.Null(GameObject.Find("SparkBullet(Clone)"));
		Prefab.NoExceptions(log);
	}

	[Fact]
	public void GhostsSpawnOnceTheAstronautIsNearOrReleased() {
		GhostSpawner near = new GameObject("NearSpawner").AddComponent<GhostSpawner>();
		near.transform.position = new Vector3(10f, 0f, 0f);
		GameObject astronaut = new GameObject("Astronaut");
		// With the spawner at x 10 and the astronaut at the origin, no ghost appears.
		EngineLoop.Run(2);
		Assert.Null(GameObject.Find("Ghost(Clone)"));

		// At two units away the spawner makes a ghost one unit past itself on x, at 11.
		astronaut.transform.position = new Vector3(8f, 0f, 0f);
		EngineLoop.Run(2);
		Assert.Equal(new Vector3(11f, 0f, 0f), GameObject.Find("Ghost(Clone)").transform.position);
		// Destroy takes effect at the end of the frame; two frames later no replacement has
		// spawned, so the near spawn fires once.
		Object.Destroy(GameObject.Find("Ghost(Clone)"));
		EngineLoop.Run(2);
		Assert.Null(GameObject.Find("Ghost(Clone)"));

		// The PlayerReleased broadcast brings a ghost back at once, with no frame run in between.
		MessageSystem.Broadcast("PlayerReleased");
		Assert.NotNull(GameObject.Find("Ghost(Clone)"));
	}
}
