/// <summary>
/// Effect playback choices; ONCE is zero, so it is the default.
/// </summary>
public enum EffectMode
{
	ONCE,
	PINGPONG,
	LOOP
}
