/// <summary>
/// Shake effect phases, from speeding up through constant to over.
/// </summary>
public enum ShakeEffectStates
{
	SPEEDUP,
	CONSTANT,
	SLOWDOWN,
	OVER
}
