/// <summary>
/// The sides an entity can belong to; GOOD is zero, so it is the default value.
/// </summary>
public enum Alliance
{
	GOOD,
	NEUTRAL,
	EVIL
}
