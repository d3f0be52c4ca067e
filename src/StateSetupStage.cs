/*
 * The entry state of the tutorial. It broadcasts the setup message, resets every input flag so
 * that only left and right are allowed, and on its first update moves straight on to the prologue.
 */
using UnityEngine;


public class StateSetupStage : AbstractActionState<TutorialManager>
{
	public static StateSetupStage instance;

	public static StateSetupStage GetInstance ()
	{
        if (instance == null)
        {
            instance = new StateSetupStage(); 
        }

        return instance;
	}
	
	public override void StateEnter (TutorialManager context)
	{          
        // Broadcasts before the flags are set, so listeners to "SetupTutorial" see the flag values
        // from before this reset.
        MessageSystem.Broadcast("SetupTutorial");
        
        context.UpbuttonEnabled = false;
        context.DownbuttonEnabled = false;
        context.LeftbuttonEnabled = true;
        context.RightbuttonEnabled = true;
        context.AttackbuttonEnabled = false;
        context.JumpbuttonEnabled = false;
        context.EjectbuttonEnabled = false;
        context.DetonatebuttonEnabled = false;
	}
	
	public override void StateUpdate (TutorialManager context)
	{
        // Changes state on the first update, so this state lasts a single frame.
        context.stateMachine.ChangeActionState(StatePrologue.GetInstance());
	}
	
	public override void StateExit (TutorialManager context)
	{   

	}

}
