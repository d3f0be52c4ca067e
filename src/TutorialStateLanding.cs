using UnityEngine;

/// <summary>
/// Landing state that hides the launch button, follows the astronaut with height zoom and fast
/// rotation, then starts the game.
/// </summary>
public class TutorialStateLanding : AbstractActionState<Tutorial2Manager> {

	public static TutorialStateLanding instance;
	
	public static TutorialStateLanding GetInstance() {
		if (instance == null) {
			instance = new TutorialStateLanding();
		}
		return instance;
	}

	public override void StateEnter(Tutorial2Manager context) {

		Debug.Log("Enter landing state");

		context.launchButton.SetActive(false);

		MessageSystem.Broadcast<GameObject, float, float>("SetCameraTargetSmooth", context.astronaut.gameObject, 100f, 0.01f);
		context.cameraBehaviour.zoomMode = CameraZoomModes.HEIGHT;
		MessageSystem.Broadcast<float>("SetMinZoom", 0.25f);
		
		MessageSystem.Broadcast<float>("SetRotationSpeedSmooth", 500f);

		// Called after the camera setup, so the game starts with the camera already aimed.
		context.ReceiveGameStartMessage();
	}

	public override void StateUpdate(Tutorial2Manager context)
	{

	}

	public override void StateExit(Tutorial2Manager context) {
	}
}
