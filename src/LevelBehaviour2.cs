/*
 * Builds a playable level from the player's seed: it seeds Unity's random generator, fills a
 * LevelBlueprint, lets LevelPlanning2 plan it, and then turns the plan into scene content
 * (asteroid meshes, gravity, the astronaut, objects on terrain nodes, rotating stone rings,
 * background ring layers and a redness effect). Bomb slot and Plotnium counters grow while objects
 * are instantiated and are then published through MessageSystem and LevelDataAccess. Awake
 * registers listeners that count armed bomb slots and spawn the chosen vehicle when the briefing
 * ends; both handlers rely on state that CreateLevel sets, so CreateLevel must run first. The Test
 * methods repeat the layout with a fresh random seed and skip the timer, player, counters and
 * effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelBehaviour2 : MonoBehaviour
{
	/// <summary>
	/// Copied into the blueprint by CreateLevel; TestCreateLevel copies only enemyFactor.
	/// </summary>
	public AnimationCurve wormLenght;
	public AnimationCurve hillFactor;
	public AnimationCurve hillSizeFactor;
	public AnimationCurve enemyFactor;

	internal GameManager gameManager;
	public bool drawGizmos;
	/// <summary>
	/// Set by CreateLevel; CreateStoneRings and GameStateBriefingExit both read it, so it must
	/// exist before either runs.
	/// </summary>
	public GameObject player = null;
	/// <summary>
	/// capsule is set when the briefing ends. escapeCapsule is set by CreateObjects for each
	/// RocketCapsulePlatform item, so the last one created wins.
	/// </summary>
	public GameObject capsule = null, escapeCapsule = null;
	/// <summary>
	/// Replaced by a random value in TestCreateLevel before it is used.
	/// </summary>
	private int seed = 1999990;

	/// <summary>
	/// These counters are only ever incremented in this class, so the counts add up across every
	/// CreateObjects call on this instance.
	/// </summary>
	private int armedBombSlots = 0, totalBombSlots = 0, totalPlotnium = 0;
	[HideInInspector] public LevelBlueprint levelBlueprint;
	private AsteroidBehaviour asteroidBehaviour;
	private GravityPoint gravityPoint;

	public void CreateLevel (PlayerData playerData)
	{
		// Seeding before planning makes the plan repeatable for the same levelSeed. The TRAC
		// facing drawn later in this method also comes from this sequence.
		Random.seed = playerData.levelSeed;
		levelBlueprint = new LevelBlueprint ();
		levelBlueprint.levelNumber = playerData.levelNumber;
		levelBlueprint.seed = playerData.levelSeed;
		levelBlueprint.wormLength = wormLenght;
		levelBlueprint.hillFactor = hillFactor;
		levelBlueprint.hillSizeFactor = hillSizeFactor;
		levelBlueprint.enemyFactor = enemyFactor;

		LevelPlanning2.PlanLevel (levelBlueprint);

		// The time budget adds up the planned content. For example, levelSize 1, 2 unlocks, 1
		// lock, 3 regular rings, 0 electro rings and difficulty 0.5 give 90+30+40+45+45+0+45 = 295
		// seconds. The cast truncates the difficulty term.
		TimeHelper t = new TimeHelper ();
		t.seconds = 90;
		t.seconds += levelBlueprint.levelSize * 30;
		t.seconds += levelBlueprint.totalUnlocks * 20;
		t.seconds += levelBlueprint.totalLocks * 45;
		t.seconds += levelBlueprint.regRings * 15;
		t.seconds += levelBlueprint.electroRings * 45;
		t.seconds += (int)(levelBlueprint.difficulty * 90);
		MessageSystem.Broadcast ("SetTimer", t);
		LevelDataAccess.LevelTimeSeconds = t.seconds;

		// An active object named "Asteroid" with an AsteroidBehaviour must exist, or this line
		// throws.
		asteroidBehaviour = GameObject.Find ("Asteroid").GetComponent<AsteroidBehaviour> ();
		asteroidBehaviour.CreateAsteroidMeshesBlueprint (levelBlueprint);

		// Reuses an existing GravityPoint or adds one, so a second call doesn't stack components.
		gravityPoint = asteroidBehaviour.GetComponent<GravityPoint> ();
		if (gravityPoint == null) {
			gravityPoint = asteroidBehaviour.gameObject.AddComponent<GravityPoint> ();
		}
		gravityPoint.gravity = levelBlueprint.gravity;
		gravityPoint.radius = levelBlueprint.asteroidDiameter / 2.0f;
		// Min space
		float disBriefingHide = levelBlueprint.asteroidDiameter * 0.5f + 10;
		asteroidBehaviour.spaceRangeMin = disBriefingHide;
		// Max space
		asteroidBehaviour.spaceRangeMax = levelBlueprint.playerSpawnPosition.y - 5;

		// Created before CreateStoneRings, because each ring's DistanceActivator targets
		// player.transform.
		player = GameObject.Instantiate (Resources.Load<GameObject> ("Prefabs/Player/GameAstronaut"))as GameObject;
		player.name = "Astronaut";
		// Fills totalBombSlots and totalPlotnium, which are published further down.
		CreateObjects (levelBlueprint);
		CreateStoneRings (levelBlueprint);

		// Runs after the objects exist, so their ActiveArea children can be found and overlapping
		// pieces removed.
		ActiveAreaCheck ();

		if (levelBlueprint.spawnInTrac) {
			GameObject trac = Instantiate (Resources.Load<GameObject> ("Prefabs/Vehicles/TRAC"));
			trac.transform.parent = GameObject.Find ("BriefingHide/Tracs").transform;
			// Random.Range(0, 2) returns 0 or 1, so the float argument is -1 or +1.
			MessageSystem.Broadcast ("TRACInitialize", levelBlueprint.playerSpawnPosition, Vector3.zero, (float)(-1 + Random.Range (0, 2) * 2), levelBlueprint.gravity, gravityPoint.radius);
			MessageSystem.Broadcast ("TRACLock");
		} else {
			// Without a TRAC the astronaut is placed directly at the spawn point, with z forced to
			// 0.
			player.transform.position = new Vector3 (levelBlueprint.playerSpawnPosition.x, levelBlueprint.playerSpawnPosition.y, 0);
		}

		CounterGravityEffect cge = gameObject.AddComponent<CounterGravityEffect> ();
		// The cap is one above the level's gravity, e.g. gravity 9 gives 10.
		cge.maxCounterGravity = levelBlueprint.gravity + 1;

		ReEnteringDebrisSpawner ds = gameObject.AddComponent<ReEnteringDebrisSpawner> ();
		ds.asteroidDiameter = levelBlueprint.asteroidDiameter;

		// Published only after CreateObjects, so ArmedBombSlotCounter compares against the final
		// total.
		MessageSystem.Broadcast<int> ("SetTotalBombSlots", totalBombSlots);
		levelBlueprint.totalBombSlots = totalBombSlots;
		levelBlueprint.totalPlotnium = totalPlotnium;

		LevelDataAccess.ArmedBombslots = armedBombSlots;
		LevelDataAccess.TotalBombslots = totalBombSlots;

		BackgroundGlow bgGlow = GameObject.Find ("BackgroundGlow").GetComponent<BackgroundGlow> ();
		bgGlow.radius = (levelBlueprint.asteroidDiameter * 0.5f);
		bgGlow.CreateGlow ();

		tk2dCamera cam = GameObject.Find ("tk2dCamera").GetComponent<tk2dCamera> ();
		GameObject camBg = GameObject.Find ("tk2dCameraBackground");
		if (camBg != null) {
			// Skipped when there is no tk2dCameraBackground object. Each ring gets four layers:
			// layer i uses StoneRingMaterial(i+1) and a factor of 0.8^(i+1)*0.25 (0.2 for i=0 down
			// to about 0.1024 for i=3), and its last argument runs from 4 down to 1.
			foreach (StoneRingData2 ringData in levelBlueprint.stoneRings) {
				for (int i = 0; i < 4; ++i) {
					GameObject go = GameObject.Instantiate (Resources.Load<GameObject> ("Prefabs/Background/StoneRingBG"))as GameObject;
					go.transform.parent = camBg.transform;
					// Negating the parent's world z puts the layer back at world z 0, provided the
					// parent is unrotated and unscaled.
					go.transform.localPosition = new Vector3 (0, 0, -camBg.transform.position.z); 
					StoneRingBGBehaviour beh = go.GetComponent<StoneRingBGBehaviour> ();
					beh.Initialize (cam, Resources.Load<Material> ("Materials/StoneRingMaterial" + (i + 1)), 128,
						new Vector2 (asteroidBehaviour.transform.position.x, asteroidBehaviour.transform.position.y),
						ringData.angularSpeed, 20, 20, ringData.distance, Mathf.Pow (0.8f, (i + 1)) * 0.25f, "Default", 4 - i);
				}		
			}
		}
		// levelSize 0, 1 and 2 give scales 0.6, 1.2 and 1.8; any other size keeps 1.
		float scale = 1;
		switch (levelBlueprint.levelSize) {
		case 0:
			scale = 0.6f;
			break;
		case 1:
			scale = 1.2f;
			break;
		case 2:
			scale = 1.8f;
			break;
		}
		GameObject planetRedness = GameObject.Instantiate (Resources.Load<GameObject> ("Prefabs/Effects/RednessAnchor"))as GameObject;
		planetRedness.transform.parent = asteroidBehaviour.transform;
		planetRedness.transform.localScale = new Vector3 (scale, scale, 1); // scale according asteroid size

	}

	/// <summary>
	/// Draws a new seed from the generator's current state and writes it back into playerData, then
	/// plans and lays out terrain objects and stone rings. It sets no timer, player, counters or
	/// gravityPoint field.
	/// </summary>
	public void TestCreateLevel (PlayerData playerData)
	{
		// The integer overload excludes its upper bound, so the seed lies between 0 and 999999.
		seed = Random.Range (0, 1000000);
		playerData.levelSeed = seed;
		Random.seed = playerData.levelSeed;
		levelBlueprint = new LevelBlueprint ();
		levelBlueprint.levelNumber = playerData.levelNumber;
		levelBlueprint.seed = playerData.levelSeed;
		levelBlueprint.enemyFactor = enemyFactor;       
		LevelPlanning2.PlanLevel (levelBlueprint);

		asteroidBehaviour = GameObject.Find ("Asteroid").GetComponent<AsteroidBehaviour> ();
		asteroidBehaviour.CreateAsteroidMeshesBlueprint (levelBlueprint);

		GravityPoint p = asteroidBehaviour.GetComponent<GravityPoint> ();
		if (p == null) {
			p = asteroidBehaviour.gameObject.AddComponent<GravityPoint> ();
		}
		p.gravity = levelBlueprint.gravity;
		p.radius = levelBlueprint.asteroidDiameter / 2.0f;
		// Min space
		asteroidBehaviour.spaceRangeMin = levelBlueprint.asteroidDiameter * 0.5f + 10;
		// Max space
		asteroidBehaviour.spaceRangeMax = levelBlueprint.playerSpawnPosition.y;

		TestCreateObjects (levelBlueprint);
		TestCreateStoneRings (levelBlueprint);
	}

	/// <summary>
	/// Instantiates every OBJECT_POSITION blueprint at its node, files it under a scene parent by type and
	/// counts bomb slots, enemies, hazards and Plotnium. Blueprints of other space types are
	/// skipped here.
	/// </summary>
	public void CreateObjects (LevelBlueprint levelBlueprint)
	{
		int totalEnemies = 0;
		int totalHazards = 0;

		
		// All seven containers are looked up by name; a missing one makes this method throw before
		// anything is spawned.
		Transform parentBombSpawner = GameObject.Find ("BombSlots").transform;
		Transform parentDynamicEnemies = GameObject.Find ("DynamicEnemies").transform;
		Transform parentStaticEnemies = GameObject.Find ("StaticEnemies").transform;
		Transform parentHazards = GameObject.Find ("Hazards").transform;
		Transform parentLevelPieces = GameObject.Find ("LevelPiece").transform;
		Transform parentItems = GameObject.Find ("Items").transform;
		Transform parentThrowables = GameObject.Find ("Throwables").transform;

		List<string> enemyNames = new List<string> ();

		foreach (Shape shape in levelBlueprint.shapes) {
			foreach (Node n in shape.nodes) {
				foreach (GameObjectBlueprint blueprint in n.goBlueprints) {
					if (blueprint.spaceType == SpaceType.OBJECT_POSITION) {
						GameObject go = GameObject.Instantiate (Resources.Load<GameObject> (blueprint.path + blueprint.name))as GameObject;
						// Takes x and y from the node but keeps the prefab's own z.
						Vector3 spawnPosition = new Vector3 (n.position.x, n.position.y, go.transform.position.z);

						SpawnPoint sp = go.GetComponent<SpawnPoint> ();
						if (sp != null) {
							if (sp.useNormal) {
								// Atan2 gives the normal's angle from +x, and subtracting 90 turns
								// the object's local +y onto the normal. A normal of (0,1) gives
								// 90-90 = 0, so there is no rotation.
								go.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, Mathf.Atan2 (n.neighborNormal.y, n.neighborNormal.x) * Mathf.Rad2Deg - 90));
							} else {
								go.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, Mathf.Atan2 (n.levelCenterNormal.y, n.levelCenterNormal.x) * Mathf.Rad2Deg - 90));
							}

							// Subtracts the SpawnPoint offset, transformed by the object's current
							// transform, so the anchor rather than the pivot lands on the node.
							spawnPosition -= go.transform.TransformPoint (new Vector3 (sp.position.x, sp.position.y, -spawnPosition.z));
						}
						go.transform.position = spawnPosition;
						// Default parent; the type checks below re-parent it. A type not listed
						// stays under this object.
						go.transform.parent = transform;

						if (blueprint.type == GameObjectTypes2.BOMBSLOT) {
							totalBombSlots++;
							go.transform.parent = parentBombSpawner;
						}
						if (blueprint.type == GameObjectTypes2.KEYSPAWNER) {
							go.transform.parent = parentLevelPieces;
						}
						if (blueprint.type == GameObjectTypes2.DYNAMIC_ENEMY) {
							totalEnemies++;
							enemyNames.Add (blueprint.name);
							go.transform.parent = parentDynamicEnemies;
						}
						if (blueprint.type == GameObjectTypes2.STATIC_ENEMY) {
							totalEnemies++;
							enemyNames.Add (blueprint.name);
							go.transform.parent = parentStaticEnemies;
						}
						if (blueprint.type == GameObjectTypes2.HAZARD) {
							totalHazards++;
							go.transform.parent = parentHazards;
						}
						if (blueprint.type == GameObjectTypes2.LEVELPIECE) {					
							go.transform.parent = parentLevelPieces;
						}

						if (blueprint.type == GameObjectTypes2.ITEM) {			
							go.transform.parent = parentItems;
							if (blueprint.name == "Plotnium") {
								totalPlotnium++;
							}

							if (blueprint.name == "RocketCapsulePlatform") {
								escapeCapsule = go;
								// The platform is still recorded in escapeCapsule but starts
								// hidden when difficulty is above 0.2.
								if (levelBlueprint.difficulty > 0.2f) {
									go.SetActive (false);
								}
							}
						}
						if (blueprint.type == GameObjectTypes2.THROWABLE) {			
							go.transform.parent = parentThrowables;
						}
					}
				}
			}
		}

		// Receives one name per enemy, so duplicate names are expected.
		LevelDataAccess.ProcessCreatedEnemies (enemyNames);
	}

	/// <summary>
	/// Positions objects just like CreateObjects, but puts everything under this object and counts
	/// nothing. Each call adds another DynamicEnemies child.
	/// </summary>
	public void TestCreateObjects (LevelBlueprint levelBlueprint)
	{
		GameObject parentDynamicEnemies = new GameObject ("DynamicEnemies");
		parentDynamicEnemies.transform.parent = transform;

		foreach (Shape shape in levelBlueprint.shapes) {
			foreach (Node n in shape.nodes) {
				foreach (GameObjectBlueprint blueprint in n.goBlueprints) {
					if (blueprint.spaceType == SpaceType.OBJECT_POSITION) {
						GameObject go = GameObject.Instantiate (Resources.Load<GameObject> (blueprint.path + blueprint.name))as GameObject;
						Vector3 spawnPosition = new Vector3 (n.position.x, n.position.y, go.transform.position.z);
                     
						SpawnPoint sp = go.GetComponent<SpawnPoint> ();
						if (sp != null) {
							if (sp.useNormal) {
								go.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, Mathf.Atan2 (n.neighborNormal.y, n.neighborNormal.x) * Mathf.Rad2Deg - 90));
							} else {
								go.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, Mathf.Atan2 (n.levelCenterNormal.y, n.levelCenterNormal.x) * Mathf.Rad2Deg - 90));
							}

							spawnPosition -= go.transform.TransformPoint (new Vector3 (sp.position.x, sp.position.y, -spawnPosition.z));
						}
						go.transform.position = spawnPosition;
						go.transform.parent = transform;
					}
				}
			}
		}
	}

	/// <summary>
	/// Handler for "BombSlotArmed". Because it tests for equality, AllBombsArmed is sent only when
	/// the count reaches the total exactly. With a total of 0 it is never sent, since the count is
	/// already 1 after the first arm.
	/// </summary>
	private void ArmedBombSlotCounter ()
	{
		armedBombSlots++;
		LevelDataAccess.ArmedBombslots = armedBombSlots;
		MessageSystem.Broadcast<int> ("SetArmedBombSlots", armedBombSlots);
		if (armedBombSlots == totalBombSlots) {
			MessageSystem.Broadcast ("AllBombsArmed");
		}
	}

	/// <summary>
	/// Handler for "GameStateBriefingExit". It needs gameManager (assigned from outside this class)
	/// and player. Vehicle indices 0 to 5 select a prefab, and any other value falls back to the
	/// basic Capsule.
	/// </summary>
	private void GameStateBriefingExit ()
	{
		switch (gameManager.playerData.vehicle) {
		case 0:
			capsule = Instantiate (Resources.Load ("Prefabs/Vehicles/Capsule"))as GameObject;
			break;
		case 1:
			capsule = Instantiate (Resources.Load ("Prefabs/Vehicles/CapsuleHeavy"))as GameObject;
			break;
		case 2:
			capsule = Instantiate (Resources.Load ("Prefabs/Vehicles/CapsuleBuss"))as GameObject;
			// The bus carries one passenger only when the player has more than one astronaut.
			if (gameManager.playerData.astronauts > 1) {
				capsule.GetComponent<CapsuleBussBehaviour> ().Passengers = 1;
			} else {
				capsule.GetComponent<CapsuleBussBehaviour> ().Passengers = 0;
			}
			break;
		case 3:
			capsule = Instantiate (Resources.Load ("Prefabs/Vehicles/CapsuleBomber"))as GameObject;
			break;
		case 4:
			capsule = Instantiate (Resources.Load ("Prefabs/Vehicles/Rover"))as GameObject;
			break;
		case 5:
			capsule = Instantiate (Resources.Load ("Prefabs/Vehicles/TheEagle"))as GameObject;
			break;
		default:
			capsule = Instantiate (Resources.Load ("Prefabs/Vehicles/Capsule"))as GameObject;
			break;
		}
		player.SetActive (true);
		AstronautBehaviour a = player.GetComponent<AstronautBehaviour> ();
		a.Reset ();

		CharacterVehicleControl beh = player.GetComponent<CharacterVehicleControl> ();
		beh.ForceBoardVehicle (capsule);

		// The shield booster is removed after it is applied, so a later briefing exit won't apply
		// it again.
		if (boosters.ContainsKey (AbstractBooster.BoosterType.SHIP_SHIELD_BOOSTER)) {
			ShipShieldBehaviour ssBeh = capsule.AddComponent<ShipShieldBehaviour> ();
			ssBeh.AddShieldsInVehicle (boosters [AbstractBooster.BoosterType.SHIP_SHIELD_BOOSTER]);
			boosters.Remove (AbstractBooster.BoosterType.SHIP_SHIELD_BOOSTER);
		}

		MessageSystem.Broadcast<GameObject> ("TRACCatchObject", capsule);
	}

	/// <summary>
	/// Reads gravityPoint, which only CreateLevel assigns; TestCreateLevel uses a local instead.
	/// </summary>
	public float Gravity {
		get { 
			return gravityPoint.gravity;
		}
	}
	#region Boosters
	/// <summary>
	/// Holds one level per booster type; GameStateBriefingExit removes the ship shield entry once
	/// it is used.
	/// </summary>
	public Dictionary<AbstractBooster.BoosterType, int> boosters = new Dictionary<AbstractBooster.BoosterType, int> ();

	/// <summary>
	/// A repeated type replaces the stored level rather than adding to it.
	/// </summary>
	public void AddBooster (AbstractBooster.BoosterType boosterType, int level)
	{
		if (boosters.ContainsKey (boosterType)) {
			boosters [boosterType] = level;
		} else {
			boosters.Add (boosterType, level);
		}
	}
	#endregion
	/// <summary>
	/// Builds only the stones of each ring. The ring parent is looked up under the asteroid's own
	/// transform by name, while the two placeholder objects are created under this object.
	/// </summary>
	public void TestCreateStoneRings (LevelBlueprint levelBlueprint)
	{
		GameObject asteroid = asteroidBehaviour.transform.gameObject;
		GameObject tempBriefingHideSpace = new GameObject ("BriefingHideSpace");
		tempBriefingHideSpace.transform.parent = transform;
		GameObject tempBriefingRings = new GameObject ("BriefingRings");
		tempBriefingRings.transform.parent = transform;
		int i = 0;
		foreach (StoneRingData2 stoneRing in levelBlueprint.stoneRings) {
			
			GameObject stoneRingGO = new GameObject ("StoneRing" + i);
			stoneRingGO.transform.parent = asteroid.transform.FindChild ("BriefingHideSpace");
			stoneRingGO.AddComponent<Rigidbody> ();
			// A kinematic body with frozen position and frozen x/y rotation leaves only spinning
			// about z, which the Rotator drives.
			stoneRingGO.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			stoneRingGO.GetComponent<Rigidbody> ().isKinematic = true;
			Rotator rot = stoneRingGO.AddComponent<Rotator> ();
			rot.rotationSpeed = new Vector3 (0, 0, stoneRing.angularSpeed);
			stoneRingGO.AddComponent<ShadowPlaneHandle> ();

			foreach (StoneData stone in stoneRing.stones) {
				GameObject go = (GameObject)Instantiate (Resources.Load<GameObject> (stone.path + stone.name), stone.position, Quaternion.Euler (0, 0, stone.rotation));
				go.transform.parent = stoneRingGO.transform;
			}

			i++;
		}
	}

	/// <summary>
	/// Looks up BriefingHideSpace under the asteroid's parent. For each ring it builds a spinning
	/// root, its stones and enemies, a briefing outline and a DistanceActivator, and stores the
	/// root back in stoneRing.gameObjectLink.
	/// </summary>
	public void CreateStoneRings (LevelBlueprint levelBlueprint)
	{
		GameObject asteroid = asteroidBehaviour.transform.parent.gameObject;
		int i = 0;
		foreach (StoneRingData2 stoneRing in levelBlueprint.stoneRings) {
			
			
			GameObject stoneRingGO = new GameObject ("StoneRing" + i);
			Transform briefingHideSpace = asteroid.transform.FindChild ("BriefingHideSpace");

			stoneRing.gameObjectLink = stoneRingGO;
			stoneRingGO.transform.parent = briefingHideSpace;
			stoneRingGO.AddComponent<Rigidbody> ();
			stoneRingGO.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			stoneRingGO.GetComponent<Rigidbody> ().isKinematic = true;
			Rotator rot = stoneRingGO.AddComponent<Rotator> ();
			rot.rotationSpeed = new Vector3 (0, 0, stoneRing.angularSpeed);
			stoneRingGO.AddComponent<ShadowPlaneHandle> ();

			foreach (StoneData stone in stoneRing.stones) {
				GameObject go = (GameObject)Instantiate (Resources.Load<GameObject> (stone.path + stone.name), stone.position, Quaternion.Euler (0, 0, stone.rotation));
				go.transform.parent = stoneRingGO.transform;
			}
			foreach (GameObjectBlueprint enemy in stoneRing.enemies) {
				// Rotates each enemy so its local up points away from the origin along its space
				// position.
				GameObject go = (GameObject)Instantiate (Resources.Load<GameObject> (enemy.path + enemy.name), enemy.spacePosition, Quaternion.Euler (0, 0, Mathf.Atan2 (enemy.spacePosition.normalized.y, enemy.spacePosition.normalized.x) * Mathf.Rad2Deg - 90));
				// Cave-capable enemies go under the ring's shadow plane and so spin with the ring;
				// the others sit in BriefingHideSpace and don't rotate.
				if (enemy.alloweSpawnInCave) {
					go.transform.parent = stoneRingGO.GetComponent<ShadowPlaneHandle> ().shadowPlane.transform;  
				} else {
					go.transform.parent = briefingHideSpace;
				}

				AbstractSpaceEnemy sEnemy = go.GetComponent<AbstractSpaceEnemy> ();
				if (sEnemy != null) {
					// Keeps space enemies inside the ring's own band.
					sEnemy.SpaceRangeMin = stoneRing.RangeMin;
					sEnemy.SpaceRangeMax = stoneRing.RangeMax;
				}
			}

			// Needs an object named "BriefingRings". The outline uses 100 segments of 3.6 degrees
			// with 101 vertices, the last repeating the first to close the loop.
			GameObject ringMarking = new GameObject ("BriefingRing" + i);
			ringMarking.transform.parent = GameObject.Find ("BriefingRings").transform;
			LineRenderer lineRenderer = ringMarking.AddComponent<LineRenderer> ();
			lineRenderer.material = Resources.Load<Material> ("Materials/BriefingRingMaterial");
			int res = 100;
			float degress = 360.0f / res;
			lineRenderer.SetVertexCount (res + 1);
			// Each ring's outline is pulled inward by 10.5 per ring index. A distance of 80 gives
			// 69.5 for ring 0 and 59 for ring 1.
			float dis = (stoneRing.distance - 10.5f * (i + 1));
			for (int k = 0; k < res; ++k) {
				lineRenderer.SetPosition (k, new Vector3 (Mathf.Cos (degress * k * Mathf.Deg2Rad) * dis, Mathf.Sin (degress * k * Mathf.Deg2Rad) * dis));
			}
			//Close circle
			lineRenderer.SetPosition (res, new Vector3 (Mathf.Cos (degress * 0 * Mathf.Deg2Rad) * dis, Mathf.Sin (degress * 0 * Mathf.Deg2Rad) * dis));

			//Add distance checker
			DistanceActivator distAct = gameObject.AddComponent<DistanceActivator> ();
			// One activator per ring is added to this object. The threshold is copied now, so
			// later changes to activeRingTreshold don't reach rings already created.
			distAct.center = stoneRingGO.transform;
			distAct.target = player.transform;
			distAct.activatedObject = stoneRingGO;
			distAct.CheckDistance = stoneRing.distance;
			distAct.CheckTreshold = activeRingTreshold;
			i++;
		}
	}

	public float activeRingTreshold = 20;

	/// <summary>
	/// Removes overlapping placed pieces. Terrain areas that touch any bomb slot area are destroyed
	/// first; then any remaining terrain that overlaps a later one in the list is destroyed. For
	/// example, if A overlaps B and B overlaps C, both A and B go and C stays. Finally every found
	/// marker is deactivated.
	/// </summary>
	private void ActiveAreaCheck ()
	{
		// Finds only active tagged objects, and every found marker must have a parent, or the tag
		// check throws.
		GameObject[] activeAreas = GameObject.FindGameObjectsWithTag ("ActiveArea");
		List<ActiveAreaData> activeTerrains = new List<ActiveAreaData> ();
		List<ActiveAreaData> activeBombSlots = new List<ActiveAreaData> ();
		List<int> toDestroy = new List<int> ();
		foreach (GameObject go in activeAreas) {
			if (go.transform.parent.tag == "BombSlot") {
				activeBombSlots.Add (go.GetComponent<ActiveAreaData> ());
			} else {
				activeTerrains.Add (go.GetComponent<ActiveAreaData> ());
			}
		}

		for (int i = 0; i < activeTerrains.Count; ++i) {
			ActiveAreaData terrain = activeTerrains [i];
			foreach (ActiveAreaData bomb in activeBombSlots) {
				if (terrain.IntersectsWith (bomb)) {
					toDestroy.Add (i);
					break;
				}
			}
		}
		
		foreach (int toDestroyIndex in toDestroy) {
			// Destroys the marker's parent, which is the placed piece itself, not just the marker.
			Destroy (activeTerrains [toDestroyIndex].transform.parent.gameObject);
		}
		for (int i = 0; i < activeTerrains.Count; ++i) {
			if (!toDestroy.Contains (i)) {
				ActiveAreaData terrain = activeTerrains [i];
				for (int j = i + 1; j < activeTerrains.Count; ++j) {
					ActiveAreaData terrain2 = activeTerrains [j];
					if (terrain.IntersectsWith (terrain2)) {
						Destroy (terrain.transform.parent.gameObject);
						break;
					}
				}
			}
		}

		foreach (GameObject go in activeAreas) {
			if (go != null) {
				go.SetActive (false);
			}
		
		}
	}

	/// <summary>
	/// Relies on asteroidBehaviour, which Awake sets.
	/// </summary>
	private void OnDrawGizmos ()
	{
		if (drawGizmos) {
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere (Vector3.zero, asteroidBehaviour.spaceRangeMin);
			Gizmos.DrawWireSphere (Vector3.zero, asteroidBehaviour.spaceRangeMax);

		}
	}

	/// <summary>
	/// Runs before CreateLevel, so the listeners are registered before the level exists; their
	/// handlers still depend on CreateLevel having run before those messages arrive.
	/// </summary>
	private void Awake ()
	{
		asteroidBehaviour = GameObject.Find ("Asteroid").GetComponent<AsteroidBehaviour> ();
		MessageSystem.AddListener ("BombSlotArmed", ArmedBombSlotCounter);
		MessageSystem.AddListener ("GameStateBriefingExit", GameStateBriefingExit);
	}
}
