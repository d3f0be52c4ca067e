/// <summary>
/// Declares the enter, update and exit hooks that a state object implements.
/// </summary>
public interface AbstractState
{
	void StateEnter();
	void StateUpdate();
	void StateExit();
}
