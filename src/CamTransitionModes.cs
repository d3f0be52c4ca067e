/// <summary>
/// Camera transition choices; IMMEDIATE is zero, so it is the default for an unset field.
/// </summary>
public enum CamTransitionModes
{
	IMMEDIATE,
	LINEAR,
	SMOOTH,
	ANIMATED
}
