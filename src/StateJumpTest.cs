/*
 * The jump tutorial step. It enables jump input, shows the jump/throttle button, fixes the camera
 * and raises wall2. Leaving disables the two jump obstacles' behaviour and lowers wall3 and wall4.
 */
using UnityEngine;


public class StateJumpTest : AbstractActionState<TutorialManager>
{
	public static StateJumpTest instance;

	public static StateJumpTest GetInstance ()
	{
        if (instance == null)
        {
            instance = new StateJumpTest(); 
        }

        return instance;
	}
	
	public override void StateEnter (TutorialManager context)
	{
        context.spawnPoint = GameObject.Find("SpawnPointJump");

        // Only jump is enabled here. The other flags keep whatever earlier states set them to.
        context.JumpbuttonEnabled = true;
        MessageSystem.Broadcast("HideHudElement", "Controls", "ButtonJumpThrottle", false);

        MessageSystem.Broadcast("DisplayDialog", "StateJump");

        context.cameraBehaviour.cameraPositionMode = CameraPositionModes.STATIONARY;
        context.cameraBehaviour.positionMode = CamTransitionModes.LINEAR;
        context.cameraBehaviour.Zoom = 0.4f;
        context.cameraBehaviour.TargetPosition = new Vector3(97, 17);

        context.wall2.SetActive(true);
	}
	
	public override void StateUpdate (TutorialManager context)
	{
	}
	
	public override void StateExit (TutorialManager context)
	{
        MessageSystem.Broadcast("DisplayDialog", "JumpSuccess");

        // Destroy removes only the JumpObstacleBehaviour component, so the obstacle objects stay
        // in the scene. If either named object is missing, GameObject.Find returns null and
        // GetComponent throws.
        Object.Destroy(GameObject.Find("JumpObstacle1").GetComponent<JumpObstacleBehaviour>());
        Object.Destroy(GameObject.Find("JumpObstacle2").GetComponent<JumpObstacleBehaviour>());

        // StateAttackTest.StateEnter raises this same pair.
        context.wall3.SetActive(false);
        context.wall4.SetActive(false);
	}
}
