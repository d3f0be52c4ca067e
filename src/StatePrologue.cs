/*
 * The opening tutorial step. It hooks the wrong-way death handler, shows the prologue dialog,
 * shows the D-pad with its up and down sprites turned off, and allows only left and right
 * movement.
 */
using UnityEngine;


public class StatePrologue : AbstractActionState<TutorialManager>
{
	public static StatePrologue instance;

	public static StatePrologue GetInstance ()
	{
        if (instance == null)
        {
            instance = new StatePrologue(); 
        }

        return instance;
	}
	
	public override void StateEnter (TutorialManager context)
	{
        MessageSystem.AddListener("WrongWayDeath", context.WrongWayDeath);
        MessageSystem.Broadcast("DisplayDialog", "StatePrologue");

        // Up and down are shown as inactive here. StateAttackTest turns both sprites back on.
        MessageSystem.Broadcast("HideHudElement", "Controls", "DPad", false);
        context.dPadBehaviour.SetActiveSpriteDown(false);
        context.dPadBehaviour.SetActiveSpriteUp(false);
        context.LeftbuttonEnabled = true;
        context.RightbuttonEnabled = true;
	}
	
	public override void StateUpdate (TutorialManager context)
	{
	}
	
	public override void StateExit (TutorialManager context)
	{
        MessageSystem.RemoveListener("WrongWayDeath", context.WrongWayDeath);
        MessageSystem.Broadcast("DisplayDialog", "LetsBegin");

        // StateJumpTest.StateEnter raises wall2 again.
        context.wall2.SetActive(false);
	}
}
