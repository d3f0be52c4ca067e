using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Holds the full description of one level: fixed tuning limits, generation inputs, and the shapes
/// and ring data produced by planning.
/// </summary>
public class LevelBlueprint
{
    //constants
    /// <summary>
    /// Size of the core in asteroid levels.
    /// </summary>
    public const float coreSize = 10;
    /// <summary>
    /// Minimum ratio of size of planet to resources/enemy types present in asteroid levels.
    /// </summary>
    public const float minEnemyFillRatio = 0.02f;
    /// <summary>
    /// Maximum ratio of size of planet to resources/enemy types present in asteroid levels.
    /// </summary>
    public const float maxEnemyFillRatio = 0.1f;
    /// <summary>
    /// Minimum amount of different enemy types in asteroid levels.
    /// </summary>
    public const int minEnemyTypes = 2;
    /// <summary>
    /// Maximum amount of different enemy types in asteroid levels.
    /// </summary>
    public const int maxEnemyTypes = 5;
    /// <summary>
    /// How much the amount of hazards increases per difficulty increase.
    /// </summary>
    public const float hazardDifficultyAdditive = 0.2f;
    /// <summary>
    /// Maximum amount of different hazards in asteroid levels.
    /// </summary>
    public const float maxHazardTypes = 3;

    /// <summary>
    /// Amount of enemy types in space.
    /// </summary>
    public const float maxSpaceEnemyTypes = 3;

    /// <summary>
    /// Minimum amount of plotnium quest items on each level.
    /// </summary>
    public const int minLevelPlotnium = 0;
    /// <summary>
    /// Maximum amount of plotnium quest items on each level.
    /// </summary>
    public const int maxPlotnium = 4;
    /// <summary>
    /// Minimum amount of plotnium quest items required to enter a level.
    /// </summary>
    public const int minPlotnium = 1;
    /// <summary>
    /// Maximum amount of health pickups in each level.
    /// </summary>
    public const int maxHealthPickups = 3;
    /// <summary>
    /// Maximum amount of items in each level.
    /// </summary>
    public const int maxItems = 3;
    /// <summary>
    /// Extra throwables available from items.
    /// </summary>
    public const int maxThrowableExtra = 4;
    /// <summary>
    /// Maximum amount of bomb slots available from items.
    /// </summary>
    public const int maxBombSlots = 4;
    /// <summary>
    /// Maximum amount of locked doors in each level.
    /// </summary>
    public const int maxLocks = 3;
    //General info
    public int seed;
    public float difficulty;
    public int levelNumber;
    public int levelSize;
    public float asteroidDiameter;
    public float gravity;
    public float angularSpeed;
    public float spaceAreaMin;
    public float spaceAreaMax;
    public AnimationCurve wormLength;
    public AnimationCurve hillFactor;
    public AnimationCurve hillSizeFactor;
    public AnimationCurve enemyFactor;
    //Procedural generation values (calculated)
    public MatrixData matrixCreationData;
    public Factions allowedFactions;
    public float enemyFillRatio;
    public float hazardFillRatio;
    /// <summary>
    /// Seven weights that sum to 1 (3/30 + 12/30 + 15/30). The order matches whatever code indexes
    /// factions by position.
    /// </summary>
    public static readonly float[] factionRatios = new float[] { 1f / 30f, 1f / 30f, 1f / 30f, 4f / 30, 4f / 30, 4f / 30, 15f / 30 };
    public Vector2 playerSpawnPosition;
    public bool spawnInTrac;
    public int totalBombSlots;
    public int totalPlotnium;
    public int totalUnlocks;
    public int totalLocks;
    //List of shapes for asteroid level
    public List<Shape> shapes;
    public List<Shape> bgShapes;
    public List<Shape> caves;
    public int caveAmount;
    //list of stone rings
    public List<StoneRingData2> stoneRings;
    public int regRings;
    public int electroRings;
}
/// <summary>
/// A closed outline. Nodes are in loop order, with the last one linked back to the first. The
/// per-type lists are filled by CalculateShapeParts and share Node objects with nodes.
/// </summary>
public class Shape
{
    public List<Node> nodes;
    public List<Node> allFloors = new List<Node>();
    public List<Node> allSlopes = new List<Node>();
    public List<Node> allWalls = new List<Node>();
    public List<Node> allCeilings = new List<Node>();
    public List<Node> allCorners = new List<Node>();
    public List<GameObjectBlueprint> importantObjects = new List<GameObjectBlueprint>();
    public Vector2 centroid;

    public bool isBackground;

    public bool isCave;
    public int caveId;

    public string fillTextureName;
    public string fillTexturePath;
    public string surfaceTextureName;
    public string surfaceTexturePath;

    public PhysicMaterial physicsMaterial;
}
/// <summary>
/// One outline vertex. Its type describes the edge from this node to the next one in the loop.
/// </summary>
public class Node
{
    public List<GameObjectBlueprint> goBlueprints = new List<GameObjectBlueprint>();
    public Vector2 position;
    public Vector2 neighborNormal;
    public Vector2 shapeCenterNormal;
    public Vector2 levelCenterNormal;
    public NodeTypes type;
    public bool isCave;
    public int caveId;
    public int caveSize;
    public Shape ownerShape;
    public int indexInShape;

    public void DebugPrint()
    {
        // Throws if ownerShape is not set. Only foreground shapes get an owner, in CalculateNodes.
        string writeString = string.Format("Node info. Position: {0} . IsCave: {1}. ownerShape: {2}", position, isCave, ownerShape.centroid);
        Debug.Log(writeString);
    }
}
public class StoneRingData2
{
    public StoneRingTypes ringType;
    public float angularSpeed;
    public float density;
    public float distance;
    public List<StoneData> stones;
    public List<GameObjectBlueprint> enemies;
    public float circumference;
    public float RangeMin;
    public float RangeMax;
    public GameObject gameObjectLink;
}
public class StoneData
{
    public string name;
    public string path;
    public Vector2 position;
    public float rotation;
    public float minDifficulty;
    public float probability;

    public StoneData(string name, string path, Vector2 position, float rotation, float minDifficulty)
    {
        this.name = name;
        this.path = path;
        this.position = position;
        this.rotation = rotation;
        this.minDifficulty = minDifficulty;
    }
    /// <summary>
    /// Copy constructor. The fields are all value types or strings, so the copy shares no mutable
    /// state with its source.
    /// </summary>
    public StoneData(StoneData stone)
    {
        name = stone.name;
        path = stone.path;
        position = stone.position;
        rotation = stone.rotation;
        minDifficulty = stone.minDifficulty;
        probability = stone.probability;
    }
}
public class GameObjectBlueprint
{
    //general info
    public string name;
    public string path;
    public Vector2 spacePosition = Vector2.zero;
    public GameObjectTypes2 type;
    public int reservedSpace;
    public int minCaveSize;
    public SpaceType spaceType;
    public float probability;
    public float noiseBreak;
    public float minDifficulty;
    public bool alloweSpawnInCave;
    public NodeTypes allowedSpawnLocations;
    public NodeTypes allowedReservedLocations;
    public int numberOfConstantNodesNeeded;
    public Factions faction;
    public float typeCost;

    public GameObjectBlueprint(string name, string path, GameObjectTypes2 type, int reservedSpace, int minCaveSize, SpaceType spaceType,float propability, float noiseBreak, float minDifficulty, bool alloweSpawnInCave, NodeTypes allowedSpawnLocations,NodeTypes allowedReservedLocations, Factions faction, float typeCost)
    {
        this.name = name;
        this.path = path;
        this.type = type;
        this.reservedSpace = reservedSpace;
        this.minCaveSize = minCaveSize;
        this.spaceType = spaceType;
        this.probability = propability;
        this.noiseBreak = noiseBreak;
        this.minDifficulty = minDifficulty;
        this.alloweSpawnInCave = alloweSpawnInCave;
        this.allowedSpawnLocations = allowedSpawnLocations;
        this.allowedReservedLocations = allowedReservedLocations;
        this.faction = faction;
        this.typeCost = typeCost;
        this.numberOfConstantNodesNeeded = 0;
    }
    public GameObjectBlueprint(string name, string path, GameObjectTypes2 type, int reservedSpace, int minCaveSize, SpaceType spaceType, float propability, float noiseBreak, float minDifficulty, bool alloweSpawnInCave, NodeTypes allowedSpawnLocations, NodeTypes allowedReservedLocations, Factions faction, float typeCost, int numberOfConstantNodesNeeded)
    {
        this.name = name;
        this.path = path;
        this.type = type;
        this.reservedSpace = reservedSpace;
        this.minCaveSize = minCaveSize;
        this.spaceType = spaceType;
        this.probability = propability;
        this.noiseBreak = noiseBreak;
        this.minDifficulty = minDifficulty;
        this.alloweSpawnInCave = alloweSpawnInCave;
        this.allowedSpawnLocations = allowedSpawnLocations;
        this.allowedReservedLocations = allowedReservedLocations;
        this.faction = faction;
        this.typeCost = typeCost;
        this.numberOfConstantNodesNeeded = numberOfConstantNodesNeeded;
    }
    /// <summary>
    /// Copy constructor. The probability, reservedSpace and the other fields are copied, and
    /// spacePosition restarts at zero.
    /// </summary>
    public GameObjectBlueprint(GameObjectBlueprint gob)
    {
        name = gob.name;
        path = gob.path;
        type = gob.type;
        reservedSpace = gob.reservedSpace;
        minCaveSize = gob.minCaveSize;
        spaceType = gob.spaceType;
        probability = gob.probability;
        noiseBreak = gob.noiseBreak;
        minDifficulty = gob.minDifficulty;
        alloweSpawnInCave = gob.alloweSpawnInCave;
        allowedSpawnLocations = gob.allowedSpawnLocations;
        allowedReservedLocations = gob.allowedReservedLocations;
        faction = gob.faction;
        typeCost = gob.typeCost;
        numberOfConstantNodesNeeded = gob.numberOfConstantNodesNeeded;
    }
}
