/// <summary>
/// Stored as int in LevelBlueprint.levelSize, which the level code reads as 0, 1 and 2.
/// </summary>
public enum AsteroidSizes
{
	SMALL = 0,
	MID = 1,
	BIG = 2
}
