/*
 * Hands the camera back to smooth following of the astronaut. The test states switch to this state
 * once a step is cleared.
 */
using UnityEngine;


public class StateFreeRoam : AbstractActionState<TutorialManager>
{
	public static StateFreeRoam instance;

	public static StateFreeRoam GetInstance ()
	{
        if (instance == null)
        {
            instance = new StateFreeRoam(); 
        }

        return instance;
	}
	
	public override void StateEnter (TutorialManager context)
	{
        context.cameraBehaviour.cameraPositionMode = CameraPositionModes.FOLLOW;
        context.cameraBehaviour.positionMode = CamTransitionModes.SMOOTH;
        // The camera follows the astronaut's GameObject itself and not a spawn point, so it keeps
        // tracking after respawns as long as that object stays the same.
        context.cameraBehaviour.target = context.astronautBehaviour.gameObject;
	}
	
	public override void StateUpdate (TutorialManager context)
	{

	}
	
	public override void StateExit (TutorialManager context)
	{

	}
}
