using UnityEngine;

/// <summary>
/// Opening tutorial state: it aims the camera at the planetoid, zooms far out, hides the bomb slot
/// and sets the minimum zoom and pixel density. Each update then scales the mothership from the
/// current zoom.
/// </summary>
public class TutorialStateStart : AbstractActionState<Tutorial2Manager> {

	public static TutorialStateStart instance;

	float zoomFactor = 0.005f;
	float maxPlanetSize = 1f;

	public static TutorialStateStart GetInstance() {
		if (instance == null) {
			instance = new TutorialStateStart();
		}
		return instance;
	}
	
	public override void StateEnter(Tutorial2Manager context) {
		Debug.Log("Enter tutorial start");
		
		MessageSystem.Broadcast<GameObject, float, float>("SetCameraTargetSmooth", context.planetoid, 10f, 0.02f);

		context.cameraBehaviour.zoomMode = CameraZoomModes.HEIGHT;
		// The zoom starts at 0.05, below the minimum of 0.09 sent just after.
		context.cameraBehaviour.Zoom = 0.05f;

		context.bombSlot.SetActive(false);

		MessageSystem.Broadcast<float>("SetMinZoom", 0.09f);

		MessageSystem.Broadcast<float>("SetPixelsPerMeterSmooth", 128f);
	}

	public override void StateUpdate(Tutorial2Manager context)
	{
		// At zoom 0.05, the factor is 1 + (-0.95 * 0.3) = 0.715.
		float zoomFactor = 1f + (context.cameraBehaviour.Zoom - 1f) * 0.3f;
		Vector3 scaleGoal = new Vector3(zoomFactor,
		                                zoomFactor,
		                                1f);
		
		context.motherShip.transform.localScale = Vector3.Lerp(context.motherShip.transform.localScale,
		                                                        scaleGoal,
		                                                        Time.deltaTime * 0.17f);
	}

	public override void StateExit(Tutorial2Manager context) {
		Debug.Log("Exit tutorial start");
	}
}
