/*
 * One tutorial step in which the player has to pass a mini-game. Entering fixes the camera, raises
 * wall7 and wall8 and routes the mini-game result messages to handlers on the TutorialManager.
 * Leaving unhooks those handlers and lowers wall9 and wall10.
 */
using UnityEngine;


public class StateBombTest : AbstractActionState<TutorialManager>
{
	public static StateBombTest instance;

	public static StateBombTest GetInstance ()
	{
        if (instance == null)
        {
            instance = new StateBombTest(); 
        }

        return instance;
	}
	
	public override void StateEnter (TutorialManager context)
	{
        // The handlers are methods on the context, so StateExit has to remove these same delegates
        // from the same context. If it does not, they stay subscribed after the step ends.
        MessageSystem.AddListener("MiniGameSuccess", context.MiniGameSuccess);
        MessageSystem.AddListener("MiniGameFailure", context.MiniGameFailure);

        context.spawnPoint = GameObject.Find("SpawnPointBomb");

        context.cameraBehaviour.cameraPositionMode = CameraPositionModes.STATIONARY;
        context.cameraBehaviour.positionMode = CamTransitionModes.LINEAR;
        context.cameraBehaviour.Zoom = 0.4f;
        context.cameraBehaviour.TargetPosition = new Vector3(186, 18);

        context.wall7.SetActive(true);
        context.wall8.SetActive(true);

        MessageSystem.Broadcast("DisplayDialog", "StateBomb");
	}
	
	/// <summary>
	/// Does nothing each frame. This step ends only through the context's mini-game handlers.
	/// </summary>
	public override void StateUpdate (TutorialManager context)
	{

	}
	
	public override void StateExit (TutorialManager context)
	{
        MessageSystem.RemoveListener("MiniGameSuccess", context.MiniGameSuccess);
        MessageSystem.RemoveListener("MiniGameFailure", context.MiniGameFailure);

        // StateCapsuleTest.StateEnter activates this same pair.
        context.wall9.SetActive(false);
        context.wall10.SetActive(false);
	}
}
