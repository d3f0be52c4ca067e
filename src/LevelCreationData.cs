/*
 * Data containers describing a level to build. LevelCreationData holds the seed, counts, asteroid
 * size, player spawn and resource values and gravity, plus lists of foreground and background
 * polygons, objects and stone rings. PolygonShape pairs a polyline with fill and surface texture
 * names, GameObjectCreationData places a named object with rotation, type, normal and its own
 * polygon, and StoneRingData groups orbiting stones under a distance and angular speed. The field
 * initializers and parameterless constructors start every list empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCreationData
{
	public int seed;
	public int totalBombSlots;
	public int totalPlotnium;

	public float angularSpeed;
	public float diameter;
	public int asteroidSize;

	public LevelObjectsPlanningData objectPlanningData;

	public Vector2 playerSpawnPosition = Vector2.zero;
	public bool spawnInTRAC = true;
	public int tracOrbitDirection = 1;

	public float playerFuel = 1000;
	/// <summary>
	/// Starts full, at the astronaut's maximum oxygen constant.
	/// </summary>
	public float playerOxygen = AstronautBehaviour.MAX_OXYGEN;

	public float gravity = 5;

	public List<PolygonShape> foregroundShapeList = new List<PolygonShape>();
	public List<PolygonShape> backgroundShapeList = new List<PolygonShape>();
	
	public List<GameObjectCreationData> objectDataList = new List<GameObjectCreationData>();

	public List<StoneRingData> stoneRingDataList = new List<StoneRingData>();

}

public class PolygonShape
{
	public List<Vector2> polyline;
	public string fillTextureName;
	public string surfaceTextureName;
	
	public PolygonShape()
	{
		fillTextureName = string.Empty;
		surfaceTextureName = string.Empty;
		polyline = new List<Vector2>();
	}
	
	/// <summary>
	/// Stores the passed list itself, so later changes by the caller show up in this shape.
	/// </summary>
	public PolygonShape(string fillTextureName, string surfaceTextureName, List<Vector2> polyline)
	{
		this.fillTextureName = fillTextureName;
		this.surfaceTextureName = surfaceTextureName;
		this.polyline = polyline;
	}
}

public class GameObjectCreationData
{
	public string name;
	public Vector2 position;
	public float rotation;
	public GameObjectType gameObjectType;
	public PolygonShape polygonShape;
	public Vector2 normal;
	
	/// <summary>
	/// gameObjectType keeps its enum default here; only the other constructor sets it.
	/// </summary>
	public GameObjectCreationData()
	{
		name = string.Empty;
		position = Vector2.zero;
		rotation = 0;
		polygonShape = new PolygonShape();
		normal = Vector2.zero;
	}
	public GameObjectCreationData(string name, Vector2 position, float rotation, GameObjectType type, Vector2 normal)
	{
		this.name = name;
		this.position = position;
		this.rotation = rotation;
		gameObjectType = type;
		// Both constructors give the object a fresh empty polygon, so polygonShape is not null
		// after construction.
		polygonShape = new PolygonShape();
		this.normal = normal;
	}
}

public class StoneRingData
{
	public float distance;
	public float angularSpeed;

	public List<GameObjectCreationData> orbitStoneDataList;

	public StoneRingData()
	{
		distance = 0;
		angularSpeed = 0;
		orbitStoneDataList = new List<GameObjectCreationData>();
	}

	public StoneRingData(float distance, float angularSpeed)
	{
		this.distance = distance;
		this.angularSpeed = angularSpeed;
		orbitStoneDataList = new List<GameObjectCreationData>();
	}


}
