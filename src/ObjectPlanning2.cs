/*
 * Turns the level's foreground polylines into a list of object placements. PlanObjects sorts the
 * lines into floors, ceilings and walls inside one shared ObjectPlanningHelper, and each later
 * step takes nodes from those lists, so a node used by one step is not offered to the next. Bomb
 * slots and items come first, then hazards, enemies, space enemies, throwables and finally step
 * stones on walls. Two passes then prune the result: CheckHazardChokes drops hazards sitting in
 * front of another hazard, and ClearAroundBombSlots drops hazards aimed at a bomb slot. The call
 * order matters because splicing and the leftover lists change what each following step can find.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPlanning2
{
    public static List<GameObjectCreationData> PlanObjects(List<List<Vector2>> foregroundLines, List<List<Vector2>> backgroundLines, LevelObjectsPlanningData planningData, int seed)
    {
        List<List<Vector2>> reservedNodes = new List<List<Vector2>>();
        ObjectPlanningHelper helper = new ObjectPlanningHelper();
        // FindFloorsAndCeilings fills the helper's three category lists, and every later step
        // reads and changes these same lists.
        LevelPolylines.FindFloorsAndCeilings(foregroundLines, out helper.floors, out helper.ceilings, out helper.walls);
        helper.backgroundShapes = backgroundLines;

        List<GameObjectCreationData> gameObjectCreationData = new List<GameObjectCreationData>();

        foreach (GameObjectPlanningData plan in planningData.bombSlots)
        {
            // Bomb slots run first, on the floor lines before any other step has touched them.
            ObjectPlanning.SetBombSlots(helper.floors, plan, gameObjectCreationData, reservedNodes);
        }
        foreach (GameObjectPlanningData plan in planningData.items)
        {
            ObjectPlanning.SetItems(helper.floors, plan, gameObjectCreationData);
        }

        // PlanHazards removes each line it uses from its category, so the enemy steps that follow
        // can only reach those nodes through the leftover lists.
        PlanHazards(helper, planningData, gameObjectCreationData);
        CheckHazardChokes(gameObjectCreationData);
        PlanEnemies(helper, planningData, gameObjectCreationData);
        PlanSpaceEnemies(planningData, gameObjectCreationData);
        PlanThrowables(helper, planningData, gameObjectCreationData);
        ClearAroundBombSlots(gameObjectCreationData);
        // Step stones come last because PlanStepStones clears helper.walls.
        PlanStepStones(helper, gameObjectCreationData);

        return gameObjectCreationData;
    }

    /// <summary>
    /// Places static enemies on floor lines, then dynamic enemies on any remaining floor node. Both
    /// draw from one budget, generalFillRatio times the number of candidate nodes: static enemies
    /// take their combined share and dynamic enemies get the rest.
    /// </summary>
    public static void PlanEnemies(ObjectPlanningHelper helper, LevelObjectsPlanningData planningData, List<GameObjectCreationData> gameObjectCreationData)
    {
        // Normalize variationís to ratios
        float totalVariation = 0f;
        // EnemiesObjectData builds a new list that holds the same plan objects, so these ratios
        // are written onto the static and dynamic plans themselves. For example, a static plan
        // with variation 1 and a dynamic plan with variation 3 give ratios of 0.25 and 0.75.
        foreach (GameObjectPlanningData plan in planningData.EnemiesObjectData)
        {
            totalVariation += plan.variation;
        }
        float minknod = 1f / totalVariation;
        foreach (GameObjectPlanningData plan in planningData.EnemiesObjectData)
        {
            plan.calculatedRatio = minknod * plan.variation;
        }

        helper.CreateAllLines(true, false, false, false);

        // FLOORS we want to consider leftovers, as the small stat enemy lines are discarded here
        helper.allLines.Add(helper.leftoverFloorNodes);

        int totalAmount = 0;
        foreach (List<Vector2> line in helper.allLines)
        {
            totalAmount += line.Count;
        }

        // Truncates toward zero: for example, 200 nodes with generalFillRatio 0.1 give 20 enemies.
        int amountForAllEnemies = (int)(totalAmount * planningData.generalFillRatio);

        // Take worst most reserveSpaceAmount and determine smallest ground size that should be left
        int leastReservedAmount = 1;
        float totalRatio = 0f;
        foreach (GameObjectPlanningData plan in planningData.staticEnemies)
        {
            totalRatio += plan.calculatedRatio;
            if (plan.isReservingSpace)
            {
                // leastReservedAmount ends as the largest reservedSpaceAmount among the plans that
                // reserve space, and never below 1.
                leastReservedAmount = Mathf.Max(leastReservedAmount, plan.reservedSpaceAmount);
            }
        }
        // Determine amount for all static level objects
        int amountForStaticEnemies = (int)(amountForAllEnemies * totalRatio);
        // With ratio 0.25 of 20, five static enemies would be placed.
        if (planningData.staticEnemies.Count == 0)
        {
            amountForStaticEnemies = 0;
        }

        // Going randomly through all lines, mark lines with which are big enough for the enemies with leftOverSpaceAmount
        List<OPNodeHelper> enemyNodesAlongTheFloor = new List<OPNodeHelper>();
        // Stops early once FindPolylineByLenght finds no floor line for the requested length of
        // leastReservedAmount + 2.
        while (enemyNodesAlongTheFloor.Count < amountForStaticEnemies)
        {
            List<Vector2> line = ObjectPlanning.FindPolylineByLenght(helper.floors, leastReservedAmount + 2);
            if (line == null)
            {
                break;
            }
            // The half-width (leastReservedAmount - 1) / 2 keeps the spawn node clear of both
            // ends. With leastReservedAmount 3 on an 8-node line, the integer Random.Range
            // excludes its upper bound, so indices 2 to 4 are drawn and both neighbours stay
            // inside the line.
            int spawningNode = Random.Range(1 + (leastReservedAmount - 1) / 2, line.Count - (leastReservedAmount - 1) / 2 - 2);
            OPNodeHelper opNode = new OPNodeHelper();
            opNode.node = line[spawningNode];
            Vector2 node = line[spawningNode - 1];
            Vector2 nextNode = line[spawningNode + 1];
            Vector2 average = (node - nextNode).normalized;
            // A quarter turn of the direction from the next node to the previous one; this works
            // out to the same normal that PlanHazards computes from the opposite direction.
            opNode.normal = new Vector2(average.y, -average.x);
            enemyNodesAlongTheFloor.Add(opNode);
            // Move reserved floors into leftOverFloorNodes
            helper.leftoverFloorNodes.Add(node);
            helper.leftoverFloorNodes.Add(nextNode);
            // The start index is the spawn node minus the half-width, so a span of
            // leastReservedAmount nodes starting there is centred on the spawn node.
            ObjectPlanning.SpliceLineB(line, helper.floors, helper.allLines, spawningNode - (leastReservedAmount - 1) / 2, leastReservedAmount);
        }

        // Normalize variationís to ratios
        totalVariation = 0f;
        // Renormalises among static plans only, so their ratios sum to 1. For example, variations
        // 1 and 3 become 0.25 and 0.75.
        foreach (GameObjectPlanningData plan in planningData.staticEnemies)
        {
            totalVariation += plan.variation;
        }
        minknod = 1f / totalVariation;
        foreach (GameObjectPlanningData plan in planningData.staticEnemies)
        {
            plan.calculatedRatio = minknod * plan.variation;
        }

        int[] maxForType = new int[planningData.staticEnemies.Count];
        int variator = 0;
        // Builds cumulative thresholds: with 8 nodes and ratios 0.25 and 0.75 they are 2 and 8, so
        // nodes 0 to 1 get the first type and nodes 2 to 7 the second.
        for (int i = 0; i < planningData.staticEnemies.Count; ++i)
        {
            variator += Mathf.RoundToInt(enemyNodesAlongTheFloor.Count * planningData.staticEnemies[i].calculatedRatio);
            maxForType[i] = variator;
        }

        int j = 0, k = 0;
        for (; j < enemyNodesAlongTheFloor.Count; ++j)
        {
            // k moves at most one type per node and is clamped to the last type, so any nodes left
            // over by rounding go to the last plan.
            if (j >= maxForType[k])
            {
                k++;
                if (k >= planningData.staticEnemies.Count)
                {
                    k--;
                }
            }
            // The rotation is the node's polar angle around the origin in radians, taken with
            // Atan2 of y and x.
            gameObjectCreationData.Add(new GameObjectCreationData(
                planningData.staticEnemies[k].name,
                enemyNodesAlongTheFloor[j].node, Mathf.Atan2(enemyNodesAlongTheFloor[j].node.y,
                enemyNodesAlongTheFloor[j].node.x),
                planningData.staticEnemies[k].gameObjectType, enemyNodesAlongTheFloor[j].normal));
        }

        // Rebuilds the candidates from the floors left after splicing, plus the leftover floor
        // nodes, which now include the neighbours of each static enemy.
        helper.CreateAllLines(true, false, false, false);

        // FLOORS we want to consider leftovers, as the small stat enemy lines are discarded here
        helper.allLines.Add(helper.leftoverFloorNodes);

        int amountForDynamicEnemies = amountForAllEnemies - amountForStaticEnemies;
        if (planningData.dynamicEnemies.Count == 0)
        {
            amountForDynamicEnemies = 0;
        }
        List<OPNodeHelper> dynamicNodesAlongTheFloor = new List<OPNodeHelper>();
        // Any line with at least one node qualifies here, and the loop stops when none is left.
        while (dynamicNodesAlongTheFloor.Count < amountForDynamicEnemies)
        {
            List<Vector2> line = ObjectPlanning.FindPolylineByLenght(helper.allLines, 1);
            if (line == null)
            {
                break;
            }
            int spawningNode = Random.Range(0, line.Count);
            OPNodeHelper opNode = new OPNodeHelper();
            opNode.node = line[spawningNode];
            opNode.normal = Vector2.zero;
            dynamicNodesAlongTheFloor.Add(opNode);
            // Floor lines are spliced at the chosen node with length 0. The leftover list is not
            // part of floors, so it just loses that node.
            if (helper.floors.Contains(line))
            {
                ObjectPlanning.SpliceLineB(line, helper.floors, helper.allLines, spawningNode, 0);
            }
            else
            {
                line.Remove(line[spawningNode]);
            }
        }

        // Normalize variationís to ratios
        totalVariation = 0f;
        foreach (GameObjectPlanningData plan in planningData.dynamicEnemies)
        {
            totalVariation += plan.variation;
        }
        minknod = 1f / totalVariation;
        foreach (GameObjectPlanningData plan in planningData.dynamicEnemies)
        {
            plan.calculatedRatio = minknod * plan.variation;
        }

        // Uses the same cumulative thresholds and clamped type index as the static enemies above.
        maxForType = new int[planningData.dynamicEnemies.Count];
        variator = 0;
        for (int i = 0; i < planningData.dynamicEnemies.Count; ++i)
        {
            variator += Mathf.RoundToInt(dynamicNodesAlongTheFloor.Count * planningData.dynamicEnemies[i].calculatedRatio);
            maxForType[i] = variator;
        }
        int l = 0, m = 0;
        for (; l < dynamicNodesAlongTheFloor.Count; ++l)
        {
            if (l >= maxForType[m])
            {
                m++;
                if (m >= planningData.dynamicEnemies.Count)
                {
                    m--;
                }
            }
            // Moves the node along its direction from the origin to a radius of 0.75 times the
            // diameter; a diameter of 40 puts it 30 units out.
            if (planningData.dynamicEnemies[m].isSpawnedOutside)
            {
                OPNodeHelper temp = dynamicNodesAlongTheFloor[l];
                temp.node = temp.node.normalized * (planningData.diameter * 0.75f);
                dynamicNodesAlongTheFloor[l] = temp;
            }
            gameObjectCreationData.Add(new GameObjectCreationData(planningData.dynamicEnemies[m].name,
                dynamicNodesAlongTheFloor[l].node, Mathf.Atan2(dynamicNodesAlongTheFloor[l].node.y,
                dynamicNodesAlongTheFloor[l].node.x), planningData.dynamicEnemies[m].gameObjectType, dynamicNodesAlongTheFloor[l].normal));
        }
    }

    /// <summary>
    /// Places hazards on floor and ceiling lines. Each chosen line is walked with simplex noise
    /// deciding which interior nodes get a hazard, then the whole line is withdrawn from allLines
    /// and from its category. Its endpoints, the empty nodes and the node after each hazard go to
    /// the matching leftover list. When the quota is reached mid-line, the nodes not yet walked are
    /// dropped along with the line.
    /// </summary>
    public static void PlanHazards(ObjectPlanningHelper helper, LevelObjectsPlanningData planningData, List<GameObjectCreationData> gameObjectCreationData)
    {
        helper.CreateAllLines(true, true, false, false);

        int totalAmount = 0;
        // count amount
        foreach (List<Vector2> line in helper.allLines)
        {
            totalAmount += line.Count;
        }

        // For example, 300 floor and ceiling nodes with hazardRatio 0.05 give 15 hazards.
        int amountForAllHazards = (int)(totalAmount * planningData.hazardRatio);
        // just a safety measure
        if (planningData.hazards.Count == 0)
        {
            amountForAllHazards = 0;
        }

        List<OPNodeHelper> hazardNodesAlongTheFloor = new List<OPNodeHelper>(amountForAllHazards);

        while (hazardNodesAlongTheFloor.Count < amountForAllHazards)
        {
            List<Vector2> line = ObjectPlanning.FindPolylineByLenght(helper.allLines, (int)planningData.hazardLength);
            if (line == null)
            {
                break;
            }

            // A random offset makes each line read a different stretch of the noise, advancing one
            // unit per node.
            float gLevelOffset = Random.value * 100;
            List<Vector2> listOfNodesToRemove = new List<Vector2>();

            listOfNodesToRemove.Add(line[0]);
            listOfNodesToRemove.Add(line[line.Count - 1]);

            for (int i = 1; i < line.Count - 1; ++i)
            {
                // Shifting and halving maps noise in the -1..1 range onto 0..1. Values below
                // hazardFillRatio leave the node empty, so a higher hazardFillRatio gives fewer
                // hazards per line.
                float levelDifficultyAdjustment = (SimplexNoise.Noise(gLevelOffset + i, 0) + 1) / 2;

                if (levelDifficultyAdjustment < planningData.hazardFillRatio)
                {
                    listOfNodesToRemove.Add(line[i]);
                }
                else
                {
                    OPNodeHelper opNode = new OPNodeHelper();
                    opNode.node = line[i];
                    Vector2 node = line[i - 1];
                    Vector2 nextNode = line[i + 1];
                    // The normal is perpendicular to the segment joining the two neighbours of the
                    // hazard node.
                    Vector2 average = (nextNode - node).normalized;
                    opNode.normal = new Vector2(-average.y, average.x);
                    hazardNodesAlongTheFloor.Add(opNode);
                    // Skipping the following node means no two hazards sit on adjacent nodes; the
                    // skipped node goes to the leftovers.
                    ++i;
                    listOfNodesToRemove.Add(line[i]);
                }

                if (hazardNodesAlongTheFloor.Count >= amountForAllHazards)
                {
                    break;
                }
            }

            // Removed from allLines and from every category that contains it.
            helper.allLines.Remove(line);
            if (helper.floors.Contains(line))
            {
                helper.floors.Remove(line);
                helper.leftoverFloorNodes.AddRange(listOfNodesToRemove);
            }
            if (helper.ceilings.Contains(line))
            {
                helper.ceilings.Remove(line);
                helper.leftoverCeilingNodes.AddRange(listOfNodesToRemove);
            }
            if (helper.walls.Contains(line))
            {
                helper.walls.Remove(line);
                helper.leftoverWallNodes.AddRange(listOfNodesToRemove);
            }
        }

        // Normalize variationís to ratios
        float totalVariation = 0f;
        // Distributes the hazards over their types in the same way as PlanEnemies: variations are
        // normalised, thresholds are made cumulative and the type index is clamped to the last
        // plan.
        foreach (GameObjectPlanningData plan in planningData.hazards)
        {
            totalVariation += plan.variation;
        }
        float minknod = 1f / totalVariation;
        foreach (GameObjectPlanningData plan in planningData.hazards)
        {
            plan.calculatedRatio = minknod * plan.variation;
        }

        // Prepareing ratioarray
        int[] maxForType = new int[planningData.hazards.Count];
        int variator = 0;
        for (int i = 0; i < planningData.hazards.Count; ++i)
        {
            variator += Mathf.RoundToInt(hazardNodesAlongTheFloor.Count * planningData.hazards[i].calculatedRatio);
            maxForType[i] = variator;
        }
        int j = 0, k = 0;
        for (; j < hazardNodesAlongTheFloor.Count; ++j)
        {
            if (j >= maxForType[k])
            {
                k++;
                if (k >= planningData.hazards.Count)
                {
                    k--;
                }
            }
            gameObjectCreationData.Add(new GameObjectCreationData(planningData.hazards[k].name,
                hazardNodesAlongTheFloor[j].node, Mathf.Atan2(hazardNodesAlongTheFloor[j].node.y,
                hazardNodesAlongTheFloor[j].node.x), planningData.hazards[k].gameObjectType, hazardNodesAlongTheFloor[j].normal));
        }
    }

    /// <summary>
    /// Scatters each throwable plan on single floor nodes, including the leftover floor nodes from
    /// earlier steps. Each node used is taken out so it cannot be picked twice.
    /// </summary>
    public static void PlanThrowables(ObjectPlanningHelper helper, LevelObjectsPlanningData planningData, List<GameObjectCreationData> gameObjectCreationData)
    {
        helper.CreateAllLines(true, false, false, false);

        helper.allLines.Add(helper.leftoverFloorNodes);
        foreach (GameObjectPlanningData plan in planningData.throwables)
        {
            // Float Random.Range gives a value between amount minus and plus amount times
            // variation; for amount 10 and variation 0.2 that is 8 to 12, which the cast
            // truncates.
            int amountForOnePlan = (int)Random.Range(plan.amount - plan.amount * plan.variation, plan.amount + plan.amount * plan.variation);
            for (int i = 0; i < amountForOnePlan; ++i)
            {
                List<Vector2> line = ObjectPlanning.FindPolylineByLenght(helper.allLines, 1);
                if (line == null)
                {
                    // Returning here ends all the remaining plans, not only the current one.
                    return;
                }
                int spawningNode = Random.Range(0, line.Count);
                gameObjectCreationData.Add(new GameObjectCreationData(plan.name, line[spawningNode], Mathf.Atan2(line[spawningNode].y, line[spawningNode].x), plan.gameObjectType, Vector2.zero));
                if (helper.floors.Contains(line))
                {
                    ObjectPlanning.SpliceLineB(line, helper.floors, helper.allLines, spawningNode, 0);
                }
                else
                {
                    line.Remove(line[spawningNode]);
                }
            }
        }

    }

    /// <summary>
    /// For each hazard, probes a point 1.5 units along its normal and marks every other hazard
    /// within 2 units of that point. Hazards already marked are not used as probes, so of two
    /// facing hazards the one earlier in the list survives. Removal waits until the scan ends so
    /// the indices stay valid.
    /// </summary>
    public static void CheckHazardChokes(List<GameObjectCreationData> gocData)
    {
        List<GameObjectCreationData> removeList = new List<GameObjectCreationData>();
        for (int i = 0; i < gocData.Count; ++i)
        {
            if (gocData[i].gameObjectType == GameObjectType.HAZARD)
            {
                if (removeList.Contains(gocData[i]))
                {
                    continue;
                }
                Vector2 dircheck = gocData[i].position + gocData[i].normal * 1.5f;
                for (int j = 0; j < gocData.Count; ++j)
                {
                    if ((gocData[j].position - dircheck).magnitude < 2f && gocData[j] != gocData[i] && gocData[j].gameObjectType == GameObjectType.HAZARD)
                    {
                        Debug.Log("Removed Hazard " + gocData[j].name + " " + gocData[j].position);
                        removeList.Add(gocData[j]);
                    }
                }
            }
        }

        for (int i = 0; i < removeList.Count; ++i)
        {
            gocData.Remove(removeList[i]);
        }
    }

    /// <summary>
    /// For each bomb slot, takes the hazards within 10 units, keeps those on the side the slot's
    /// normal points to (dot product of 0 or more), and removes any whose ray along its own normal
    /// hits a 5-unit box centred on the slot. Removal is deferred until all slots are checked.
    /// </summary>
    public static void ClearAroundBombSlots(List<GameObjectCreationData> gocData)
    {
        List<GameObjectCreationData> trackRemoved = new List<GameObjectCreationData>();
        for (int i = 0; i < gocData.Count; ++i)
        {
            List<GameObjectCreationData> debugRays = new List<GameObjectCreationData>();
            if (gocData[i].gameObjectType == GameObjectType.BOMBSLOT)
            {
                // The box reaches 2.5 units each way. Positions come from Vector2 values with z at
                // 0, so the test is in effect 2D.
                Bounds b = new Bounds(new Vector3(gocData[i].position.x, gocData[i].position.y), new Vector3(5, 5, 5));
                for (int j = 0; j < gocData.Count; ++j)
                {
                    Vector3 distanceVector = gocData[j].position - gocData[i].position;
                    if (gocData[j].gameObjectType == GameObjectType.HAZARD && distanceVector.magnitude <= 10)
                    {
                        debugRays.Add(gocData[j]);
                    }
                }
                List<GameObjectCreationData> rayConisderedOnes = new List<GameObjectCreationData>(debugRays);
                debugRays.Clear();
                for (int j = 0; j < rayConisderedOnes.Count; ++j)
                {
                    if (Vector2.Dot(gocData[i].normal, (rayConisderedOnes[j].position - gocData[i].position).normalized) >= 0)
                    {
                        debugRays.Add(rayConisderedOnes[j]);
                    }
                }
                rayConisderedOnes.Clear();


                for (int j = 0; j < debugRays.Count; ++j)
                {
                    Ray r = new Ray(debugRays[j].position, debugRays[j].normal);
                    // The Contains check keeps a hazard that several slots catch from being listed
                    // twice.
                    if (b.IntersectRay(r) && !trackRemoved.Contains(debugRays[j]))
                    {
                        trackRemoved.Add(debugRays[j]);
                    }
                }
            }
            debugRays.Clear();
        }

        for (int i = 0; i < trackRemoved.Count; ++i)
        {
            gocData.Remove(trackRemoved[i]);
            Debug.Log("Removed item around bombslot " + trackRemoved[i].name + " " + trackRemoved[i].position);
        }
    }

    /// <summary>
    /// Walks the wall nodes in order and places a stone on each node more than 3.5 units from every
    /// stone placed so far. The too-close nodes pile up and are moved to leftoverWallNodes whenever
    /// the next stone is placed; nodes after the last stone stay where they are.
    /// </summary>
    public static void PlanStepStones(ObjectPlanningHelper helper, List<GameObjectCreationData> gocData)
    {
        helper.CreateAllLines(false, false, true, false);

        List<GameObjectCreationData> stepStonesPlanning = new List<GameObjectCreationData>();
        List<Vector2> stepStoneRoughLine = new List<Vector2>();
        foreach (List<Vector2> line in helper.allLines)
        {
            for (int i = 0; i < line.Count; i++)
            {

                if (stepStonesPlanning.Count == 0)
                {
                    // The integer Random.Range excludes its upper bound, so the name ends in 1, 2
                    // or 3.
                    stepStonesPlanning.Add(new GameObjectCreationData("StepStone" + Random.Range(1, 4), line[i], Mathf.Atan2(line[i].y, line[i].x), GameObjectType.LEVELPIECE, Vector2.zero));
                }
                else
                {
                    bool isTooClose = false;
                    foreach (GameObjectCreationData stepStone in stepStonesPlanning)
                    {
                        if ((stepStone.position - line[i]).magnitude <= 3.5f)
                        {
                            isTooClose = true;
                        }
                    }
                    if (!isTooClose)
                    {
                        stepStonesPlanning.Add(new GameObjectCreationData("StepStone" + Random.Range(1, 4), line[i], Mathf.Atan2(line[i].y, line[i].x), GameObjectType.LEVELPIECE, Vector2.zero));
                        if (stepStoneRoughLine.Count > 0)
                        {
                            helper.leftoverWallNodes.AddRange(stepStoneRoughLine);
                            stepStoneRoughLine.Clear();
                        }
                    }
                    else
                    {
                        stepStoneRoughLine.Add(line[i]);
                    }
                }
            }
        }
        // Stones are added only at the end, so the spacing check compares against stones alone.
        gocData.AddRange(stepStonesPlanning);
        helper.walls.Clear();
    }

    /// <summary>
    /// Places each space-enemy plan at random polar positions around the origin, with the count
    /// drawn as in PlanThrowables.
    /// </summary>
    public static void PlanSpaceEnemies(LevelObjectsPlanningData planningData, List<GameObjectCreationData> gocData)
    {
        foreach (GameObjectPlanningData spcEnemyData in planningData.spaceEnemies)
        {
            int amount = (int)Random.Range(spcEnemyData.amount - spcEnemyData.amount * spcEnemyData.variation, spcEnemyData.amount + spcEnemyData.amount * spcEnemyData.variation);
            for (int i = 0; i < amount; ++i)
            {
                // Integer arguments give whole degrees from 0 to 359, and the distance is a float
                // between spaceRangeMin and spaceRangeMax.
                float angle = Random.Range(0, 360);
                float distance = Random.Range(planningData.spaceRangeMin, planningData.spaceRangeMax);
                Vector2 position = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * distance;
                // Unlike the other steps, the rotation here is a random whole number of degrees.
                gocData.Add(new GameObjectCreationData(spcEnemyData.name, position, (float)Random.Range(0, 360), GameObjectType.SPACEENEMY, Vector2.zero));
            }
        }
    }
}
