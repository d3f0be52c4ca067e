/// <summary>
/// Camera position choices; FOLLOW is zero, so it is the default for an unset field.
/// </summary>
public enum CameraPositionModes
{
	FOLLOW,
	LOOKAHEAD,
	STATIONARY,
	ANIMATED
}
