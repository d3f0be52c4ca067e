/*
 * Holds the data the planner works on. ObjectPlanningHelper carries the sorted polylines and the
 * leftover node lists that the planning steps share and use up. LevelObjectsPlanningData groups
 * per-type object plans together with the level's ratios, and the terrain and stone-ring types
 * hold plain settings. GameObjectPlanningData is a class, so a calculatedRatio written by the
 * planner stays on the same plan object wherever it is listed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPlanningHelper
{
    /// <summary>
    /// The working candidate set that CreateAllLines rebuilds. Its inner lists are the same objects
    /// as in floors, ceilings and walls, so removing a node through allLines also changes the
    /// category list.
    /// </summary>
    public List<List<Vector2>> allLines = new List<List<Vector2>>();

    public List<List<Vector2>> floors = new List<List<Vector2>>();
    /// <summary>
    /// Collects single nodes taken out of floor lines; it is not part of floors, so the planners
    /// add it to allLines as a separate line.
    /// </summary>
    public List<Vector2> leftoverFloorNodes = new List<Vector2>();

    public List<List<Vector2>> ceilings = new List<List<Vector2>>();
    public List<Vector2> leftoverCeilingNodes = new List<Vector2>();

    public List<List<Vector2>> walls = new List<List<Vector2>>();
    public List<Vector2> leftoverWallNodes = new List<Vector2>();

    public List<List<Vector2>> backgroundShapes = new List<List<Vector2>>();

    public ObjectPlanningHelper()
    {

    }

    /// <summary>
    /// Replaces allLines with a new list on every call, adding categories in a fixed order: floors,
    /// ceilings, walls, then the leftover lists. The leftover lists are added as the same
    /// instances, so nodes removed through allLines leave the helper's lists too.
    /// </summary>
    public void CreateAllLines(bool allowFloors, bool allowCeilings, bool allowWalls, bool allowLeftOvers)
    {
        allLines = new List<List<Vector2>>();

        if (allowFloors)
        {
            allLines.AddRange(floors);
        }
        if (allowCeilings)
        {
            allLines.AddRange(ceilings);
        }
        if (allowWalls)
        {
            allLines.AddRange(walls);
        }

        if (allowLeftOvers)
        {
            allLines.Add(leftoverFloorNodes);
            allLines.Add(leftoverCeilingNodes);
            allLines.Add(leftoverWallNodes);
        }
    }
}

/// <summary>
/// The parameterless constructor leaves every number at 0; the other constructor sets all of them
/// except asteroidSize.
/// </summary>
public class TerrainPlanningData
{
    // data for terrain
    public int asteroidSize;
    public float diameter;
    public float hillFactor;
    public float hillSizeFactor;
    public float hillJaggedFactor;
    public float caveFactor;
    public float caveJaggedFactor;
    public float gravity;
    public float angularSpeed;

    public List<TerrainTextureData> foregroundTextureNames = new List<TerrainTextureData>();
    public List<TerrainTextureData> backgroundTextureNames = new List<TerrainTextureData>();

    public TerrainPlanningData()
    {

    }

    public TerrainPlanningData(float diameter, float hillFactor, float hillSizeFactor, float hillJaggedFactor, float caveFactor, float caveJaggedFactor, float gravity, float angularSpeed)
    {
        this.diameter = diameter;
        this.hillFactor = hillFactor;
        this.hillSizeFactor = hillSizeFactor;
        this.hillJaggedFactor = hillJaggedFactor;
        this.caveFactor = caveFactor;
        this.caveJaggedFactor = caveJaggedFactor;
        this.gravity = gravity;
        this.angularSpeed = angularSpeed;
    }
}

/// <summary>
/// Pairs a fill texture name with a surface texture name.
/// </summary>
public struct TerrainTextureData
{
    public string fillTextureName;
    public string surfaceTextureName;

    public TerrainTextureData(string fillTextureName, string surfaceTextureName)
    {
        this.fillTextureName = fillTextureName;
        this.surfaceTextureName = surfaceTextureName;
    }
}

public class LevelObjectsPlanningData
{
    // data for level design
    public float generalFillRatio;

    public float dangerZoneRatio;
    public float dangerZoneLength;
    public float dangerZoneFillRatio;

    /// <summary>
    /// hazardRatio is the share of floor and ceiling nodes given to hazards. hazardLength is
    /// truncated and used as the minimum line length, and hazardFillRatio is the noise threshold
    /// below which a node stays empty.
    /// </summary>
    public float hazardRatio;
    public float hazardLength;
    public float hazardFillRatio;

    /// <summary>
    /// The radius for enemies spawned outside is 0.75 times this value.
    /// </summary>
    public float diameter;

    /// <summary>
    /// The distance range for space enemies from the origin.
    /// </summary>
    public float spaceRangeMin;
    public float spaceRangeMax;

    // data for objects
    public List<GameObjectPlanningData> bombSlots = new List<GameObjectPlanningData>();
    public List<GameObjectPlanningData> hazards = new List<GameObjectPlanningData>();
    public List<GameObjectPlanningData> staticEnemies = new List<GameObjectPlanningData>();
    public List<GameObjectPlanningData> dynamicEnemies = new List<GameObjectPlanningData>();
    public List<GameObjectPlanningData> spaceEnemies = new List<GameObjectPlanningData>();
    public List<GameObjectPlanningData> items = new List<GameObjectPlanningData>();
    public List<GameObjectPlanningData> throwables = new List<GameObjectPlanningData>();

    // Generator constructor
    public LevelObjectsPlanningData()
    {
    }

    /// <summary>
    /// Each getter builds a new list on every call, so adding to the result leaves the plan lists
    /// unchanged, though the items are the same plan objects.
    /// </summary>
    public List<GameObjectPlanningData> DangerZoneObjectData
    {
        get
        {
            List<GameObjectPlanningData> allDangerZoneEnemies = new List<GameObjectPlanningData>();
            allDangerZoneEnemies.AddRange(hazards);
            allDangerZoneEnemies.AddRange(staticEnemies);
            allDangerZoneEnemies.AddRange(dynamicEnemies);
            return allDangerZoneEnemies;
        }
    }

    public List<GameObjectPlanningData> GeneralObjectData
    {
        get
        {
            List<GameObjectPlanningData> allGeneralObjects = new List<GameObjectPlanningData>();
            allGeneralObjects.AddRange(staticEnemies);
            allGeneralObjects.AddRange(dynamicEnemies);
            allGeneralObjects.AddRange(throwables);
            allGeneralObjects.AddRange(hazards);
            return allGeneralObjects;
        }
    }

    public List<GameObjectPlanningData> EnemiesObjectData
    {
        get
        {

            List<GameObjectPlanningData> allEnemies = new List<GameObjectPlanningData>();
            allEnemies.AddRange(staticEnemies);
            allEnemies.AddRange(dynamicEnemies);
            return allEnemies;
        }
    }

    /// <summary>
    /// Sorts a plan into the list for its type; any other type, such as LEVELPIECE, is ignored.
    /// </summary>
    public void Add(GameObjectPlanningData plan)
    {
        switch (plan.gameObjectType)
        {
            case GameObjectType.BOMBSLOT: bombSlots.Add(plan); break;
            case GameObjectType.HAZARD: hazards.Add(plan); break;
            case GameObjectType.STATICENEMY: staticEnemies.Add(plan); break;
            case GameObjectType.DYNAMICENEMY: dynamicEnemies.Add(plan); break;
            case GameObjectType.SPACEENEMY: spaceEnemies.Add(plan); break;
            case GameObjectType.ITEM: items.Add(plan); break;
            case GameObjectType.THROWABLE: throwables.Add(plan); break;
        }
    }
}

public class GameObjectPlanningData
{
    public string name;
    /// <summary>
    /// For throwables and space enemies the count is drawn from amount plus or minus amount times
    /// variation. For hazards and enemies, variation is a relative weight that the planner
    /// normalises into calculatedRatio.
    /// </summary>
    public float amount;
    public float variation;
    public float calculatedRatio;

    public GameObjectType gameObjectType;

    public bool isReservingSpace;
    /// <summary>
    /// The shorter constructors default this to 3, but it only counts for static enemies when
    /// isReservingSpace is true.
    /// </summary>
    public int reservedSpaceAmount;
    public bool isSpawnedOutside;
    public bool isSpawnedInSpace;

    public GameObjectPlanningData(string name, float amount, float variation, GameObjectType gameObjectType, bool reserveSpace, int reservedSpaceAmount, bool isSpawnedOutside, bool isSpawnedInSpace)
    {
        this.name = name;
        this.amount = amount;
        this.variation = variation;
        this.gameObjectType = gameObjectType;
        calculatedRatio = 0f;

        isReservingSpace = reserveSpace;
        this.reservedSpaceAmount = reservedSpaceAmount;
        this.isSpawnedOutside = isSpawnedOutside;
        this.isSpawnedInSpace = isSpawnedInSpace;
    }

    public GameObjectPlanningData(string name, float amount, float variation, GameObjectType gameObjectType, bool reserveSpace, int reservedSpaceAmount) : this(name, amount, variation, gameObjectType, reserveSpace, reservedSpaceAmount, false, false)
    {

    }

    public GameObjectPlanningData(string name, float amount, float variation, GameObjectType gameObjectType, bool isSpawnedOutside) : this(name, amount, variation, gameObjectType, false, 3, isSpawnedOutside, false)
    {

    }

    public GameObjectPlanningData(string name, float amount, float variation, GameObjectType gameObjectType) : this(name, amount, variation, gameObjectType, false, 3, false, false)
    {

    }
}

public class StoneRingSetPlanningData
{
    public List<StoneRingPlanningData> stoneRingPlanningDataList = new List<StoneRingPlanningData>();
}

public struct StoneRingPlanningData
{
    public bool clockwise;
    public float density;

    public StoneRingPlanningData(bool clockwise, float density)
    {
        this.clockwise = clockwise;
        this.density = density;
    }
}
