/// <summary>
/// Mini-game phases, starting from IDLE, the zero default, and running through play to an outcome.
/// </summary>
public enum MiniGameStates
{
	IDLE, START, PLAY, ENDING, END, FAILURE, SUCCESS
}
