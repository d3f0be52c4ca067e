/// <summary>
/// Resource kinds; PLOTNIUM is zero, so it is the default value.
/// </summary>
public enum ResourceTypes
{
	PLOTNIUM,
	HEALTH,
	TIME,
	SHIELD,
	POWERUP,
	OXYGEN,
	LIFE
}
