/*
 * Builds a level in the scene from a player's seed. CreateLevel fills a LevelBlueprint from the
 * inspector curves and has LevelPlanning2 plan it. It then sets the countdown through a "SetTimer"
 * message, clears the previous asteroid meshes and objects, rebuilds the meshes, configures the
 * GravityPoint and spawns objects through CreateObjects. The Test methods run a reduced version of
 * that path with fixed values. Spawned bomb slots are compared with incoming "BombSlotArmed"
 * messages to announce when all are armed, and entering the briefing spawns a capsule and boards
 * the player into it.
 */
using System;
using UnityEngine;

public class LevelBehaviourTestScene : MonoBehaviour
{
	public AnimationCurve wormLenght;
	public AnimationCurve hillFactor;
	public AnimationCurve hillSizeFactor;
	
	public bool drawGizmos;

	public GameObject trac;
	public GameObject player;
	public GameObject capsule;
	
	/// <summary>
	/// Both are reset by CreateObjects; armedBombSlots counts BombSlotArmed messages and
	/// totalBombSlots counts spawned BOMBSLOT objects.
	/// </summary>
	int armedBombSlots = 0;
	int totalBombSlots = 0;

	/// <summary>
	/// Incremented for each spawned ITEM named "Plotnium"; no shown code resets it.
	/// </summary>
	int totalPlotnium = 0;
	
	[HideInInspector]
	public LevelBlueprint levelBlueprint;
	AsteroidBehaviour asteroidBehaviour;

	GravityPoint gravityPoint;

	/// <summary>
	/// Reads the field assigned in CreateLevel, so CreateLevel must have run first; TestCreateLevel
	/// stores its GravityPoint in a local of the same name and leaves this field unset.
	/// </summary>
	public float Gravity { get { return gravityPoint.gravity; } }

	/// <summary>
	/// Overwritten with a random value by TestCreateLevel; CreateLevel takes the seed from
	/// playerData instead.
	/// </summary>
	int seed = 1999990;


	/// <summary>
	/// Draws the two radii CreateLevel sets on the asteroid as blue wire spheres around the origin,
	/// e.g. 25 and 55 for a 30-unit asteroid with spawn height 60.
	/// </summary>
	void OnDrawGizmos()
	{
		if(drawGizmos)
		{
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(Vector3.zero, asteroidBehaviour.spaceRangeMin);
			Gizmos.DrawWireSphere(Vector3.zero, asteroidBehaviour.spaceRangeMax);
		}
	}

	void Awake ()
	{
		// Replaces whatever trac was set to in the inspector with the scene object named "TRAC".
		trac = GameObject.Find("TRAC");

		asteroidBehaviour = GameObject.Find("Asteroid").GetComponent<AsteroidBehaviour>();

		// Listeners are registered once here, so the counter and the briefing handler react to
		// these messages for the lifetime of this component.
		MessageSystem.AddListener("BombSlotArmed", ArmedBombSlotCounter);
		MessageSystem.AddListener("GameStateBriefingEnter", GameStateBriefingEnter);
	}

	void Start ()
	{
	
	}

	public void CreateLevel(PlayerData playerData)
	{
		// Seeds Unity's global random generator before planning, so UnityEngine.Random draws made
		// afterwards repeat for the same level seed.
		UnityEngine.Random.seed = playerData.levelSeed;

		levelBlueprint = new LevelBlueprint();
		levelBlueprint.levelNumber = playerData.levelNumber;
		levelBlueprint.seed = playerData.levelSeed;
		levelBlueprint.wormLength = wormLenght;
		levelBlueprint.hillFactor = hillFactor;
		levelBlueprint.hillSizeFactor = hillSizeFactor;
		levelBlueprint.enemyFactor = hillSizeFactor;

		LevelPlanning2.PlanLevel(levelBlueprint);

		// set level timer
		TimeHelper timeHelper = new TimeHelper();
		// Each count is cast to int before its multiplier, while difficulty is multiplied by 90
		// before truncation. For example levelSize 2, 3 unlocks, 1 lock, 2 regular rings, no
		// electro rings and difficulty 0.5 give 90+60+60+45+30+0+45 = 330 seconds.
		timeHelper.seconds = 90;
		timeHelper.seconds += (int)levelBlueprint.levelSize*30;
		timeHelper.seconds += (int)levelBlueprint.totalUnlocks*20;
		timeHelper.seconds += (int)levelBlueprint.totalLocks*45;
		timeHelper.seconds += (int)levelBlueprint.regRings*15;
		timeHelper.seconds += (int)levelBlueprint.electroRings*45;
		timeHelper.seconds += (int)(levelBlueprint.difficulty*90);

		MessageSystem.Broadcast<TimeHelper>("SetTimer", timeHelper);

		asteroidBehaviour = GameObject.Find("Asteroid").GetComponent<AsteroidBehaviour>();

		// delete old meshes
		foreach(Transform child in asteroidBehaviour.transform)
		{
			// Destroying children inside the foreach works because Unity defers Destroy to the end
			// of the frame. Only children whose names contain one of these four markers are
			// removed; other children of the asteroid stay.
			if(child.name.Contains("fillMesh") || child.name.Contains("surface") || child.name.Contains("colliderMesh") || child.name.Contains("background"))
				GameObject.Destroy(child.gameObject);
		}

		// delete old objects
		GameObject objectParent = GameObject.Find("Asteroid/Objects");
		// Every child of Asteroid/Objects is removed, including holders made by an earlier
		// CreateLevel call.
		foreach(Transform child in objectParent.transform)
		{
			GameObject.Destroy(child.gameObject);
		}

		// create object holders
		GameObject bombSlots = new GameObject("BombSlots");
		GameObject dynamicEnemies = new GameObject("DynamicEnemies");
		GameObject staticEnemies = new GameObject("StaticEnemies");
		GameObject hazards = new GameObject("Hazards");
		GameObject levelPiece = new GameObject("LevelPiece");
		GameObject items = new GameObject("Items");
		GameObject throwables = new GameObject("Throwables");
		
		// The seven holders go under Asteroid/Objects, but CreateObjects resolves its holders
		// through GameObject.Find("Objects") rather than through these names.
		bombSlots.transform.parent = objectParent.transform;
		dynamicEnemies.transform.parent = objectParent.transform;
		staticEnemies.transform.parent = objectParent.transform;
		hazards.transform.parent = objectParent.transform;
		levelPiece.transform.parent = objectParent.transform;
		items.transform.parent = objectParent.transform;
		throwables.transform.parent = objectParent.transform;

		// Meshes are rebuilt after the old ones are queued for destruction and before the gravity
		// values below are read from the same blueprint.
		asteroidBehaviour.CreateAsteroidMeshesBlueprint(levelBlueprint);

		// An existing GravityPoint is reused and one is added only when none exists, so repeated
		// calls do not stack components; the radius is half the diameter, e.g. 30 gives 15.
		gravityPoint = asteroidBehaviour.GetComponent<GravityPoint>();
		if(gravityPoint == null)
		{
			gravityPoint = asteroidBehaviour.gameObject.AddComponent<GravityPoint>();
		}
		gravityPoint.gravity = levelBlueprint.gravity;
		gravityPoint.radius = levelBlueprint.asteroidDiameter/2f;
		// The inner range sits 10 units above the surface and the outer one 5 units below the
		// spawn height. With diameter 30 and spawn y 60 they become 25 and 55.
		asteroidBehaviour.spaceRangeMin = levelBlueprint.asteroidDiameter*0.5f + 10f;
		asteroidBehaviour.spaceRangeMax = levelBlueprint.playerSpawnPosition.y - 5f;

		// Objects are spawned last, after the old ones were removed and the new holders exist.
		CreateObjects(levelBlueprint);
	}

	public void TestCreateLevel(PlayerData playerData)
	{
		// Picks a fresh seed in [0, 1000000) and writes it back into playerData before seeding, so
		// the test level can be rebuilt from that value.
		seed = UnityEngine.Random.Range(0, 1000000);
		playerData.levelSeed = seed;
		UnityEngine.Random.seed = playerData.levelSeed;

		levelBlueprint = new LevelBlueprint();
		levelBlueprint.levelNumber = playerData.levelNumber;
		levelBlueprint.seed = playerData.levelSeed;
		levelBlueprint.enemyFactor = hillSizeFactor;

		MatrixData matrixData = new MatrixData();
		matrixData.minCaveSize = 5;


		// Fixed test values replace the inspector curves: gravity 5, size 0, a 30-unit asteroid
		// and minCaveSize 5.
		levelBlueprint.gravity = 5f;
		levelBlueprint.levelSize = 0;
		levelBlueprint.asteroidDiameter = 30;
		levelBlueprint.matrixCreationData = matrixData;
		
		LevelPlanning2.PlanLevelTest(levelBlueprint);

		asteroidBehaviour = GameObject.Find("Asteroid").GetComponent<AsteroidBehaviour>();
		asteroidBehaviour.CreateAsteroidMeshesBlueprint(levelBlueprint);

		GravityPoint gravityPoint = asteroidBehaviour.GetComponent<GravityPoint>();
		if(gravityPoint == null)
		{
			gravityPoint = asteroidBehaviour.gameObject.AddComponent<GravityPoint>();
		}
		gravityPoint.gravity = levelBlueprint.gravity;
		gravityPoint.radius = levelBlueprint.asteroidDiameter/2f;

		// Unlike CreateLevel, these holders go under this component's transform, and old meshes
		// and objects are not cleared first.
		GameObject dynamicEnemies = new GameObject("DynamicEnemies");
		dynamicEnemies.transform.parent = this.transform;
		GameObject staticEnemies = new GameObject("StaticEnemies");
		staticEnemies.transform.parent = this.transform;
		GameObject hazards = new GameObject("Hazards");
		hazards.transform.parent = this.transform;
	}
	
	/// <summary>
	/// Spawns every OBJECT_POSITION blueprint at its node. Every holder resolves to the same "Objects"
	/// transform, so the typed holders all point there.
	/// </summary>
	public void CreateObjects(LevelBlueprint levelBlueprint)
	{
		int enemies = 0, hazards = 0;
		armedBombSlots = 0;
		totalBombSlots = 0;

		// Resolves an active object named "Objects"; if none exists this line throws before
		// anything spawns.
		Transform bombHolder = GameObject.Find("Objects").transform;
		Transform keyHolder = bombHolder, dynamicEnemyHolder = bombHolder, staticEnemyHolder = bombHolder, hazardHolder = bombHolder;

		Transform levelPieceHolder = bombHolder, itemHolder = bombHolder, throableHolder = bombHolder;

		foreach(Shape shape in levelBlueprint.shapes)
		{
			foreach(Node node in shape.nodes)
			{
				foreach(GameObjectBlueprint gOB in node.goBlueprints)
				{
					// Blueprints of any other space type are skipped.
					if(gOB.spaceType == SpaceType.OBJECT_POSITION)
					{
						// create game object
						GameObject go = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(gOB.path+gOB.name));
						
						// Takes x and y from the node but keeps the prefab's own z.
						Vector3 position = new Vector3(node.position.x,node.position.y,go.transform.position.z);
						
						SpawnPoint sP = go.GetComponent<SpawnPoint>();
						
						if(sP != null)
						{
							// The rotation turns the object's up axis onto the chosen normal:
							// Atan2 gives the normal's angle and 90 is subtracted, so (0,1) gives
							// 0 degrees and (1,0) gives -90. Spawn points with useNormal follow
							// the neighbor normal, the others follow the normal toward the level
							// center.
							if(sP.useNormal)
								go.transform.rotation = Quaternion.Euler(new Vector3(0,0,Mathf.Atan2(node.neighborNormal.y,node.neighborNormal.x)*Mathf.Rad2Deg - 90));
							else
								go.transform.rotation = Quaternion.Euler(new Vector3(0,0,Mathf.Atan2(node.levelCenterNormal.y,node.levelCenterNormal.x)*Mathf.Rad2Deg - 90));
							
							// TransformPoint applies the rotation just set, together with the
							// prefab's instantiated position and scale, to the spawn point's
							// offset. That world point is then subtracted from the node position.
							position -= go.transform.TransformPoint(new Vector3(sP.position.x,sP.position.y,-position.z));
						}
						
						go.transform.position = position;
						// Default parent; the type checks below move typed objects to the Objects
						// holder, and any type not listed stays under this transform.
						go.transform.parent = this.transform;
						
						if(gOB.type == GameObjectTypes2.BOMBSLOT)
						{
							// This counter is a field and is reset at the start of
							// CreateObjects, so each level counts its own total.
							totalBombSlots++;
							go.transform.parent = bombHolder;
						}
						
						if(gOB.type == GameObjectTypes2.KEYSPAWNER)
						{
							go.transform.parent = keyHolder;
						}
						
						if(gOB.type == GameObjectTypes2.DYNAMIC_ENEMY)
						{
							enemies += 1;
							go.transform.parent = dynamicEnemyHolder;
						}
						if(gOB.type == GameObjectTypes2.STATIC_ENEMY)
						{
							enemies += 1;
							go.transform.parent = staticEnemyHolder;
						}
						
						if(gOB.type == GameObjectTypes2.HAZARD)
						{
							hazards +=1;
							go.transform.parent = hazardHolder;
						}

						if(gOB.type == GameObjectTypes2.LEVELPIECE)
						{
							go.transform.parent = levelPieceHolder;
						}
						if(gOB.type == GameObjectTypes2.ITEM)
						{
							go.transform.parent = itemHolder;

							// Only ITEMs named exactly "Plotnium" count, and since totalPlotnium
							// is not reset here it accumulates across calls.
							if(gOB.name == "Plotnium")
								totalPlotnium++;
						}
						if(gOB.type == GameObjectTypes2.THROWABLE)
						{
							go.transform.parent = throableHolder;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns the same way as CreateObjects but leaves every object under this transform, and its
	/// enemy and bomb counts stay local.
	/// </summary>
	public void TestCreateObjects(LevelBlueprint levelBlueprint)
	{
		GameObject dynamicEnemies = new GameObject("DynamicEnemies");
		dynamicEnemies.transform.parent = this.transform;

		int enemyNodes = 0, bombNodes = 0;

		foreach(Shape shape in levelBlueprint.shapes)
		{
			foreach(Node node in shape.nodes)
			{
				foreach(GameObjectBlueprint gOB in node.goBlueprints)
				{
					if(gOB.spaceType == SpaceType.OBJECT_POSITION)
					{
						// create game object
						GameObject go = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(gOB.path+gOB.name));
						
						Vector3 position = new Vector3(node.position.x,node.position.y,go.transform.position.z);
						
						SpawnPoint sP = go.GetComponent<SpawnPoint>();
						
						if(sP != null)
						{
							if(sP.useNormal)
								go.transform.rotation = Quaternion.Euler(new Vector3(0,0,Mathf.Atan2(node.neighborNormal.y,node.neighborNormal.x)*Mathf.Rad2Deg - 90));
							else
								go.transform.rotation = Quaternion.Euler(new Vector3(0,0,Mathf.Atan2(node.levelCenterNormal.y,node.levelCenterNormal.x)*Mathf.Rad2Deg - 90));
							
							position -= go.transform.TransformPoint(new Vector3(sP.position.x,sP.position.y,-position.z));
						}
						
						go.transform.position = position;
						go.transform.parent = this.transform;
						
						if(gOB.type == GameObjectTypes2.BOMBSLOT)
						{
							bombNodes++;
						}
						
						if(gOB.type == GameObjectTypes2.DYNAMIC_ENEMY ||
						   gOB.type == GameObjectTypes2.STATIC_ENEMY)
						{
							enemyNodes++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs for each "BombSlotArmed" message. The completion messages fire only on the call where
	/// the count equals totalBombSlots: with 3 slots the third message triggers them, and with 0
	/// slots they never fire.
	/// </summary>
	void ArmedBombSlotCounter()
	{
		armedBombSlots++;
		MessageSystem.Broadcast<int>("SetArmedBombSlots", armedBombSlots);

		if(armedBombSlots == totalBombSlots)
		{
			MessageSystem.Broadcast("AllBombsArmed");
			MessageSystem.Broadcast<string>("DisplayDialog", "AllBombsArmed");
		}
	}

	void GameStateBriefingEnter()
	{
		// A new capsule is instantiated on every briefing entry, and the player is reset before
		// being forced into it.
		capsule = Instantiate(Resources.Load("Prefabs/Vehicles/Capsule")) as GameObject;
		player.SetActive(true);
		AstronautBehaviour astroBehaviour = player.GetComponent<AstronautBehaviour>();
		astroBehaviour.Reset();
		CharacterVehicleControl vehicleControl = player.GetComponent<CharacterVehicleControl>();
		
		vehicleControl.ForceBoardVehicle(capsule);
	}

	public void TestCreateStoneRings(LevelBlueprint levelBlueprint)
	{
		// Uses the asteroid object itself, whereas CreateStoneRings uses the asteroid's parent.
		GameObject asteroidHolder = asteroidBehaviour.transform.gameObject;
		GameObject hideHolder = new GameObject("BriefingHideSpace");
		hideHolder.transform.parent = this.transform;
		GameObject ringHolder = new GameObject("BriefingRings");
		ringHolder.transform.parent = this.transform;

		int count = 0;
		foreach(StoneRingData2 ring in levelBlueprint.stoneRings)
		{
			GameObject ringContainer = new GameObject("StoneRing"+count);
			// Looks up BriefingHideSpace under the asteroid's transform, not the hideHolder
			// created above under this component; if no such child exists the container ends up at
			// the scene root.
			ringContainer.transform.parent = asteroidHolder.transform.FindChild("BriefingHideSpace");
			
			ringContainer.AddComponent<Rigidbody>();
			// All position and rotation axes are frozen, then FreezeRotationZ is subtracted to
			// clear just that bit, leaving rotation about z as the only free axis. Because the
			// body is kinematic, physics forces do not move it.
			ringContainer.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			
			ringContainer.GetComponent<Rigidbody>().constraints -= RigidbodyConstraints.FreezeRotationZ;
			ringContainer.GetComponent<Rigidbody>().isKinematic = true;
			
			Rotator rot = ringContainer.AddComponent<Rotator>();
			// Each ring's angular speed from the blueprint is applied on the z axis only.
			rot.rotationSpeed = new Vector3(0,0,ring.angularSpeed);
			
			ringContainer.AddComponent<ShadowPlaneHandle>();

			foreach(StoneData data in ring.stones)
			{
				// Stones are created at their blueprint position and z rotation and then parented,
				// which keeps their world placement.
				GameObject go = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(data.path+data.name),data.position, Quaternion.Euler(0, 0, data.rotation));
				go.transform.parent = ringContainer.transform;
			}
			
			count++;
		}
	}

	public void CreateStoneRings(LevelBlueprint levelBlueprint)
	{
		// BriefingHideSpace is looked up under the asteroid's parent, and the rings holder through
		// a scene-wide search further down.
		GameObject asteroidHolder = asteroidBehaviour.transform.parent.gameObject;

		int count = 0;
		foreach(StoneRingData2 ring in levelBlueprint.stoneRings)
		{
			GameObject ringContainer = new GameObject("StoneRing"+count);
			ringContainer.transform.parent = asteroidHolder.transform.FindChild("BriefingHideSpace");

			ringContainer.AddComponent<Rigidbody>();
			ringContainer.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

			ringContainer.GetComponent<Rigidbody>().constraints -= RigidbodyConstraints.FreezeRotationZ;
			ringContainer.GetComponent<Rigidbody>().isKinematic = true;

			Rotator rot = ringContainer.AddComponent<Rotator>();
			rot.rotationSpeed = new Vector3(0,0,ring.angularSpeed);

			ringContainer.AddComponent<ShadowPlaneHandle>();

			foreach(StoneData data in ring.stones)
			{
				GameObject go = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(data.path+data.name),data.position, Quaternion.Euler(0, 0, data.rotation));
				go.transform.parent = ringContainer.transform;
			}

			GameObject circlePosorHolder = new GameObject("BriefingRing"+count);
			// GameObject.Find("BriefingRings") must find an active object, or this line throws.
			circlePosorHolder.transform.parent = GameObject.Find("BriefingRings").transform;

			LineRenderer lineRenderer = circlePosorHolder.AddComponent<LineRenderer>();
			lineRenderer.material = Resources.Load<Material>("Materials/BriefingRingMaterial");

			// 100 segments of 3.6 degrees each; the extra vertex at index 100 repeats vertex 0 to
			// close the circle.
			int resolution = 100;
			float radians = 360f / resolution;
			lineRenderer.SetVertexCount(resolution+1);

			// Each ring is pulled in by 10.5 units times its index plus one: ring 0 with distance
			// 50 gets radius 39.5, and ring 1 with distance 70 gets 49.
			float radius = ring.distance - 10.5f*(count+1);
			for(int i = 0; i < resolution; i++)
			{
				// Points are built with z 0 around the origin.
				lineRenderer.SetPosition(i, new Vector3(Mathf.Cos(radians*i*Mathf.Deg2Rad)*radius,Mathf.Sin(radians*i*Mathf.Deg2Rad)*radius));
			}

			lineRenderer.SetPosition(resolution, new Vector3(Mathf.Cos(radians*0*Mathf.Deg2Rad)*radius,Mathf.Sin(radians*0*Mathf.Deg2Rad)*radius));

			count++;
		}
	}

}
