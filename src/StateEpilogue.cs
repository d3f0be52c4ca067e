/*
 * The closing tutorial state. It shows the epilogue dialog and raises wall13, then after a delay
 * it triggers the return to the main menu through the context.
 */
using UnityEngine;


public class StateEpilogue : AbstractActionState<TutorialManager>
{
	public static StateEpilogue instance;
    float endTimer = 0;
    /// <summary>
    /// The delay is in seconds of scaled game time, because endTimer grows by Time.deltaTime.
    /// </summary>
    float endDelay = 30;

	public static StateEpilogue GetInstance ()
	{
        if (instance == null)
        {
            instance = new StateEpilogue(); 
        }

        return instance;
	}
	
	public override void StateEnter (TutorialManager context)
	{
        // Resets the timer because the shared instance keeps endTimer from any earlier entry.
        endTimer = 0;
        MessageSystem.Broadcast("DisplayDialog", "StateEpilogue");
        context.wall13.SetActive(true);
	}
	
	public override void StateUpdate (TutorialManager context)
	{
        // While the state stays active after 30 seconds, this check passes and the menu call
        // repeats every frame.
        if (endTimer >= endDelay)
        {
            context.OnPauseMainMenuButtonUp();
        }

        endTimer += Time.deltaTime;
	}
	
	public override void StateExit (TutorialManager context)
	{

	}
}
