/// <summary>
/// The two rover modes; DRIVE is zero, so it is the default.
/// </summary>
public enum RoverStates
{
	DRIVE,
	FLIGHT
}
