public enum ThrowableStates
{
	/// <summary>
	/// IDLE is the zero value, so an unset throwable reads as IDLE.
	/// </summary>
	IDLE,
	CARRIED,
	THROWN
}
