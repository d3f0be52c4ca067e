/// <summary>
/// Camera zoom choices; INDEPENDENT is zero, so it is the default for an unset field.
/// </summary>
public enum CameraZoomModes
{
	INDEPENDENT,
	HEIGHT,
	ANIMATED
}
