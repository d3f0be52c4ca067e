/// <summary>
/// Kinds of matrix point; AIR is zero, so it is the default.
/// </summary>
public enum MatrixPointType
{
	AIR,
	SOLID,
	CAVE,
	CAVEAIR,
	SURFACE
}
