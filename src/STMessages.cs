/// <summary>
/// Message kinds for the speed test; GAMESTART is zero, so it is the default.
/// </summary>
public enum STMessages
{
	GAMESTART,
	GAMEEND,
	BUFFERFULL,
	BUTTONCORRECT,
	BUTTONINCORRECT
}
