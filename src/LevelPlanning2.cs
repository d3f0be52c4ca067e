/*
 * Builds a full level description into a LevelBlueprint: a difficulty from the level number, an
 * asteroid size and terrain parameters, terrain matrices turned into smoothed border polylines, up
 * to four orbiting stone rings, placed objects and a player spawn point. PlanLevel runs these
 * stages in a fixed order on the one blueprint, and each stage reads fields that earlier stages
 * wrote. PlanLevelTest runs only the later stages, on a blueprint whose difficulty and size are
 * already set. Ring stones come from candidate lists built by the GetStones methods, which filter
 * shared GameObjectData entries by their minimum difficulty; three of them also write selection
 * weights onto those shared entries.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LevelPlanning2
{
    enum RampModes { LINEAR, SMOOTH }

    /// <summary>
    /// Lower and upper ends for hillFactor and, below, for hillSizeFactor; CalcMatrixCreationData
    /// places a curve value between each pair.
    /// </summary>
    private const float hillFactorMin = 0.75f;
    private const float hillFactorMax = 1f;

    private const float hillSizeFactorMin = 0.35f;
    private const float hillSizeFactorMax = 1f;

    private const float angularSpeedMin = 0f;
    private const float angularSpeedMax = 0f;

    /// <summary>
    /// Divisor of levelNumber in SolveDifficulty; from this level on, difficulty stays at 1.
    /// </summary>
    public const int maxWorldLevels = 20;

    private const RampModes rampMode = RampModes.LINEAR;

    /// <summary>
    /// Radial layout: the first ring sits this far above the hill allowance, each later ring is one
    /// distanceBetweenStoneRings further out, and the spawn point is two distanceStoneRingTRAC
    /// beyond the outermost ring.
    /// </summary>
    private const float distanceGroundToStoneRing = 18f;
    private const float distanceBetweenStoneRings = 18f;
    private const float distanceStoneRingTRAC = 18f;

    private const int maxCaveAmount = 6;
    private const float maxCaveTurnAngle = 35f;
    /// <summary>
    /// Cave length per size step: cavesTotalLength is this value times levelSize + 1 times the
    /// worm-length curve value.
    /// </summary>
    private const int maxCaveLength = 200;

	/// <summary>
	/// The order matters because each step reads what an earlier one wrote: difficulty before size
	/// and matrix data, matrices before polylines, polylines before the blueprint is populated, and
	/// rings before the spawn height, which counts them.
	/// </summary>
	public static void PlanLevel(LevelBlueprint levelBlueprint)
	{
        SolveDifficulty(levelBlueprint);
        CampaignDataAccess.Difficulty = levelBlueprint.difficulty;
        CalcMatrixCreationData(levelBlueprint);

        MatrixPoint[,] outsideMatrix;
        MatrixPoint[,] insideMatrix;

        LevelMatrix2.GenerateLevelMatrix(levelBlueprint, out outsideMatrix, out insideMatrix);

        // CalcMatrixCreationData draws from Unity's global generator before this point. Re-seeding
        // here restarts that generator from the blueprint's seed, so the polyline, ring and object
        // stages repeat for the same seed.
        if (UnityEngine.Random.seed != levelBlueprint.seed)
        {
            UnityEngine.Random.seed = levelBlueprint.seed;
        }

        // Both matrices use a smoothing divider of 4. This divider also pulls each smoothed border
        // about a quarter of the way toward the matrix centre (see SimpleSmoothing).
        List<List<MatrixPoint>> outsidePolylines = LevelPolylines2.GenerateLevelPolylines(levelBlueprint, outsideMatrix, 4f);
        List<List<MatrixPoint>> insidePolylines = LevelPolylines2.GenerateLevelPolylines(levelBlueprint, insideMatrix, 4f);

        LevelBlueprintPlanning.PopulateLevelBlueprint(levelBlueprint, outsidePolylines, insidePolylines);

        // PlanStoneRing2 only appends to this list, so the list must be fresh here; its final
        // Count feeds the spawn height below.
        levelBlueprint.stoneRings = new List<StoneRingData2>();
        PlanStoneRing2(levelBlueprint);

        ObjectPlanning3.PlanObjects(levelBlueprint);

        // The spawn point lies on the y axis above the outermost ring. With 4 rings, the ring
        // terms add 18 + 18 * 3 + 18 * 2 = 108 to the radius and hill allowance, which is 18
        // beyond the outer ring's RangeMax.
        levelBlueprint.playerSpawnPosition = new Vector2(0f, (levelBlueprint.asteroidDiameter / 2) + (levelBlueprint.asteroidDiameter / LevelMatrix2.hillSizeDivider) + distanceGroundToStoneRing + (distanceBetweenStoneRings * (levelBlueprint.stoneRings.Count - 1)) + distanceStoneRingTRAC * 2);

        levelBlueprint.spawnInTrac = true;
	}

    /// <summary>
    /// Nothing here sets difficulty, asteroidDiameter or gravity, which PlanStoneRing and the spawn
    /// height read, so they must already be on the blueprint. This method uses PlanStoneRing and
    /// plans objects before the rings are rebuilt, the reverse of PlanLevel's order.
    /// </summary>
    public static void PlanLevelTest(LevelBlueprint levelBlueprint)
    {
        MatrixPoint[,] outsideMatrix;
        MatrixPoint[,] insideMatrix;

        LevelMatrix2.GenerateLevelMatrix(levelBlueprint, out outsideMatrix, out insideMatrix);

        if (UnityEngine.Random.seed != levelBlueprint.seed)
        {
            UnityEngine.Random.seed = levelBlueprint.seed;
        }

        List<List<MatrixPoint>> outsidePolylines = LevelPolylines2.GenerateLevelPolylines(levelBlueprint, outsideMatrix, 4f);
        List<List<MatrixPoint>> insidePolylines = LevelPolylines2.GenerateLevelPolylines(levelBlueprint, insideMatrix, 4f);

        LevelBlueprintPlanning.PopulateLevelBlueprint(levelBlueprint, outsidePolylines, insidePolylines);

        ObjectPlanning3.PlanObjects(levelBlueprint);

        levelBlueprint.stoneRings = new List<StoneRingData2>();
        PlanStoneRing(levelBlueprint);

        levelBlueprint.playerSpawnPosition = new Vector2(0f, (levelBlueprint.asteroidDiameter / 2) + (levelBlueprint.asteroidDiameter / LevelMatrix2.hillSizeDivider) + distanceGroundToStoneRing + (distanceBetweenStoneRings * (levelBlueprint.stoneRings.Count - 1)) + distanceStoneRingTRAC * 2);

        levelBlueprint.spawnInTrac = true;
    }

    public static void SolveDifficulty(LevelBlueprint levelBlueprint)
    {
        float difficulty = 0f;

        // Mathf.Lerp clamps its t to 0..1. Difficulty therefore rises by 0.05 per level (level 7
        // gives 0.35), is 0 for negative levels and stays at 1 from level 20 on.
        difficulty = Mathf.Lerp(0f, 1f, (float)levelBlueprint.levelNumber / (float)maxWorldLevels);

        levelBlueprint.difficulty = difficulty;
    }

    /// <summary>
    /// Picks an asteroid size by a weighted draw, then fills gravity, spin and the terrain
    /// parameters for the matrix generator from the difficulty and the blueprint's curves.
    /// </summary>
    private static void CalcMatrixCreationData(LevelBlueprint levelBlueprint)
    {
        // Only the mid and big weights grow with difficulty. At difficulty 0 the total is 5 and
        // every draw is small. At 0.5 the weights are 5, 7.5 and 20, so a draw of 10 over 0..32.5
        // falls in the mid band (5 < 10 <= 12.5).
        float smallSizeProbability = 5f;
        float midSizeProbability = 15f * levelBlueprint.difficulty;
        float bigSizeProbability = 40f * levelBlueprint.difficulty;

        float randomValue = Random.Range(0f, smallSizeProbability + midSizeProbability + bigSizeProbability);

        // The three bands are contiguous and float Random.Range can return its maximum, so exactly
        // one of the three branches runs.
        if (randomValue <= smallSizeProbability)
        {
            levelBlueprint.levelSize = (int)AsteroidSizes.SMALL;
            levelBlueprint.asteroidDiameter = 35f;
        }

        if (randomValue > smallSizeProbability && randomValue <= smallSizeProbability + midSizeProbability)
        {
            levelBlueprint.levelSize = (int)AsteroidSizes.MID;
            levelBlueprint.asteroidDiameter = 42.5f;
        }

        if (randomValue > smallSizeProbability + midSizeProbability && randomValue <= smallSizeProbability + midSizeProbability + bigSizeProbability)
        {
            levelBlueprint.levelSize = (int)AsteroidSizes.BIG;
            levelBlueprint.asteroidDiameter = 50f;
        }

        int gravity = 1;
        float g = 0;

        switch (gravity)
        {
            case 0:
                g = 3f;
                break;
            case 1:
                g = 5f;
                break;
            case 2:
                g = 8f;
                break;
            default:
                break;
        }

        levelBlueprint.gravity = g;
        levelBlueprint.angularSpeed = Random.Range(0f, 0f + 0f * levelBlueprint.difficulty);
        MatrixData matrixCreationData = new MatrixData();

        // Curve values in 0..1 land inside each min..max range. A hillFactor curve value of 0.4
        // gives 0.75 + 0.4 * 0.25 = 0.85; a hillSizeFactor value of 0.4 gives 0.35 + 0.4 * 0.65 =
        // 0.61.
        matrixCreationData.hillFactor               =   hillFactorMin   + levelBlueprint.hillFactor.Evaluate(levelBlueprint.difficulty) * (hillFactorMax - hillFactorMin);
        matrixCreationData.hillSizeFactor           =   hillSizeFactorMin + levelBlueprint.hillSizeFactor.Evaluate(levelBlueprint.difficulty) * (hillSizeFactorMax - hillSizeFactorMin);
        matrixCreationData.hillJaggedFactor         =   0f;

        // A levelSize of 2 at difficulty 0.6 adds (int)2.4 = 2, giving 4 caves. With that
        // levelSize and a worm-length curve value of 0.5, cavesTotalLength is (int)(200 * 3 * 0.5)
        // = 300.
        matrixCreationData.caveAmount               =   2 + (int)(levelBlueprint.levelSize * 2 * levelBlueprint.difficulty);
        matrixCreationData.cavesTotalLength         =   (int)(maxCaveLength * (levelBlueprint.levelSize + 1) * levelBlueprint.wormLength.Evaluate(levelBlueprint.difficulty));
        matrixCreationData.caveMaxTurnAngle         =   maxCaveTurnAngle;
        matrixCreationData.minCaveSize              =   5;

        levelBlueprint.matrixCreationData = matrixCreationData;
    }
    
    /// <summary>
    /// Ring planner used by PlanLevelTest. It makes zero to four rings by difficulty threshold and
    /// fills each with a sequence rule that mixes electrodes in short runs and ends with an
    /// orbiting rock.
    /// </summary>
    private static void PlanStoneRing(LevelBlueprint levelBlueprint)
    {
        // One ring per threshold reached: difficulty 0.4 passes 0.15 and 0.35, giving 2 rings.
        int amount              =   0;

        if (levelBlueprint.difficulty >= 0.15f)
        {
            amount++;
        }

        if (levelBlueprint.difficulty >= 0.35f)
        {
            amount++;
        }

        if (levelBlueprint.difficulty >= 0.55f)
        {
            amount++;
        }

        if (levelBlueprint.difficulty >= 0.75f)
        {
            amount++;
        }

        // First ring radius is the asteroid radius plus the hill allowance plus the ground gap.
        // Ring i sits i * 18 further out and owns the band from its distance to 18 beyond it.
        float distanceFromAstroid   =   levelBlueprint.asteroidDiameter / 2f + levelBlueprint.asteroidDiameter / LevelMatrix2.hillSizeDivider + distanceGroundToStoneRing;

        for (int i = 0; i < amount; i++)
        {
            StoneRingData2 ring = new StoneRingData2();

            ring.distance       =   distanceFromAstroid;
            distanceFromAstroid +=   distanceBetweenStoneRings;

            ring.RangeMin = ring.distance;
            ring.RangeMax = ring.distance + distanceBetweenStoneRings;

            // Spin comes from the orbital speed under the asteroid's gravity at the ring's
            // distance, converted from peripheral to angular speed. The coin flip below picks its
            // direction.
            float angSpeed = SpecialMath.SolveAngularSpeedFromPeripheral(ring.distance, GravitationalMath.SolveOrbitalSpeed(GravitationalMath.SolvePlanetGravity(levelBlueprint.gravity, (levelBlueprint.asteroidDiameter / 2) * (levelBlueprint.asteroidDiameter / 2), ring.distance * ring.distance, false, false), ring.distance));

            if (Random.value > 0.5f)
            {
                angSpeed *= -1f;
            }

            ring.angularSpeed   = angSpeed;
            ring.density        = Random.Range(0.5f, 0.6f);
            ring.stones         = new List<StoneData>();
            ring.circumference  =  SpecialMath.SolveCircumference(ring.distance);

            // One slot per 10 units of circumference, filled at the ring's density. A
            // circumference of 314 gives 31 slots and, at density 0.55, (int)17.05 = 17 stones
            // spaced 360/17 degrees apart.
            int stonePositionCount = (int)(ring.circumference / 10f);
            int stoneCount = (int)(stonePositionCount * ring.density);

            if(stoneCount > 0)
            {
                // lastWasActive stays true from the start of an electrode run until the first
                // stone after it. That stone is then drawn from the list without electrodes.
                // passiveRingCounter counts the electrodes still to place in the current run.
                bool lastWasActive = false;
                float add = 360f/stoneCount;
                int passiveRingCounter = 0;

                // The same candidates with and without electrodePassive. The second list serves
                // the slot right after a run, so one run never directly follows another.
                List<StoneData> stoneList  = GetStones(levelBlueprint.difficulty, true);
                List<StoneData> stoneList2 = GetStones(levelBlueprint.difficulty, false);

                for (int j = 0; j < stoneCount; j++)
                {
                    Vector2 myStonePosition = new Vector2(Mathf.Cos(Mathf.Deg2Rad * (add * j) ) * ring.distance, Mathf.Sin(Mathf.Deg2Rad * (add * j)) * ring.distance);
                    float rot = Random.Range(0f, 360f);

                    StoneData stone;

                    // Every slot but the last follows the run rule; the last slot always gets a
                    // plain orbiting rock.
                    if (j < stoneCount - 1)
                    {
                        // Inside a run, each slot is a coin flip between a passive and an active
                        // electrode.
                        if (passiveRingCounter > 0)
                        {
                            if (Random.value > 0.5f)
                            {
                                stone = new StoneData(GameObjectData.electrodePassive);
                            }
                            else
                            {
                                stone = new StoneData(GameObjectData.electrodeActive);
                            }

                            stone.position = myStonePosition;
                            stone.rotation = rot;                            
                            ring.stones.Add(stone);

                            passiveRingCounter--;
                        }
                        else
                        {
                            int n = 0;

                            if (!lastWasActive)
                            {
                                n = Random.Range(0, stoneList.Count);

                                // Drawing electrodePassive starts a run: this slot plus 1 to 3
                                // more electrodes, because int Random.Range excludes 4. The final
                                // slot can cut a run short.
                                if (stoneList[n] == GameObjectData.electrodePassive)
                                {
                                    passiveRingCounter = Random.Range(1, 4);
                                    lastWasActive = true;

                                    if (Random.value > 0.5f)
                                    {
                                        stone = new StoneData(GameObjectData.electrodePassive);
                                    }
                                    else
                                    {
                                        stone = new StoneData(GameObjectData.electrodeActive);
                                    }
                                }
                                else
                                {
                                    stone = new StoneData(stoneList[n]);
                                }
                            }
                            else
                            {
                                n = Random.Range(0, stoneList2.Count);
                                lastWasActive = false;

                                stone = new StoneData(stoneList2[n]);
                            }

                            stone.position = myStonePosition;
                            stone.rotation = rot;
                            
                            ring.stones.Add(stone);
                        }
                    }
                    else
                    {
                        stone = new StoneData(GameObjectData.orbitingRock);

                        stone.position = myStonePosition;
                        stone.rotation = rot;
                        
                        ring.stones.Add(stone);
                    }
                }
            }

            ring.enemies = new List<GameObjectBlueprint>();

            levelBlueprint.stoneRings.Add(ring);
        }
    }

    /// <summary>
    /// Ring planner used by PlanLevel. It first picks a type for every ring, then fills each ring's
    /// slots by weighted draw from that type's stone list. It then adjusts orbiting rocks by
    /// difficulty and counts the rings of each kind on the blueprint.
    /// </summary>
    private static void PlanStoneRing2(LevelBlueprint levelBlueprint)
    {
        // Difficulty 0.5 (level 10) passes three thresholds, giving 3 rings.
        int amount = 0;

        if (levelBlueprint.difficulty >= 0.1f)
        {
            amount++;
        }

        if (levelBlueprint.difficulty >= 0.3f)
        {
            amount++;
        }

        if (levelBlueprint.difficulty >= 0.5f)
        {
            amount++;
        }

        if (levelBlueprint.difficulty >= 0.7f)
        {
            amount++;
        }

        // Drawing an index and casting it relies on the StoneRingTypes values being 0 through
        // Length - 1.
        StoneRingTypes[] ringTypeValues = (StoneRingTypes[])System.Enum.GetValues(typeof(StoneRingTypes));
        StoneRingTypes[] ringTypes = new StoneRingTypes[amount];

        bool lastWasActive = false;

        for (int i = 0; i < ringTypes.Length; i++)
        {
            bool foundIt = false;

            while(!foundIt)
            {
                // A randomly drawn ACTIVE_RING forces the next ring to ACTIVE_RING too. A random
                // ACTIVE_RING for the last ring is redrawn, so active rings always come in pairs
                // that fit in the list; with 3 rings, one outcome is DEFENSE, ACTIVE, ACTIVE.
                if (lastWasActive)
                {
                    ringTypes[i] = StoneRingTypes.ACTIVE_RING;
                    lastWasActive = false;
                    foundIt = true;
                }
                else
                {
                    ringTypes[i] = (StoneRingTypes)UnityEngine.Random.Range(0, ringTypeValues.Length);

                    if(i == ringTypes.Length - 1 && ringTypes[i] == StoneRingTypes.ACTIVE_RING)
                    {

                    }
                    else
                    {
                        if (ringTypes[i] == StoneRingTypes.ACTIVE_RING)
                        {
                            lastWasActive = true;
                        }

                        foundIt = true;
                    }
                }
            }
        }

        // Same radial layout and spin rule as PlanStoneRing.
        float distanceFromAstroid = levelBlueprint.asteroidDiameter / 2f + levelBlueprint.asteroidDiameter / LevelMatrix2.hillSizeDivider + distanceGroundToStoneRing;

        for (int i = 0; i < ringTypes.Length; i++)
        {
            StoneRingData2 ring = new StoneRingData2();

            ring.distance = distanceFromAstroid;
            distanceFromAstroid += distanceBetweenStoneRings;

            ring.RangeMin = ring.distance;
            ring.RangeMax = ring.distance + distanceBetweenStoneRings;

            float angSpeed = SpecialMath.SolveAngularSpeedFromPeripheral(ring.distance, GravitationalMath.SolveOrbitalSpeed(GravitationalMath.SolvePlanetGravity(levelBlueprint.gravity, (levelBlueprint.asteroidDiameter / 2) * (levelBlueprint.asteroidDiameter / 2), ring.distance * ring.distance, false, false), ring.distance));

            if (Random.value > 0.5f)
            {
                angSpeed *= -1f;
            }

            ring.angularSpeed = angSpeed;
            ring.density = Random.Range(0.5f, 0.6f);
            ring.stones = new List<StoneData>();
            ring.circumference = SpecialMath.SolveCircumference(ring.distance);

            int stonePositionCount = (int)(ring.circumference / 10f); 
            int stoneCount = (int)(stonePositionCount * ring.density);

            // The regRings and electroRings counters rise only for rings that receive stones.
            if (stoneCount > 0)
            {
                float add = 360f / stoneCount;
                List<StoneData> stoneList = null;

                switch (ringTypes[i])
                {
                    case StoneRingTypes.DEFENSE_RING:
                        stoneList = GetStonesDefense(levelBlueprint.difficulty);
                        levelBlueprint.regRings++;
                        break;

                    case StoneRingTypes.PASSIVE_RING:
                        stoneList = GetStonesPassive(levelBlueprint.difficulty);
                        levelBlueprint.electroRings++;
                        break;

                    case StoneRingTypes.ACTIVE_RING:
                        stoneList = GetStonesActive(levelBlueprint.difficulty);
                        levelBlueprint.electroRings++;
                        break;
                }

                // The GetStones* call has just written its weights onto shared GameObjectData
                // entries. They are copied here, by list position, before any later call can
                // overwrite them, so the order of adds in each list decides which weight goes with
                // which stone.
                float[] probabilities = new float[stoneList.Count];

                for (int k = 0; k < stoneList.Count; k++)
                {
                    probabilities[k] = stoneList[k].probability;
                }

                bool foundOne = false;

                for (int j = 0; j < stoneCount; j++)
                {
                    Vector2 myStonePosition = new Vector2(Mathf.Cos(Mathf.Deg2Rad * (add * j)) * ring.distance, Mathf.Sin(Mathf.Deg2Rad * (add * j)) * ring.distance);
                    float rot = Random.Range(0f, 360f);

                    int n = SpecialMath.WeightedRandom(probabilities);
                    StoneData stone = new StoneData(stoneList[n]);

                    // An orbiting rock becomes a crystal rock when the draw exceeds 1 -
                    // difficulty, so about 30% of them at difficulty 0.3. The rest go by a 0..2
                    // draw: 0 keeps orbitingRock, while 1 and 2 switch to orbitingRock2 and
                    // orbitingRock3.
                    if (stone.name == GameObjectData.orbitingRock.name)
                    {
                        foundOne = true;

                        float myValue = Random.value;

                        if(myValue > 1-levelBlueprint.difficulty)
                        {
                            stone = new StoneData(GameObjectData.crystalRock);
                        }
                        else
                        {
                            int orbitingRockSize = Random.Range(0, 3);

                            if (orbitingRockSize == 1)
                            {
                                stone = new StoneData(GameObjectData.orbitingRock2);
                            }
                            else if(orbitingRockSize == 2)
                            {
                                stone = new StoneData(GameObjectData.orbitingRock3);
                            }
                        }
                    }

                    stone.position = myStonePosition;
                    stone.rotation = rot;

                    ring.stones.Add(stone);
                }

                // foundOne is set before any crystal or size swap. A ring counts as covered
                // whenever some slot first drew an orbiting rock; otherwise one random slot is
                // replaced.
                if(!foundOne)
                {
                    ring.stones[Random.Range(0, ring.stones.Count)] = new StoneData(GameObjectData.orbitingRock);
                }
            }

            ring.enemies = new List<GameObjectBlueprint>();
            levelBlueprint.stoneRings.Add(ring);
        }
    }

    /// <summary>
    /// Candidate list for PlanStoneRing: each shared entry whose minDifficulty is at or below diff,
    /// in a fixed order, with electrodePassive only when withElectrodes is true. The list holds the
    /// shared entries themselves and is empty when diff is below every threshold.
    /// </summary>
    public static List<StoneData>   GetStones(float diff, bool withElectrodes)
    {
        List<StoneData> stones = new List<StoneData>();
        
        if(diff >= GameObjectData.orbitingRock.minDifficulty)
        {
            stones.Add(GameObjectData.orbitingRock);
        }

        if (diff >= GameObjectData.crystalRock.minDifficulty)
        {
            stones.Add(GameObjectData.crystalRock);
        }

        if (diff >= GameObjectData.defenceSatelite.minDifficulty)
        {
            stones.Add(GameObjectData.defenceSatelite);
        }

        if (diff >= GameObjectData.electroFlailRock.minDifficulty)
        {
            stones.Add(GameObjectData.electroFlailRock);
        }

        if (diff >= GameObjectData.gravityWellOrbital.minDifficulty)
        {
            stones.Add(GameObjectData.gravityWellOrbital);
        }

        if (withElectrodes == true && diff >= GameObjectData.electrodePassive.minDifficulty)
        {
            stones.Add(GameObjectData.electrodePassive);
        }

        return stones;
    }

    /// <summary>
    /// Defense ring weights are 0.3, 0.2, 0.2, 0.2 and 0.1, summing to 1 when all five pass their
    /// difficulty gate. They overwrite whatever an earlier call left on the same shared entries.
    /// </summary>
    public static List<StoneData> GetStonesDefense(float diff)
    {
        /* ELECTRODOS ACTIVOS PUEDEN SALIR */
        List<StoneData> stones = new List<StoneData>();

        if (diff >= GameObjectData.orbitingRock.minDifficulty)
        {
            GameObjectData.orbitingRock.probability = 0.3f;
            stones.Add(GameObjectData.orbitingRock);
        }

        if (diff >= GameObjectData.defenceSatelite.minDifficulty)
        {
            GameObjectData.defenceSatelite.probability = 0.2f;
            stones.Add(GameObjectData.defenceSatelite);
        }

        if (diff >= GameObjectData.electroFlailRock.minDifficulty)
        {
            GameObjectData.electroFlailRock.probability = 0.2f;
            stones.Add(GameObjectData.electroFlailRock);
        }

        if (diff >= GameObjectData.gravityWellOrbital.minDifficulty)
        {
            GameObjectData.gravityWellOrbital.probability = 0.2f;
            stones.Add(GameObjectData.gravityWellOrbital);
        }

        if (diff >= GameObjectData.electrodeActive.minDifficulty)
        {
            GameObjectData.electrodeActive.probability = 0.1f;
            stones.Add(GameObjectData.electrodeActive);
        }

        return stones;
    }

    /// <summary>
    /// Passive ring weights are 0.25 for rock, 0.7 for the passive electrode and 0.05 for the
    /// active one. Each entry is added only past its difficulty gate, so the list shrinks at low
    /// difficulty.
    /// </summary>
    public static List<StoneData> GetStonesPassive(float diff)
    {
        /* SOLO ELECTRODOS PASIVOS */
        List<StoneData> stones = new List<StoneData>();

        if (diff >= GameObjectData.orbitingRock.minDifficulty)
        {
            GameObjectData.orbitingRock.probability = 0.25f;
            stones.Add(GameObjectData.orbitingRock);
        }

        if (diff >= GameObjectData.electrodePassive.minDifficulty)
        {
            GameObjectData.electrodePassive.probability = 0.7f;
            stones.Add(GameObjectData.electrodePassive);
        }

        if (diff >= GameObjectData.electrodeActive.minDifficulty)
        {
            GameObjectData.electrodeActive.probability = 0.05f;
            stones.Add(GameObjectData.electrodeActive);
        }

        return stones;
    }

    /// <summary>
    /// Active ring weights are 0.3 for rock and 0.35 for each electrode kind, gated the same way.
    /// </summary>
    public static List<StoneData> GetStonesActive(float diff)
    {
        /* ELECTRODOS ACTIVO Y PASIVO PUEDEN SALIR */
        List<StoneData> stones = new List<StoneData>();

        if (diff >= GameObjectData.orbitingRock.minDifficulty)
        {
            GameObjectData.orbitingRock.probability = 0.3f;
            stones.Add(GameObjectData.orbitingRock);
        }

        if (diff >= GameObjectData.electrodePassive.minDifficulty)
        {
            GameObjectData.electrodePassive.probability = 0.35f;
            stones.Add(GameObjectData.electrodePassive);
        }

        if (diff >= GameObjectData.electrodeActive.minDifficulty)
        {
            GameObjectData.electrodeActive.probability = 0.35f;
            stones.Add(GameObjectData.electrodeActive);
        }

        return stones;
    }
}
