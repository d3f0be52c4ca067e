/*
 * Plans where a level's objects go by adding copies of GameObjectBlueprint entries to the node
 * lists of the blueprint's shapes. PlanObjects runs the steps in a fixed order. Bomb slots come
 * first, so later placements see them through CheckSpace and the plotnium step can start from
 * placedBombNodes. The faction set is drawn before enemies are chosen, and enemies are placed
 * before items, because the count of static enemies sets how many throwable rocks appear. Every
 * placement goes through the same steps: GetPossibleNodes lists candidate nodes by spawn location,
 * CheckSpace tests a window of nodes around an index that wraps around the shape's node loop, and
 * PlaceObject writes the copies into that window.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPlanning3 {

	/// <summary>
	/// Frequency passed to the simplex sampling in PlaceGroupObject; PlaceGroupObjectAll passes its
	/// own literal values instead.
	/// </summary>
	private const float noiseFrequency = 0.25f;

	/// <summary>
	/// Seven sets, one for each non-empty mix of the three flags; CalculateRatios picks one by
	/// index using the weights in LevelBlueprint.factionRatios.
	/// </summary>
	private static Factions[] factionSets = { Factions.NATIVE, Factions.REPTILIAN, Factions.GRAY, Factions.REPTILIAN | Factions.NATIVE, Factions.REPTILIAN | Factions.GRAY, Factions.GRAY | Factions.NATIVE, Factions.REPTILIAN | Factions.GRAY | Factions.NATIVE };

	/// <summary>
	/// Stays -1 until PlanEnemies sets it. PlanItems adds it to the throwable rock count, so
	/// PlanEnemies has to run first. Being static, it keeps its value from the previous level until
	/// PlanEnemies runs again.
	/// </summary>
	private static int createdStaticEnemies = -1;

	/// <summary>
	/// PlanBombSlot3 replaces this list and fills it with one node per bomb slot placed.
	/// PlanPlotnium copies it as the starting set of nodes it places away from.
	/// </summary>
	private static List<Node> placedBombNodes = new List<Node>();


	public static void PlanObjects(LevelBlueprint levelBlueprint) {
		PlanBombSlot3(levelBlueprint);
		CalculateRatios(levelBlueprint);
		PlanEscapeCapsule(levelBlueprint);
		PlanHazard(levelBlueprint);
		PlanEnemies(levelBlueprint);
		PlanSpaceEnemies(levelBlueprint);
		PlanItems(levelBlueprint);
	}

	private static void CalculateRatios(LevelBlueprint levelBlueprint) {
		// If the weighted pick gives an index outside factionSets, including the -1 WeightedRandom
		// returns when it picks nothing, the level allows all three factions.
		int fIndex = WeightedRandom(LevelBlueprint.factionRatios);

		if(fIndex >= 0 && fIndex < factionSets.Length) {
			levelBlueprint.allowedFactions = factionSets[fIndex];
		} else {
			levelBlueprint.allowedFactions = Factions.REPTILIAN | Factions.GRAY | Factions.NATIVE;
		}

	}


	private static void PlanBombSlot(LevelBlueprint levelBlueprint) {
		// With difficulty 0.5 this gives 1 + 2 = 3 slots, and lockCount is a rounded value between
		// 0 and 1.5, so 0, 1 or 2 of those slots are locked.
		int count = 1 + Mathf.RoundToInt(4 * levelBlueprint.difficulty);
		int lockCount = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 3f * levelBlueprint.difficulty));
		int keyCounter = 0;
		levelBlueprint.totalUnlocks = count - lockCount;
		levelBlueprint.totalLocks = lockCount;

		while(count > 0) {
			GameObjectBlueprint obstacle = GameObjectData.bombSlot;
			// Only the first three locked slots get the numbered locked variants. If keyCounter
			// goes past 3, the slot falls back to the plain bomb slot.
			if(lockCount > 0) {
				keyCounter++;
				switch(keyCounter) {
					case 1:
						obstacle = GameObjectData.bombSlotLocked1;
						break;
					case 2:
						obstacle = GameObjectData.bombSlotLocked2;
						break;
					case 3:
						obstacle = GameObjectData.bombSlotLocked3;
						break;
					default:
						obstacle = GameObjectData.bombSlot;
						break;
				}
			}
			// Rebuilt on each pass so shapes that already record a BOMBSLOT in importantObjects
			// are dropped. Important placements add their copies to that list, so each shape gets
			// at most one slot while any free shape is left.
			List<Shape> useShapes = new List<Shape>();
			useShapes.AddRange(levelBlueprint.caves);
			useShapes.AddRange(levelBlueprint.shapes);
			for(int i = useShapes.Count - 1; i >= 0; i--) {
				bool hasBomb = false;
				foreach(GameObjectBlueprint gob in useShapes[i].importantObjects) {
					if(gob.type == GameObjectTypes2.BOMBSLOT) {
						hasBomb = true;
					}
				}
				if(hasBomb) {
					useShapes.Remove(useShapes[i]);
				}
			}
			bool success = false;
			// Tries random remaining shapes, discarding each one it tries. When none are left it
			// makes one attempt across all shapes and stops, whatever the result.
			while(!success) {
				if(useShapes.Count > 0) {
					Shape useShape = useShapes[Random.Range(0, useShapes.Count)];

					if(useShape != null) {
						success = PlaceSingleObject(levelBlueprint, obstacle, useShape, true);
						useShapes.Remove(useShape);
					}
				} else {
					success = PlaceSingleObject(levelBlueprint, obstacle, levelBlueprint.shapes, true);
					break;
				}
			}

			// A key spawner is placed only for a locked slot that was placed. Its number matches
			// keyCounter, and it may go in any shape in levelBlueprint.shapes.
			if(lockCount > 0 && success) {
				GameObjectBlueprint keyspawn = null;
				switch(keyCounter) {
					case 1:
						keyspawn = GameObjectData.KeySpawner1;
						break;
					case 2:
						keyspawn = GameObjectData.KeySpawner2;
						break;
					case 3:
						keyspawn = GameObjectData.KeySpawner3;
						break;
					default:
						keyspawn = null;
						break;
				}
				if(keyspawn != null) {
					bool keyPlaceSuccess = PlaceSingleObject(levelBlueprint, keyspawn, levelBlueprint.shapes, false);

					// If the key cannot be placed, every node entry named after this lock number
					// is removed. Each removal adds one to count, so the loop places more slots.
					// Setting lockCount to 0 makes the decrement below go negative, so the slots
					// that follow are unlocked.
					if(!keyPlaceSuccess) {
						Debug.Log("KeySpawner placement failed");
						foreach(Shape shp in levelBlueprint.shapes) {
							foreach(Node node in shp.nodes) {
								for(int i = node.goBlueprints.Count - 1; i >= 0; i--) {
									if(node.goBlueprints[i].name == "BombSlotLocked" + keyCounter) {
										node.goBlueprints.Remove(node.goBlueprints[i]);
										Debug.Log("Lock removed");
										lockCount = 0;
										count++;
									}
								}
							}
						}
					}
				}
			}

			// Counting lockCount down each pass puts the locks on the first lockCount slots.
			lockCount--;
			count--;
		}
	}


	private static void PlanEscapeCapsule(LevelBlueprint levelBlueprint) {
		// At or below the capsule's minDifficulty, one placement is always tried. Above it, a
		// placement is tried only with the capsule's probability.
		if(levelBlueprint.difficulty <= GameObjectData.rocketCapsule.minDifficulty) {
			PlaceSingleObject(levelBlueprint, GameObjectData.rocketCapsule, levelBlueprint.shapes, false);
		} else {
			if(Random.value <= GameObjectData.rocketCapsule.probability) {
				PlaceSingleObject(levelBlueprint, GameObjectData.rocketCapsule, levelBlueprint.shapes, false);
			}
		}
	}

	/// <summary>
	/// Bomb slots are drawn from candidate nodes in both caves and surface shapes, ranked by
	/// ObjectPlacementOptimizer. Each node already placed is passed back to the optimizer when it
	/// asks for the next one. Counts, locks and key handling are the same as in PlanBombSlot.
	/// </summary>
	private static void PlanBombSlot3(LevelBlueprint levelBlueprint) {
		int count = 1 + Mathf.RoundToInt(4 * levelBlueprint.difficulty);
		int lockCount = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 3f * levelBlueprint.difficulty));
		int keyCounter = 0;
		levelBlueprint.totalUnlocks = count - lockCount;
		levelBlueprint.totalLocks = lockCount;

		List<Shape> useShapes = new List<Shape>();
		useShapes.AddRange(levelBlueprint.caves);
		useShapes.AddRange(levelBlueprint.shapes);

		List<Node> allPossibleNodes = GetPossibleNodes(GameObjectData.bombSlot, useShapes);
		List<Node> validNodes = new List<Node>();

		List<Node> usableNodes = new List<Node>();
		placedBombNodes = new List<Node>();

		foreach(Node n in allPossibleNodes) {
			// Filters the candidates by the plain bomb slot's own space rules before they are
			// scored.
			if(CheckSpace(n.ownerShape, n.indexInShape, GameObjectData.bombSlot)) {
				validNodes.Add(n);
			}
		}

		// The fallback to the unfiltered candidates happens only when they outnumber count.
		// Otherwise the short filtered list is kept.
		if(validNodes.Count < count) {
			Debug.LogError("Not Enough valid Nodes for Bomb placement!");
			if(allPossibleNodes.Count > count) {
				Debug.LogError("Using All Possible Nodes, ignoring 3 space requirement!");
				validNodes = allPossibleNodes;
			}
		}

		ObjectPlacementOptimizer placementOptimizer = new ObjectPlacementOptimizer();
		placementOptimizer.PopulateStaticScoresList(validNodes,false);
		while(count > 0) {
			GameObjectBlueprint obstacle = GameObjectData.bombSlot;
			if(lockCount > 0) {
				keyCounter++;
				switch(keyCounter) {
					case 1:
						obstacle = GameObjectData.bombSlotLocked1;
						break;
					case 2:
						obstacle = GameObjectData.bombSlotLocked2;
						break;
					case 3:
						obstacle = GameObjectData.bombSlotLocked3;
						break;
					default:
						obstacle = GameObjectData.bombSlot;
						break;
				}
			}

			
			Node useNode;
			bool success;
			// Checks the node again with the slot actually being placed, since a locked variant
			// has its own rules. Slots placed in earlier passes may also have taken the space
			// since the scores were built.
			do {
				useNode = placementOptimizer.NextBestNode(placedBombNodes, true);
				success = CheckSpace(useNode.ownerShape, useNode.indexInShape, obstacle);
			} while(!success);
			// isImportant is true, so every copy written also goes into the shape's
			// importantObjects.
			PlaceObject(obstacle, useNode.indexInShape, useNode.ownerShape, true);
			placedBombNodes.Add(useNode);

			// A node has always been found by this point, so unlike PlanBombSlot there is no
			// success test before the key spawner is placed.
			if(lockCount > 0) {
				GameObjectBlueprint keyspawn = null;
				switch(keyCounter) {
					case 1:
						keyspawn = GameObjectData.KeySpawner1;
						break;
					case 2:
						keyspawn = GameObjectData.KeySpawner2;
						break;
					case 3:
						keyspawn = GameObjectData.KeySpawner3;
						break;
					default:
						keyspawn = null;
						break;
				}
				if(keyspawn != null) {
					bool keyPlaceSuccess = PlaceSingleObject(levelBlueprint, keyspawn, levelBlueprint.shapes, false);

					if(!keyPlaceSuccess) {
						Debug.Log("KeySpawner placement failed");
						foreach(Shape shp in levelBlueprint.shapes) {
							foreach(Node node in shp.nodes) {
								for(int i = node.goBlueprints.Count - 1; i >= 0; i--) {
									if(node.goBlueprints[i].name == "BombSlotLocked" + keyCounter) {
										node.goBlueprints.Remove(node.goBlueprints[i]);
										Debug.Log("Lock removed");
										lockCount = 0;
										count++;
									}
								}
							}
						}
					}
				}
			}

			lockCount--;
			count--;
		}
	}

	/// <summary>
	/// A variant that picks each slot's shape with CalculateBestNextShapeForBomb. Each shape it
	/// tries moves into doneShapes, and later picks are measured against those shapes.
	/// </summary>
	private static void PlanBombSlot2(LevelBlueprint levelBlueprint) {
		int count = 1 + Mathf.RoundToInt(4 * levelBlueprint.difficulty);
		int lockCount = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 3f * levelBlueprint.difficulty));
		int keyCounter = 0;
		levelBlueprint.totalUnlocks = count - lockCount;
		levelBlueprint.totalLocks = lockCount;

		List<Shape> useShapes = new List<Shape>();
		List<Shape> doneShapes = new List<Shape>();
		useShapes.AddRange(levelBlueprint.caves);
		useShapes.AddRange(levelBlueprint.shapes);

		foreach(Shape s in useShapes) {
			Debug.Log("cent " + s.centroid);
		}

		while(count > 0) {
			GameObjectBlueprint obstacle = GameObjectData.bombSlot;
			if(lockCount > 0) {
				keyCounter++;
				switch(keyCounter) {
					case 1:
						obstacle = GameObjectData.bombSlotLocked1;
						break;
					case 2:
						obstacle = GameObjectData.bombSlotLocked2;
						break;
					case 3:
						obstacle = GameObjectData.bombSlotLocked3;
						break;
					default:
						obstacle = GameObjectData.bombSlot;
						break;
				}
			}
			bool success = false;
			while(!success) {
				if(useShapes.Count > 0) {
					// The first pick is random. After that it is the remaining shape whose
					// centroid is closest to some shape already tried.
					Shape useShape = CalculateBestNextShapeForBomb(useShapes, doneShapes);

					if(useShape != null) {
						success = PlaceSingleObject(levelBlueprint, obstacle, useShape, true);
						useShapes.Remove(useShape);
						doneShapes.Add(useShape);
					}
				} else {
					success = PlaceSingleObject(levelBlueprint, obstacle, levelBlueprint.shapes, true);
					break;
				}
			}

			if(lockCount > 0 && success) {
				GameObjectBlueprint keyspawn = null;
				switch(keyCounter) {
					case 1:
						keyspawn = GameObjectData.KeySpawner1;
						break;
					case 2:
						keyspawn = GameObjectData.KeySpawner2;
						break;
					case 3:
						keyspawn = GameObjectData.KeySpawner3;
						break;
					default:
						keyspawn = null;
						break;
				}
				if(keyspawn != null) {
					bool keyPlaceSuccess = PlaceSingleObject(levelBlueprint, keyspawn, levelBlueprint.shapes, false);

					if(!keyPlaceSuccess) {
						Debug.Log("KeySpawner placement failed");
						foreach(Shape shp in levelBlueprint.shapes) {
							foreach(Node node in shp.nodes) {
								for(int i = node.goBlueprints.Count - 1; i >= 0; i--) {
									if(node.goBlueprints[i].name == "BombSlotLocked" + keyCounter) {
										node.goBlueprints.Remove(node.goBlueprints[i]);
										Debug.Log("Lock removed");
										lockCount = 0;
										count++;
									}
								}
							}
						}

					}
				}
			}

			lockCount--;
			count--;
		}
	}

	/// <summary>
	/// For each candidate, finds the distance from its centroid to the nearest tried shape's
	/// centroid, ignoring zero distances. It returns the candidate with the smallest such distance.
	/// For example, with one tried shape at (0,0) and candidates at (3,4) and (6,8), the distances
	/// are 5 and 10, so index 0 is returned. If every distance is zero, index 0 is returned.
	/// Callers pass a non-empty workableShapes.
	/// </summary>
	private static Shape CalculateBestNextShapeForBomb(List<Shape> workableShapes, List<Shape> haveBombShapes) {
		if(haveBombShapes.Count == 0) {
			int ind = Random.Range(0, workableShapes.Count);
			Debug.Log("First Given " + ind + " with centroid " + workableShapes[ind].centroid);
			return workableShapes[ind];
		} else {
			float bestDist = float.MaxValue;
			int ind = 0;
			for(int w = 0; w < workableShapes.Count; w++) {
				float minDist = float.MaxValue;
				for(int h = 0; h < haveBombShapes.Count; h++) {
					float dist = Vector2.Distance(haveBombShapes[h].centroid, workableShapes[w].centroid);
					if(dist > 0 && dist < minDist) {
						minDist = dist;
					}
				}
				if(minDist < bestDist) {
					bestDist = minDist;
					ind = w;
				}
			}
			Debug.Log("Given shape Index " + ind + " with centroid " + workableShapes[ind].centroid);
			return workableShapes[ind];
		}
	}

	/// <summary>
	/// Sets the enemy count from the number of usable nodes and the difficulty, trims the pool of
	/// enemy types to a cost budget, and splits the count across the factions still present. It
	/// then places enemies one at a time and records how many were placed.
	/// </summary>
	private static void PlanEnemies(LevelBlueprint levelBlueprint) {
		int nodeCount = 0;

		foreach(Shape sh in levelBlueprint.shapes) {
			foreach(Node n in sh.nodes) {
				// A node counts if it is empty or if any of its entries is not an OBJECT_POSITION.
				// Nodes that hold only object positions are not counted.
				if(n.goBlueprints.Count == 0) {
					nodeCount++;
				} else {
					bool reserved = false;
					for(int i = 0; i < n.goBlueprints.Count; i++) {
						if(n.goBlueprints[i].spaceType != SpaceType.OBJECT_POSITION) {
							reserved = true;
						}
					}
					if(reserved) {
						nodeCount++;
					}
				}
			}
		}
		// Example: 200 counted nodes and a curve value of 0.5 give a ratio of 0.05, which the cast
		// truncates to 10 enemies.
		levelBlueprint.enemyFillRatio = 0.1f * levelBlueprint.enemyFactor.Evaluate(levelBlueprint.difficulty);
		int enemyCount = (int)(nodeCount * levelBlueprint.enemyFillRatio);


		List<GameObjectBlueprint> enemies = new List<GameObjectBlueprint>();
		int fCount = 0;
		// Each allowed faction adds the types whose minDifficulty is at or below the current
		// difficulty.
		if((levelBlueprint.allowedFactions & Factions.NATIVE) == Factions.NATIVE) {
			List<GameObjectBlueprint> natives = GetEnemies(Factions.NATIVE, levelBlueprint.difficulty);
			if(natives.Count > 0) {
				enemies.AddRange(natives);
				fCount++;
			}
		}
		if((levelBlueprint.allowedFactions & Factions.REPTILIAN) == Factions.REPTILIAN) {
			List<GameObjectBlueprint> repitles = GetEnemies(Factions.REPTILIAN, levelBlueprint.difficulty);
			if(repitles.Count > 0) {
				enemies.AddRange(repitles);
				fCount++;
			}
		}
		if((levelBlueprint.allowedFactions & Factions.GRAY) == Factions.GRAY) {
			List<GameObjectBlueprint> grays = GetEnemies(Factions.GRAY, levelBlueprint.difficulty);
			if(grays.Count > 0) {
				enemies.AddRange(grays);
				fCount++;
			}
		}

		// Difficulty 1 gives a budget of 5 cost units for the combined typeCost of the kept types.
		int maxEnemeyCapacity = 2+Mathf.RoundToInt(3 * levelBlueprint.difficulty);

		float currentEnemyCost = 0;
		foreach(GameObjectBlueprint e in enemies) {
			currentEnemyCost += e.typeCost;
		}
		// Removes random types until the summed typeCost fits the budget. This can remove every
		// type of a faction.
		while(currentEnemyCost > maxEnemeyCapacity) {
			int rem = UnityEngine.Random.Range(0,enemies.Count);
			currentEnemyCost -= enemies[rem].typeCost;
			enemies.RemoveAt(rem);
		}

		// Empty faction groups are removed, so index i here means the i-th faction that still has
		// types, not a fixed faction.
		List<List<GameObjectBlueprint>> enemiesPerFaction = SortEnemiesList(enemies);

		// With no types or no enemies to place, both counters are set to 0 so PlanItems and
		// LevelDataAccess still get a value.
		if(enemiesPerFaction.Count <= 0 || enemyCount <= 0) {
			createdStaticEnemies = 0;
			LevelDataAccess.CreatedEnemiesAmount = 0;
			return;
		}

		int[] enemyCountPerFaction = new int[enemiesPerFaction.Count];
		// t is a floor of 10% of the total. Each faction except the last gets t plus a random
		// share that leaves t for every faction after it, and the last takes whatever remains.
		// Example: 20 enemies and 3 factions give t = 2. The first gets 2 to 17; if it gets 10,
		// the second draws from 2 to 9 of the remaining 10, and the third takes the rest.
		int t = (int)(enemyCount * 0.1f);
		for(int i = 0; i < enemyCountPerFaction.Length; i++) {
			if(i < enemyCountPerFaction.Length - 1) {
				enemyCountPerFaction[i] = UnityEngine.Random.Range(0, enemyCount - (t * (enemyCountPerFaction.Length - 1 - i))) + t;
			} else {
				enemyCountPerFaction[i] = enemyCount;
			}
			enemyCount -= enemyCountPerFaction[i];
		}

		for(int i = 0; i < enemiesPerFaction.Count; i++) {
			// Placements that fail still use up their share, so fewer enemies than planned may
			// appear.
			AppropriateSetSingle(levelBlueprint, enemiesPerFaction[i], enemyCountPerFaction[i]);
		}


		// Recounts from the nodes instead of trusting the plan. Only OBJECT_POSITION entries are
		// counted. Static enemies count toward both totals; dynamic enemies count only toward
		// LevelDataAccess.CreatedEnemiesAmount.
		createdStaticEnemies = 0;
		int ctr = 0;
		foreach(Shape sh in levelBlueprint.shapes) {
			foreach(Node n in sh.nodes) {
				foreach(GameObjectBlueprint g in n.goBlueprints) {
					if(g.spaceType != SpaceType.OBJECT_POSITION) continue;
					if(g.type == GameObjectTypes2.STATIC_ENEMY) {
						createdStaticEnemies++;
						ctr++;
					} else {
						if(g.type == GameObjectTypes2.DYNAMIC_ENEMY) {
							ctr++;
						}
					}
				}
			}
		}
		LevelDataAccess.CreatedEnemiesAmount = ctr;
	}

	private static void PlanHazard(LevelBlueprint levelBlueprint) {
		// Types are trimmed at random until their summed typeCost is at most 3. An empty pool ends
		// the step.
		List<GameObjectBlueprint> hazards = GetHazards(levelBlueprint.difficulty);


		float currentCost = 0;
		foreach(GameObjectBlueprint e in hazards) {
			currentCost += e.typeCost;
		}
		while(currentCost > 3) {
			int rem = UnityEngine.Random.Range(0, hazards.Count);
			currentCost -= hazards[rem].typeCost;
			hazards.RemoveAt(rem);
		}
		if(hazards.Count == 0) {
			return;
		}

		List<GameObjectBlueprint> walkThroughGobs = new List<GameObjectBlueprint>();
		List<GameObjectBlueprint> wallGobs = new List<GameObjectBlueprint>();

		foreach(GameObjectBlueprint h in hazards) {
			// A hazard with a positive noiseBreak goes into the noise-driven group pass over all
			// nodes; the rest are placed one at a time.
			if(h.noiseBreak > 0) {
				walkThroughGobs.Add(h);
			} else {
				wallGobs.Add(h);
			}
		}

		// A noiseAdditive of 0.2 times the difficulty raises every node's noise value, so harder
		// levels pass the noiseBreak threshold on more nodes.
		int nodesWithStuff = PlaceGroupObjectAll(levelBlueprint, walkThroughGobs, levelBlueprint.shapes, false, 0.2f);


		// A float range truncated to int. For example, levelSize 1 and difficulty 0.5 give a range
		// of 0 to 4, so usually 0 to 3 hazards.
		int amount = (int)UnityEngine.Random.Range(0, ((levelBlueprint.levelSize + 1) * 4) * levelBlueprint.difficulty);
		float[] probs = new float[wallGobs.Count];
		for(int i = 0; i < probs.Length; i++) {
			probs[i] = wallGobs[i].probability;
		}
		for(int i = 0; i < amount; i++) {
			if(wallGobs.Count > 0) {
				// Each placement draws a hazard by its probability weight. Failed placements still
				// count toward amount.
				int chosenGobInd = WeightedRandom(probs);
				PlaceSingleObject(levelBlueprint, wallGobs[chosenGobInd], levelBlueprint.shapes, false);
			}
		}
	}


	private static void PlanSpaceEnemies(LevelBlueprint levelBlueprint) {
		// The pool depends only on difficulty; GetSpaceEnemies does not use the faction argument.
		List<GameObjectBlueprint> enemies = GetSpaceEnemies(Factions.NATIVE,levelBlueprint.difficulty);

		float currentEnemyCost = 0;
		foreach(GameObjectBlueprint e in enemies) {
			currentEnemyCost += e.typeCost;
		}
		// Kept to a summed typeCost of at most 3, trimmed at random as in PlanHazard.
		while(currentEnemyCost > 3) {
			int rem = UnityEngine.Random.Range(0, enemies.Count);
			currentEnemyCost -= enemies[rem].typeCost;
			enemies.RemoveAt(rem);
		}
		if(enemies.Count <= 0) {
			return;
		}

		float[] probs = new float[enemies.Count];
		for(int i = 0; i < enemies.Count; i++) {
			probs[i] = enemies[i].probability;
		}

		if(levelBlueprint.stoneRings!=null) {
			foreach(StoneRingData2 ring in levelBlueprint.stoneRings) {
				// Each ring's list is replaced, so calling this again discards earlier results.
				ring.enemies = new List<GameObjectBlueprint>();
				foreach(StoneData stone in ring.stones) {
					int ind = WeightedRandom(probs);
					GameObjectBlueprint newEnemy = new GameObjectBlueprint(enemies[ind]);
					// The stone's enemy is kept only with probability equal to its noiseBreak. A
					// stone can therefore get no enemy.
					if(Random.value <= newEnemy.noiseBreak) {
						// One sign is applied to both axes, so the enemy lands 3 to 5 units right
						// and above, or left and below, the stone.
						Vector2 rndRange = Mathf.Sign(Random.Range(-1f, 1f)) * new Vector2(Random.Range(3f, 5f), Random.Range(3f, 5f));

						Vector2 newPos = stone.position + rndRange;
						newEnemy.spacePosition = newPos ;
						ring.enemies.Add(newEnemy);
					}
				}
			}
		}
	}


	private static void PlanPlotnium(LevelBlueprint levelBlueprint) {
		int amnt = 0;
		if(levelBlueprint.difficulty >= GameObjectData.plotnium.minDifficulty) {
			// The multiply and divide by 20 cancel, leaving difficulty times 4. Difficulty 0.3
			// gives 1.2, which rounds up to 2; the result is clamped to 1 to 4.
			float plotniumFactor = ((levelBlueprint.difficulty * 20) / 20f) * 4;
			amnt = Mathf.Clamp(Mathf.CeilToInt(plotniumFactor), 1, 4);

			List<Shape> useShapes = new List<Shape>();
			useShapes.AddRange(levelBlueprint.shapes);

			List<Node> validNodes = GetPossibleNodes(GameObjectData.plotnium, useShapes);
			ObjectPlacementOptimizer placementOptimizer = new ObjectPlacementOptimizer();
			placementOptimizer.maxDistanceLimit = 13;
			placementOptimizer.maxCenterBonus = 20;
			placementOptimizer.centerBonusDistanceLimit = 20;
			placementOptimizer.pointsForCave = 0;
			placementOptimizer.PopulateStaticScoresList(validNodes,false);

			List<Node> bombNodes = new List<Node>();
			// Starts from a copy of the bomb nodes. Each plotnium node is then added to it, so the
			// optimizer's next choice takes both the bomb nodes and the plotnium nodes already
			// placed into account.
			bombNodes.AddRange(placedBombNodes);

			Node newNode = placementOptimizer.NextBestNode(bombNodes, true);
			// Stops when enough plotnium is placed or the optimizer returns null. A node that
			// fails CheckSpace is skipped without using up amnt.
			while(amnt > 0 && newNode != null) {
				if(CheckSpace(newNode.ownerShape, newNode.indexInShape, GameObjectData.plotnium)) {
					PlaceObject(GameObjectData.plotnium, newNode.indexInShape, newNode.ownerShape, false);
					amnt--;
					bombNodes.Add(newNode);
				}
				newNode = placementOptimizer.NextBestNode(bombNodes,true);
			}
		}
	}

	private static void PlanItems(LevelBlueprint levelBlueprint) {
		// Plotnium is placed before the other items, while the most nodes are still free.
		PlanPlotnium(levelBlueprint);

		int amnt = 0;
		if(levelBlueprint.difficulty >= GameObjectData.itemboxOxCharger.minDifficulty) {
			// One oxygen charger box per level size step plus one. Failed placements still count.
			amnt = 1 + levelBlueprint.levelSize;
			while(amnt > 0) {
				PlaceSingleObject(levelBlueprint, GameObjectData.itemboxOxCharger, levelBlueprint.shapes, false);
				amnt -= 1;
			}
		}

		if(levelBlueprint.difficulty >= GameObjectData.itemboxHealthPickup.minDifficulty) {
			// Difficulty 0.5 with levelSize 1 gives 2 + 1 = 3 health boxes.
			amnt = Mathf.RoundToInt(3 * levelBlueprint.difficulty) + levelBlueprint.levelSize;
			for(int i = 0; i < amnt; i++) {
				PlaceSingleObject(levelBlueprint, GameObjectData.itemboxHealthPickup, levelBlueprint.shapes, false);
			}
		}


		List<GameObjectBlueprint> items = GetItems(levelBlueprint.difficulty);
		float[] probs = new float[items.Count];
		for(int i = 0; i < items.Count; i++) {
			probs[i] = items[i].probability;
		}

		// The integer Range excludes its upper bound, giving 0 to 3 random item boxes chosen by
		// probability weight.
		amnt = UnityEngine.Random.Range(0, 4);
		while(amnt > 0) {
			int ind = WeightedRandom(probs);
			PlaceSingleObject(levelBlueprint, items[ind], levelBlueprint.shapes, false);
			amnt--;
		}

		if(levelBlueprint.difficulty >= GameObjectData.throwableRock.minDifficulty) {
			// One rock per static enemy plus four per level size step. Each rock takes one of
			// three variants, chosen by which third of 0 to 1 the random value falls in.
			amnt = createdStaticEnemies + 4 * (levelBlueprint.levelSize + 1);
			while(amnt > 0) {
				float type = UnityEngine.Random.value;
				if(type < 0.33f) {
					PlaceSingleObject(levelBlueprint, GameObjectData.throwableRock, levelBlueprint.shapes, false);
				}
				if(type >= 0.33f && type < 0.66f) {
					PlaceSingleObject(levelBlueprint, GameObjectData.throwableRock2, levelBlueprint.shapes, false);
				}
				if(type >= 0.66f) {
					PlaceSingleObject(levelBlueprint, GameObjectData.throwableRock3, levelBlueprint.shapes, false);
				}
				amnt--;
			}
		}

	}


	/// <summary>
	/// Makes amount weighted picks from gobs and tries one single placement for each. Failed
	/// placements are not retried, so fewer than amount may be placed.
	/// </summary>
	private static void AppropriateSetSingle(LevelBlueprint levelBlueprint, List<GameObjectBlueprint> gobs, int amount) {
		float[] gobProb = new float[gobs.Count];
		for(int i = 0; i < gobs.Count; i++) {
			gobProb[i] = gobs[i].probability;
		}


		while(amount > 0) {
			int gobChoseIndex = WeightedRandom(gobProb);

			PlaceSingleObject(levelBlueprint, gobs[gobChoseIndex], levelBlueprint.shapes, false);
			amount--;
		}
	}

	/// <summary>
	/// Tallies the weighted picks per blueprint first. It then calls PlaceGroupObject once per
	/// blueprint with its tally, including tallies of zero.
	/// </summary>
	private static void AppropriateSetGroup(LevelBlueprint levelBlueprint, List<GameObjectBlueprint> gobs, int amount) {
		float[] gobProb = new float[gobs.Count];
		for(int i = 0; i < gobs.Count; i++) {
			gobProb[i] = gobs[i].probability;
		}


		int[] amounts = new int[gobs.Count];
		for(int i = 0; i < amount; i++) {
			int gobChoseIndex = WeightedRandom(gobProb);
			amounts[gobChoseIndex]++;

		}

		for(int i = 0; i < gobs.Count; i++) {
			PlaceGroupObject(levelBlueprint, gobs[i], amounts[i], levelBlueprint.shapes, false);
		}
	}



	/// <summary>
	/// Tries 100 crystal spike placements in caves only and logs how many succeeded.
	/// </summary>
	private static void PlanTesting(LevelBlueprint levelBlueprint) {
		List<Shape> sh = new List<Shape>();
		sh.AddRange(levelBlueprint.caves);

		int nodes = 0;
		foreach(Shape s in sh) {
			nodes += s.nodes.Count;
		}
		Debug.Log("Nodes alltogether " + nodes);
		int amount = 100;
		Debug.Log("Objects to do " + amount);
		GameObjectBlueprint thorns = GameObjectData.crystalSpike;

		int success = 0;
		int failed = 0;
		while(amount > 0) {
			bool suc = PlaceSingleObject(levelBlueprint, thorns, sh, false);
			if(suc) {
				success++;
			} else {
				failed++;
			}
			amount--;
		}
		Debug.Log("Objects done " + success);
	}




	/// <summary>
	/// Wraps the shape in a list for the list overload. For a cave that receives an important
	/// object, it adds one more copy to importantObjects on top of the copies PlaceObject adds.
	/// </summary>
	private static bool PlaceSingleObject(LevelBlueprint levelBlueprint, GameObjectBlueprint goBlueprint, Shape shape, bool isImportant) {
		List<Shape> list = new List<Shape>();
		list.Add(shape);

		bool success = PlaceSingleObject(levelBlueprint, goBlueprint, list, isImportant);

		if(shape.isCave && success && isImportant) {
			shape.importantObjects.Add(new GameObjectBlueprint(goBlueprint));
		}

		return success;
	}


	/// <summary>
	/// Draws random candidates without replacement until one passes CheckSpace. Returns false once
	/// every candidate has been tried and rejected.
	/// </summary>
	private static bool PlaceSingleObject(LevelBlueprint levelBlueprint, GameObjectBlueprint goBlueprint, List<Shape> shapes, bool isImportant) {
		List<Node> possibleNodes = GetPossibleNodes(goBlueprint, shapes);

		bool success = false;

		while(!success && possibleNodes.Count > 0) {
			Node n = possibleNodes[Random.Range(0, possibleNodes.Count)];
			if(CheckSpace(n.ownerShape, n.indexInShape, goBlueprint)) {
				PlaceObject(goBlueprint, n.indexInShape, n.ownerShape, isImportant);
				success = true;
			}
			possibleNodes.Remove(n);
		}
		return success;
	}



	/// <summary>
	/// Group version of the single-shape wrapper. Here the extra importantObjects copy for a cave
	/// does not depend on isImportant.
	/// </summary>
	private static bool PlaceGroupObject(LevelBlueprint levelBlueprint, GameObjectBlueprint goBlueprint, int amount, Shape shape, bool isImportant) {
		List<Shape> list = new List<Shape>();
		list.Add(shape);

		bool success = PlaceGroupObject(levelBlueprint, goBlueprint, amount, list, isImportant);

		if(shape.isCave && success) {
			shape.importantObjects.Add(new GameObjectBlueprint(goBlueprint));
		}

		return success;
	}
	/// <summary>
	/// Walks around a shape's node loop one index at a time from a random candidate. It places the
	/// object wherever the noise value beats noiseBreak and CheckSpace passes. After a full loop it
	/// drops the shape and starts again at a random candidate from the shapes left. Returns true
	/// only if all of amount was placed.
	/// </summary>
	private static bool PlaceGroupObject(LevelBlueprint levelBlueprint, GameObjectBlueprint goBlueprint, int amount, List<Shape> shapes, bool isImportant) {
		List<Shape> useShapes = new List<Shape>();
		useShapes.AddRange(shapes);

		List<Node> possibleNodes = GetPossibleNodes(goBlueprint, useShapes);
		Node firstN = possibleNodes[Random.Range(0, possibleNodes.Count)];

		Shape firstShape = firstN.ownerShape;
		int firstInd = firstN.indexInShape;

		float xOffset = Random.Range(-10000f, 10000f);
		int i = 0;
		while(amount > 0 && useShapes.Count > 0) {
			// i advances after a placement or a below-threshold sample, but not when space is
			// missing. The same noise value is then tested on the next node.
			float noise = NoiseHelper.Sample2DSimplex(xOffset, i * 0.2f, 1, noiseFrequency, 1, 1);
			if(noise > goBlueprint.noiseBreak) {
				if(CheckSpace(firstN.ownerShape, firstN.indexInShape, goBlueprint)) {
					PlaceObject(goBlueprint, firstN.indexInShape, firstN.ownerShape, isImportant);
					amount--;
					i++;
				}
			} else {
				i++;
			}
			// Steps to the next node with wraparound. In a 10-node shape, index 9 moves to 0.
			int newInd = firstN.indexInShape + 1;
			if(newInd > firstN.ownerShape.nodes.Count - 1) {
				newInd -= firstN.ownerShape.nodes.Count;
			}
			firstN = firstN.ownerShape.nodes[newInd];
			// Back at the starting index, so every node of this shape has been visited.
			if(newInd == firstInd) {
				useShapes.Remove(firstShape);
				if(useShapes.Count > 0) {
					possibleNodes = GetPossibleNodes(goBlueprint, useShapes);
					firstN = possibleNodes[Random.Range(0, possibleNodes.Count)];
					firstShape = firstN.ownerShape;
					firstInd = firstN.indexInShape;
				}
			}
		}

		if(amount > 0) {
			return false;
		} else {
			return true;
		}
	}



	/// <summary>
	/// Makes one pass over every node of the given shapes in order. Each node samples noise, draws
	/// a blueprint by weight, and gets that blueprint if noise plus noiseAdditive times difficulty
	/// beats its noiseBreak and CheckSpace passes. Returns the number of objects placed.
	/// </summary>
	private static int PlaceGroupObjectAll(LevelBlueprint levelBlueprint ,List<GameObjectBlueprint> goBlueprints, List<Shape> shapes, bool isImportant,float noiseAdditive) {
		List<Node> allNodes = new List<Node>();
		for(int i = 0; i < shapes.Count; i++) {
			allNodes.AddRange(shapes[i].nodes);
		}

		float xOffset = Random.Range(-10000f, 10000f);

		float[] probs = new float[goBlueprints.Count];
		for(int i = 0; i < probs.Length; i++) {
			probs[i] = goBlueprints[i].probability;
		}
		int nodesWithStuff = 0;
		for(int i = 0; i < allNodes.Count; i++) {
			float noise = NoiseHelper.Sample2DSimplex(xOffset, i*0.15f, 10, 0.7f, 1.2f, 3);

			int newGobInd = WeightedRandom(probs);

			if(noise + noiseAdditive * levelBlueprint.difficulty > goBlueprints[newGobInd].noiseBreak) {
				if(CheckSpace(allNodes[i].ownerShape, allNodes[i].indexInShape, goBlueprints[newGobInd])) {
					PlaceObject(goBlueprints[newGobInd], allNodes[i].indexInShape, allNodes[i].ownerShape, isImportant);
					nodesWithStuff++;
				}
			}
		}
		return nodesWithStuff;
	}



	/// <summary>
	/// returns true if there is room for the object
	/// </summary>
	/// <param name="shape"></param>
	/// <param name="index"></param>
	/// <param name="gob"></param>
	/// <returns></returns>
	private static bool CheckSpace(Shape shape, int index, GameObjectBlueprint gob) {
		// The window starts reservedSpace nodes before index and covers 2 * reservedSpace + 1
		// nodes, wrapping around the loop. With 10 nodes, index 1 and reservedSpace 2, it checks
		// nodes 9, 0, 1, 2 and 3.
		int checkIndex = index - gob.reservedSpace;
		if(checkIndex < 0) {
			checkIndex += shape.nodes.Count;
		}

		int count = gob.reservedSpace * 2 + 1;

		int minConstant = gob.reservedSpace + 1;
		bool checkOthersConstant = gob.numberOfConstantNodesNeeded > 0;
		while(count > 0) {
			if(checkIndex != index) {
				//reserved space
				if(checkOthersConstant) {
					// count runs from 2r + 1 down to 1 and reaches r + 1 at the centre, so this is
					// the node's distance from the centre. With r = 2, the distances are 2, 1, 0,
					// 1, 2. Nodes within numberOfConstantNodesNeeded of the centre must have the
					// centre's node type.
					int actDist = Mathf.Abs(count - minConstant);
					if(actDist <= gob.numberOfConstantNodesNeeded) {
						if(shape.nodes[checkIndex].type != shape.nodes[index].type) {
							return false;
						}
					}
				}
				//allowedLocation
				if((shape.nodes[checkIndex].type & gob.allowedReservedLocations) == 0) {
					return false;
				}
				//gobs valid
				foreach(GameObjectBlueprint gOb in shape.nodes[checkIndex].goBlueprints) {
					// A reserved node may overlap another object's reserved space but not another
					// object's position.
					if(gOb.spaceType == SpaceType.OBJECT_POSITION) {
						return false;
					}
				}
			} else {
				//object position
				foreach(GameObjectBlueprint gOb in shape.nodes[checkIndex].goBlueprints) {
					if(gOb.spaceType == SpaceType.RESERVED_SPACE) {
						return false;
					}
				}

				//allowedLocation
				if((shape.nodes[checkIndex].type & gob.allowedSpawnLocations) == 0) {
					return false;
				}
				//caves
				if(shape.nodes[checkIndex].isCave) {
					//allowedInCave
					if(!gob.alloweSpawnInCave) {
						return false;
					}
					//caveSize
					if(shape.nodes[checkIndex].caveSize < gob.minCaveSize) {
						return false;
					}
				}
				//gobs
				foreach(GameObjectBlueprint gOb in shape.nodes[checkIndex].goBlueprints) {
					// The centre cannot share a node with these types in any space type. Other
					// types, such as dynamic enemies, may share a centre.
					if(gOb.type == GameObjectTypes2.BOMBSLOT || gOb.type == GameObjectTypes2.HAZARD || gOb.type == GameObjectTypes2.STATIC_ENEMY || gOb.type == GameObjectTypes2.KEYSPAWNER || gOb.type == GameObjectTypes2.ITEM) {
						return false;
					}
				}
			}

			count--;
			checkIndex++;
			if(checkIndex >= shape.nodes.Count) {
				checkIndex -= shape.nodes.Count;
			}
		}
		return true;
	}

	/// <summary>
	/// places the object at the position under the assumption that there is room
	/// </summary>
	/// <param name="gob"></param>
	/// <param name="index"></param>
	/// <param name="shape"></param>
	private static void PlaceObject(GameObjectBlueprint gob, int index, Shape shape, bool isImportant) {
		// Uses the same wrapped window as CheckSpace. Each node gets its own copy: the centre is
		// marked OBJECT_POSITION and the others RESERVED_SPACE.
		int startIndex = index - gob.reservedSpace;

		if(startIndex < 0) {
			startIndex += shape.nodes.Count;
		}

		int count = gob.reservedSpace * 2 + 1;

		while(count > 0) {
			GameObjectBlueprint gobT = new GameObjectBlueprint(gob);
			//object position
			if(startIndex == index) {
				gobT.spaceType = SpaceType.OBJECT_POSITION;
			} else {
				//reserved space
				gobT.spaceType = SpaceType.RESERVED_SPACE;
			}

			shape.nodes[startIndex].goBlueprints.Add(gobT);
			// All 2r + 1 copies go into importantObjects, not just the centre copy.
			if(isImportant) {
				shape.importantObjects.Add(gobT);
			}
			count--;
			startIndex++;
			if(startIndex >= shape.nodes.Count) {
				startIndex -= shape.nodes.Count;
			}

		}
	}

	/// <summary>
	/// Joins the shape's prebuilt per-type node lists for each flag set in allowedSpawnLocations,
	/// shape by shape and in a fixed type order.
	/// </summary>
	private static List<Node> GetPossibleNodes(GameObjectBlueprint gob, List<Shape> shapes) {
		List<Node> validNodes = new List<Node>();
		foreach(Shape s in shapes) {
			if((gob.allowedSpawnLocations & NodeTypes.FLOOR) == NodeTypes.FLOOR) {
				validNodes.AddRange(s.allFloors);
			}
			if((gob.allowedSpawnLocations & NodeTypes.SLOPE) == NodeTypes.SLOPE) {
				validNodes.AddRange(s.allSlopes);
			}
			if((gob.allowedSpawnLocations & NodeTypes.WALL) == NodeTypes.WALL) {
				validNodes.AddRange(s.allWalls);
			}
			if((gob.allowedSpawnLocations & NodeTypes.CEILING) == NodeTypes.CEILING) {
				validNodes.AddRange(s.allCeilings);
			}
			if((gob.allowedSpawnLocations & NodeTypes.CORNER) == NodeTypes.CORNER) {
				validNodes.AddRange(s.allCorners);
			}
		}
		return validNodes;
	}

	/// <summary>
	/// Picks an index with chance proportional to its weight. For weights [1, 3], a roll of 2.5
	/// gives 2.5 - 1 = 1.5, which is below 3, so index 1 is returned. Returns -1 when no index is
	/// chosen, such as for an empty array or all-zero weights.
	/// </summary>
	public static int WeightedRandom(float[] probabilities) {
		float totalWeight = 0;

		for(int i = 0; i < probabilities.Length; i++) {
			totalWeight += probabilities[i];
		}

		float val = Random.Range(0f, totalWeight);

		for(int i = 0; i < probabilities.Length; i++) {
			if(val < probabilities[i]) {
				return i;
			} else {
				val -= probabilities[i];
			}
		}
		return -1;
	}



	private static List<GameObjectBlueprint> GetEnemies(Factions faction, float dif) {

		List<GameObjectBlueprint> enemies = new List<GameObjectBlueprint>();
		// Only exact single-faction values match a case; a combined flag value returns an empty
		// list.
		switch(faction) {
			case Factions.NATIVE:
				if(dif >= GameObjectData.climber.minDifficulty) {
					enemies.Add(GameObjectData.climber);
				}
				if(dif >= GameObjectData.parasitePlant.minDifficulty) {
					enemies.Add(GameObjectData.parasitePlant);
				}
				break;
			case Factions.REPTILIAN:
				if(dif >= GameObjectData.greyAlienCop.minDifficulty) {
					enemies.Add(GameObjectData.greyAlienCop);
				}
				if(dif >= GameObjectData.reptilianMib.minDifficulty) {
					enemies.Add(GameObjectData.reptilianMib);
				}
				if(dif >= GameObjectData.reptilianShield.minDifficulty) {
					enemies.Add(GameObjectData.reptilianShield);
				}
				if(dif >= GameObjectData.rocketReptilian.minDifficulty) {
					enemies.Add(GameObjectData.rocketReptilian);
				}
				break;

			case Factions.GRAY:
				if(dif >= GameObjectData.flyingSaucer.minDifficulty) {
					enemies.Add(GameObjectData.flyingSaucer);
				}
				if(dif >= GameObjectData.ringCannon.minDifficulty) {
					enemies.Add(GameObjectData.ringCannon);
				}
				if(dif >= GameObjectData.sparkCannon.minDifficulty) {
					enemies.Add(GameObjectData.sparkCannon);
				}
				break;
		}
		return enemies;
	}

	private static List<GameObjectBlueprint> GetHazards(float dif) {
		// Lists each hazard whose minDifficulty is at or below dif, in a fixed order.
		List<GameObjectBlueprint> hazards = new List<GameObjectBlueprint>();
		if(dif >= GameObjectData.crystalSpike.minDifficulty) {
			hazards.Add(GameObjectData.crystalSpike);
		}
		if(dif >= GameObjectData.gasEruption.minDifficulty) {
			hazards.Add(GameObjectData.gasEruption);
		}
		if(dif >= GameObjectData.rocketEngine.minDifficulty) {
			hazards.Add(GameObjectData.rocketEngine);
		}
		if(dif >= GameObjectData.electroFlail.minDifficulty) {
			hazards.Add(GameObjectData.electroFlail);
		}
		if(dif >= GameObjectData.gravityWell.minDifficulty) {
			hazards.Add(GameObjectData.gravityWell);
		}
		return hazards;
	}

	private static List<GameObjectBlueprint> GetItems(float dif) {
		// Lists each item box whose minDifficulty is at or below dif. The order sets which weight
		// index maps to which item in PlanItems.
		List<GameObjectBlueprint> items = new List<GameObjectBlueprint>();
		if(dif >= GameObjectData.itemboxExpBarrel.minDifficulty) {
			items.Add(GameObjectData.itemboxExpBarrel);
		}
		if(dif >= GameObjectData.itemboxHammer.minDifficulty) {
			items.Add(GameObjectData.itemboxHammer);
		}
		if(dif >= GameObjectData.itemboxPowerup.minDifficulty) {
			items.Add(GameObjectData.itemboxPowerup);
		}
		if(dif >= GameObjectData.itemboxShield.minDifficulty) {
			items.Add(GameObjectData.itemboxShield);
		}
		if(dif >= GameObjectData.itemboxTime.minDifficulty) {
			items.Add(GameObjectData.itemboxTime);
		}
		if(dif >= GameObjectData.itembox8Ball.minDifficulty) {
			items.Add(GameObjectData.itembox8Ball);
		}
		if(dif >= GameObjectData.itemboxCog.minDifficulty) {
			items.Add(GameObjectData.itemboxCog);
		}
		if(dif >= GameObjectData.itemboxDumbell.minDifficulty) {
			items.Add(GameObjectData.itemboxDumbell);
		}
		if(dif >= GameObjectData.itemboxHamburger.minDifficulty) {
			items.Add(GameObjectData.itemboxHamburger);
		}
		if(dif >= GameObjectData.itemboxRugbyBall.minDifficulty) {
			items.Add(GameObjectData.itemboxRugbyBall);
		}
		return items;
	}

	private static List<GameObjectBlueprint> GetSpaceEnemies(Factions faction, float dif) {
		List<GameObjectBlueprint> enemies = new List<GameObjectBlueprint>();
		// Every case is empty, so the result depends only on dif.
		switch(faction) {

			case Factions.REPTILIAN:
			
				break;
			case Factions.GRAY:
				
				break;
			case Factions.REPTILIAN | Factions.GRAY:
				
				break;
			case Factions.NATIVE:
				
				break;
		}

		if(dif >= GameObjectData.calamari.minDifficulty) {
			enemies.Add(GameObjectData.calamari);
		}
		if(dif >= GameObjectData.empMine.minDifficulty) {
			enemies.Add(GameObjectData.empMine);
		}
		if(dif >= GameObjectData.homingMine.minDifficulty) {
			enemies.Add(GameObjectData.homingMine);
		}

		return enemies;
	}

	/// <summary>
	/// Groups types by exact faction in the order native, reptilian, gray. Types with any other
	/// faction value are dropped, and empty groups are removed from the end backwards so the
	/// indices stay valid.
	/// </summary>
	private static List<List<GameObjectBlueprint>> SortEnemiesList(List<GameObjectBlueprint> enemies) {
		List<List<GameObjectBlueprint>> sortedEnemies = new List<List<GameObjectBlueprint>>(3);
		sortedEnemies.Add(new List<GameObjectBlueprint>());
		sortedEnemies.Add(new List<GameObjectBlueprint>());
		sortedEnemies.Add(new List<GameObjectBlueprint>());

		for(int i = 0; i < enemies.Count; i++) {
			if(enemies[i].faction == Factions.NATIVE) {
				sortedEnemies[0].Add(enemies[i]);
			}
			if(enemies[i].faction == Factions.REPTILIAN) {
				sortedEnemies[1].Add(enemies[i]);
			}
			if(enemies[i].faction == Factions.GRAY) {
				sortedEnemies[2].Add(enemies[i]);
			}
		}

		for(int i = sortedEnemies.Count - 1; i >= 0; i--) {
			if(sortedEnemies[i].Count == 0) {
				sortedEnemies.RemoveAt(i);
			}
		}
		return sortedEnemies;
	}



}
