/// <summary>
/// Choices between an object's position and a reserved space; OBJECT_POSITION is zero.
/// </summary>
public enum SpaceType
{
	OBJECT_POSITION,
	RESERVED_SPACE
}
