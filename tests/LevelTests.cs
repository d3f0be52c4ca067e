/*
 * Checks level planning and building. Plan seeds Random and plans a LevelBlueprint with fixed
 * linear curves. Outline turns a blueprint into a string of its size, diameter, ring count and
 * each node's position and object names, so comparing outlines compares plans. The tests compare
 * seeds, read the planner's counts from the data-access classes, call ObjectPlanning3's private
 * bomb-shape choice by reflection and build a full level in a hand-made scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LevelTests : World
{
	// What LevelBehaviour2.CreateLevel does before planning: seed Random, fill the blueprint with its inspector curves.
	static LevelBlueprint Plan(int seed, int level) {
		// Seeding first makes the plan depend on the seed alone, not on earlier Random calls.
		Random.seed = seed;
		LevelBlueprint blueprint = new LevelBlueprint { seed = seed, levelNumber = level,
			wormLength = AnimationCurve.Linear(0, 0.3f, 1, 1), hillFactor = AnimationCurve.Linear(0, 0, 1, 1),
			hillSizeFactor = AnimationCurve.Linear(0, 0, 1, 1), enemyFactor = AnimationCurve.Linear(0, 0, 1, 1) };
		LevelPlanning2.PlanLevel(blueprint);
		return blueprint;
	}

	static string Outline(LevelBlueprint b) {
		// F3 rounds positions to three decimals, so differences below that do not show in the
		// outline.
		return b.levelSize + "|" + b.asteroidDiameter + "|" + b.stoneRings.Count + "|" + string.Join(";", b.shapes.SelectMany(s => s.nodes)
			.Select(n => n.position.x.ToString("F3") + "," + n.position.y.ToString("F3") + ":" + string.Join(",", n.goBlueprints.Select(g => g.name))));
	}

	[Fact]
	public void TheSameSeedPlansTheSameAsteroid() {
		LevelBlueprint first = Plan(1234, 5);
		// Random is reseeded and drawn from between the two plans, which must still match.
		Random.seed = 77;
		Random.Range(0, 100);
		LevelBlueprint again = Plan(1234, 5);
		LevelBlueprint other = Plan(999, 5);

		Assert.Equal(Outline(first), Outline(again));
		Assert.NotEqual(Outline(first), Outline(other));
		// The planner is expected to write the same difficulty, 0.25 for level 5, into the
		// blueprint and into CampaignDataAccess.
		Assert.Equal(0.25f, first.difficulty);
		Assert.Equal(0.25f, CampaignDataAccess.Difficulty);
		Assert.True(first.spawnInTrac);
		Assert.Contains(first.shapes.SelectMany(s => s.nodes).SelectMany(n => n.goBlueprints), g => g.type == GameObjectTypes2.BOMBSLOT && g.spaceType == SpaceType.OBJECT_POSITION);
	}

	[Fact]
	public void PlanningCountsOnlySpawnedEnemiesAndPutsBombsNearThePlacedOnes() {
		LevelBlueprint plan = Plan(13579, 11);
		// Only enemies of either type at OBJECT_POSITION count as spawned, and
		// CreatedEnemiesAmount must equal that count.
		int spawned = plan.shapes.SelectMany(s => s.nodes).SelectMany(n => n.goBlueprints).Count(g => g.spaceType == SpaceType.OBJECT_POSITION
			&& (g.type == GameObjectTypes2.STATIC_ENEMY || g.type == GameObjectTypes2.DYNAMIC_ENEMY));
		Assert.True(spawned > 0);
		Assert.Equal(spawned, LevelDataAccess.CreatedEnemiesAmount);

		// The candidates sit at x 9, 1 and 5; the one at 1, listed second and nearest the placed
		// shape, is the expected pick.
		Shape placed = new Shape(), far = new Shape { centroid = new Vector2(9, 0) }, near = new Shape { centroid = new Vector2(1, 0) }, middle = new Shape { centroid = new Vector2(5, 0) };
		// A renamed private method makes GetMethod return null, and Invoke then throws
		// NullReferenceException.
		MethodInfo next = typeof(ObjectPlanning3).GetMethod("CalculateBestNextShapeForBomb", BindingFlags.NonPublic | BindingFlags.Static);
		Assert.Same(near, next.Invoke(null, new object[] { new List<Shape> { far, near, middle }, new List<Shape> { placed } }));
	}

	[Fact]
	public void AnAsteroidWithoutEnemiesAfterOneWithEnemiesCountsNoEnemiesAndGetsOnlyTheBaseRocks() {
		// A high level planned first leaves an enemy count behind; the level 0 plan must reset it
		// to 0 and place exactly four throwables.
		Plan(1234, 19);
		LevelBlueprint calm = Plan(1234, 0);
		Assert.Equal(0, LevelDataAccess.CreatedEnemiesAmount);
		Assert.Equal(4, calm.shapes.SelectMany(s => s.nodes).SelectMany(n => n.goBlueprints).Count(g => g.type == GameObjectTypes2.THROWABLE && g.spaceType == SpaceType.OBJECT_POSITION));
	}

	[Fact]
	public void CreateLevelBuildsThePlannedAsteroidAndSetsTheClock() {
		foreach(string name in new[] { "BombSlots", "DynamicEnemies", "StaticEnemies", "Hazards", "LevelPiece", "Items", "Throwables", "BriefingRings", "SpaceEffects" }) {
			new GameObject(name);
		}
		new GameObject("Tracs").transform.parent = new GameObject("BriefingHide").transform;
		new GameObject("tk2dCamera", typeof(Camera), typeof(tk2dCamera));
		BackgroundGlow glow = new GameObject("BackgroundGlow", typeof(LineRenderer), typeof(BackgroundGlow)).GetComponent<BackgroundGlow>();
		glow.lineRenderer = glow.GetComponent<LineRenderer>();
		CountTimeTimerBehaviour clock = new GameObject("Clock", typeof(tk2dTextMesh), typeof(AudioSource), typeof(TextBlinker), typeof(CountTimeTimerBehaviour)).GetComponent<CountTimeTimerBehaviour>();
		clock.scheduler = new Schedule[0];
		GameObject level = new GameObject("Level");
		AsteroidBehaviour asteroid = new GameObject("Asteroid", typeof(AsteroidBehaviour)).GetComponent<AsteroidBehaviour>();
		asteroid.collection = new GameObject("Collection", typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
		asteroid.transform.parent = level.transform;
		new GameObject("BriefingHideSpace").transform.parent = level.transform;
		LevelBehaviour2 behaviour = level.AddComponent<LevelBehaviour2>();
		// These are the same curves as in Plan, so the built blueprint's outline can be compared
		// with Plan(1234, 5).
		behaviour.wormLenght = AnimationCurve.Linear(0, 0.3f, 1, 1);
		behaviour.hillFactor = AnimationCurve.Linear(0, 0, 1, 1);
		behaviour.hillSizeFactor = AnimationCurve.Linear(0, 0, 1, 1);
		behaviour.enemyFactor = AnimationCurve.Linear(0, 0, 1, 1);

		behaviour.CreateLevel(new PlayerData { levelNumber = 5, levelSeed = 1234 });

		Assert.Equal(Outline(Plan(1234, 5)), Outline(behaviour.levelBlueprint));
		int slots = behaviour.levelBlueprint.shapes.SelectMany(s => s.nodes).SelectMany(n => n.goBlueprints).Count(g => g.type == GameObjectTypes2.BOMBSLOT && g.spaceType == SpaceType.OBJECT_POSITION);
		Assert.True(slots > 0);
		// Each planned bomb slot is expected as a child of BombSlots and counted in
		// TotalBombslots.
		Assert.Equal(slots, GameObject.Find("BombSlots").transform.childCount);
		Assert.Equal(slots, LevelDataAccess.TotalBombslots);
		int seconds = (int)LevelDataAccess.LevelTimeSeconds;
		// The clock reads minutes:seconds:00 of the level time, with the int cast dropping any
		// fraction. For example, 125 seconds gives 125 / 60 = 2 and 125 % 60 = 5, so 02:05:00.
		Assert.Equal((seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00") + ":00", clock.GetComponent<tk2dTextMesh>().text);
		Assert.Equal(5f, asteroid.GetComponent<GravityPoint>().gravity);
		Assert.NotNull(GameObject.Find("Astronaut"));
		Assert.Equal(1, GameObject.Find("BriefingHide/Tracs").transform.childCount);
	}
}
