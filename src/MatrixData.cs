/// <summary>
/// Terrain generation settings for hills, caves and integrity; because this is a struct, any field
/// left unset defaults to zero.
/// </summary>
public struct MatrixData
{
	public float 	hillFactor;
	public float 	hillSizeFactor;
	public float	hillJaggedFactor;
	public int 		caveAmount;
	public float	caveMaxTurnAngle;
	public int 		cavesTotalLength;
	public int 		caveMaxLength;
	public int 		caveMinLength;
	public int 		minCaveSize;
	public float 	integrity;
}
