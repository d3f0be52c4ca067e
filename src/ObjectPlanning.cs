/*
 * Places planned objects on level outlines. GenerateObjects classifies outlines with
 * LevelPolylines.FindFloorsAndCeilings, passes copies of the three lists to
 * MessageSystem.Broadcast, then places bomb slots, items and noise-driven fill, all on floors.
 * Each bomb slot or item cuts a span out of its floor with SpliceLine, so the shared floors list
 * fragments as placement goes on and later steps see only what remains. Every result is appended
 * to one GameObjectCreationData list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ObjectPlanning {

    public static List<GameObjectCreationData> GenerateObjects(List<List<Vector2>> polylines, LevelObjectsPlanningData planningData, int seed) {
        
        List<List<Vector2>> floors, ceilings, walls;
        List<List<Vector2>> dangerZones = new List<List<Vector2>>();
        LevelPolylines.FindFloorsAndCeilings(polylines, out floors, out ceilings, out walls);
        // Only the outer lists are copied, but SpliceLine swaps in new sub-lists rather than
        // editing point lists, so the broadcast lists keep the unsplit runs.
        MessageSystem.Broadcast<List<List<Vector2>>, List<List<Vector2>>, List<List<Vector2>>>("DebugPolylines", new List<List<Vector2>>(floors), new List<List<Vector2>>(ceilings), new List<List<Vector2>>(walls));
        
        List<GameObjectCreationData> objData = new List<GameObjectCreationData>();
        foreach(GameObjectPlanningData data in planningData.bombSlots) {
            SetBombSlots(floors, data, objData, dangerZones);
        }
        foreach (GameObjectPlanningData data in planningData.items) {
            SetItems(floors, data, objData);
        }
        //forecast
        float total = 0;
        foreach (GameObjectPlanningData data in planningData.DangerZoneObjectData) {
            total += data.variation;
        }
        float factor = 1f / total;
        foreach (GameObjectPlanningData data in planningData.DangerZoneObjectData) {
            data.calculatedRatio = factor * data.variation;
        }
        PopulateEmptySpaces(floors, ceilings, planningData, objData);

        return objData;
    }
    public static void SetBombSlots(List<List<Vector2>> floors, GameObjectPlanningData bombslot, List<GameObjectCreationData> gameObjectCreationData, List<List<Vector2>> dangerzones) {
        // A float range truncated to int: amount 3 with variation 0.5 draws between 1.5 and 4.5,
        // giving 1 to 4 slots. Placement stops once no floor has more than 1 + 2 *
        // reservedSpaceAmount points.
        int amount = (int)Random.Range(bombslot.amount - bombslot.amount * bombslot.variation, bombslot.amount + bombslot.amount * bombslot.variation);
        for (int j = 0; j < amount; j++) {
            List<Vector2> chosenPolyline = FindPolylineByLenght(floors, 1 + bombslot.reservedSpaceAmount * 2);

            if (chosenPolyline == null) {
                return;
            }
            // pos keeps reservedSpaceAmount points from each end, so with a reserve of at least 1
            // both neighbours exist. The rotation is the point's polar angle in radians; the
            // normal is the neighbour-to-neighbour direction turned a quarter turn
            // counter-clockwise.
            int pos = Random.Range(0 + bombslot.reservedSpaceAmount, chosenPolyline.Count - bombslot.reservedSpaceAmount);

            Vector2 minus1 = chosenPolyline[pos - 1];
            Vector2 plus1 = chosenPolyline[pos + 1];
            Vector2 tangent = (plus1 - minus1).normalized;
            tangent = new Vector2(-tangent.y, tangent.x);

            gameObjectCreationData.Add(new GameObjectCreationData(bombslot.name, chosenPolyline[pos], Mathf.Atan2(chosenPolyline[pos].y, chosenPolyline[pos].x), bombslot.gameObjectType, tangent));

            SpliceLine(chosenPolyline, floors, pos, bombslot.reservedSpaceAmount);
        }
    }
    /// <summary>
    /// zones = (int)(points * rate / length): 200 floor points, rate 0.1, length 10 give 2. Each
    /// used run leaves combined and its pieces are not added back, so a run yields at most one zone
    /// per call. The stored zone is the length / 2 points just before pos.
    /// </summary>
    public static void GenerateDangerZones(List<List<Vector2>> floors, List<List<Vector2>> ceilings, float dangerZoneRate, float dangerZoneLenght, List<List<Vector2>> dangerzones) {
        List<List<Vector2>> combined = new List<List<Vector2>>();
        combined.AddRange(floors);
        int total = 0;
        foreach (List<Vector2> poly in combined) {
            total+= poly.Count;
        }
        int zones = (int)((total * dangerZoneRate) / dangerZoneLenght);
        for (int i = 0; i < zones; i++) {
            List<Vector2> chosenPolyline = FindPolylineByLenght(combined, (int)(dangerZoneLenght));

            if (chosenPolyline == null) {
                return;
            }
            int pos = (int)Random.Range(0 + dangerZoneLenght/2, chosenPolyline.Count - dangerZoneLenght/2);
            dangerzones.Add(chosenPolyline.GetRange(pos - (int)(dangerZoneLenght / 2), (int)(dangerZoneLenght/2)));
            combined.Remove(chosenPolyline);
            if (floors.Contains(chosenPolyline)) 
                SpliceLine(chosenPolyline, floors, pos, (int)(dangerZoneLenght / 2));
            if (ceilings.Contains(chosenPolyline))
                SpliceLine(chosenPolyline, ceilings, pos, (int)(dangerZoneLenght / 2));
        }
    }
    /// <summary>
    /// Inner points whose noise value f is below dangerZoneFillRatio get one object, chosen by the
    /// band holding f. Bands are calculatedRatio * fill ratio laid end to end: ratios 0.25 and 0.75
    /// with fill 0.2 give [0, 0.05) and [0.05, 0.2).
    /// </summary>
    public static void PopulateDangerZone(List<Vector2> zone, LevelObjectsPlanningData planningData, List<GameObjectCreationData> gameObjectCreationData) {
        float seed = Random.value * 100f;
        for (int i = 1; i < zone.Count - 1; i++) {
            float f = (SimplexNoise.Noise(seed + i, 0) + 1f) / 2;
            if (f < planningData.dangerZoneFillRatio) {
                float upperThreshold = 0;
                float lowerThreshold = 0;
                foreach (GameObjectPlanningData data in planningData.DangerZoneObjectData) {
                    upperThreshold += data.calculatedRatio * planningData.dangerZoneFillRatio;
                    if (f >= lowerThreshold && f < upperThreshold) {
                        gameObjectCreationData.Add(new GameObjectCreationData(data.name, zone[i], Mathf.Atan2(zone[i].y, zone[i].x), data.gameObjectType, Vector2.zero));
                    }
                    lowerThreshold = upperThreshold;
                }
            }

        }
    }

    /// <summary>
    /// Fills what is left of the floors by noise. As in PopulateDangerZone, the weighted thresholds
    /// are scaled by generalFillRatio, so every object's band can be reached.
    /// </summary>
    public static void PopulateEmptySpaces(List<List<Vector2>> floors, List<List<Vector2>> ceilings, LevelObjectsPlanningData planningData, List<GameObjectCreationData> gameObjectCreationData) {
        //forecast
        float total = 0f;
        foreach (GameObjectPlanningData data in planningData.GeneralObjectData) {
            total += data.variation;
        }
        float factor = 1f / total;
        foreach (GameObjectPlanningData data in planningData.GeneralObjectData) {
            data.calculatedRatio = factor * data.variation;
        }
        List<List<Vector2>> combined = new List<List<Vector2>>();
        combined.AddRange(floors);
        // Each floor run gets its own seed, and the end points are skipped so both neighbours
        // exist; the normal matches SetBombSlots.
        foreach (List<Vector2> poly in combined) {
            float seed = Random.value * 100f;
            for (int i = 1; i < poly.Count - 1; i++) {
                float f = (SimplexNoise.Noise(seed + i, 0) + 1f) / 2;
                if (f < planningData.generalFillRatio) {
                    float upperThreshold = 0;
                    float lowerThreshold = 0;
                    foreach (GameObjectPlanningData data in planningData.GeneralObjectData) {
                        upperThreshold += data.calculatedRatio * planningData.generalFillRatio;
                        if (f >= lowerThreshold && f < upperThreshold) {
                            Vector2 minus1 = poly[i - 1];
                            Vector2 plus1 = poly[i + 1];
                            Vector2 tangent = (minus1 - plus1).normalized;
                            tangent = new Vector2(tangent.y, -tangent.x);
                            gameObjectCreationData.Add(new GameObjectCreationData(data.name, poly[i], Mathf.Atan2(poly[i].y, poly[i].x), data.gameObjectType, tangent));
                        }

                        lowerThreshold = upperThreshold;
                    }
                }

            }
        }
    }

    public static void SetItems(List<List<Vector2>> floors, GameObjectPlanningData item, List<GameObjectCreationData> gameObjectCreationData) {
        // A run needs only more than reservedSpaceAmount points, and the reserve is halved with
        // integer division. With reserve 3, pos is 1 to Count - 2 and the splice drops points pos
        // - 1 and pos; with reserve 0 the run is just cut in two at pos.
        int amount = (int)Random.Range(item.amount - item.amount * item.variation, item.amount + item.amount * item.variation);
        for (int j = 0; j < amount; j++) {
            List<Vector2> chosenPolyline = FindPolylineByLenght(floors, item.reservedSpaceAmount);

            if (chosenPolyline == null) {
                return;
            }
            int pos = Random.Range(Mathf.Max(1, item.reservedSpaceAmount / 2), Mathf.Min(chosenPolyline.Count - 1, chosenPolyline.Count - item.reservedSpaceAmount / 2));

            Vector2 minus1 = chosenPolyline[pos - 1];
            Vector2 plus1 = chosenPolyline[pos + 1];
            Vector2 tangent = (minus1 - plus1).normalized;
            tangent = new Vector2(tangent.y, -tangent.x);

            gameObjectCreationData.Add(new GameObjectCreationData(item.name, chosenPolyline[pos], Mathf.Atan2(chosenPolyline[pos].y, chosenPolyline[pos].x), item.gameObjectType, tangent));

            SpliceLine(chosenPolyline, floors, pos, item.reservedSpaceAmount/2);
        }
    }

    /// <summary>
    /// Picks uniformly among runs with strictly more than lenght points, or returns null when none
    /// qualify.
    /// </summary>
    public static List<Vector2> FindPolylineByLenght(List<List<Vector2>> polylines, int lenght) {
        List<List<Vector2>> found = new List<List<Vector2>>();
        foreach (List<Vector2> polyline in polylines) {
            if (polyline.Count > lenght) {
                found.Add(polyline);
            }
        }
        int index = Random.Range(0, found.Count);
        if (found.Count <= 0) {
            return null;
        }
        return found[index];
    }
    

    /// <summary>
    /// Keeps the points before pos - lenght and from pos + lenght on, dropping 2 * lenght points:
    /// Count 20, pos 10, lenght 3 keeps 0..6 and 13..19. pos - lenght must be non-negative and pos
    /// + lenght at most Count, or GetRange throws.
    /// </summary>
    public static void SpliceLine(List<Vector2> line, List<List<Vector2>> polylines, int pos, int lenght) {
        if (!polylines.Contains(line)) {
            Debug.LogError("Line not contained in polylineList");
            return;
        }
        int index = polylines.IndexOf(line);
        polylines.Remove(line);

        List<Vector2> pre = line.GetRange(0, pos - lenght);
        if (pre.Count > 0) {
            polylines.Insert(index, pre);
        }
        List<Vector2> post = line.GetRange(pos + lenght, line.Count - (pos + lenght));
        if (post.Count > 0) {
            if (index < polylines.Count) {
                polylines.Insert(index + 1, post);
            } else {
                polylines.Add(post);
            }
        }
    }
    /// <summary>
    /// Replaces line in both lists with the points before pos and from pos + lenght on. The tail is
    /// kept only when pos + lenght &lt; Count - 1: Count 10, pos 4, lenght 3 gives 0..3 and 7..9.
    /// </summary>
    public static void SpliceLineB(List<Vector2> line, List<List<Vector2>> polylines, List<List<Vector2>> allPolylines, int pos, int lenght) {
        if (!polylines.Contains(line)) {
            Debug.LogError("Line not contained in polylineList");
            return;
        }
        int index = polylines.IndexOf(line);
        int index2 = allPolylines.IndexOf(line);
        allPolylines.Remove(line);
        polylines.Remove(line);

        List<Vector2> pre = line.GetRange(0, pos);
        if (pre.Count > 0) {
            polylines.Insert(index, pre);
            allPolylines.Insert(index2, pre);
        }
        if (pos + lenght < line.Count - 1) {
            List<Vector2> post = line.GetRange(pos + lenght, line.Count - (pos + lenght));
            if (index < polylines.Count) {
                polylines.Insert(index + 1, post);
                allPolylines.Insert(index2, post);
            } else {
                polylines.Add(post);
                allPolylines.Add(post);
            }
        }
    }

}
